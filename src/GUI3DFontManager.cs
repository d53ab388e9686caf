/*
 * Loads bitmap font descriptions by name from the GUI3D/Fonts resources through BmFont.FontLoader,
 * caches each one, and indexes its glyphs by character ID for direct lookup. A lazily created
 * singleton holds the cache until Release drops it.
 */
using System.Collections.Generic;
using System.IO;
using BmFont;
using UnityEngine;

public class FontDesc
{
    public FontFile fontFile = null;
    public FontChar[] Chars = null;
}

public class GUI3DFontManager
{
	private static GUI3DFontManager instance = null;
	
	public static GUI3DFontManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new GUI3DFontManager();
			}
			return instance;
		}
	}	
	
	public static void Release()
	{
		instance = null;
	}	
	
    Dictionary<string, FontDesc> fontDesc = new Dictionary<string, FontDesc>();

    /// <summary>
    /// Null or empty names and failed loads return null. Failures are not cached, so they are
    /// retried on the next call.
    /// </summary>
    public FontDesc LoadFont(string font)
    {
        if (string.IsNullOrEmpty(font))
        {
            return null;
        }
        if (fontDesc.ContainsKey(font))
        {
            return fontDesc[font];
        }

        string fileName = "GUI3D/Fonts/" + font;

        FontFile file = BmFont.FontLoader.Load(fileName);
        if (file != null)
        {
            FontDesc desc = new FontDesc();
            desc.fontFile = file;
            // The array is sized to the highest ID plus one, so IDs 32, 65 and 8364 give 8365
            // slots, mostly null; a repeated ID keeps the last entry.
            int len = 0;
            for (int i = 0; i < file.Chars.Length; i++)
            {
                if (file.Chars[i].ID > len)
                {
                    len = file.Chars[i].ID;
                }
            }
            desc.Chars = new FontChar[len + 1];
            for (int i = 0; i < file.Chars.Length; i++)
            {
                desc.Chars[file.Chars[i].ID] = file.Chars[i];
            }

            fontDesc[font] = desc;

            return desc;
        }
        return null;
    }

    /// <summary>
    /// Lists the full paths of .txt files under the project's Resources/GUI3D/Fonts folder,
    /// creating the folder if it is missing, and logs each path.
    /// </summary>
    public string[] GetFontList()
    {
        string path = Application.dataPath + "/Resources/GUI3D/Fonts";

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        string[] files = Directory.GetFiles(path, "*.txt");
    
    		foreach(string file in files)
    		{
    			Debug.Log(file);
    		}

        return files;
    }
}
