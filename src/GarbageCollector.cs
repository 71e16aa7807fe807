/*
 * Forces a full garbage collection once every m_frameReq rendered frames.
 */
using UnityEngine;

public class GarbageCollector : MonoBehaviour {

	public int m_frameReq = 30;
	
	void Update () {
		if( Time.frameCount % m_frameReq == 0 )
			System.GC.Collect();
	}
}
