/*
 * Holds fixed names and values used across the game: shader and effect names, PlayerPrefs keys,
 * camera and kite vectors, and rewind settings. Each property is static and read-only in practice,
 * because every private setter is empty and each getter rebuilds its value on every read.
 */
using UnityEngine;

public class Storage {

	/// <summary>
	/// The choice is made on each read, so it follows DeviceManager.isWeakDevice() at that moment
	/// rather than a cached result.
	/// </summary>
	public static string WaterName
	{
		get
		{
			if (DeviceManager.isWeakDevice ())
				return "SimpleWaterEffect";
			else
				return "WaterEffect";
		}
		
		private set { }
	}
	
	public static string TransparentShader
	{
		get
		{
			return "Transparent/VertexLit";
		}
		
		private set { }
	}
	
	public static string UnlitCutoutShader
	{
		get
		{
			return "Unlit/Transparent Cutout";	
		}
		
		private set { }
	}
	
	public static string IlluminShader
	{
		get
		{
			return "Self-Illumin/Bumped Diffuse";	
		}
		
		private set { }
	}
	
	public static string IlluminDiffuseShader
	{
		get
		{
			return "Self-Illumin/Diffuse";	
		}
		
		private set { }
	}
	
	/// <summary>
	/// These are PlayerPrefs keys; TutorialTriggerScript reads InputModePrefName with a default of
	/// 1.
	/// </summary>
	public static string LineModePrefName
	{
		get
		{
			return "LineMode";	
		}
		
		private set { }
	}
	
	public static string InputModePrefName
	{
		get
		{
			return "InputMode";	
		}
		
		private set { }
	}
	
	public static string CameraModePrefName
	{
		get
		{
			return "CameraMode";	
		}
		
		private set { }
	}
	
	public static string OrientationPrefName
	{
		get
		{
			return "Orientation";	
		}
		
		private set { }
	}
	
	/// <summary>
	/// Each vector getter returns a new struct on every call, so changing a returned value never
	/// alters the constant.
	/// </summary>
	public static Vector3 CameraThirdPersonMode2Position
	{
		get
		{
			return new Vector3(0.0f, 8.7f, -9.45f);
		}
		
		private set { }
	}
	
	public static Vector3 CameraRotAnglesPortrait
	{
		get
		{
			return new Vector3 (6.476354f, 0.0f, 0.0f);
		}
		private set { }
	}
	
	public static Vector3 CameraTargetPortrait
	{
		get
		{
			return new Vector3 (0.0f, 9.5f, -17.58f);
		}
		private set { }
	}
	
	public static Vector3 KitePosPortrait
	{
		get
		{
			return new Vector3 (0.0f, 0.0f, 11.0f);
		}
		private set { }
	}
	
	public static Vector3 KiteTargetPortrait
	{
		get
		{
			return new Vector3 (0.0f, 4.339183f, 0.0f);
		}
		private set { }
	}
	
	public static Vector3 KiteScalePortrait
	{
		get
		{
			return new Vector3 (0.05556528f, 0.05041775f, 0.05556528f);
		}
		private set { }
	}	

	public static int RewindArrayCount
	{
		get
		{
			return 160;
		}
		private set { }
	}
	
	public static float RewindDuration
	{
		get
		{
			return 3.0f;	
		}
		
		private set { }
	}
	
	public static string RewindUserPref
	{
		get
		{
			return "RewindCount";	
		}
		
		private set { }
	}
	
}
