/*
 * Inserts or updates a named player variable on the server with one, two or three values.
 * InsertVar and UpdateVar differ only in the op field: both call InsertOrUpdateVar, which counts
 * the supplied values, encodes them into a signed payload and starts a form post. The request,
 * callback and timing live in static fields shared by both entry points, so an insert and an
 * update cannot be pending together, and a call made while waiting is refused. Update must be
 * polled every frame to deliver the result to the stored callback.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// This command invokes the player insert var api method.
/// </summary>
public class CmdPlayerInsertVar
{
    private const string RES_BEGIN = "[res]";
    private const string RES_END = "[/res]";
    
    private static WWW www;
    private static bool waiting;
    private static float accumTime;
    private static GarvaRoRes beRes;
    private static float lastTime;
    
    /// <summary>
    /// Method that inserts a new var of the player. This method will only insert. If there is a var with the same name 
    ///   saved the server will return an error.
    /// </summary>
    /// <param name="devId">The device id.</param>
    /// <param name="varName">The var name. This var can be used in the balance system.</param>
    /// <param name="varParam1">The var param 1. This value depends on the value type defined in the GarvaRo's server.</param>
    /// <param name="varParam2">The var param 2. This value depends on the value type defined in the GarvaRo's server.</param>
    /// <param name="varParam3">The var param 3. This value depends on the value type defined in the GarvaRo's server.</param>
    /// <param name="cbfn">The delegate that will be called when the server has responded.</param>
    public static void InsertVar(string devId, string varName, string varParam1, string varParam2, string varParam3, 
                                 GarvaRoRes cbfn)
    {
        InsertOrUpdateVar(true, devId, varName, varParam1, varParam2, varParam3, cbfn);
    }
    
    /// <summary>
    /// Method that updates a new var of the player. 
    /// </summary>
    /// <param name="devId">The device id.</param>
    /// <param name="varName">The var name. This var can be used in the balance system.</param>
    /// <param name="varParam1">The var param 1. This value depends on the value type defined in the GarvaRo's server.</param>
    /// <param name="varParam2">The var param 2. This value depends on the value type defined in the GarvaRo's server.</param>
    /// <param name="varParam3">The var param 3. This value depends on the value type defined in the GarvaRo's server.</param>
    /// <param name="cbfn">The delegate that will be called when the server has responded.</param>
    public static void UpdateVar(string devId, string varName, string varParam1, string varParam2, string varParam3, 
                                 GarvaRoRes cbfn)
    {
        InsertOrUpdateVar(false, devId, varName, varParam1, varParam2, varParam3, cbfn);
    }
    
    /// <summary>
    /// Method that updates or inserts a new var of the player depending on the insert param. 
    /// </summary>
    /// <param name="insert">If true we are inserting else we are updting an existing var.</param>
    /// <param name="devId">The device id.</param>
    /// <param name="varName">The var name. This var can be used in the balance system.</param>
    /// <param name="varParam1">The var param 1. This value depends on the value type defined in the GarvaRo's server.</param>
    /// <param name="varParam2">The var param 2. This value depends on the value type defined in the GarvaRo's server.</param>
    /// <param name="varParam3">The var param 3. This value depends on the value type defined in the GarvaRo's server.</param>
    /// <param name="cbfn">The delegate that will be called when the server has responded.</param>
    private static void InsertOrUpdateVar(bool insert, string devId, string varName, string varParam1, string varParam2, 
                                          string varParam3, GarvaRoRes cbfn)
    {
        // A call made during a pending request is discarded without invoking cbfn, so its caller
        // gets no answer; the first request's callback is kept.
        if (waiting)
        {
            Debug.Log("InsertVar was called but the command is still waiting for a previous response.");
            return;
        }
        
        // The callback is stored before validation, so a call refused for having no values still
        // replaces beRes.
        beRes = cbfn;
        string varParam1E = null;
        string varParam2E = null;
        string varParam3E = null;
        int paramInc = 0;
        // devId and varName are encoded without null substitution, and this payload carries no
        // token.
        string devIdE = StringUtil.EncodeTo64(devId);
        string varNameE = StringUtil.EncodeTo64(varName);
        
        // Values count only as a prefix: varParam2 is considered only when varParam1 is set, and
        // varParam3 only when varParam2 is set. For example, "a", null, "c" gives paramInc 1, and
        // "c" is never sent.
        if (varParam1 != null)
        {
            paramInc++;
            
            varParam1E = StringUtil.EncodeTo64(varParam1);
            
            if (varParam2 != null)
            {
                paramInc++;
                
                varParam2E = StringUtil.EncodeTo64(varParam2);
                
                if (varParam3 != null)
                {
                    paramInc++;

                    varParam3E = StringUtil.EncodeTo64(varParam3);
                }       
            }   
        }
        
        string datas = null;        
        string subKey = null;        
        
        // With no first value nothing is sent, waiting stays false and the callback is not called;
        // the caller only sees the logged error.
        if (paramInc == 0)
        {
            // error
            Debug.LogError("InsertVar/UpdateVar. varParam1 is null");
            return;
        }
        else if (paramInc == 1)
        {            
            // The value count is written as a literal digit after the variable name, both in the
            // hashed text and in datas. With one value, datas has the form
            // devId.varName.1.value.subKey.
            subKey = StringUtil.EncodeTo64(Hasher.Hash(string.Format("{0}.{1}.1.{2}", devIdE, varNameE, varParam1E)));
            datas = string.Format("{0}.{1}.1.{2}.{3}", devIdE, varNameE, varParam1E, subKey);
        }
        else if (paramInc == 2)
        {
            subKey = StringUtil.EncodeTo64(Hasher.Hash(string.Format("{0}.{1}.2.{2}.{3}", devIdE, varNameE, varParam1E, varParam2E)));
            datas = string.Format("{0}.{1}.2.{2}.{3}.{4}", devIdE, varNameE, varParam1E, varParam2E, subKey);
        }
        else if (paramInc == 3)
        {
            subKey = StringUtil.EncodeTo64(Hasher.Hash(string.Format("{0}.{1}.3.{2}.{3}.{4}", devIdE, varNameE, varParam1E, varParam2E, varParam3E)));
            datas = string.Format("{0}.{1}.3.{2}.{3}.{4}.{5}", devIdE, varNameE, varParam1E, varParam2E, varParam3E, subKey);
        }
        
        WWWForm form = new WWWForm();        
        // The insert flag only selects the op name; the payload and the response handling are the
        // same for insert and update.
        if(insert)
            form.AddField("op", "pivar");
        else
            form.AddField("op", "puvar");
        
        form.AddField("dt", datas);
        if (www != null)
            www.Dispose();
        www = new WWW(GarvaRoInfo.Instance.GetURL(), form);
        // From here until Update sees completion or timeout, further InsertVar or UpdateVar calls
        // are refused.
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
                // Cleared before the callback, so the callback can issue the next InsertVar or
                // UpdateVar, which the guard in InsertOrUpdateVar would otherwise refuse.
                waiting = false;
                
                if (www.error == null)
                {
                    string result = System.Text.ASCIIEncoding.ASCII.GetString(www.bytes); 
                    
                    if (result != null)
                    {
                        int startIdx = result.IndexOf(RES_BEGIN);
                        
                        if (startIdx != -1)
                        {
                            // The slice starts right after the opening tag. Its length is the end
                            // tag's index minus that start, because the opening tag is one
                            // character shorter than the closing one.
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
                                    Debug.Log(string.Format("CmdPlayerInsertVar. Response: {0}", erroDesc));
                                
                                beRes(false, erroDesc);
                            }
                            else
                            {
                                if (GarvaRoInfo.Instance.showDebugMessages)
                                    Debug.Log(string.Format("CmdPlayerInsertVar. Error parsing the response from server. Response: {0}", result));
                                
                                beRes(false, string.Format("Error parsing the response from server. Response: {0} Error: {1}", result, www.error));
                            }
                        }
                    }
                    else
                    {
                        if (GarvaRoInfo.Instance.showDebugMessages)
                            Debug.Log(string.Format("CmdPlayerInsertVar. Server Response: null"));
                        
                        beRes(false, "The response was null");
                    }
                    
                }
                else
                {
                    if (GarvaRoInfo.Instance.showDebugMessages)
                        Debug.Log(string.Format("CmdPlayerInsertVar. Error parsing the response from server. Error: {0}", www.error));
                    
                    beRes(false, www.error);
                }
            }
            else
            {
                // Time is added only while the request is unfinished. A request that has finished
                // is handled on the frame it is seen, even if more than the timeout has passed by
                // then.
                accumTime += deltaTime;
                
                if (accumTime > GarvaRoInfo.Instance.timeout)
                { // timeout
                    if (GarvaRoInfo.Instance.showDebugMessages)
                        Debug.Log("CmdPlayerInsertVar. Command timeout");
                    
                    waiting = false;
                    www.Dispose();
                    www = null;
                    beRes(false, "Command timeout");
                }
            }
        }
    }
    
}
