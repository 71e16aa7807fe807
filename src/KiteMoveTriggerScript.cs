/*
 * Lifts the kite anchor to a set height while a collider tagged Kite is inside this trigger, and
 * lowers it again on exit.
 */
using UnityEngine;

public class KiteMoveTriggerScript : MonoBehaviour
{
    #region Public Fields
    public Transform m_kitePos;
    public float m_kiteHeightInTrigger;
    #endregion
    #region MonoBehaviour Implementation
	void Start ()
    {
	}
	
	void Update ()
    {
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Kite")
            return;
        Vector3 kitePosition    = m_kitePos.localPosition;
        // Only the local y changes; x and z are kept.
        kitePosition.y          = m_kiteHeightInTrigger;
        m_kitePos.localPosition = kitePosition;
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag != "Kite")
            return;
        Vector3 kitePosition    = m_kitePos.localPosition;
        // Exit sets y to 0, not to the height it had before entering.
        kitePosition.y          = 0f;
        m_kitePos.localPosition = kitePosition;
    }
    #endregion
}
