/*
 * Holds one Java object from the plugin and gives each native feature a C# method that forwards
 * its arguments through AndroidJavaObject.Call. The object is created on the first read of
 * Instance, so that first read must happen on an Android device where the plugin class exists.
 * Outgoing arrays are built element by element through java.lang.reflect.Array. Incoming string
 * arrays are converted by Unity's typed Call.
 */
using System;
using UnityEngine;

namespace Telrolin.External
{
	public class NativeAndroidBridge
	{
		private static NativeAndroidBridge instance;
		
		/// <summary>
		/// Created once in the constructor; every native call in this class goes through this
		/// single reference.
		/// </summary>
		AndroidJavaObject nativeClass;
	
		private NativeAndroidBridge()
		{
			nativeClass = new AndroidJavaObject("com.telrolin.plugin.JNBridge");
		}
	
		public static NativeAndroidBridge Instance
		{
			get
			{
				// The Java object is built only when Instance is first read, never when the class
				// loads.
				if (instance == null)
				{
					instance = new NativeAndroidBridge();
				}
				
				return instance;
			}
	    }
		
		public void BuildGPS()
		{
			Debug.Log("BuildGPS");
			nativeClass.Call("BuildGPS");
		}
		
		public void ConnectToGPS()
		{
			Debug.Log("ConnectToGPS");
			nativeClass.Call("ConnectToGPS");
		}
		
		public void DisconectFromGPS()
		{
			Debug.Log("DisconectFromGPS");
			nativeClass.Call("DisconectFromGPS");
		}
		
		public void SubmitScore(string boardId, long score)
		{
			Debug.Log("SubmitScore");
			// The score goes across as a Java long, so the native method must take a long, not an
			// int.
			nativeClass.Call("SubmitScore", boardId, score);
		}
		
		public void ShowLeaderboard(string boardId)
		{
			Debug.Log("ShowLeaderboard");
			nativeClass.Call("ShowLeaderboard", boardId);
		}
		
		public void ActivateLeaderboard(string boardId)
		{
			Debug.Log("ActivateLeaderboard");
			nativeClass.Call("ActivateLeaderboard", boardId);
		}
		
		public void OpenMoreApps()
		{
			Debug.Log("OpenMoreApps");
			nativeClass.Call("OpenMoreApps");
		}
		
		public void InviteFreiends(string timer)
		{
			nativeClass.Call("InviteFriends", timer);
		}
		
		public void ProVersionActivated()
		{
			nativeClass.Call("ProVersionActivated");
		}
		
		/// <summary>
		/// Generic entry for native methods that have no dedicated wrapper. It passes no arguments
		/// and drops any return value.
		/// </summary>
		public void Call(string method)
		{
			nativeClass.Call(method);
		}
		
		public bool BannerAdIsLoaded()
		{
			return nativeClass.Call<bool>("BannerAdIsLoaded");
		}
		
		public bool AwardedVideoIsAvailable()
		{
			return nativeClass.Call<bool>("AwardedVideoIsAvailable");
		}
		
		public void PurchaseProVersion()
		{
			nativeClass.Call("PurchaseProVersion");
		}
		
		public void GetImageFromCamera()
		{
			nativeClass.Call("GetImageFromCamera");
		}
		
		public void GetImageFromGalery()
		{
			nativeClass.Call("GetImageFromGalery");
		}
		
		public string GetScreenshotPath()
		{
			return nativeClass.Call<string>("GetScreenshotPath");
		}
		
		public void ScanImage()
		{
			nativeClass.Call("ScanImage");
		}
		
		public void SaveWallpaperToLibrary(string path, string name)
		{
			nativeClass.Call("SaveWallpaperToLibrary", path, name);
		}
		
		public void SaveWallpaperToLibrary(byte[] data)
		{
			AndroidJavaClass arrayClass = new AndroidJavaClass("java.lang.reflect.Array");
			// Builds a boxed java.lang.Byte array of the same length, so the Java side receives
			// Byte[] rather than a primitive byte array. A 3-byte input makes one Byte[3] and
			// three set calls.
			AndroidJavaObject arrayObject = arrayClass.CallStatic<AndroidJavaObject> ("newInstance", new AndroidJavaClass("java.lang.Byte"), data.Length);
			for (int i=0; i<data.Length; ++i) {
				// Each boxed Byte is disposed right after it is stored, which releases its Java
				// reference while the array keeps the value.
				using (AndroidJavaObject javaByte = new AndroidJavaObject("java.lang.Byte", data[i]))
					arrayClass.CallStatic ("set", arrayObject, i, javaByte);
			}
			
			nativeClass.Call("SaveWallpaperToLibrary", arrayObject);
		}
		
		public void SaveWallpaperToLibrary(byte[] data, string name)
		{
			AndroidJavaClass arrayClass = new AndroidJavaClass("java.lang.reflect.Array");
			AndroidJavaObject arrayObject = arrayClass.CallStatic<AndroidJavaObject> ("newInstance", new AndroidJavaClass("java.lang.Byte"), data.Length);
			for (int i=0; i<data.Length; ++i) {
				using (AndroidJavaObject javaByte = new AndroidJavaObject("java.lang.Byte", data[i]))
					arrayClass.CallStatic ("set", arrayObject, i, javaByte);
			}
			
			// Uses the same conversion as the one-argument overload and passes the name as the
			// second Java argument.
			nativeClass.Call("SaveWallpaperToLibrary", arrayObject, name);
		}
		
		public void OpenRateUs()
		{
			nativeClass.Call("OpenRateUs");
		}
		
		public void OpenFbLikeUs()
		{
			nativeClass.Call("OpenFbLikeUs");
		}
		public void ShowLoadingIndicator()
		{
			nativeClass.Call("ShowLoadingIndicator");
		}
		
		public void HideLoadingIndicator()
		{
			nativeClass.Call("HideLoadingIndicator");
		}
		
		public void OpenShareView(int score, string imagePath)
		{
			nativeClass.Call("OpenShareView", score, imagePath);
		}
		
		public void InAppRequestProducts(string[] m_inAppIds)
		{
			AndroidJavaClass arrayClass = new AndroidJavaClass("java.lang.reflect.Array");
			// Builds a java.lang.String array with one element per id. m_inAppIds must not be
			// null, since its Length is read first.
			AndroidJavaObject arrayObject = arrayClass.CallStatic<AndroidJavaObject> ("newInstance", new AndroidJavaClass("java.lang.String"), m_inAppIds.Length);
			
			for (int i = 0; i < m_inAppIds.Length; ++i) {
				arrayClass.CallStatic("set", arrayObject, i, new AndroidJavaObject("java.lang.String", m_inAppIds[i]));
			}
			
			nativeClass.Call("InAppRequestProducts", arrayObject);
		}

        public string[] GetInAppRequestCallback()
        {
			// Unity converts the returned Java String[] into a C# string array, and InAppManager
			// turns each entry into an InAppProduct.
			return nativeClass.Call<string[]>("GetInAppRequestCallback");
        }
		
		public string[] GetInAppRestoreCallback()
        {
			return nativeClass.Call<string[]>("GetInAppRestoreCallback");
        }

		public string[] GetUnlockedAchievementsIds()
		{
			return nativeClass.Call<string[]>("GetUnlockedAchievementsIds");
		}
		
		public string[] GetLeaderboardValues()
		{
			return nativeClass.Call<string[]>("GetLeaderboardValues");
		}
		
		public void InAppPurchase(string id)
		{
			nativeClass.Call("InAppPurchase", id);
		}
		
		public void InAppRestore()
		{
			nativeClass.Call("InAppRestore");
		}
		
		public void InAppConsumed(string id)
		{
			nativeClass.Call("InAppConsumed", id);
		}
		
		 public void ShowAllert(string title, string content, string buttonOk)
		 {
			nativeClass.Call("ShowAllert", title, content, buttonOk);
		}
		
		public void OpenDialog(string name, string message, string content, string yes, string no)
		{
			nativeClass.Call("OpenDialog", name, message, content, yes, no);
		}
		
		public void ReportProgress(string achievementId, int progress)
		{
			nativeClass.Call("ReportProgress", achievementId, progress);
		}
	}
}
