/*
 * The first step of loading: turns the base64 text from the player prefs or the cloud back into
 * the packed (and encrypted) bytes. Text that is not base64 is reported as an error.
 */
using System;
using UnityEngine;

public class GD_DecodeCommand : GD_Command<GameData>
{
	private Action<byte[]> OnSuccess;
	private Action<string> OnError;
	private string base64;

	public GD_DecodeCommand(GameData gd, string base64, Action<byte[]> onSuccess, Action<string> onError) : base(gd)
	{
		OnSuccess = onSuccess;
		OnError = onError;
		this.base64 = base64;
	}

	protected override void OnExecute(GameData gd)
	{
		byte[] packed;
		try
		{
			if (string.IsNullOrEmpty(base64))
			{
				throw new FormatException("empty data");
			}
			packed = Convert.FromBase64String(base64.Trim());
		}
		catch (Exception ex)
		{
			Debug.LogWarning("[GD_DecodeCommand] Error while decoding: " + ex.Message);
			if (OnError != null)
			{
				OnError(ex.Message);
			}
			return;
		}

		if (OnSuccess != null)
		{
			OnSuccess(packed);
		}
	}
}
