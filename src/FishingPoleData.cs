/*
 * Asset holding a pole's prefabs and tuning values; CreatePole spawns the visual prefab under a
 * slot object, adds a FishingPole and initializes it with this asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FishingPoleData", menuName = "Fishing/FishingPoleData", order = 1)]
public class FishingPoleData : ScriptableObject
{
    public string nameID = string.Empty;
    public GameObject poleVisualPrefab;
    public FishingBobber bobberPrefab;
    public GameObject aimPrefab;
    public FishingLine fishingLinePrefab;

    public float min_length = 5;
    public float max_length = 15;
    public float durability = 1;

    public float reeling_speed = 3;
    public float casting_speed = 5;

    public FishingPole CreatePole(GameObject pole_position)
    {
        GameObject spawned_pole = GameObject.Instantiate(poleVisualPrefab);
        // On an active object, AddComponent runs the pole's Awake at once, so its children and
        // shake are set up before Initialize.
        FishingPole pole = spawned_pole.AddComponent<FishingPole>();

        // Parenting with worldPositionStays false and then setting world position and rotation
        // puts the pole exactly on the slot; that rotation is also saved as the pole's default.
        pole.transform.SetParent(pole_position.transform, false);
        pole.transform.position = pole_position.transform.position;
        pole.transform.rotation = pole_position.transform.rotation;

        pole.SetDefaultRotation(pole_position.transform.rotation);

        pole.Initialize(this, pole_position);
        return pole;
    }
}
