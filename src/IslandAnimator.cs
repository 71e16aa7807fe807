/*
 * Moves the object toward negative z at the shared s_moveSpeed each physics step, stops while the
 * game is over, and destroys it once it passes -m_destroyDistance.
 */
using UnityEngine;

public class IslandAnimator : MonoBehaviour {

	public float m_destroyDistance;
	public static float s_moveSpeed = 50.0f;

	void Start () {
	
	}
	
	void FixedUpdate () {
		if( GameManager.s_GameOver )
			return;
		Vector3 pos = transform.position;
		pos.z -= s_moveSpeed * Time.fixedDeltaTime;
		transform.position = pos;

		if( pos.z <= -m_destroyDistance )
			Object.Destroy( gameObject );
	}
}
