/*
 * Displays an inspiration counter whose whole part is shown as text and whose fractional part
 * drives a fill. Show and Hide slide and rotate the panel between its rest pose and a raised pose.
 * AddInspiration shows the panel and plays the swirl effects. It then starts a coroutine that
 * commits the new static InspirationLevel at once and animates the displayed value toward it
 * before hiding again. A single static instance, set in Awake, is what the static members act on;
 * Show, Hide and AddInspiration return early while it is null.
 */
using System.Collections;
using System.Collections.Generic;
using Tweener;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Inspiration : MonoBehaviour
{
    public Image BackgroundImage;
	public Image Fill;
    public Image AdditionalFill;

    public Image RedStar;

    public TextMeshProUGUI text;

    public bool UseColor;
    public bool UseScale;

    public bool ColorLerpOnly;

    private Color initialFillColor;
    private Color initialAdditionalFillColor;
    [ColorUsage(true, true)]
    public Color InspiringColor;

    public MeshRenderer SwirlMesh;
    public ParticleSystem SwirlParticle;
    Vector3 swirlStartPos = new Vector3(0, -1.4f, 0.3f);
    Vector3 swirlEndPos = new Vector3(0, 0.84f, 0.3f);

    public static float InspirationLevel;
    public float fillRange = 1f;
    float heightFromInitPos = 220.0f;
    float tweenDuration = 0.5f;

    private RectTransform rectTrans;
    private Vector3 initialPos;
    private Vector3 initialEulerRot;
    private Vector3 toEulerRot;
    float spin;
    bool showing;

    private int MatColorHash = Shader.PropertyToID("_Color");
    private int MatTintColorHash = Shader.PropertyToID("_TintColor");

    public GameObject InspirationTutUiPrefab;

    /// <summary>
    /// Setting the same value twice is ignored; a change only toggles RedStar's visibility.
    /// </summary>
    public static bool FlashRed
    {
        set
        {
            if(value == m_flashRed)
            {
                return;
            }

            m_flashRed = value;

            instance.RedStar.gameObject.SetActive(value);
        }
    }
    private static bool m_flashRed = false;

    private static Inspiration instance;

    void Awake()
    {
        // Only an enabled component registers as the shared instance, but every Awake resets
        // InspirationLevel to zero.
        if(this.enabled)
        {
            instance = this;
        }
        
        InspirationLevel = 0;

        rectTrans = GetComponent<RectTransform>();
        initialPos = rectTrans.anchoredPosition;
        initialEulerRot = rectTrans.localEulerAngles;
        toEulerRot = initialEulerRot;
        toEulerRot.z += spin;

        initialFillColor = Fill.color;
        if (AdditionalFill != null)
            initialAdditionalFillColor = AdditionalFill.color;
    }

    private void Update()
    {
        // Pulses RedStar between the starting AdditionalFill color and red; the sine term is
        // mapped to 0–1 and repeats about every 1.4 seconds.
        var outlineColor = Color.Lerp(initialAdditionalFillColor, Color.red, (Mathf.Sin(Time.timeSinceLevelLoad * 4.5f) + 1) * 0.5f);

        RedStar.color = outlineColor;
    }

    public static void Show()
    {
        if (instance == null)
            return;

        if (instance.showing)
            return;
        instance.showing = true;

        instance.SetUiAmount(InspirationLevel);
        
        // Both tweens start from the current pose, so an interrupted Hide picks up from where it
        // stopped. The raised position is 220 units above rest and is reached in 0.5 s.
        TweenManager.Tween("inspPos", instance,
            (Vector3 v3) => { instance.rectTrans.anchoredPosition = v3; },
            (Vector3)instance.rectTrans.anchoredPosition, instance.initialPos + Vector3.up * instance.heightFromInitPos, instance.tweenDuration);

        TweenManager.Tween("inspRot", instance,
            (Vector3 v3) => { instance.rectTrans.localEulerAngles = v3; },
            instance.rectTrans.localEulerAngles, instance.toEulerRot, instance.tweenDuration);
    }

    public static void Hide()
    {
        if (instance == null)
            return;

        instance.showing = false;

        TweenManager.Tween("inspPos", instance,
            (Vector3 v3) => { instance.rectTrans.anchoredPosition = v3; },
            (Vector3)instance.rectTrans.anchoredPosition, instance.initialPos, instance.tweenDuration * 0.7f);

        TweenManager.Tween("inspRot", instance,
            (Vector3 v3) => { instance.rectTrans.localEulerAngles = v3; },
            instance.rectTrans.localEulerAngles, instance.initialEulerRot, instance.tweenDuration * 0.7f);
    }

    public static void AddInspiration(float amount)
    {
        if (instance == null)
            return;

        Show();
        
        // Effect length grows with the amount but never drops below 5 s: an amount of 1 gives 5 s,
        // and 4 gives 8 s.
        var dur = Mathf.Max(5, amount * 2);
        if (amount > 0)
        {
            instance.GetComponent<AudioSource>().Play();

            Material[] mats = new Material[]
            {
                instance.SwirlMesh.materials[0],
                instance.SwirlMesh.materials[1],
                instance.SwirlParticle.GetComponent<Renderer>().material
            };

            // The swirl materials' alpha follows a HumpHermite curve from 0 toward 1 over the
            // effect duration; the end action then hides the swirl object.
            Tween swirlFade = new Tween("swirlFade", instance, f =>
            {
                instance.SetSwirlMats(mats, f);
            }, 0f, 1f, dur, Tween.LerpType.HumpHermite);
            swirlFade.endAction = () => { instance.SwirlMesh.gameObject.SetActive(false); };

            TweenManager.Add(swirlFade);
            instance.SwirlMesh.gameObject.SetActive(true);

            // The tutorial token is set immediately, so the tutorial is queued at most once even
            // if more inspiration arrives before it opens.
            if (!Tokens.GetBool("seen_inspire_tut"))
            {
                EsInvoke.ScaledInvoke(instance.InspirationTut, dur);
                Tokens.SetBool("seen_inspire_tut", true);
            }
        }

        // Stopping an earlier theatrics coroutine leaves the total intact, because each run adds
        // its amount up front; the new run animates on from that committed value.
        instance.StopAllCoroutines();
        // The count animation waits tweenDuration so that the panel has finished rising first.
        EsInvoke.ScaledInvoke(() =>
        {
            instance.StartCoroutine(instance.AddInspirationTheatrics(amount, dur));
        }, instance.tweenDuration);
    }
	
	void InspirationTut()
	{
        string title = Localization.GetTranslation("inspirationTutTitle");
        string body = Localization.GetTranslation("inspirationTutBody");

        DialogueInterpreter.OpenCustomWindow(InspirationTutUiPrefab, null);

    }

    void SetUiAmount(float amount)
    {
        // Only the fractional part fills, scaled by fillRange, and the whole part becomes the
        // text: 2.75 with a fillRange of 1 gives a fill of 0.75 and the text "2".
        var percentage = amount - Mathf.Floor(amount);

        percentage *= fillRange;

        if(UseScale)
        {
            instance.Fill.rectTransform.localScale = percentage * Vector3.one;
        }
        else
        {
            instance.Fill.fillAmount = percentage;
        }

        if (AdditionalFill != null)
        {
            AdditionalFill.fillAmount = percentage;
        }

        instance.text.text = Mathf.Floor(amount).ToString("0");
    }

    private void SetSwirlMats(Material[] mats, float opacity)
    {
        for (int i = 0; i < mats.Length; i++)
        {
            // The third material, from the particle renderer, carries its color in _TintColor; the
            // mesh materials use _Color.
            int hash = (i == 2) ? MatTintColorHash : MatColorHash;

            var col = mats[i].GetColor(hash);
            col.a = opacity;
            mats[i].SetColor(hash, col);
        }
    }

    IEnumerator AddInspirationTheatrics(float amount, float dur)
    {
        float initialAmount = InspirationLevel;
        // The stored level is committed at once; the loop below only animates the displayed value
        // from the old level to the new one.
        InspirationLevel += amount;

        float lerpingAmount = initialAmount;
        float lastFloor = Mathf.Floor(lerpingAmount);

        float timer = 0;
        while(timer < dur)
        {
            lerpingAmount = Mathfx.Hermite(initialAmount, InspirationLevel, timer / dur);
            // Crossing a whole number, such as 1.8 rising past 2.0, triggers a scale bump toward
            // 1.5 times size lasting 0.35 s.
            if(lastFloor != Mathf.Floor(lerpingAmount))
            {
                var bump = new Tween("inspBump", instance,
                                     (Vector3 v3) => { instance.rectTrans.localScale = v3; },
                                     Vector3.one, Vector3.one * 1.5f, instance.tweenDuration * 0.7f, Tween.LerpType.HumpHermite);
                TweenManager.Add(bump);
            }
            lastFloor = Mathf.Floor(lerpingAmount);

            if(UseColor)
            {
                instance.Fill.color = Mathfx.HumpHermitePlateau(initialFillColor, InspiringColor, timer / dur);
                if(instance.AdditionalFill != null)
                    instance.AdditionalFill.color = Mathfx.HumpHermitePlateau(initialAdditionalFillColor, InspiringColor, timer / dur);
            }
            
            SetUiAmount(lerpingAmount);

            // Scaled deltaTime is used, so the count animation stalls whenever the time scale is
            // zero.
            timer += Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(3);

        // After a 3 s hold, the panel drops unless the inventory or painting menu toggle is on.
        if(!EsInput.InvToggle && !EsInput.PaintingMenuToggle)
        {
            Hide();
        }
    }
}
