/*
 * The last step of saving: turns the packed (and encrypted) bytes into the base64 text that is
 * kept in the player prefs or sent to the cloud.
 */
using System;
using UnityEngine;

public class GD_EncodeCommand : GD_Command<GameData>
{
	private Action<string> OnSuccess;
	private Action<string> OnError;
	private byte[] data;

	public GD_EncodeCommand(GameData gd, byte[] data, Action<string> onSuccess, Action<string> onError) : base(gd)
	{
		OnSuccess = onSuccess;
		OnError = onError;
		this.data = data;
	}

	protected override void OnExecute(GameData gd)
	{
		if (data == null)
		{
			Debug.LogError("[GD_EncodeCommand] Nothing to encode");
			if (OnError != null)
			{
				OnError("[GD_EncodeCommand] Nothing to encode");
			}
			return;
		}

		string base64 = Convert.ToBase64String(data);
		if (OnSuccess != null)
		{
			OnSuccess(base64);
		}
	}
}
