/*
 * Holds a mission's six integer settings, read from an XML node after the base class reads the
 * same node, and exposes each through a read-write property. The constructor zeroes every field,
 * so a mission not built from a node reports 0 for all six.
 */
using System.Xml;
using UnityEngine;

public class ScoreMission : Mission
{
	private int m_withPowers;

	private int m_inputMode;

	private int m_cameraMode;

	private int m_sliding;

	private int m_jumping;

	private int m_coins;

	public ScoreMission()
	{
		m_withPowers = 0;
		m_inputMode = 0;
		m_cameraMode = 0;
		m_sliding = 0;
		m_jumping = 0;
		m_coins = 0;
	}

	public override void InitWithNode(XmlNode node)
	{
		base.InitWithNode(node);
		// If an attribute's text is not an integer (for example "yes"), TryParse stores 0 in the
		// field. If the attribute is absent, the indexer returns null and reading .Value throws,
		// so all six attributes must be present.
		int.TryParse(node.Attributes["powerups"].Value, out m_withPowers);
		int.TryParse(node.Attributes["inputmode"].Value, out m_inputMode);
		int.TryParse(node.Attributes["cameramode"].Value, out m_cameraMode);
		int.TryParse(node.Attributes["sliding"].Value, out m_sliding);
		int.TryParse(node.Attributes["jumping"].Value, out m_jumping);
		int.TryParse(node.Attributes["coins"].Value, out m_coins);
	}

	public int WithPowers
	{
		get
		{
			return m_withPowers;
		}
		set
		{
			m_withPowers = value;
		}
	}

	public int InputMode
	{
		get
		{
			return m_inputMode;
		}
		set
		{
			m_inputMode = value;
		}
	}

	public int CameraMode
	{
		get
		{
			return m_cameraMode;
		}
		set
		{
			m_cameraMode = value;
		}
	}

	public int Sliding
	{
		get
		{
			return m_sliding;
		}
		set
		{
			m_sliding = value;
		}
	}

	public int Jumping
	{
		get
		{
			return m_jumping;
		}
		set
		{
			m_jumping = value;
		}
	}

	public int Coins
	{
		get
		{
			return m_coins;
		}
		set
		{
			m_coins = value;
		}
	}
}
