/// <summary>
/// On interaction, passes the inspector-set schematic name to Inventory.GiveSchematic with its flag
/// set to true.
/// </summary>
public class GiveSchematicOnInteract : UnityEngine.MonoBehaviour {
	public string schematic;

	void OnInteract()
	{
		Inventory.GiveSchematic(schematic, true);
	}
}
