using UnityEngine;

public class ApplyFade : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{	//Объекты укрываются флеймом при появлении
		// Assumes children named "Obstacles" and "BonucesParent" exist; a missing one gives a null
		// transform and the loop throws.
		Transform obstacles = transform.FindChild ("Obstacles");
		for (int i=0; i <obstacles.childCount; i++) {
			Transform child = obstacles.GetChild (i);
			if (child.name.Contains ("Obstacle")){
				child.gameObject.AddComponent<FadeInScript> ();
			}
			if (child.name.Contains ("Shake")) {
				// For "Shake" objects only the first child fades, and for "Palm" every direct
				// child fades, not the parent itself.
				child.GetChild(0).gameObject.AddComponent<FadeInScript>();
			}
			if (child.name.Contains ("Palm")) {
				for (int j= 0; j < child.childCount; j++) {
					child.GetChild(j).gameObject.AddComponent<FadeInScript>();
				}
			}
		} //END Объекты укрываются флеймом при появлении
		
		//Бонусы укрываются флеймом при появлении
		Transform bonuses = transform.FindChild ("BonucesParent");
		for (int i=0; i <bonuses.childCount; i++) {
			Transform child = bonuses.GetChild (i);
			// Each bonus fades through its first child, which holds the renderer; a bonus with no
			// children throws here.
			child.GetChild(0).gameObject.AddComponent<FadeInScript> ();
			
		}	//END Бонусы укрываются флеймом при появлении
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
