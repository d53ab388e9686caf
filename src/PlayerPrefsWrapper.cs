/*
 * Static pass-through to Unity's PlayerPrefs that adds byte-array storage as base64 strings
 * through StringUtil.
 */
using UnityEngine;

public class PlayerPrefsWrapper
{
	public static void SetString(string key, string val)
	{
		PlayerPrefs.SetString(key, val);
	}
	
	public static void SetInt(string key, int val)
	{
		PlayerPrefs.SetInt(key, val);
	}
	
	public static void SetFloat(string key, float val)
	{
		PlayerPrefs.SetFloat(key, val);		
	}
	
	public static void SetByteArray(string key, byte[] val)
	{
		PlayerPrefs.SetString(key, StringUtil.EncodeTo64(val));
	}
	
	public static string GetString(string key, string defValue)
	{
		string val = PlayerPrefs.GetString(key, defValue);
		return val;
	}
	
	public static int GetInt(string key, int defValue)
	{
		int val = PlayerPrefs.GetInt(key, defValue);
		return val;
	}
	
	/// <summary>
	/// Returns defValue when the key is missing or holds an empty string, since both read back as
	/// empty here.
	/// </summary>
	public static byte[] GetByteArray(string key, byte[] defValue)
	{
		string val = PlayerPrefs.GetString(key, string.Empty);
		
		if(val == string.Empty)
		{
			return defValue;
		}
		return StringUtil.DecodeFrom64ToByteArray(val);
	}
	
	public static float GetFloat(string key, float defValue)
	{
		float val = PlayerPrefs.GetFloat(key, defValue);
		return val;
	}
	
	public static void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
	}
	
	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}
	
	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	/// <summary>
	/// Flushes pending PlayerPrefs changes to disk; the setters here don't call it themselves.
	/// </summary>
	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
