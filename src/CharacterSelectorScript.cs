/*
 * Lays out the items of three rooms (characters, kites, boards) in rows along local x, and slides
 * a row when its selection changes. This object's own transform moves vertically to the active
 * room's height from m_camPositions. OnEnable loads each room's stored selection from PlayerPrefs
 * and shifts each row left by the selection times that room's offset. GoLeft and GoRight change
 * the active room's index and start a slide. Update plays the slide on the room held in
 * m_selectedBefore and ends it with a snap to the exact layout.
 */
using UnityEngine;

public class CharacterSelectorScript : MonoBehaviour
{
	public enum ERoom
	{
		eCharacters,
		eKites,
		eBoards
	}

	private enum ESwitchDirection
	{
		eNone,
		eSwitchLeft,
		eSwitchRight
	}

	public Transform[] m_characters;

	/// <summary>
	/// Base local x for each character, matched by index to m_characters; the kite and board arrays
	/// work the same way for their rows.
	/// </summary>
	public float[] m_charPositions;

	public float[] m_kitePositions;

	public float[] m_boardPositions;

	/// <summary>
	/// Spacing between neighbouring items, indexed by ERoom; it is both the shift per selection
	/// step and the distance one slide travels.
	/// </summary>
	public float[] m_posOffsets;

	/// <summary>
	/// Selected item per room, indexed by ERoom; GoLeft and GoRight keep it between 0 and the row
	/// length minus one.
	/// </summary>
	private int[] m_currSelIdx;

	private bool m_switchAnimStarted;

	/// <summary>
	/// Distance slid so far in the running slide, compared against the room's offset to end it.
	/// </summary>
	private float m_animTime;

	public float m_animSpeed;

	public Transform[] m_kites;

	public Transform[] m_boards;

	public float[] m_camPositions;

	private Vector3 m_charPos = new Vector3(0f, 0.742879f, -0.861681f);

	private CharacterSelectorScript.ERoom m_selectedRoom;

	/// <summary>
	/// Room whose row is animating; it follows m_selectedRoom except while a slide runs.
	/// </summary>
	private CharacterSelectorScript.ERoom m_selectedBefore;

	private CharacterSelectorScript.ESwitchDirection m_currDirection;

	private float startTime;

	private Vector2 startPos;

	private bool couldBeSwipe;

	private TouchPhase m_oldPhase;

	public float minSwipeDist = 0.05f;

	public float lastSwipeTime;

	private void OnEnable()
	{
		this.m_currSelIdx = new int[3];
		this.m_currSelIdx[(int)CharacterSelectorScript.ERoom.eCharacters] = PlayerPrefs.GetInt("SelectedCharacter", 0);
		this.m_currSelIdx[(int)CharacterSelectorScript.ERoom.eKites] = PlayerPrefs.GetInt("SelectedKite", 0);
		this.m_currSelIdx[(int)CharacterSelectorScript.ERoom.eBoards] = PlayerPrefs.GetInt("SelectedBoard", 0);
		// Characters are moved under the child named Characters of this object's parent, so the
		// positions set below are local to that object.
		Transform charactersParent = base.transform.parent.FindChild("Characters");
		Transform[] characters = this.m_characters;
		for (int i = 0; i < characters.Length; i++)
		{
			characters[i].parent = charactersParent;
		}
		for (int j = 0; j < this.m_characters.Length; j++)
		{
			Vector3 charPos = this.m_charPos;
			// Each selected step shifts the row left by one offset: with positions 0, 2, 4, offset
			// 2 and selection 1, the x values become -2, 0, 2, putting item 1 on the first slot.
			charPos.x = this.m_charPositions[j] - this.m_currSelIdx[(int)CharacterSelectorScript.ERoom.eCharacters] * this.m_posOffsets[(int)CharacterSelectorScript.ERoom.eCharacters];
			this.m_characters[j].localPosition = charPos;
			Quaternion localRotation = this.m_characters[j].localRotation;
			// Characters also take the y and z of m_charPos and a fixed 180 degree turn about y;
			// kites and boards keep their own y and z.
			localRotation.eulerAngles = new Vector3(0f, 180f, 0f);
			this.m_characters[j].localRotation = localRotation;
		}
		for (int k = 0; k < this.m_kites.Length; k++)
		{
			Vector3 localPosition = this.m_kites[k].localPosition;
			localPosition.x = this.m_kitePositions[k] - this.m_currSelIdx[(int)CharacterSelectorScript.ERoom.eKites] * this.m_posOffsets[(int)CharacterSelectorScript.ERoom.eKites];
			this.m_kites[k].localPosition = localPosition;
		}
		for (int l = 0; l < this.m_boards.Length; l++)
		{
			Vector3 localPosition = this.m_boards[l].localPosition;
			localPosition.x = this.m_boardPositions[l] - this.m_currSelIdx[(int)CharacterSelectorScript.ERoom.eBoards] * this.m_posOffsets[(int)CharacterSelectorScript.ERoom.eBoards];
			this.m_boards[l].localPosition = localPosition;
		}
		this.m_switchAnimStarted = false;
		this.m_animTime = 0f;
		this.m_currDirection = CharacterSelectorScript.ESwitchDirection.eNone;
		this.m_selectedRoom = CharacterSelectorScript.ERoom.eCharacters;
		this.m_selectedBefore = CharacterSelectorScript.ERoom.eCharacters;
		base.transform.localPosition = new Vector3(base.transform.localPosition.x, this.m_camPositions[(int)this.m_selectedRoom], base.transform.localPosition.z);
	}

	private void OnDisable()
	{
	}

	public CharacterSelectorScript.ERoom GetCurrentRoom()
	{
		return this.m_selectedRoom;
	}

	public int GetCurrentRoomSelection()
	{
		return this.m_currSelIdx[(int)this.m_selectedRoom];
	}

	public void GoLeft()
	{
		// At index 0 nothing happens; a lower index needs the row to move right, hence
		// eSwitchRight.
		if (this.m_currSelIdx[(int)this.m_selectedRoom] == 0)
		{
			return;
		}
		this.m_currSelIdx[(int)this.m_selectedRoom]--;
		this.m_currDirection = CharacterSelectorScript.ESwitchDirection.eSwitchRight;
		this.m_animTime = 0f;
		this.m_switchAnimStarted = true;
	}

	public void GoRight()
	{
		// The active room's row is used only for its length, as the upper bound of the index.
		Transform[] roomItems = (this.m_selectedRoom != CharacterSelectorScript.ERoom.eCharacters) ? ((this.m_selectedRoom != CharacterSelectorScript.ERoom.eKites) ? this.m_boards : this.m_kites) : this.m_characters;
		if (this.m_currSelIdx[(int)this.m_selectedRoom] == roomItems.Length - 1)
		{
			return;
		}
		this.m_currSelIdx[(int)this.m_selectedRoom]++;
		this.m_currDirection = CharacterSelectorScript.ESwitchDirection.eSwitchLeft;
		this.m_animTime = 0f;
		this.m_switchAnimStarted = true;
	}

	public void SelectRoom(string roomName)
	{
		if (roomName == "Characters")
		{
			this.m_selectedRoom = CharacterSelectorScript.ERoom.eCharacters;
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, this.m_camPositions[(int)this.m_selectedRoom], base.transform.localPosition.z);
		}
		if (roomName == "Kites")
		{
			this.m_selectedRoom = CharacterSelectorScript.ERoom.eKites;
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, this.m_camPositions[(int)this.m_selectedRoom], base.transform.localPosition.z);
		}
		if (roomName == "Boards")
		{
			this.m_selectedRoom = CharacterSelectorScript.ERoom.eBoards;
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, this.m_camPositions[(int)this.m_selectedRoom], base.transform.localPosition.z);
		}
		// While a slide runs, the room it animates is kept so a room change can't redirect the
		// half-finished move; the slide's end takes up the room shown.
		if (!this.m_switchAnimStarted)
		{
			this.m_selectedBefore = this.m_selectedRoom;
		}
	}

	private void Update()
	{
		if (!this.m_switchAnimStarted)
		{
			return;
		}
		if (this.m_currDirection == CharacterSelectorScript.ESwitchDirection.eNone)
		{
			return;
		}
		Transform[] roomItems = (this.m_selectedBefore != CharacterSelectorScript.ERoom.eCharacters) ? ((this.m_selectedBefore != CharacterSelectorScript.ERoom.eKites) ? this.m_boards : this.m_kites) : this.m_characters;
		// Every item moves by the same amount each frame, so the row keeps its spacing while it
		// slides.
		float step = Time.deltaTime * this.m_animSpeed;
		for (int i = 0; i < roomItems.Length; i++)
		{
			Vector3 localPosition = roomItems[i].localPosition;
			localPosition.x += ((this.m_currDirection != CharacterSelectorScript.ESwitchDirection.eSwitchLeft) ? step : (-step));
			roomItems[i].localPosition = localPosition;
		}
		this.m_animTime += step;
		// Steps usually overshoot the offset, so the row is snapped to the layout formula: with
		// step 0.16 and offset 2, the thirteenth frame reaches 2.08 and ends the slide at exact
		// positions.
		if (this.m_animTime >= this.m_posOffsets[(int)this.m_selectedBefore])
		{
			for (int j = 0; j < roomItems.Length; j++)
			{
				Vector3 localPosition = roomItems[j].localPosition;
				float baseX = (this.m_selectedBefore != CharacterSelectorScript.ERoom.eCharacters) ? ((this.m_selectedBefore != CharacterSelectorScript.ERoom.eKites) ? this.m_boardPositions[j] : this.m_kitePositions[j]) : this.m_charPositions[j];
				localPosition.x = baseX - this.m_currSelIdx[(int)this.m_selectedBefore] * this.m_posOffsets[(int)this.m_selectedBefore];
				roomItems[j].localPosition = localPosition;
			}
			this.m_switchAnimStarted = false;
			this.m_animTime = 0f;
			this.m_currDirection = CharacterSelectorScript.ESwitchDirection.eNone;
			// A room chosen during the slide now becomes the one that later slides animate.
			this.m_selectedBefore = this.m_selectedRoom;
		}
	}
}
