/*
 * Shows a badge with a random reward icon, credits the matching reward in PlayerPrefs, and grows
 * the badge and icon from small sizes. After five seconds it hides itself and switches from
 * IngameHUD to GameoverGUI. Each enable restarts the sequence: pending invokes are cancelled,
 * sizes are reset, a new reward is drawn, and the growth ticks and the hide timer are scheduled
 * again. Start scales the insets already present in the scene by the screen factor.
 */
using System;
using UnityEngine;

public class DCCompletionScript : MonoBehaviour
{
	public Texture[] m_dcComplTextures;

	private int m_startSize = 32;

	private int m_dstSize = 512;

	private int m_childStartSize = 16;

	private int m_childDstSize = 256;

	private void Start()
	{
		Rect pixelInset = base.GetComponent<GUITexture>().pixelInset;
		pixelInset.x *= DeviceManager.guiScale();
		pixelInset.y *= DeviceManager.guiScale();
		pixelInset.width *= DeviceManager.guiScale();
		pixelInset.height *= DeviceManager.guiScale();
		base.GetComponent<GUITexture>().pixelInset = pixelInset;
		GUITexture rewardIcon = base.transform.GetChild(0).GetComponent<GUITexture>();
		pixelInset = rewardIcon.pixelInset;
		pixelInset.x *= DeviceManager.guiScale();
		pixelInset.y *= DeviceManager.guiScale();
		pixelInset.width *= DeviceManager.guiScale();
		pixelInset.height *= DeviceManager.guiScale();
		rewardIcon.pixelInset = pixelInset;
	}

	private void OnEnable()
	{
		base.CancelInvoke("GrowCompletion");
		base.CancelInvoke("Deactivate");
		Rect pixelInset = base.GetComponent<GUITexture>().pixelInset;
		// Insets are centred on the object by offsetting x and y by half the size; at scale 1.5
		// the badge starts 48 pixels wide at -24.
		pixelInset.x = -DeviceManager.guiScale() * this.m_startSize / 2f;
		pixelInset.y = -DeviceManager.guiScale() * this.m_startSize / 2f;
		pixelInset.width = DeviceManager.guiScale() * this.m_startSize;
		pixelInset.height = DeviceManager.guiScale() * this.m_startSize;
		base.GetComponent<GUITexture>().pixelInset = pixelInset;
		pixelInset = base.transform.GetChild(0).GetComponent<GUITexture>().pixelInset;
		pixelInset.x = -DeviceManager.guiScale() * this.m_childStartSize / 2f;
		pixelInset.y = -DeviceManager.guiScale() * this.m_childStartSize / 2f;
		pixelInset.width = DeviceManager.guiScale() * this.m_childStartSize;
		pixelInset.height = DeviceManager.guiScale() * this.m_childStartSize;
		base.transform.GetChild(0).GetComponent<GUITexture>().pixelInset = pixelInset;
		// Range with integers excludes the upper bound, so the index runs from 0 to Length minus
		// one; the texture order must match the reward cases below, and indices past 11 credit
		// nothing.
		int rewardIndex = UnityEngine.Random.Range(0, this.m_dcComplTextures.Length);
		base.transform.GetChild(0).GetComponent<GUITexture>().texture = this.m_dcComplTextures[rewardIndex];
		switch (rewardIndex)
		{
		case 0:
			PlayerPrefs.SetInt("HeadstartCount", PlayerPrefs.GetInt("HeadstartCount", 0) + 1);
			break;
		case 1:
			PlayerPrefs.SetInt("RewindCount", PlayerPrefs.GetInt("RewindCount", 0) + 1);
			break;
		case 2:
			PlayerPrefs.SetInt("RewindCount", PlayerPrefs.GetInt("RewindCount", 0) + 2);
			break;
		case 3:
			PlayerPrefs.SetInt("BonusMultiplier", PlayerPrefs.GetInt("BonusMultiplier", 0) + 5);
			break;
		case 4:
			PlayerPrefs.SetInt("HeadstartCount", PlayerPrefs.GetInt("HeadstartCount", 0) + 3);
			break;
		case 5:
			PlayerPrefs.SetInt("RewindCount", PlayerPrefs.GetInt("RewindCount", 0) + 3);
			break;
		case 6:
			PlayerPrefs.SetInt("HeadstartCount", PlayerPrefs.GetInt("HeadstartCount", 0) + 5);
			break;
		case 7:
			PlayerPrefs.SetInt("CoinsCount", PlayerPrefs.GetInt("CoinsCount", 0) + 100);
			break;
		case 8:
			PlayerPrefs.SetInt("CoinsCount", PlayerPrefs.GetInt("CoinsCount", 0) + 200);
			break;
		case 9:
			PlayerPrefs.SetInt("CoinsCount", PlayerPrefs.GetInt("CoinsCount", 0) + 300);
			break;
		case 10:
			PlayerPrefs.SetInt("CoinsCount", PlayerPrefs.GetInt("CoinsCount", 0) + 500);
			break;
		case 11:
			PlayerPrefs.SetInt("CoinsCount", PlayerPrefs.GetInt("CoinsCount", 0) + 1000);
			break;
		}
		base.InvokeRepeating("GrowCompletion", 0.02f, 0.02f);
		base.Invoke("Deactivate", 5f);
	}

	private void Deactivate()
	{
		base.gameObject.SetActive(false);
		// After hiding, the screen passes from IngameHUD to GameoverGUI; both are looked up by
		// object name on each call.
		GameObject.Find("IngameHUD").GetComponent<IngameHUD>().enabled = false;
		GameObject.Find("GameoverGUI").GetComponent<GameoverGUI>().enabled = true;
	}

	private void GrowCompletion()
	{
		Rect pixelInset = base.GetComponent<GUITexture>().pixelInset;
		// Grows by 20% per 0.02 s tick; the inset is already scaled to the screen.
		int newSize = (int)(pixelInset.width * 1.2f);
		pixelInset.x = -(float)newSize / 2f;
		pixelInset.y = -(float)newSize / 2f;
		pixelInset.width = newSize;
		pixelInset.height = newSize;
		base.GetComponent<GUITexture>().pixelInset = pixelInset;
		// Growth stops on the first tick at or above 512 times the scale: at scale 1.5 the badge
		// goes 48, 57, 68 through 708, 849, stopping after 16 ticks (about 0.32 s), slightly past
		// 768.
		if (pixelInset.width >= (int)(this.m_dstSize * DeviceManager.guiScale()))
		{
			base.CancelInvoke("GrowCompletion");
		}
		pixelInset = base.transform.GetChild(0).GetComponent<GUITexture>().pixelInset;
		// The icon grows on the same ticks, including the one that stops the badge, because it is
		// resized after the cancel check.
		newSize = (int)(pixelInset.width * 1.2f);
		pixelInset.x = -(float)newSize / 2f;
		pixelInset.y = -(float)newSize / 2f;
		pixelInset.width = newSize;
		pixelInset.height = newSize;
		base.transform.GetChild(0).GetComponent<GUITexture>().pixelInset = pixelInset;
	}
}
