/*
 * Places clickable buttons over the map's POI icons. OnEnable links each POI to its icon by Id and
 * shows the icon only when its bool token is set. Its button is shown to match. Update projects
 * each icon through the player camera every frame and gives the buttons the map's scale.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Quarirex;

public class MapPOIs : MonoBehaviour
{
	[Serializable]
	public class POI
	{
		public string Id; // public for debugging 
		public string boolToken;

		[NonSerialized]
		public GameObject iconObject; 

		public POIButton Button;
		public Text Text;
		public Image Drop;
		public Transform Spawn;

	}

	public POI[] POIs; 

	public static MapPOIs instance{
		get{
			return DialogueInterpreter.instance.mapPOIDrawer;
		}
	}

	void OnEnable()
	{
		for(int i = 0; i < POIs.Length; i++)
		{
			POI poi = POIs[i]; 

			poi.iconObject = MapPOIIconObjectContainer.GetPOIbject(poi.Id); 
			// POIs without an icon get their button hidden, and Update logs an error for them
			// every frame.
			if(poi.iconObject == null) { poi.Button.gameObject.SetActive(false); continue; }

			poi.iconObject.SetActive(Tokens.GetBool(poi.boolToken));

			// Back-reference so the button knows which POI it stands for.
			poi.Button.poi = poi; 

			poi.Button.gameObject.SetActive(poi.iconObject.activeSelf);
		}
	}

	void Update()
	{
		// sets the position of the ui POIS 
		for(int i = 0; i < POIs.Length; i++)
		{
			POI poi = POIs[i];

			// Logs and skips a POI that has no icon object.
			if(poi.iconObject == null)
			{
				Debug.LogError(poi.Id + " didn't find an icon object");
				continue;
			}

			Vector3 screenPos = Player.cam.WorldToScreenPoint(poi.iconObject.transform.position);
			poi.Button.transform.position = screenPos;
			// Button scale follows the map's childMap scale.
			poi.Button.transform.localScale = Map.instance.childMap.localScale;

		}
	}
}
