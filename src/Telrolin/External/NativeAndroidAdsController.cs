/*
 * Implements IAdsController by forwarding each ad operation to the shared NativeAndroidBridge.
 * Most operations go through its generic Call with a Java method name, and the two availability
 * checks return booleans queried from Java on every call.
 */
using System;
using Telrolin.External;
using UnityEngine;

namespace Telrolin.External
{
	public class NativeAndroidAdsController : IAdsController
	{
	    #region IAdsController implementation
		
	    public event Action OnIncentivizedComplete;
	    public event Action OnIncentivizedIncomplete;
	    public event Action OnIncentivizedNotFetched;
		
	    public event Action OnVideoEndedEvent;
	    public event Action OnVideoStartedEvent;
	
		public void FetchVideoAd ()
		{
			// These names must match Java methods exactly, because a misspelling only shows up at
			// run time on the device.
			NativeAndroidBridge.Instance.Call("AdsSdkFetchVideoAd");
		}
	
		public void ShowAwardedVideo ()
		{
			NativeAndroidBridge.Instance.Call("AdsSdkShowAwardedVideo");
		}
	
		public void HideAwardedVideo ()
		{
			NativeAndroidBridge.Instance.Call("AdsSdkHideAwardedVideo");
		}
	
		public void HideBannerAd ()
		{
			NativeAndroidBridge.Instance.Call("AdsSdkHideBannerAd");
		}
	
		public void HideInterstatialAd ()
		{
		}
	
		public void InitializeSdk ()
		{
			Debug.Log ("CALLED: InitializeSdk");
			NativeAndroidBridge.Instance.Call("AdsSdkInitialize");
	    }
	
		public void OpenTestSuit ()
		{
			Debug.Log ("CALLED: OpenTestSuit");
			NativeAndroidBridge.Instance.Call("AdsSdkOpenTestSuit");
		}
	
		public void ShowBannerAd (bool bottom = true)
		{
			Debug.Log ("CALLED: ShowBannerAd");
			NativeAndroidBridge.Instance.Call("AdsSdkShowBannerAd");
		}
	
		public void ShowInterstatialAd ()
		{
			Debug.Log ("CALLED: ShowInterstatialAd");
			NativeAndroidBridge.Instance.Call("AdsSdkShowInterstatial");
		}
		
		/// <summary>
		/// Nothing is cached, so each check crosses into Java again and reflects the current native
		/// state.
		/// </summary>
		public bool BannerAdIsLoaded ()
		{
			return NativeAndroidBridge.Instance.BannerAdIsLoaded();
		}
		
		public bool AwardedVideoIsAvailable ()
		{
			return NativeAndroidBridge.Instance.AwardedVideoIsAvailable();
		}

		#endregion
	}
}
