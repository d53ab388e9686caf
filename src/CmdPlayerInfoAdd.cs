/*
 * Sends a player's profile (ids, names, gender, birthdate, email and location) to the server as
 * one signed form post and reports the answer through a GarvaRoRes callback. AddInfo encodes the
 * fields, appends a hash-based check value, starts the request and keeps it with the callback in
 * static fields. Update must be called every frame to finish the request. The state is shared by
 * all callers and AddInfo does not check for a pending request, so a new call replaces the
 * previous request and its callback.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// This command invokes le add player api method.
/// </summary>
public class CmdPlayerInfoAdd
{
    private const string RES_BEGIN = "[res]";
    private const string RES_END = "[/res]";
    
    private static WWW www;
    private static bool waiting;
    private static float accumTime;
    private static GarvaRoRes beRes;
    private static float lastTime;
    
    /// <summary>
    /// Save the player info.
    /// </summary>
    /// <param name="token">The GarvaRo's token. It is used to encrypt the data received by the server.</param>
    /// <param name="playerId">The player id used to save.</param>
    /// <param name="devId">The device id where the app is running on.</param>
    /// <param name="playerName">The player name.</param>
    /// <param name="playerUserName">The player username.</param>
    /// <param name="isMale">If true the player is a man else the player is woman.</param>
    /// <param name="birthdate">The player birthdate.</param>
    /// <param name="email">The player email.</param>
    /// <param name="location">The player location (this parameter is optional, to discard the parameter send empty string).</param>
    /// <param name="locId">The player location id (this parameter is optional, to discard the parameter send empty string).</param>
    /// <param name="cbfn">The delegate that will be called when the server has responded.</param>
    public static void AddInfo(string token, string playerId, string devId, string playerName, string playerUserName, bool 
                               isMale, System.DateTime birthdate, string email, string location, string locId, 
                               GarvaRoRes cbfn)
    {
        beRes = cbfn;
        
        // Every string argument goes through StringUtil.EncodeTo64, with null treated as an empty
        // string. This keeps ten positional fields even when the optional location data is left
        // out.
        string playerIdE = playerId != null ? StringUtil.EncodeTo64(playerId) : StringUtil.EncodeTo64(string.Empty);
        string devIdE = devId != null ? StringUtil.EncodeTo64(devId) : StringUtil.EncodeTo64(string.Empty);
        string playerNameE = playerName != null ? StringUtil.EncodeTo64(playerName) : StringUtil.EncodeTo64(string.Empty);
        string playerUserNameE = playerUserName != null ? StringUtil.EncodeTo64(playerUserName) : StringUtil.EncodeTo64(string.Empty);
        // Gender and birthdate are sent as plain text rather than encoded.
        string isMaleE = isMale ? "m" : "f";
        // Day and month are zero-padded to two digits and the year to four, giving eight digits in
        // day-month-year order; day 7 of month 3 starts with "0703". The time of day in birthdate
        // is dropped.
        string birthDateE = string.Format("{0:00}{1:00}{2:0000}", birthdate.Day, birthdate.Month, birthdate.Year);
        string emailE = email != null ? StringUtil.EncodeTo64(email) : StringUtil.EncodeTo64(string.Empty);
        string locationE = location != null ? StringUtil.EncodeTo64(location) : StringUtil.EncodeTo64(string.Empty);
        string locIdE = locId != null ? StringUtil.EncodeTo64(locId) : StringUtil.EncodeTo64(string.Empty);
        // The check value hashes the same ten dot-joined fields, starting with the raw token, and
        // is appended to datas as the eleventh field.
        string subKey = StringUtil.EncodeTo64(Hasher.Hash(
            string.Format("{0}.{1}.{2}.{3}.{4}.{5}.{6}.{7}.{8}.{9}", token, 
                            playerIdE, 
                            devIdE,
                            playerNameE,
                            playerUserNameE, 
                            isMaleE,
                            birthDateE, 
                            emailE,
                            locationE, 
                            locIdE)));
        string datas = string.Format("{0}.{1}.{2}.{3}.{4}.{5}.{6}.{7}.{8}.{9}.{10}", token, 
                                        playerIdE, 
                                        devIdE,
                                        playerNameE,
                                        playerUserNameE, 
                                        isMaleE,
                                        birthDateE, 
                                        emailE,
                                        locationE, 
                                        locIdE,
                                        subKey);
        
        WWWForm form = new WWWForm();
        form.AddField("op", "api");
        form.AddField("dt", datas);
        // Creating WWW posts the form at once. From here Update tracks the request until it
        // finishes or times out.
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
            // Deltas come from realtimeSinceStartup, so the timeout counts wall-clock seconds
            // regardless of Time.timeScale.
            float deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            
            if (www.isDone)
            {
                // Cleared before the callback runs, so the callback can send another profile.
                waiting = false;
                
                if (www.error == null)
                {
                    string result = System.Text.ASCIIEncoding.ASCII.GetString(www.bytes); 
                    
                    if (result != null)
                    {
                        int startIdx = result.IndexOf(RES_BEGIN);
                        
                        if (startIdx != -1)
                        {
                            // Extracts the text between [res] and [/res]. For "x[res]ok[/res]",
                            // startIdx is 1, the end tag is at 8, the slice starts at 6 and its
                            // length is 8-1-6+1 = 2, giving "ok".
                            string datas = result.Substring(startIdx + RES_BEGIN.Length, result.IndexOf(RES_END) - startIdx - RES_END.Length + 1);
                            beRes(true, datas);
                        }
                        else
                        {
                            startIdx = result.IndexOf("[err]");                
                            
                            if (startIdx != -1)
                            {
                                // Same slicing between [err] and [/err]; the extracted text
                                // becomes the failure description.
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
                // When the accumulated seconds exceed GarvaRoInfo.Instance.timeout, the command
                // gives up. With a 10 second timeout at 60 frames per second, that is about 600
                // polling frames.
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
