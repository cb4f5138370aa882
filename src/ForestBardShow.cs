/*
 * Registers PlayShow under the event name ForestBardShow.PlayShow; it makes the singer
 * non-interactive, shows the song object and watches it. If the player goes more than 14 units
 * away while any bard is playing, the show is cut short with an abrupt bark and the interrupted
 * token. Otherwise the ending bark and the heard token are set. Both paths restore the singer's
 * schedule and interactivity and hide the show.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class ForestBardShow : MonoBehaviour
{
    public BardSong Show1;


    void Start()
    {
        EsEvents.AddEvent("ForestBardShow.PlayShow", PlayShow);
    }

    void PlayShow()
    {
        (Show1.VocalsSource.GetComponent<NpcMotor>().interactive as Behaviour).enabled = false;
        Show1.gameObject.SetActive(true);
        StartCoroutine(WaitUntilShowComplete());
    }

    IEnumerator WaitUntilShowComplete()
    {
        // The loop starts only after this wait; if no bard is playing by then, the show ends at
        // once through the normal completion path.
        yield return new WaitForSeconds(2f);
        var vasu = Show1.VocalsSource.GetComponent<NpcMotor>();
        vasu.LookAtPlayerIfNear = false;
        while (BardSong.isAnyBardPlaying)
        {
            // Distance is measured from this object, not from the singer.
            if (Vector3.Distance(Quarirex.Player.position, transform.position) > 14)
            {
                vasu.canBark.SimpleAddBark("vasuabrupt");
                vasu.SetSchedule("Forest Camper 1");
                vasu.RefreshSchedule();
                vasu.interactive.enabled = true;
                Tokens.SetBool("interupted_forest_bard", true);
                Show1.gameObject.SetActive(false);
                vasu.LookAtPlayerIfNear = true;
                yield break;
            }
            yield return null;
        }
        vasu.canBark.SimpleAddBark("vasuendshow");
        vasu.SetSchedule("Forest Camper 1");
        vasu.interactive.enabled = true;
        Tokens.SetBool("heard_forest_bard_song", true);
        vasu.RefreshSchedule();
        Show1.gameObject.SetActive(false);
        // Looking at the player is turned back on at normal completion, as on the early-exit
        // path.
        vasu.LookAtPlayerIfNear = true;

    }
}
