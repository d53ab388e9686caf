using UnityEngine;
using System.Runtime.InteropServices;
#if UNITY_IPHONE
#endif

public class FlurryPlugin
{
#if UNITY_IPHONE && !UNITY_EDITOR
	[DllImport ("__Internal")]
	public static extern void _startSession (string appID);
	[DllImport ("__Internal")]
	public static extern void _endSession ();
	[DllImport ("__Internal")]
	public static extern void _setUserId (string uid);
	[DllImport ("__Internal")]
	public static extern void _setEventLoggingEnabled (bool val);
	[DllImport ("__Internal")]
	public static extern void _logEvent (string evnName);
	[DllImport ("__Internal")]
	public static extern void _logEventP1 (string evnName, string param1Type, string param1);
	[DllImport ("__Internal")]
	public static extern void _logEventP2 (string evnName, string param1Type, string param1, string param2Type, string param2);
	[DllImport ("__Internal")]
	public static extern void _logEventP3 (string evnName, string param1Type, string param1, string param2Type, string param2, string param3Type, string param3);
#elif UNITY_IPHONE
	public static void _startSession (string appID) {}
	public static void _endSession () {}
	public static void _setUserId (string uid) {}
	public static void _setEventLoggingEnabled (bool val) {}
	public static void _logEvent (string evnName) {}
	public static void _logEventP1 (string evnName, string param1Type, string param1) {}
	public static void _logEventP2 (string evnName, string param1Type, string param1, string param2Type, string param2) {}
	public static void _logEventP3 (string evnName, string param1Type, string param1, string param2Type, string param2, string param3Type, string param3) {}
#else
	public static void _startSession (string appID) {}
	public static void _endSession () {}
	public static void _setUserId (string uid) {}
	public static void _setEventLoggingEnabled (bool val) {}
	public static void _logEvent (string evnName) {}
	public static void _logEventP1 (string evnName, string param1Type, string param1) {}
	public static void _logEventP2 (string evnName, string param1Type, string param1, string param2Type, string param2) {}
	public static void _logEventP3 (string evnName, string param1Type, string param1, string param2Type, string param2, string param3Type, string param3) {}
#endif
}
