/*
 * On start, rolls a random integer from 0 to below m_randomMax and, when it is 0, sends
 * CreateBonus to one randomly chosen child.
 */
using UnityEngine;

public class BonusManager : MonoBehaviour
{
    private const int c_createKey = 0;
    public int m_randomMax;

    public static bool s_dcBonusCreated = false;

    void Start()
    {
        int random = Random.Range(0, m_randomMax);
        if (random == c_createKey)
        {
            int randomChild = Random.Range(0, transform.childCount);
            transform.GetChild(randomChild).gameObject.SendMessage("CreateBonus");
        }
 
    }
}
