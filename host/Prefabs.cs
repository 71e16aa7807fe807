using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefabs that scripts load by path (Resources.Load): the player rigs under
/// "Assets/PlayerPrefabs/" that CharacterScript.Awake puts under "Character".
/// </summary>
public static class Prefabs
{
	/// <summary>CharacterScript.m_playerPrefStrs: prefab 0 dresses characters 0 to 3, prefab n character n + 3; the last is the skeleton (character 8).</summary>
	public static readonly string[] Players = { "Surfer", "Surfer4", "Surfer5", "Surfer6", "Surfer7", "Skeleton" };

	/// <summary>CharacterScript.m_jumpAnimations: the jump clips of every rig.</summary>
	public static readonly string[] Jumps = { "Jump_1", "Jump_2", "Jump_3" };

	static readonly string[] s_loops = { "Idle", "BonusIdle", "WaterIdle" };
	static readonly string[] s_clips = { "BonusUp", "BonusDown", "MoveLeft", "MoveRight", "BonusLeft", "BonusRight",
		"TurnLeftStart", "TurnLeftEnd", "TurnRightStart", "TurnRightEnd", "Dodge_1", "Dodge_2", "Dodge_2_hang" };

	// Each bone after its parent ("" is the rig): CharacterScript.Awake finds them by name, gives
	// the ragdoll their bodies, and IterateBiped records all of them for the rewind.
	static readonly string[] s_bones =
	{
		"HipsTranslation:", "Hips:HipsTranslation", "Spine:Hips", "Spine1:Spine", "Neck:Spine1", "Head:Neck",
		"LeftArm:Spine1", "LeftForeArm:LeftArm", "LeftHand:LeftForeArm", "RightArm:Spine1", "RightForeArm:RightArm", "RightHand:RightForeArm",
		"LeftUpLeg:Hips", "LeftLeg:LeftUpLeg", "RightUpLeg:Hips", "RightLeg:RightUpLeg", "Board_JNT_Base:", "Stick_JNT_Base:",
	};

	/// <summary>CharacterScript.m_charBiped's length: every bone of the rig.</summary>
	public static int BipedCount => s_bones.Length;

	public static void Register()
	{
		for (int i = 0; i < Players.Length; i++)
		{
			bool skeleton = i == Players.Length - 1;
			Resources.Register("Assets/PlayerPrefabs/" + Players[i], Kit.Prefab(Players[i], p => Player(p, skeleton)));
		}
	}

	static void Player(GameObject p, bool skeleton)
	{
		Animation anim = Kit.Anim(p, s_clips);
		foreach (string c in Jumps) anim.AddClip(c, 1f);
		foreach (string c in s_loops) anim.AddClip(c, 1f, WrapMode.Loop);

		var bones = new Dictionary<string, Transform> { [""] = p.transform };
		foreach (string bone in s_bones)
		{
			string[] b = bone.Split(':');
			GameObject go = Kit.Obj(b[0], bones[b[1]]);
			go.AddComponent<Rigidbody>().isKinematic = true;
			bones[b[0]] = go.transform;
		}
		// The kite's lines hang from the hands; board 11 widens the board's collider.
		Kit.Obj("KiteHangLeft", bones["LeftHand"]);
		Kit.Obj("KiteHangRight", bones["RightHand"]);
		Kit.Box(bones["Board_JNT_Base"].gameObject, new Vector3(4, 0.5f, 1.5f));

		Kit.Obj("KitePos", p.transform, new Vector3(0, 12, 8));
		Kit.Obj(skeleton ? "Skeleton_Spine" : "Surfer1", p.transform).AddComponent<SkinnedMeshRenderer>();
		Kit.Obj("BoardMesh", p.transform).AddComponent<SkinnedMeshRenderer>().rootBone = bones["Board_JNT_Base"];
		Kit.Obj("Stick", p.transform).AddComponent<MeshRenderer>();
	}
}
