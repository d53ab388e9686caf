/*
 * Sends one receipt validation request at a time through static state. ValidateReceipt builds a
 * dot-joined payload, posts it as form fields op=irv and dt to the URL from
 * GarvaRoInfo.Instance, and stores the request, the callback and a time baseline. Update must be
 * called every frame by its owner: it polls the request and passes the text between [res] tags
 * (success) or [err] tags (failure) to the callback. If it finds neither, it reports a parse
 * error; if the request runs longer than GarvaRoInfo.Instance.timeout, it reports "Timeout". A
 * new call before the previous one finishes overwrites all the statics, so the earlier callback
 * never fires.
 */
using UnityEngine;
using System;
 
public class CmdValidateReceipt
{
  private const string GAME_ID   = "rf_ios";
  private const string CMD_VERSION = "1";
 
  private const string RES_BEGIN = "[res]";
  private const string RES_END   = "[/res]";

  //---------------------------------------------------------------------

  private static WWW www;
  private static bool waiting;
  private static float accumTime;
  private static GarvaRoRes beRes;

  private static float lastTime;

  public static void ValidateReceipt(string receiptBase64, bool isTest, GarvaRoRes cbfn)  
  {
    beRes = cbfn;

    // For receipt "abc" and isTest true this yields "rf_ios.1.abc.1".
    string dt = string.Format("{0}.{1}.{2}.{3}", GAME_ID, CMD_VERSION,
                                                 receiptBase64, (isTest ? "1" : "0"));

    WWWForm wwwForm = new WWWForm();
    wwwForm.AddField("op", "irv");
    wwwForm.AddField("dt", dt);

    www = new WWW(GarvaRoInfo.Instance.GetURL(), wwwForm);

    waiting = true;
    accumTime = 0;
    // Resets the baseline so the first Update measures elapsed time from this request.
    lastTime = Time.realtimeSinceStartup;
  }
  //---------------------------------------------------------------------

  public static void Update()
  {
    if ( waiting )
    {
      // realtimeSinceStartup ignores timeScale, so the timeout counts real time even while the
      // game is paused.
      float elTime = Time.realtimeSinceStartup - lastTime;
      lastTime = Time.realtimeSinceStartup;

      if ( www.isDone )
      {
        waiting = false;

        if ( www.error == null )
        {
          // ASCII decoding turns any non-ASCII byte into '?'.
          string res = System.Text.Encoding.ASCII.GetString(www.bytes);

          int startIdx = res.IndexOf(RES_BEGIN);
          if ( startIdx != -1 )
          {
            // The length works out to endIdx-(startIdx+5), the exact text between the tags: for
            // "[res]OK[/res]", startIdx 0 and endIdx 7 give 7-0-6+1=2, so the result is "OK".
            string content = res.Substring(startIdx+RES_BEGIN.Length, res.IndexOf(RES_END)-startIdx-RES_END.Length+1);
            beRes(true, content);
          }
          else
          {
            startIdx = res.IndexOf("[err]");
            if ( startIdx != -1 )
            {
              // Same arithmetic, since "[err]" and "[/err]" are also 5 and 6 characters long.
              string content = res.Substring(startIdx+"[err]".Length, res.IndexOf("[/err]")-startIdx-"[/err]".Length+1);
              beRes(false, content);
            }
            else
            {
              beRes(false, string.Format("[ERR] Error parsing the response of the command ValidateReceipt from server. Response: {0} Error: {1}", res, www.error));
            }
          }
        }
        else
        {
          // Transport error text goes to the callback unchanged.
          beRes(false, www.error);
        }
      }
      else
      {
        // Time accumulates only while the request is still pending.
        accumTime += elTime;
        if ( accumTime > GarvaRoInfo.Instance.timeout )
        {
          waiting = false;

          // With waiting false, later Update calls no longer look at this request, so a late
          // response is ignored.
          beRes(false, "Timeout");
        }
      }
    }
    
  }
  //---------------------------------------------------------------------
  
}  //class CmdValidateReceipt
