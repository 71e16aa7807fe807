/*
 * Holds one mission's data, loaded from an XML node's attributes. Setting Progress clamps it to
 * the target Value and keeps the Finished flag in step with it.
 */
using UnityEngine;
using System.Xml;

public class Mission 
{
	
	// Data
	private string m_name;
	private string m_description;
	private string m_action;
	private float  m_progress;   
	private int m_finished; 
	private int m_value;
	private int m_isSingleRun;		// Mission is valid just for one single run
	private int m_multiplier;
	private int m_localIndex;
	private int m_skipPrice;
	private bool m_isSpecial;
	private int m_isSkipped;
	private string m_gPlayId;		// Google Play achievement ID
	
	/// <summary>
	/// Progress is assigned while Value is still 0, which sets Finished to 1; the next line resets
	/// it to 0.
	/// </summary>
	public Mission( )
	{
		Name = string.Empty;
		Description = string.Empty;
		Action = string.Empty;
		Progress = 0.0f;
		Finished = 0;
		Value = 0;
		IsSingleRun = 0;
		Multiplier = 1;
		LocalIndex = 1;
		SkipPrice = 0;
		IsSpecial = false;
		m_isSkipped = 0;
		m_gPlayId = string.Empty;
	}
	
	/// <summary>
	/// Every listed attribute must be present, because a missing one gives a null attribute whose
	/// .Value throws. TryParse writes the fields directly, so an unparsable number becomes 0,
	/// Multiplier included, and the Progress setter's clamp and Finished check are skipped.
	/// IsSpecial and IsSkipped are not read.
	/// </summary>
	public virtual void InitWithNode(XmlNode node) 
	{
		
		Name = node.Attributes["name"].Value;
		Description = node.Attributes["description"].Value;
		Action = node.Attributes["action"].Value;
		float.TryParse(node.Attributes["progress"].Value, out m_progress);
		int.TryParse(node.Attributes["finished"].Value, out m_finished);
		int.TryParse(node.Attributes["value"].Value, out m_value);
		int.TryParse(node.Attributes["singlerun"].Value, out m_isSingleRun);
		int.TryParse(node.Attributes["multiplier"].Value, out m_multiplier);
		int.TryParse(node.Attributes["localindex"].Value, out m_localIndex);
		int.TryParse(node.Attributes["skipprice"].Value, out m_skipPrice);
		GooglePlayId = node.Attributes["gpid"].Value;
	}
	
	// Properties	
	
	public string Name
	{
		get 
		{
			return m_name;
		}
		set
		{
			m_name = value;
		}
	}
	
	public string Description
	{
		get 
		{
			return m_description;
		}
		set
		{
			m_description = value;
		}
	}
	
	public string Action
	{
		get 
		{
			return m_action;
		}
		set
		{
			m_action = value;
		}
	}
	
	public float Progress
	{
		get 
		{
			return m_progress;
		}
		set
		{
			// Clamps to 0..Value and compares the truncated result: with Value 10, setting 12.5
			// stores 10 and Finished 1, while 9.7 stores 9.7 and Finished 0. Value must be set
			// first, and with Value 0 any input finishes the mission.
			m_progress = Mathf.Clamp(value, 0, Value);
			if( (int)m_progress >= Value )
			{
				Finished = 1;
				m_progress = Value;
			}
			else
			{
				Finished = 0;
			}
		}
	}
	
	public int Finished
	{
		get 
		{
			return m_finished;
		}
		set
		{
			m_finished = value;
		}
	}
	
	public int IsSingleRun
	{
		get 
		{
			return m_isSingleRun;
		}
		set
		{
			m_isSingleRun = value;
		}
	}
	
	public int Value
	{
		get 
		{
			return m_value;
		}
		set
		{
			m_value = value;
		}
	}

	public int Multiplier
	{
		get 
		{
			return m_multiplier;
		}
		set
		{
			m_multiplier = value;
		}
	}
	
	public int LocalIndex
	{
		get 
		{
			return m_localIndex;
		}
		set
		{
			m_localIndex = value;
		}
	}
	
	public bool IsSpecial
	{
		get
		{
			return m_isSpecial;
		}
		set
		{
			m_isSpecial = value;
		}
	}
	
	public int SkipPrice
	{
		get 
		{
			return m_skipPrice;
		}
		set
		{
			m_skipPrice = value;
		}
	}
	
	public int IsSkipped
	{
		get 
		{
			return m_isSkipped;
		}
		set
		{
			m_isSkipped = value;
		}
	}
	
	public string GooglePlayId
	{
		get 
		{
			return m_gPlayId;
		}
		set
		{
			m_gPlayId = value;
		}
	}
}
