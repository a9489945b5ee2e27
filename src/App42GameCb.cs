/*
 * Adapts the App42 callback interface to two delegates so callers can pass lambdas. A missing
 * error delegate silently drops exceptions, and a missing success delegate logs an error instead.
 */
using System;
using UnityEngine;
using com.shephertz.app42.paas.sdk.csharp;

public class App42GameCb : App42CallBack {

    Action<System.Exception> onExceptionCb;
    Action<object> onSuccess;

    public App42GameCb(Action<object> successCb, Action<System.Exception> errorCb = null)
    {
        onSuccess = successCb;
        onExceptionCb  = errorCb;
    }

    public void OnException (System.Exception ex)
    {
        if (onExceptionCb != null)
            onExceptionCb(ex);
    }

    public void OnSuccess (object response)
    {
        if (onSuccess != null)
            onSuccess(response);
        else
            Debug.LogError("Unimplemented success callback");
    }
}
