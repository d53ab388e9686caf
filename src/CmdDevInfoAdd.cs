/*
 * Sends a device's id, platform, model and OS version to the server as one signed form post and
 * reports the answer through a GarvaRoRes callback. AddDevInfo builds the payload, starts the
 * request and keeps it, with the callback, in static fields. Update must then be polled each frame
 * to detect completion or timeout. Because all state is static, only one device request can be
 * tracked: calling AddDevInfo again before the answer replaces the request and callback, and the
 * first one is never reported.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// This command invokes le add devices api method.
/// </summary>
public class CmdDevInfoAdd
{
    private const string RES_BEGIN = "[res]";
    private const string RES_END = "[/res]";
    
    private static WWW www;
    private static bool waiting;
    /// <summary>
    /// Seconds of real time spent waiting, summed from per-frame deltas and compared with
    /// GarvaRoInfo.Instance.timeout.
    /// </summary>
    private static float accumTime;
    private static GarvaRoRes beRes;
    private static float lastTime;
    
    /// <summary>
    /// Add a new device.
    /// </summary>
    /// <param name="token">The GarvaRo's token. It is used to encrypt the data received by the server.</param>
    /// <param name="devId">The device id.</param>
    /// <param name="platformName">Platform name where the app is running on (Android, IOS, WebPlayer, etc).</param>
    /// <param name="modelName">The device model (Galaxy S3, iPhone 5, etc).</param>
    /// <param name="soVersion">The operating system version where the app is running on.</param>
    /// <param name="cbfn">The delegate that will be called when the server has responded.</param>
    public static void AddDevInfo(string token, string devId, string platformName, string modelName, string soVersion, GarvaRoRes cbfn)
    {
        beRes = cbfn;
        
        // A null argument is encoded as an empty string, so the payload always has five fields
        // plus the check value.
        string devIdE = devId != null ? StringUtil.EncodeTo64(devId) : StringUtil.EncodeTo64(string.Empty);
        string platformNameE = platformName != null ? StringUtil.EncodeTo64(platformName) : StringUtil.EncodeTo64(string.Empty);
        string modelNameE = modelName != null ? StringUtil.EncodeTo64(modelName) : StringUtil.EncodeTo64(string.Empty);
        string soVersionE = soVersion != null ? StringUtil.EncodeTo64(soVersion) : StringUtil.EncodeTo64(string.Empty);
        // The check value is the EncodeTo64 form of Hasher.Hash over exactly the dot-joined fields
        // sent before it, with the token unencoded. Changing the field order or separators in
        // datas therefore requires the same change here.
        string subKey = StringUtil.EncodeTo64(Hasher.Hash(
            string.Format("{0}.{1}.{2}.{3}.{4}", token, 
                            devIdE, 
                            platformNameE,
                            modelNameE,
                            soVersionE)));
        string datas = string.Format("{0}.{1}.{2}.{3}.{4}.{5}", token, 
                                        devIdE, 
                                        platformNameE,
                                        modelNameE,
                                        soVersionE,
                                        subKey);
        
        WWWForm form = new WWWForm();
        form.AddField("op", "adi");
        form.AddField("dt", datas);
        // Constructing WWW with a WWWForm starts the POST at once. From here Update owns the
        // request until it finishes or times out.
        www = new WWW(GarvaRoInfo.Instance.GetURL(), form);
        waiting = true;
        accumTime = 0;
        // lastTime starts at send time, so the first Update delta is measured from this request
        // and not from an earlier command.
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
            // realtimeSinceStartup ignores Time.timeScale, so a paused or slowed game still times
            // out on wall-clock seconds.
            float deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            
            if (www.isDone)
            {
                // Cleared before any callback, so the callback may start another device request
                // from inside itself.
                waiting = false;
                
                if (www.error == null)
                {
                    // ASCII decoding turns bytes outside the ASCII range into '?'.
                    string result = System.Text.ASCIIEncoding.ASCII.GetString(www.bytes); 
                    
                    if (result != null)
                    {
                        int startIdx = result.IndexOf(RES_BEGIN);
                        
                        if (startIdx != -1)
                        {
                            // The slice runs from just after [res] to just before [/res]. Because
                            // the opening tag is one character shorter than the closing one, the
                            // -Length+1 term equals the opening tag's length. For "[res]ok[/res]",
                            // startIdx is 0, the slice starts at 5 and its length is 7-0-6+1 = 2,
                            // giving "ok".
                            string datas = result.Substring(startIdx + RES_BEGIN.Length, result.IndexOf(RES_END) - startIdx - RES_END.Length + 1);
                            beRes(true, datas);
                        }
                        else
                        {
                            // A body with neither tag is reported as a parse failure that includes
                            // the raw body.
                            startIdx = result.IndexOf("[err]");                
                            
                            if (startIdx != -1)
                            {
                                string erroDesc = result.Substring(startIdx + "[err]".Length, result.IndexOf("[/err]") - startIdx - "[/err]".Length + 1);                    
                                
                                if (GarvaRoInfo.Instance.showDebugMessages)
                                    Debug.Log(string.Format("CmdPlayerInfoAdd. Response: {0}", erroDesc));
                                
                                beRes(false, erroDesc);
                            }
                            else
                            {
                                if (GarvaRoInfo.Instance.showDebugMessages)
                                    Debug.Log(string.Format("CmdPlayerInfoAdd. Error parsing the response from server. Response: {0}", result));
                                
                                beRes(false, string.Format("Error parsing the response from server. Response: {0} Error: {1}", result, www.error));
                            }
                        }
                    }
                    else
                    {
                        if (GarvaRoInfo.Instance.showDebugMessages)
                            Debug.Log(string.Format("CmdPlayerInfoAdd. Server Response: null"));
                        
                        beRes(false, "The response was null");
                    }
                    
                }
                else
                {
                    if (GarvaRoInfo.Instance.showDebugMessages)
                        Debug.Log(string.Format("CmdPlayerInfoAdd. Error parsing the response from server. Error: {0}", www.error));
                    
                    beRes(false, www.error);
                }
            }
            else
            {
                accumTime += deltaTime;
                
                if (accumTime > GarvaRoInfo.Instance.timeout)
                { // timeout
                    if (GarvaRoInfo.Instance.showDebugMessages)
                        Debug.Log("CmdPlayerInfoAdd. Command timeout");
                    
                    waiting = false;
                    www.Dispose();
                    beRes(false, "Command timeout");
                }
            }
        }
    }
    
}
