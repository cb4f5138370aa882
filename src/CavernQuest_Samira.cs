/*
 * Fades out, fades back in and then starts a conversation. StartFade locks input and fades to
 * black only on its first call. EndFade runs 2.6 s later, fades back, sets the fade-complete
 * token, and after another 2.6 s has Samira speak.
 */
using UnityEngine;
using System.Collections;

public class CavernQuest_Samira : MonoBehaviour
{
    void Start()
    {
        EsEvents.AddEvent("CavernQuest_Samira.StartFade", StartFade);
        EsEvents.AddEvent("CavernQuest_Samira.EndFade", EndFade);
        EsEvents.AddEvent("CavernQuest_Samira.SamiraSpeak", SamiraSpeak);
    }

    /// <summary>
    /// This flag stops repeated StartFade events from stacking fades, although the input lock is
    /// still scheduled on every call.
    /// </summary>
    bool startedFade = false;
	void StartFade()
    {
        // The lock takes effect 0.05 s later, not at once.
        EsInvoke.Invoke(() => {
            EsInput.PlayerLock = true;
        }, 0.05f);
        if (!startedFade)
        {
            Quarirex.Player.hud.Fade(Color.clear, Color.black, 2.5f, true);
            StartCoroutine(WaitForFade());
            EsInvoke.Invoke(EndFade, 2.6f);
            startedFade = true;
        }
    }

    void EndFade()
    {
        Quarirex.Player.hud.Fade(Color.black, Color.clear, 2.5f, true);
        StartCoroutine(WaitForFade());
        Tokens.SetBool("q_cavern_samira_fade_complete", true);
        EsInvoke.Invoke(SamiraSpeak, 2.6f);
    }

    IEnumerator WaitForFade()
    {
        yield return new WaitForSeconds(2.6f);
    }

    void SamiraSpeak()
    {
        var Samira = NpcMotor.GetNpc("Samira");
        if (Samira != null)
        {
            var canSpeak = Samira.GetComponent<CanSpeak>();
            if (canSpeak != null)
            {
                canSpeak.Speak();
            }
        }
    }
}
