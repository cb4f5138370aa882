/*
 * Makes the Paperboy call out news barks in turn, at most once a minute and checked every 30th
 * frame. It only barks while news is queued, the player is within 10 units, nobody is speaking,
 * and the player is outdoors and in neither dream tea world.
 */
using Quarirex;
using UnityEngine;

public class PaperboyBark : MonoBehaviour {
    string[] barks = new[] { "PaperboyBark1", "PaperboyBark2", "PaperboyBark3", "PaperboyBark4" };
    int i = 0;

    void Bark() {
        NpcMotor.GetNpc("Paperboy").canBark.SimpleAddBark(barks[i]);
        i++;
        if (i == barks.Length) i = 0;
        timeSinceLastBark = 0;
    }
    float timeSinceLastBark = 0;

    void Update() {
        timeSinceLastBark += Time.deltaTime;
        if (Time.frameCount % 30 != 0) return;
        if (timeSinceLastBark > 60 &&
            ShadianPost.NewsQueue.Count > 0 &&
            Vector3.Distance(Player.position, transform.position) < 10 &&
            DialogueInterpreter.speakingMotor == null &&
            !AudioManager.isIndoors &&
            !SilverDreamTea.isInWorld &&
            !BlueDreamTea.isInWorld) {
            Bark();
        }
    }
}
