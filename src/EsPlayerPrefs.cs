/*
 * Seeds default option values into PlayerPrefs and pushes the stored values onto the camera, the
 * post-processing profile, quality settings, the HUD, the audio mixer and the bark canvas. Awake
 * writes only the keys that are missing, so values the player already chose survive a restart.
 * ResetPrefs deletes every key, reruns Awake through the static instance to restore the defaults,
 * and then has the options menu reread them. ApplyPrefs reads each value fresh on every call and
 * saves PlayerPrefs to disk before its final step.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using Quarirex;

public class EsPlayerPrefs : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; ResetPrefs calls Awake through it, so an Awake must have run before ResetPrefs
    /// is used.
    /// </summary>
    static EsPlayerPrefs instace;
    private void Awake()
    {
        instace = this;

        // Mouse Look
        if (!PlayerPrefs.HasKey("Look Sensitivity")) PlayerPrefs.SetInt("Look Sensitivity", 50);
        if (!PlayerPrefs.HasKey("Invert Y Axis")) PlayerPrefs.SetInt("Invert Y Axis", 0);

        // Subtitles
        if (!PlayerPrefs.HasKey("Conversation Subtitles")) PlayerPrefs.SetInt("Conversation Subtitles", 1);
        if (!PlayerPrefs.HasKey("Bark Subtitles")) PlayerPrefs.SetInt("Bark Subtitles", 0);

        // Misc
        if (!PlayerPrefs.HasKey("FoV")) PlayerPrefs.SetInt("FoV", 54);
        if (!PlayerPrefs.HasKey("Brightness")) PlayerPrefs.SetInt("Brightness", 50);
        if (!PlayerPrefs.HasKey("AA")) PlayerPrefs.SetInt("AA", 1);
        if (!PlayerPrefs.HasKey("Vertical Sync")) PlayerPrefs.SetInt("Vertical Sync", 0);
        if (!PlayerPrefs.HasKey("Crosshair")) PlayerPrefs.SetInt("Crosshair", 0);

        // Audio
        if (!PlayerPrefs.HasKey("Master Volume")) PlayerPrefs.SetInt("Master Volume", 100);
        if (!PlayerPrefs.HasKey("VO Volume")) PlayerPrefs.SetInt("VO Volume", 100);
        if (!PlayerPrefs.HasKey("Music Volume")) PlayerPrefs.SetInt("Music Volume", 60);
        if (!PlayerPrefs.HasKey("Ambient Volume")) PlayerPrefs.SetInt("Ambient Volume", 80);
        if (!PlayerPrefs.HasKey("SFX Volume")) PlayerPrefs.SetInt("SFX Volume", 80);
    }

    static public void ResetPrefs()
    {
        // DeleteAll removes every PlayerPrefs key, not just the ones below, so only the defaults
        // Awake defines come back.
        PlayerPrefs.DeleteAll();
        instace.Awake();
        OptionsMenu.GetPrefs();
    }

    static public void ApplyPrefs()
    {
        //Mouse Look
        Player.mouseLook.xSensitivity = 12.0f * PlayerPrefs.GetInt("Look Sensitivity") * 0.01f;
        Player.mouseLook.ySensitivity = 8.0f * PlayerPrefs.GetInt("Look Sensitivity") * 0.01f;
        // Inversion flips the sign after scaling, so 50 with inversion yields y = -4.
        if (PlayerPrefs.GetInt("Invert Y Axis") == 1) Player.mouseLook.ySensitivity *= -1.0f;

        //Field of View
        if (!GameManager.isMainMenuOpen)
        {
            // While the main menu is open the stored FoV is left unapplied; the loading screen
            // sets it again when play resumes.
            Player.cam.fieldOfView = PlayerPrefs.GetInt("FoV");
        }

        // Brightness
        PostProcessingBehaviour ppb = Player.cam.GetComponent<PostProcessingBehaviour>();
        // The settings are read into a local, changed, and assigned back to the profile two lines
        // down, and that assignment is what hands the new exposure to the profile.
        ColorGradingModel.Settings b = ppb.profile.colorGrading.settings;
        // The 0–100 brightness is passed to Remap with an input range of 0..100 and an output
        // range of -1.5..2.5 to become the post exposure.
        b.basic.postExposure = ((float)PlayerPrefs.GetInt("Brightness")).Remap(0.0f, 100.0f, -1.5f, 2.5f);
        Player.cam.GetComponent<PostProcessingBehaviour>().profile.colorGrading.settings = b;

        // AA
        int AA = PlayerPrefs.GetInt("AA");
        // Only the value 2 turns post-process antialiasing on; values 0 and 1 both leave it off
        // here.
        if (AA == 0)
        {
            Player.cam.GetComponent<PostProcessingBehaviour>().profile.antialiasing.enabled = false;
        }
        else if (AA == 1)
        {
            Player.cam.GetComponent<PostProcessingBehaviour>().profile.antialiasing.enabled = false;
        }
        else if (AA == 2)
        {
            Player.cam.GetComponent<PostProcessingBehaviour>().profile.antialiasing.enabled = true;
        }

        // VSync
        QualitySettings.vSyncCount = PlayerPrefs.GetInt("Vertical Sync");

        // AO
        int currentQualityLevel = QualitySettings.GetQualityLevel();
        // Ambient occlusion follows the current quality level rather than a stored pref: any level
        // above index 0 enables it.
        if (currentQualityLevel >= 1)
        {
            Player.cam.GetComponent<PostProcessingBehaviour>().profile.ambientOcclusion.enabled = true;
        }
        else
        {
            Player.cam.GetComponent<PostProcessingBehaviour>().profile.ambientOcclusion.enabled = false;
        }

        // Crosshair
        GameManager.instance.hud.Crosshair.SetActive(PlayerPrefs.GetInt("Crosshair").ToBool());

        // Volume
        AudioManager.instance.MasterMixer.SetFloat("Sub Master Volume", PlayerPrefs.GetInt("Master Volume").ToAudioLevel());
        AudioManager.instance.MasterMixer.SetFloat("VO Volume", PlayerPrefs.GetInt("VO Volume").ToAudioLevel());
        AudioManager.instance.MasterMixer.SetFloat("Music Volume", PlayerPrefs.GetInt("Music Volume").ToAudioLevel());
        AudioManager.instance.MasterMixer.SetFloat("Ambient Volume", PlayerPrefs.GetInt("Ambient Volume").ToAudioLevel());
        AudioManager.instance.MasterMixer.SetFloat("SFX Volume", PlayerPrefs.GetInt("SFX Volume").ToAudioLevel());

        // Save PlayerPrefs for next launch
        PlayerPrefs.Save();

        // Set Bark Display
        BarkManager.BarkCanvas.SetActive(PlayerPrefs.GetInt("Bark Subtitles").ToBool());
    }
}
