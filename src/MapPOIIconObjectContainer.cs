/*
 * Picks the map texture by language and lets the POI drawer look up icon objects by name. Awake
 * sets the static instance before Start enables MapPOIs, whose OnEnable calls GetPOIbject. The
 * "Language" PlayerPrefs value picks the _Diffuse texture, and any other or missing value gets
 * English. OnDestroy disables the drawer again.
 */
using UnityEngine;

public class MapPOIIconObjectContainer : MonoBehaviour 
{
	public MeshRenderer MapMesh;
	public Texture EnglishTexture;
	public Texture GermanTexture; 
	public Texture ChineseTexture; 
	public Texture RussianTexture;
	public Texture FrenchTexture;

	public GameObject[] POIIconObjects;
	private static MapPOIIconObjectContainer instance;

	void Awake()
	{
		instance = this; 
	}

	void Start()
	{
		// enable the kid so the Map POI Drawer doesn't Start() before this. 
		MapPOIs.instance.gameObject.SetActive(true);
		string language = PlayerPrefs.GetString("Language");
		Debug.Log(language);

		if(language == "Chinese")
		{
			MapMesh.materials[0].SetTexture("_Diffuse", ChineseTexture);
		}
		else if(language == "Russian")
		{
			MapMesh.materials[0].SetTexture("_Diffuse", RussianTexture);
		}
		else if(language == "French")
		{
			MapMesh.materials[0].SetTexture("_Diffuse", FrenchTexture);
		}
		else if(language == "German")
		{
			MapMesh.materials[0].SetTexture("_Diffuse", GermanTexture);
		}
		else
		{
			MapMesh.materials[0].SetTexture("_Diffuse", EnglishTexture);
		}
	}

	void OnDestroy()
	{
		MapPOIs.instance.gameObject.SetActive(false);
	}

	// Find the POI kid for this POI ID given in dialogue 
	public static GameObject GetPOIbject(string poiId)
	{
		// Linear search by GameObject name that returns the first match. With no match it logs and
		// returns null, and MapPOIs then hides that POI's button.
		for(int i = 0; i < instance.POIIconObjects.Length; i++)
		{
			if(poiId == instance.POIIconObjects[i].name)
			{
				return instance.POIIconObjects[i];
			}
		}

		Debug.LogError("No POI named " + poiId);
		return null; 
	}
}
