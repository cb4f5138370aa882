/*
 * Fades to black once when the potion-testing flag is set. After 2.6 s it fades back, and 2.5 s
 * after that Zahra speaks.
 */
using UnityEngine;

public class HelpApothecaryQuest_Zahra : MonoBehaviour
{
    void Start()
    {
        EsEvents.AddEvent("HelpApothecaryQuest_Zahra.ZahraSpeak", ZahraSpeak);
        EsEvents.AddEvent("HelpApothecaryQuest_Zahra.EndFade", EndFade);
    }
    void Update()
    {
        if (Tokens.GetBool("q_help_apothecary_testing_potion") && !Tokens.GetBool("q_help_apothecary_tested_potion"))
        {
            Quarirex.Player.hud.Fade(Color.clear, Color.black, 2.5f, true);
            // Setting tested in the same frame stops Update from starting the fade again.
            Tokens.SetBool("q_help_apothecary_tested_potion", true);
            EsInvoke.Invoke(EndFade, 2.6f);
        }
    }
    void EndFade()
    {
        Quarirex.Player.hud.Fade(Color.black, Color.clear, 2.5f, true);
        EsInvoke.Invoke(ZahraSpeak, 2.5f);
    }
    /// <summary>
    /// Does nothing if no NPC named Zahra exists or it has no CanSpeak.
    /// </summary>
    void ZahraSpeak()
    {
        var Zahra = NpcMotor.GetNpc("Zahra");
        if (Zahra != null)
        {
            var canSpeak = Zahra.GetComponent<CanSpeak>();
            if (canSpeak != null)
            {
                canSpeak.Speak();
            }
        }
    }
}
