/*
 * Reacts to the character colliding with an obstacle piece, using one CharacterScript shared by
 * every instance and found once from the object named Character. A hit either smashes the obstacle
 * (head start, or SelectedBoard 11 against short obstacles or palms outside a swipe trigger),
 * smashes it by using up the helmet, or kills the character with a sound and pose chosen by the
 * obstacle's tag. Smashing disables the obstacle's whole group when one is found and records
 * stones and palms in the stats. After a helmet hit, death stays blocked for 0.2 seconds until
 * ActivateDieState runs.
 */
using UnityEngine;

public class CharacterDeath : MonoBehaviour
{
    /// <summary>
    /// Static, so only the first Awake that finds it null performs the scene search.
    /// </summary>
    private static CharacterScript s_charScript;
    /// <summary>
    /// Stops a second collision from being handled once this piece is smashed; OnEnable clears it
    /// so a re-enabled piece can be hit again.
    /// </summary>
    private bool m_isDestroyed;

    void Awake()
    {
        if (s_charScript == null)
        {
            s_charScript = GameObject.Find("Character").GetComponent<CharacterScript>();
        }
    }

    void Start()
    {
        m_isDestroyed = false;

        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().castShadows = false;
            GetComponent<Renderer>().receiveShadows = false;
        }

        if (transform.parent.GetComponent<Renderer>() != null)
        {
            transform.parent.GetComponent<Renderer>().castShadows = false;
            transform.parent.GetComponent<Renderer>().receiveShadows = false;
        }
    }
    void OnEnable()
    {
        m_isDestroyed = false;
    }

    /// <summary>
    /// Runs through Invoke 0.2 seconds after a helmet hit and lets the character die again.
    /// </summary>
    void ActivateDieState()
    {
        s_charScript.m_charCanDie = true;
    }

    void OnCollisionEnter(Collision other)
    {        
        // When dying is off, only a swipe trigger lets the hit through. There, neither the board
        // rule nor the helmet applies, so without a head start the character dies.
        if (m_isDestroyed ||
            s_charScript.m_rewindStarted ||
            (!s_charScript.m_charCanDie && !CharacterScript.s_isInSwipeTrigger)|| 
            s_charScript.m_characterDied)
            return;

        if (other.gameObject.tag == "Character")
        {
            
            if (s_charScript.m_headStartActive ||
                (PlayerPrefs.GetInt("SelectedBoard", 0) == 11 && (gameObject.tag == "ShortObstacle" || gameObject.name.ToLower().Contains("palm")) && !CharacterScript.s_isInSwipeTrigger))
            {
                // Any material whose name contains "rock", in any case, counts as one destroyed
                // stone.
                if(GetComponent<Renderer>() != null && GetComponent<Renderer>().material.name.ToLower().Contains("rock"))
                {
                    s_charScript.m_statsManager.RegisterAction(StatsManager.EStatsAction.eDestroyStone);
                }

                m_isDestroyed = true;
                // When a group root is found, the whole group is disabled and its palm children
                // are counted. Otherwise only this piece is disabled and counted.
                Transform rootObject = GetRootObject();
                if (rootObject != null)
                {
                    int childPalmCount = ChildPalmCount(rootObject);
                    for (int i = 0; i < childPalmCount; i++)
                    {
                        s_charScript.m_statsManager.RegisterAction(StatsManager.EStatsAction.eDestroyPalm);
                    }

                    rootObject.gameObject.SetActive(false);
                    // The head-start branch stores the disabled transform on the character script;
                    // the helmet branch does not.
                    s_charScript.m_destroyedObj = rootObject;
                }
                else
                {
                    if(gameObject.name.ToLower().Contains("palm"))
                    {
                        s_charScript.m_statsManager.RegisterAction(StatsManager.EStatsAction.eDestroyPalm);
                    }

                    gameObject.SetActive(false);
                    s_charScript.m_destroyedObj = transform;
                }
                s_charScript.EmitDestroyParticle();
            }
            else if (s_charScript.m_helmetActive && s_charScript.m_charCanDie && !CharacterScript.s_isInSwipeTrigger)
            {
                // Cancels a pending re-enable from an earlier helmet hit, so the 0.2 second window
                // restarts from this hit.
                CancelInvoke("ActivateDieState");

                if (GetComponent<Renderer>() != null && GetComponent<Renderer>().material.name.ToLower().Contains("rock"))
                {
                    s_charScript.m_statsManager.RegisterAction(StatsManager.EStatsAction.eDestroyStone);
                }

                m_isDestroyed = true;
                Transform rootObject = GetRootObject();
                if (rootObject != null)
                {
                    int childPalmCount =ChildPalmCount(rootObject);
                    for (int i = 0; i < childPalmCount; i++)
                    {
                        s_charScript.m_statsManager.RegisterAction(StatsManager.EStatsAction.eDestroyPalm);
                    }
                    rootObject.gameObject.SetActive(false);
                }
                else
                {
                    if (gameObject.name.ToLower().Contains("palm"))
                    {
                        s_charScript.m_statsManager.RegisterAction(StatsManager.EStatsAction.eDestroyPalm);
                    }

                    gameObject.SetActive(false);
                }
                // Gets whichever object was just disabled: the group root or this piece.
                s_charScript.DestroyHelmet(rootObject != null ? rootObject.gameObject : gameObject);

                s_charScript.m_charCanDie = false;
                Invoke("ActivateDieState", 0.2f);
            }
            else
            {
                
                // The delay stays 0 here; an untagged or other tag plays no sound and dies with
                // both flags false.
                float gameOverDelay = 0.0f;
                bool charForward = false;
                bool fall = false;
                // ShortObstacle throws the character forward with the low-obstacle sound.
                // MedObstacle stops it in place, and HoleObstacle makes it fall, both with the
                // medium-obstacle sound.
                switch (gameObject.tag)
                {
                    case "ShortObstacle":                        
                        charForward = true;
                        fall = false;
                        Camera.main.GetComponent<SoundsManager>().PlaySound(s_charScript.m_fxSources[(int)CharacterScript.EFXSounds.eLowObsDeath].GetComponent<AudioSource>(), s_charScript.m_fxSounds[(int)CharacterScript.EFXSounds.eLowObsDeath]);
                        break;
                    case "MedObstacle":
                        
                        charForward = false;
                        fall = false;
                        Camera.main.GetComponent<SoundsManager>().PlaySound(s_charScript.m_fxSources[(int)CharacterScript.EFXSounds.eMedObsDeath].GetComponent<AudioSource>(), s_charScript.m_fxSounds[(int)CharacterScript.EFXSounds.eMedObsDeath]);
                        break;
                    case "HoleObstacle":
                        
                        charForward = false;
                        fall = true;
                        Camera.main.GetComponent<SoundsManager>().PlaySound(s_charScript.m_fxSources[(int)CharacterScript.EFXSounds.eMedObsDeath].GetComponent<AudioSource>(), s_charScript.m_fxSounds[(int)CharacterScript.EFXSounds.eMedObsDeath]);
                        break;
                }

                s_charScript.CharacterDie(charForward, fall, gameOverDelay);
            }
        }
    }

    /// <summary>
    /// Counts direct children only, and only those that have a Renderer and whose name contains
    /// "palm" in any case. For example, children "Palm_A" and "palm_b" with renderers plus "Rock"
    /// give 2.
    /// </summary>
    int ChildPalmCount(Transform transPar)
    {
        int result = 0;
        for (int i = 0; i < transPar.childCount; i++)
        {
            if(transPar.GetChild(i).GetComponent<Renderer>() != null && transPar.GetChild(i).gameObject.name.ToLower().Contains("palm"))
            {
                result++;
            }
        }
        
        return result;
    }

    /// <summary>
    /// Climbs from the parent to the ancestor whose own parent is named "Obstacles", or returns
    /// null if there is none. For Obstacles &gt; Group &gt; Piece it returns Group. For Obstacles
    /// &gt; Piece the climb starts at Obstacles itself, finds no match and ends at null.
    /// </summary>
    Transform GetRootObject()
    {
        Transform parentIter = transform.parent;

        while (parentIter != null)
        {
            if(parentIter.parent != null && parentIter.parent.name == "Obstacles")
            {
                break;
            }
            parentIter = parentIter.parent;            
        }

        return parentIter;
    }
}
