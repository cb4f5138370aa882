/*
 * Starts a named storm the first time the player comes within Distance of this object, and ends
 * all storms after the player leaves. A saved token keyed by the GameObject name stops the storm
 * from starting again on later visits. Ending waits until a little game time has passed since the
 * last start.
 */
using UnityEngine;

public class StormZone : MonoBehaviour {
	public string StormName = "Heavy Storm";
	public float Distance = 50f;
	private bool m_isWithin = false;
	bool queueEnd =  false;
	float timeOfLastStart = -1000;
	bool isWithin{
		set{
			if(value==m_isWithin){ return;}
			if(value==true){
				// Objects with the same name share one token, so only the first of them to be
				// entered starts its storm.
				if(!Tokens.GetBool(this.gameObject.name)){
					queueEnd = false;					
					StormManager.StartStorm(StormName);
					timeOfLastStart = TimeCycler.GameDaysPlayed;
					Tokens.SetBool(this.gameObject.name, true);				
				}
			}else{
				queueEnd = true;			
			}
			m_isWithin = value;		
		}
	}
  void Update () {
		isWithin = Vector3.Distance(Quarirex.Player.position, this.transform.position)<Distance;
		if(queueEnd&&(TimeCycler.GameDaysPlayed - timeOfLastStart)>0.03f){
			queueEnd = false;
			StormManager.EndAllStorms();		
		}
  }
  void OnDrawGizmosSelected() {
    Gizmos.DrawSphere(transform.position, Distance);
  }
}
