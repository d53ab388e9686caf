/*
 * Keeps a static list of entered codes, each with the time it was added, and answers whether a
 * code was added within the last day. AddCheat drops entries older than a day before appending.
 * IsCodeInList checks each entry's age itself, so stale entries left since the last add never
 * match.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CheatLocalHistory
{

    private static List<KeyValuePair<string,DateTime>> recentCheats = new List<KeyValuePair<string,DateTime>>();

    public static void AddCheat(string code)
    {
        PruneList();

        KeyValuePair<string,DateTime> val = new KeyValuePair<string,DateTime>(code, DateTime.Now);
        recentCheats.Add(val);
    }

    public static bool IsCodeInList(string code)
    {

       	for(int i=0; i<recentCheats.Count; i++)
		{
			KeyValuePair<string,DateTime> val = recentCheats[i];
			if(val.Key == code)
            {
				// 60 * 24 is 1440 minutes, so an entry added 1439 minutes ago still matches. If a
				// code was added twice, any fresh copy is enough.
				if( (DateTime.Now - val.Value).TotalMinutes < 60 * 24 )
				{
				    return true;
				}
            }

		}

   		return false;
    }

    private static void PruneList()
    {
        if( recentCheats.Count == 0)
        {
            return;
        }

        List<KeyValuePair<string,DateTime>> list = new List<KeyValuePair<string,DateTime>>();
        for( int i=0; i<recentCheats.Count; i++)
        {
            KeyValuePair<string,DateTime> val = recentCheats[i];
            if((DateTime.Now - val.Value).TotalMinutes < 60 * 24 )
            {
                list.Add(val);
            }
        }

        recentCheats.Clear();
        recentCheats = list;
    }
}
