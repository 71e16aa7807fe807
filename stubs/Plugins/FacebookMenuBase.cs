// Stand-in for MenuBase of the Facebook SDK for Unity examples: a screen that lays out rows of
// immediate GUI controls, shows a status line and the last response.
using UnityEngine;

namespace Facebook.Unity.Example
{
	public abstract class MenuBase : MonoBehaviour
	{
		const float c_rowHeight = 40, c_margin = 10;
		Rect m_row;

		protected string Status { get; set; } = "Ready";
		protected string LastResponse { get; set; } = string.Empty;

		/// <summary>Draws the screen's own controls between the status and the response.</summary>
		protected abstract void GetGui();

		protected virtual void OnGUI()
		{
			m_row = new Rect(c_margin, c_margin, Screen.width - 2 * c_margin, c_rowHeight);
			GUI.Label(NextRow(), "Status: " + Status);
			GetGui();
			GUI.Label(NextRow(), LastResponse);
		}

		protected bool Button(string label) => GUI.Button(NextRow(), label);

		protected void LabelAndTextField(string label, ref string text)
		{
			Rect row = NextRow();
			float labelWidth = row.width / 3;
			GUI.Label(new Rect(row.x, row.y, labelWidth, row.height), label);
			text = GUI.TextField(new Rect(row.x + labelWidth, row.y, row.width - labelWidth, row.height), text);
		}

		protected void HandleResult(IResult result)
		{
			if (result == null)
			{
				Status = "Null Response";
				LastResponse = string.Empty;
			}
			else if (!string.IsNullOrEmpty(result.Error))
			{
				Status = "Error - Check log for details";
				LastResponse = "Error Response:\n" + result.Error;
			}
			else if (result.Cancelled)
			{
				Status = "Cancelled - Check log for details";
				LastResponse = "Cancelled Response:\n" + result.RawResult;
			}
			else if (!string.IsNullOrEmpty(result.RawResult))
			{
				Status = "Success - Check log for details";
				LastResponse = "Success Response:\n" + result.RawResult;
			}
			else
			{
				Status = "Empty Response";
				LastResponse = string.Empty;
			}
			Debug.Log(LastResponse);
		}

		Rect NextRow()
		{
			Rect r = m_row;
			m_row.y += c_rowHeight + c_margin;
			return r;
		}
	}
}
