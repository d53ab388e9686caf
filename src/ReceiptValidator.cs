/*
 * Asks the game's backend whether an App Store receipt is genuine. The receipts are queued and sent
 * one at a time through CmdValidateReceipt (op "irv"), which this component polls each frame. The
 * backend answers "[res]1[/res]" for a valid receipt and "[res]0[/res]" for one it refuses; the
 * callback gets whether the check could be made and whether the receipt is valid.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReceiptValidator : MonoBehaviorSingletonCreate<ReceiptValidator>
{
	/// <summary>
	/// The answer of a validation: whether it could be made and, when it could, whether the receipt
	/// is valid.
	/// </summary>
	public delegate void ValidationRes(bool res, bool isValid);

	private const string VALID = "1";

	private class Request
	{
		public string receipt;
		public bool isTest;
		public ValidationRes cb;
	};

	private Queue<Request> queue = new Queue<Request>();
	private Request current;

	protected override void Initialize()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Asks for the receipt (base64) to be checked, against the sandbox store when isTest is set.
	/// </summary>
	public void ValidateReceipt(string receiptBase64, bool isTest, ValidationRes cbfn)
	{
		Request request = new Request();
		request.receipt = receiptBase64 ?? string.Empty;
		request.isTest = isTest;
		request.cb = cbfn;
		queue.Enqueue(request);

		SendNext();
	}

	void Update()
	{
		CmdValidateReceipt.Update();
		SendNext();
	}

	private void SendNext()
	{
		if (current != null || queue.Count == 0)
		{
			return;
		}

		current = queue.Dequeue();
		if (GarvaRoInfo.Instance == null)
		{
			Debug.LogError("[ReceiptValidator] There is no GarvaRoInfo to give the backend's address");
			OnValidateRes(false, "The backend's address is not set");
			return;
		}

		CmdValidateReceipt.ValidateReceipt(current.receipt, current.isTest, OnValidateRes);
	}

	private void OnValidateRes(bool res, string str)
	{
		// Cleared before the callback, which may ask for another validation.
		Request request = current;
		current = null;
		if (request == null)
		{
			return;
		}

		bool isValid = res && str != null && str.Trim() == VALID;
		if (!res)
		{
			Debug.Log("[ReceiptValidator] The receipt could not be validated: " + str);
		}

		if (request.cb != null)
		{
			request.cb(res, isValid);
		}
	}
}
