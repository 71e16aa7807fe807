/*
 * Mission variant that first lets the base class read its fields, then parses three integer
 * settings from the node's inputmode, flying and magnet attributes.
 */
using System.Xml;

public class CoinMission : Mission
{
	private int m_inputMode = 0;

	private int m_flying = 0;

	private int m_magnet = 0;

	public int InputMode
	{
		get
		{
			return this.m_inputMode;
		}
		set
		{
			this.m_inputMode = value;
		}
	}

	public int Flying
	{
		get
		{
			return this.m_flying;
		}
		set
		{
			this.m_flying = value;
		}
	}

	public int Magnet
	{
		get
		{
			return this.m_magnet;
		}
		set
		{
			this.m_magnet = value;
		}
	}

	public override void InitWithNode(XmlNode node)
	{
		base.InitWithNode(node);
		// If a value is not an integer, TryParse writes 0 into the field.
		int.TryParse(node.Attributes["inputmode"].Value, out this.m_inputMode);
		int.TryParse(node.Attributes["flying"].Value, out this.m_flying);
		int.TryParse(node.Attributes["magnet"].Value, out this.m_magnet);
	}
}
