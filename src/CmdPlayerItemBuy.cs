/*
 * Sends an item purchase (device, item id and price) to the server as a signed form post and
 * reports the answer through a GarvaRoRes callback. ItemBuy builds the payload and starts the
 * request only when none is pending. Update, polled every frame, detects completion or timeout and
 * calls the stored callback once.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// This command invokes the pay method. 
/// </summary>
public class CmdPlayerItemBuy
{
    private const string RES_BEGIN = "[res]";
    private const string RES_END = "[/res]";
    
    private static WWW www;
    private static bool waiting;
    private static float accumTime;
    private static GarvaRoRes beRes;
    private static float lastTime;
    
    /// <summary>
    /// Method that process a skill payment.
    /// </summary>
    /// <param name="token">The GarvaRo's token. It is used to encrypt the data received by the server.</param>
    /// <param name="devId">The device id.</param>
    /// <param name="itemId">The item id that is being achieved.</param>
    /// <param name="skPrice">The skill price. If 0 then the server is asked in the opposite case if it is 
    ///                 superior to 0 it must be must be the same in the server and in the client.</param>       
    /// <param name="cbfn">The delegate that will be called when the server has responded.</param>
    public static void ItemBuy(string token, string devId, int itemId, int skPrice, GarvaRoRes cbfn)
    {
        // While a purchase is pending, a new call is logged and discarded, and its cbfn is never
        // called, so the caller must wait for the first answer before buying again.
        if (waiting)
        {
            Debug.Log("ItemBuy was called but the command is still waiting for a previous response.");
            return;
        }
        
        beRes = cbfn;
        // Only devId is encoded; itemId and skPrice are written as decimal integers and the token
        // as given, so the payload is token.devId.itemId.skPrice.subKey.
        string devIdE = StringUtil.EncodeTo64(devId);
        // The check value hashes the four fields in the same order and with the same separators as
        // the payload, so both format strings must change together.
        string subKey = StringUtil.EncodeTo64(Hasher.Hash(
            string.Format("{0}.{1}.{2}.{3}", token, devIdE, itemId, skPrice)));
        string datas = string.Format("{0}.{1}.{2}.{3}.{4}", token, devIdE, itemId, skPrice, subKey);
        
        WWWForm form = new WWWForm();
        form.AddField("op", "pib");
        form.AddField("dt", datas);
        www = new WWW(GarvaRoInfo.Instance.GetURL(), form);
        waiting = true;
        accumTime = 0;
        lastTime = Time.realtimeSinceStartup;
    }
    
    /// <summary>
    ///  The method updates the logic. The method must be called in every frame. 
    ///  If it is not, the system can have problems with the communication wait.
    /// </summary>
    public static void Update()
    {
        if (waiting)
        {
            float deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            
            if (www.isDone)
            {
                // Cleared before the callback, so the callback can start the next purchase.
                waiting = false;
                
                if (www.error == null)
                {
                    string result = System.Text.ASCIIEncoding.ASCII.GetString(www.bytes); 
                    
                    if (result != null)
                    {
                        int startIdx = result.IndexOf(RES_BEGIN);
                        
                        if (startIdx != -1)
                        {
                            // For "[res]ok[/res]", the slice starts at 5 with length 7-0-6+1 = 2,
                            // giving "ok".
                            string datas = result.Substring(startIdx + RES_BEGIN.Length, result.IndexOf(RES_END) - startIdx - RES_END.Length + 1);
                            beRes(true, datas);
                        }
                        else
                        {
                            startIdx = result.IndexOf("[err]");                
                            
                            if (startIdx != -1)
                            {
                                string erroDesc = result.Substring(startIdx + "[err]".Length, result.IndexOf("[/err]") - startIdx - "[/err]".Length + 1);                    
                                
                                if (GarvaRoInfo.Instance.showDebugMessages)
                                    Debug.Log(string.Format("CmdPlayerItemBuy. Response: {0}", erroDesc));
                                
                                beRes(false, erroDesc);
                            }
                            else
                            {
                                if (GarvaRoInfo.Instance.showDebugMessages)
                                    Debug.Log(string.Format("CmdPlayerItemBuy. Error parsing the response from server. Response: {0}", result));
                                
                                beRes(false, string.Format("Error parsing the response from server. Response: {0} Error: {1}", result, www.error));
                            }
                        }
                    }
                    else
                    {
                        if (GarvaRoInfo.Instance.showDebugMessages)
                            Debug.Log(string.Format("CmdPlayerItemBuy. Server Response: null"));
                        
                        beRes(false, "The response was null");
                    }
                    
                }
                else
                {
                    if (GarvaRoInfo.Instance.showDebugMessages)
                        Debug.Log(string.Format("CmdPlayerItemBuy. Error parsing the response from server. Error: {0}", www.error));
                    
                    beRes(false, www.error);
                }
            }
            else
            {
                accumTime += deltaTime;
                
                if (accumTime > GarvaRoInfo.Instance.timeout)
                { // timeout
                    if (GarvaRoInfo.Instance.showDebugMessages)
                        Debug.Log("CmdPlayerItemBuy. Command timeout");
                    
                    waiting = false;
                    www.Dispose();
                    beRes(false, "Command timeout");
                }
            }
        }
    }
    
}
