/*
 * Holds the targets of a stats mission: a turn count plus jump, slide and destroy targets per
 * obstacle. InitWithNode reads them from XML attributes, and StatsManager reads them through the
 * getters, sums them and counts matching events.
 */
using UnityEngine;
using System.Xml;

public class StatsMission : Mission 
{
    private int m_turnCount;
    /// <summary>
    /// Jump slots 0-3 are boat, palms, bridge and jump-slide; slide 0 is stone and 1 bridge;
    /// destroy 0 is stone and 1 palms. Indices outside these sizes throw.
    /// </summary>
    private int[] m_jumpObjs = new int[4];
    private int[] m_slideObjs = new int[2];
    private int[] m_destroyObjs = new int[2];

    public StatsMission()
    {
        m_turnCount = 0;
    }

    public void set_jumpObjs(int indx, int value)
    {
        m_jumpObjs[indx] = value;
    }

    public void set_slideObjs(int indx, int value)
    {
        m_slideObjs[indx] = value;
    }

    public void set_destroyObjs(int indx, int value)
    {
        m_destroyObjs[indx] = value;
    }

    public int get_jumpObjs(int indx)
    {
        return m_jumpObjs[indx];
    }

    public int get_slideObjs(int indx)
    {
        return m_slideObjs[indx];
    }

    public int get_destroyObjs(int indx)
    {
        return m_destroyObjs[indx];
    }

    public int TurnCount
    {
        get
        {
            return m_turnCount;
        }
        set
        {
            m_turnCount = value;
        }
    }

    /// <summary>
    /// All nine attributes must be present, since .Value is read directly. A value that fails to
    /// parse leaves its target at 0, which StatsManager treats as not counted.
    /// </summary>
    public override void InitWithNode(XmlNode node)
    {
        base.InitWithNode(node);
        int.TryParse(node.Attributes["turncount"].Value, out m_turnCount);
        int.TryParse(node.Attributes["jumpboat"].Value, out m_jumpObjs[0]);
        int.TryParse(node.Attributes["jumppalms"].Value, out m_jumpObjs[1]);
        int.TryParse(node.Attributes["jumpbridge"].Value, out m_jumpObjs[2]);
        int.TryParse(node.Attributes["jumpslide"].Value, out m_jumpObjs[3]);
        int.TryParse(node.Attributes["slidestone"].Value, out m_slideObjs[0]);
        int.TryParse(node.Attributes["slidebridge"].Value, out m_slideObjs[1]);
        int.TryParse(node.Attributes["destroystone"].Value, out m_destroyObjs[0]);
        int.TryParse(node.Attributes["destroypalms"].Value, out m_destroyObjs[1]);
    }
}
