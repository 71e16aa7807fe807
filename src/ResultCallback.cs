/*
 * Callback signature that receives an InAppProduct array and an InAppCallBackResult.
 */
using UnityEngine;

public delegate void ResultCallback(InAppProduct[] ids,InAppCallBackResult result);
