/*
 * Mission variant that reads two integer settings and five per-bonus values from XML, in addition
 * to what the base class parses.
 */
using System.Xml;

public class CollectMission : Mission
{
	private int m_isUse;

	private int m_isAfterFall;

	private int[] m_usedBonuses = new int[5];

	/// <summary>
	/// Indices 0 to 4 hold the doublex, magnet, helmet, fly and rewind attribute values, in that
	/// order; any other index throws.
	/// </summary>
	public int this[int index]
	{
		get
		{
			return this.m_usedBonuses[index];
		}
		set
		{
			this.m_usedBonuses[index] = value;
		}
	}

	public int IsUse
	{
		get
		{
			return this.m_isUse;
		}
		set
		{
			this.m_isUse = value;
		}
	}

	public int IsAfterFall
	{
		get
		{
			return this.m_isAfterFall;
		}
		set
		{
			this.m_isAfterFall = value;
		}
	}

	public override void InitWithNode(XmlNode node)
	{
		base.InitWithNode(node);
		// If a value is not an integer, TryParse writes 0.
		int.TryParse(node.Attributes["isused"].Value, out this.m_isUse);
		int.TryParse(node.Attributes["afterfall"].Value, out this.m_isAfterFall);
		int.TryParse(node.Attributes["doublex"].Value, out this.m_usedBonuses[0]);
		int.TryParse(node.Attributes["magnet"].Value, out this.m_usedBonuses[1]);
		int.TryParse(node.Attributes["helmet"].Value, out this.m_usedBonuses[2]);
		int.TryParse(node.Attributes["fly"].Value, out this.m_usedBonuses[3]);
		int.TryParse(node.Attributes["rewind"].Value, out this.m_usedBonuses[4]);
	}
}
