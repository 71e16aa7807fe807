/*
 * Chains random animation clips from m_animNames, each one scheduled with Invoke to start once the
 * previous clip's length has passed.
 */
using UnityEngine;

public class MenuCharacterAnimator : MonoBehaviour
{
    #region Public Fields
    public string[] m_animNames;
    public bool m_withAdvancedAnims;
    #endregion
    #region MonoBehaviour Implementation
    void Start()
    {
        // The first pick waits for the length of the first named clip.
        Invoke("PlayRandomAnim", GetComponent<Animation>()[m_animNames[0]].length);
    }
    #endregion
    #region Private Methods
    private void PlayRandomAnim()
    {
        // Any index can be drawn, so the same clip may play twice in a row.
        string tempName     = m_animNames.Length > 1 ? 
            m_animNames[Random.Range(0, m_animNames.Length)] :
            m_animNames[0];

        GetComponent<Animation>().Stop();
        GetComponent<Animation>().Play(tempName);
        Invoke("PlayRandomAnim", GetComponent<Animation>()[tempName].length);
    }
    #endregion
}
