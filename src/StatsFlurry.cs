/*
 * Sends session and event calls to Flurry, using the iOS native plugin or the Android wrapper
 * depending on the runtime platform. On any other platform, including the editor, every call does
 * nothing. SetApiKey must come before SessionStart, since the key is read only there, and an unset
 * key is passed as null. Events carry zero to three name/value parameter pairs.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatsFlurry : iStatsService
{
	private string apiKey;
	
	public StatsFlurry() {}
	
	public void SetApiKey(string key)
	{
		apiKey = key;	
	}
	
	public void SessionStart()
	{
		if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer) {
			FlurryPlugin._startSession (apiKey);
		}
		else if( UnityEngine.Application.platform == RuntimePlatform.Android ) {
			FlurryAndroid.onStartSession( apiKey, false, false );
		}
	}
	
	public void SessionEnd()
	{
		if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer) {
			FlurryPlugin._endSession ();
		}
		else if( UnityEngine.Application.platform == RuntimePlatform.Android ) {
			FlurryAndroid.onEndSession(  );
		}
	}

	public void LogEvent(string sv)
	{
		if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer) {
			FlurryPlugin._logEvent (sv);
		}
		else if( UnityEngine.Application.platform == RuntimePlatform.Android ) {
			FlurryAndroid.logEvent( sv );
		}
	}

	public void LogEvent(string sv, string param1Type, string param1)
	{
		if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer) {
			FlurryPlugin._logEventP1 (sv, param1Type, param1);
		}
		else if( UnityEngine.Application.platform == RuntimePlatform.Android ) {
			// Android takes parameters as a dictionary keyed by parameter type, while iOS takes
			// them as separate arguments.
			Dictionary<string, string> dicParams = new Dictionary<string, string>();
			dicParams[param1Type] = param1;
			FlurryAndroid.logEvent( sv, dicParams );
		}
	}
	
	public void LogEvent(string sv, string param1Type, string param1, string param2Type, string param2)
	{
		if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer) {
			FlurryPlugin._logEventP2 (sv, param1Type, param1, param2Type, param2);
		}
		else if( UnityEngine.Application.platform == RuntimePlatform.Android ) {
			Dictionary<string, string> dicParams = new Dictionary<string, string>();
			dicParams[param1Type] = param1;
			// Indexer assignment means a repeated type name overwrites the earlier value instead
			// of throwing, so the event then carries fewer pairs. A null type name throws.
			dicParams[param2Type] = param2;
			FlurryAndroid.logEvent( sv, dicParams );
		}
	}
	
	public void LogEvent(string sv, string param1Type, string param1, string param2Type, string param2, string param3Type, string param3)
	{
		if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer) {
			FlurryPlugin._logEventP3 (sv, param1Type, param1, param2Type, param2, param3Type, param3);
		}
		else if( UnityEngine.Application.platform == RuntimePlatform.Android ) {
			// Builds the dictionary the same way as the two-parameter overload, with a third pair
			// added, so the same duplicate and null rules apply.
			Dictionary<string, string> dicParams = new Dictionary<string, string>();
			dicParams[param1Type] = param1;
			dicParams[param2Type] = param2;
			dicParams[param3Type] = param3;
			FlurryAndroid.logEvent( sv, dicParams );
		}
	}
}
