/*
 * Picks the poster material by whole game days played, cycling through four. It refreshes on
 * enable, after a load and at midnight.
 */
using UnityEngine;

public class TeahouseTalesPoster : MonoBehaviour
{
	public Material WitchTale;
	public Material MusicShow1;
	public Material PauperTale;
	public Material SailorTale;

	void Refresh()
	{
		// For example, 6.4 days floors to 6, and 6 % 4 = 2 selects PauperTale.
		int whichMaterial = Mathf.FloorToInt(TimeCycler.GameDaysPlayed)%4;
		if(whichMaterial==0){
			GetComponent<MeshRenderer>().material = WitchTale;
    }else if(whichMaterial==1){
			GetComponent<MeshRenderer>().material = MusicShow1;
    }else if(whichMaterial==2){
			GetComponent<MeshRenderer>().material = PauperTale;
    } else {
			GetComponent<MeshRenderer>().material = SailorTale;
    }
	}

  void OnEnable () {
    SaveLoad.OnLoadGame += Refresh;
		TodEvents.OnMidnight += Refresh;
		Refresh();
  }

  void OnDisable () {
		SaveLoad.OnLoadGame -= Refresh;
		TodEvents.OnMidnight -= Refresh;
	}
}
