/*
 * Test panel that feeds sample data into SolnoLioPlayerInfoManager: pressing Send Data enqueues
 * four item-buy records and one device record for the same device id. The manager sends these one
 * at a time in call order, or drops them if it is disabled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SolnoLioPlayerInfoTester : MonoBehaviour
{
	public int boxPosX;
	public int boxPosY;
	
	private System.DateTime startOperationTime;
	private System.TimeSpan operationTimeLen;
	private bool waitingData;
	
	private string resultOp = string.Empty;
	
	
	void Start()
	{
	}
	
	void OnGUI()
	{
		GUI.BeginGroup(new Rect(boxPosX, boxPosY, 800,120));
		
		GUI.Box(new Rect(0,0,800,120), "");
		GUI.Label(new Rect(10, 10, 280, 22), "Player Info Manager");

		int offsetY = 40;

		if (GUI.Button(new Rect(10, offsetY, 120, 40), "Send Data"))
		{
			SolnoLioPlayerInfoManager.Instance.AddItemBuyInfo("pp", 1, 100);
			SolnoLioPlayerInfoManager.Instance.AddItemBuyInfo("pp", 2, 200);
			SolnoLioPlayerInfoManager.Instance.AddItemBuyInfo("pp", 3, 300);
			SolnoLioPlayerInfoManager.Instance.AddItemBuyInfo("pp", 4, 400);
			SolnoLioPlayerInfoManager.Instance.AddDevInfo("pp", "platform", "model", "1");
		}

		GUI.EndGroup();
		
		// The waiting bar sits outside the group in screen coordinates and shows whenever
		// waitingData is true.
		if (waitingData)
		{
			GUI.Box(new Rect(0, Screen.height - 32, Screen.width, 22), "Waiting...");
		}
	}
}
