/*
 * Loads the localised hint list once, on first access to Instance, and groups it by level. Init
 * reads the file for the current locale, records the highest level and builds one list per level.
 * GetRandomHint picks from the nearest group at or above the player's level, or from all hints
 * once the player is past the highest level.
 */
using UnityEngine;
using System.Collections.Generic;

public class HintsManager
{
    static HintsManager instance = null;
    public static HintsManager Instance
    {
        get
        {
            // Created lazily, and Init runs only here, so the locale at first access decides the
            // hints for as long as the instance lives.
            if(instance == null)
            {
                instance = new HintsManager();
                instance.Init();
            }

            return instance;
        }
    }
    
    void Init()
    {
        hints = ItemsLoader.Load<HintInfo>("Hints/"+ConfigParams.Instance.locale+"/hints");
        
        if(hints != null)
        {
            hintsPerLevel.Clear();
            
            foreach(HintInfo hint in hints)
            {
                if(maxLevel < hint.Level)
                {
                    maxLevel = hint.Level;
                }
                
                if(!hintsPerLevel.ContainsKey(hint.Level))
                {
                    hintsPerLevel[hint.Level] = new List<HintInfo>();
                }
                
                hintsPerLevel[hint.Level].Add(hint);
            }
        }
    }
    
    HintInfo[] hints = null;
    Dictionary<int, List<HintInfo>> hintsPerLevel = new Dictionary<int, List<HintInfo>>();
    
    /// <summary>
    /// Highest hint level seen; it stays 0 if the file has no hints.
    /// </summary>
    int maxLevel = 0;
    
    public HintInfo GetRandomHint(int level)
    {
        // Null when the file did not load, and then no hint comes back.
        if(hints == null)
            return null;
        
        // With hints at levels 1, 5 and 10, a player at level 7 gets a level-10 hint, while a
        // player at level 12 may get any hint.
        if(level <= maxLevel)
        {
            return GetHintByLevel(level);
        }
        else
        {
            int rand = Random.Range(0, hints.Length);
            
            return hints[rand];
        }
    }
    
    public HintInfo GetHintByLevel(int level, int id = -1)
    {
        HintInfo hintInfo = null;
        // Smallest group level found so far that is at or above the asked level; -1 means none
        // found yet.
        int hintLG = -1; // levelGab

        foreach (int hintLevel in hintsPerLevel.Keys)
        {
            // Keys come in no set order, so every key is checked and the smallest fitting one
            // wins. Asking for level 3 with keys 5, 2, 4 picks 5, skips 2, then switches to 4.
            if(level <= hintLevel)
            {
                if(hintLevel < hintLG || hintLG == -1)
                {
                    // A forced id indexes within the chosen group, not within the global list.
                    int rand = (id == -1) ? Random.Range(0, hintsPerLevel[hintLevel].Count) : id;
                    
                    hintInfo = hintsPerLevel[hintLevel][rand];
                    
                    hintLG = hintLevel;
                }
            }
        }
        
        // Null when no group level reaches the asked level.
        return hintInfo;
    }
    
    public HintInfo GetHintById(int id)
    {
        // Ids at or past the end give null, and Refresh relies on that to stop.
        if(hints != null && id < hints.Length)
            return hints[id];
        else
            return null;
    }
}
