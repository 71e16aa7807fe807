/*
 * Moves this object to follow a CharacterScript in one of two modes, chosen from the stored camera
 * mode (default 1) each time it is enabled. Mode 0 keeps a fixed offset from the character's head
 * and hides the head accessory. Mode 1 eases height and road-based yaw toward the camera target
 * and shows the accessory. Other mode values change nothing. Update does nothing once the game is
 * over.
 */
using UnityEngine;

public class FollowCharacter : MonoBehaviour
{
	private Transform m_playerObj;

	public Transform m_charTrans;

	public float m_heightLimit;

	public CharacterScript m_charScript;

	public float m_cameraMoveScale;

	public float m_camRotAngle;

	private float m_rotLerpTime = 4f;

	public Transform m_characterHead;

	public Transform m_cameraTarget;

	public float m_cameraMoveScaleFirstPerson = 0.92f;

	public bool m_useLerp = true;

	private float m_camStartHeight = 7.068879f;

	public Vector3 m_localTrans = Vector3.zero;

	private Vector3 m_cameraLocPos3D = new Vector3(0f, 7.077256f, -9.15025f);

	private float m_multCoeff = 1f;

	private void Start()
	{
		this.m_playerObj = this.m_charScript.transform.FindChild("Player");
		// Board index 9 multiplies the height cap and the height easing speed by 2.5, except in
		// air mode.
		this.m_multCoeff = ((PlayerPrefs.GetInt("SelectedBoard", 0) != 9) ? 1f : 2.5f);
		this.m_heightLimit *= this.m_multCoeff;
	}

	private void OnEnable()
	{
		this.ConfigureCamera(PlayerPrefs.GetInt(Storage.CameraModePrefName, 1));
	}

	private void ConfigureCamera(int cameraMode)
	{
		if (cameraMode != 0)
		{
			if (cameraMode != 1)
			{
				return;
			}
			this.m_useLerp = true;
			this.m_localTrans = Vector3.zero;
			this.m_charTrans = this.m_cameraTarget;
			Camera.main.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, Camera.main.transform.localPosition.y, this.m_cameraLocPos3D.z);
			Camera.main.nearClipPlane = 1f;
			if (!this.m_charScript.m_characterDied && this.m_charScript.m_playerHeadAcc != null)
			{
				this.m_charScript.m_playerHeadAcc.GetComponent<Renderer>().enabled = true;
			}
		}
		else
		{
			this.m_useLerp = false;
			this.m_localTrans = new Vector3(-0.2f, 0.6f, -0.45f);
			this.m_charTrans = this.m_characterHead;
			Camera.main.nearClipPlane = 1f;
			if (!this.m_charScript.m_characterDied && this.m_charScript.m_playerHeadAcc != null)
			{
				this.m_charScript.m_playerHeadAcc.GetComponent<Renderer>().enabled = false;
			}
		}
	}

	private void Update()
	{
		if (GameManager.s_GameOver)
		{
			return;
		}
		if (!this.m_useLerp)
		{
			// The sideways offset follows the character's local x: at x 5.6 and scale 0.92, the x
			// offset becomes -0.2 - 0.92 = -1.12 in the camera's rotated frame.
			float sideOffset = this.m_charScript.transform.localPosition.x / 5.6f * this.m_cameraMoveScaleFirstPerson;
			Vector3 localPosition = new Vector3(this.m_localTrans.x - sideOffset, this.m_localTrans.y, this.m_localTrans.z);
			base.transform.position = this.m_charTrans.position + base.transform.rotation * localPosition;
		}
		else
		{
			Vector3 targetParentPos = this.m_charTrans.parent.localPosition;
			Vector3 cameraPos = base.transform.localPosition;
			cameraPos.x = targetParentPos.x * this.m_cameraMoveScale;
			float targetHeight = this.m_charTrans.position.y;
			// The height target is capped at 21 times the coefficient, or plain 21 in air mode:
			// 52.5 on the ground with board 9.
			if (targetHeight > 21f * ((!this.m_charScript.m_isAirMode) ? this.m_multCoeff : 1f))
			{
				targetHeight = 21f * ((!this.m_charScript.m_isAirMode) ? this.m_multCoeff : 1f);
			}
			// Without forced follow, the height eases toward the target clamped between 0 and
			// start height plus limit; with m_needsCameraFollow it jumps straight to the capped
			// target.
			if (!this.m_charScript.m_needsCameraFollow)
			{
				float heightLerpSpeed = 5f * ((!this.m_charScript.m_isAirMode) ? this.m_multCoeff : 1f);
				cameraPos.y = Mathf.Lerp(cameraPos.y, Mathf.Clamp(targetHeight, 0f, this.m_camStartHeight + this.m_heightLimit), Time.deltaTime * heightLerpSpeed);
			}
			else
			{
				cameraPos.y = targetHeight;
			}
			base.transform.localPosition = cameraPos;
			Quaternion localRotation = base.transform.localRotation;
			// Yaw is the road index times -m_camRotAngle, approached at deltaTime times 4 per
			// frame, so road 1 with 10 degrees aims at -10.
			localRotation.eulerAngles = new Vector3(localRotation.eulerAngles.x, -(float)this.m_charScript.m_currRoad * this.m_camRotAngle, localRotation.eulerAngles.z);
			base.transform.localRotation = Quaternion.Lerp(base.transform.localRotation, localRotation, Time.deltaTime * this.m_rotLerpTime);
		}
	}
}
