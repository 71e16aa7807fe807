/*
 * Handles in-app purchases for the game: callers pass a callback, the request goes to
 * NativeAndroidBridge, and native code later calls one of the public one-string methods here.
 * Those methods rebuild InAppProduct arrays and report through the stored callback. Product
 * requests and restores share one callback slot, and purchases use a second slot, so each new call
 * replaces the earlier listener of its kind.
 */
using UnityEngine;
using Telrolin.External;

public class InAppManager : MonoBehaviour {
	
	public InAppManager()
	{
	}
	
	/// <summary>
	/// Receives purchase outcomes only. PurchaseInApp sets it, and each later purchase replaces it.
	/// </summary>
	private System.Action<InAppProduct[], InAppCallBackResult> _callBack;
	/// <summary>
	/// RequestProducts and RestoreInApps share this slot, so starting one while the other is
	/// pending sends the pending result to the newer callback.
	/// </summary>
	private System.Action<InAppProduct[], InAppCallBackResult> _callBackForRequest;
	
	private static InAppManager instance = null;
	public static InAppManager Instance {
        get { return instance; }
    }

    /// <summary>
    /// The first instance to wake becomes the singleton. Any later copy destroys its whole
    /// GameObject and returns before DontDestroyOnLoad, so only the kept object survives scene
    /// loads.
    /// </summary>
    void Awake() {
        if (instance != null && instance != this) {
            Destroy(this.gameObject);
            return;
        } else {
            instance = this;
        }
		
        DontDestroyOnLoad(this.gameObject);
    }

    string InAppIDsStringArrayToInAppIDsString(string[] inAppIDsArray) {
        string s = string.Empty;
        
        if (inAppIDsArray != null) {
            for (int i = 0; i < inAppIDsArray.Length; i++) {
                s += inAppIDsArray[i] + ";";
            }
        }
        
        return s;
    }
	
	string InAppProductArrayToString(InAppProduct[] inAppIDsArray) {
        string s = string.Empty;
		
        if (inAppIDsArray != null) {
            for (int i = 0; i < inAppIDsArray.Length; i++) {
                s += inAppIDsArray[i].ToString() + ";";
            }
        }
		
        return s;
    }
	
	InAppProduct[] InAppProductStringToArray(string inAppIDsString) {
		InAppProduct[] inAppIDsArray = null;
		
		if (inAppIDsString != null) {
			string[] ids = inAppIDsString.Split(new[] {';'}, System.StringSplitOptions.RemoveEmptyEntries);
			
			inAppIDsArray = new InAppProduct[ids.Length];
			
			for (int i = 0; i < ids.Length; i++) {
				inAppIDsArray[i] = new InAppProduct(ids[i]);
			}
		}
		
		return inAppIDsArray;
	}

    public void RequestProducts(string[] m_inAppIds, System.Action<InAppProduct[], InAppCallBackResult> inAppCallBack) {
        _callBackForRequest = inAppCallBack;
        NativeAndroidBridge.Instance.InAppRequestProducts(m_inAppIds);
    }
	
	/// <summary>
	/// The string argument is not read; the products are pulled from the bridge instead. A null or
	/// empty list raises no callback, unlike restore, which reports an empty array. For example,
	/// two strings from the bridge yield two InAppProduct objects and one DidReceiveProducts call.
	/// </summary>
	public void InAppRequestCallbackIsReady(string value) {
        string[] ss = NativeAndroidBridge.Instance.GetInAppRequestCallback();
        if (ss != null && ss.Length > 0) {
            InAppProduct[] inAppProducts = new InAppProduct[ss.Length];
            for (int i = 0; i < ss.Length; i++) {
                inAppProducts[i] = new InAppProduct(ss[i]);
            }

            if (_callBackForRequest != null)
            {
                _callBackForRequest(inAppProducts, InAppCallBackResult.DidReceiveProducts);
            }    
        }
		
	}
	
	public void RestoreInApps(System.Action<InAppProduct[], InAppCallBackResult> inAppCallBack)
	{
		_callBackForRequest = inAppCallBack;
		NativeAndroidBridge.Instance.InAppRestore();
	}
	
	public void InAppRestoreCallbackIsReady(string value) {
		string[] ss = NativeAndroidBridge.Instance.GetInAppRestoreCallback();
		
		if (ss != null && ss.Length > 0)
		{
		    InAppProduct[] inAppProducts = new InAppProduct[ss.Length];
		    for (int i = 0; i < ss.Length; i++) {
		        inAppProducts[i] = new InAppProduct(ss[i]);
		    }
			
			if (_callBackForRequest != null){
		      	_callBackForRequest(inAppProducts, InAppCallBackResult.DidRestore);
			}	
		}
		else if (_callBackForRequest != null)
		{
			// An empty restore still reports DidRestore, with a zero-length array rather than
			// null.
			_callBackForRequest(new InAppProduct[0], InAppCallBackResult.DidRestore);
		}
	}

    public void InAppRestoreFailed(string value)
    {
		// A failed restore passes null as the product array, so listeners must check it before
		// reading.
		_callBackForRequest(null, InAppCallBackResult.FailedToRestore);
    }

    public void PurchaseInApp(string productId, System.Action<InAppProduct[], InAppCallBackResult> inAppCallBack) {
		Debug.Log("REQUEST " + productId);
		
		_callBack = inAppCallBack;
		NativeAndroidBridge.Instance.InAppPurchase(productId);
    }
	
	public void InAppPurchaseDoneCallback(string productValue) {
		if (_callBack != null) {
           	// The single product string from native code is wrapped in a one-element array to fit
           	// the callback signature.
           	var temp = new InAppProduct[]{ new InAppProduct(productValue) };
			_callBack(temp, InAppCallBackResult.DidPurchase);	
      	}
    }

    public void InAppPurchaseCanceledCallback(string value) {
		if (_callBack != null) {
           	// Cancel and failure both pass an empty array, not null.
           	_callBack(new InAppProduct[0], InAppCallBackResult.DidCancel);	
      	}	
    }

    public void InAppPurchaseFailedCallback(string value) {
		if (_callBack != null) {
           	_callBack(new InAppProduct[0], InAppCallBackResult.FailedToPurchase);	
      	}
    }

    public void CancelAllTransactions() {
    }
	
	public void Consumed(string identifier){
		NativeAndroidBridge.Instance.InAppConsumed(identifier);
    }
}
