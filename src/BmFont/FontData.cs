/*
 * Describes the XML form of a bitmap font description and reads it. FontLoader.Load takes a
 * TextAsset from Resources and lets XmlSerializer map the font root, its info and common elements,
 * and the pages, chars and kernings lists onto these classes. A missing resource yields null.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace BmFont
{
    [Serializable]
    [XmlRoot("font")]
    public class FontFile
    {
        [XmlElement("info")]
        public FontInfo Info
        {
            get;
            set;
        }

        [XmlElement("common")]
        public FontCommon Common
        {
            get;
            set;
        }

        /// <summary>
        /// Each list is read from a wrapper element holding repeated items, for example a pages
        /// element containing page entries.
        /// </summary>
        [XmlArray("pages")]
        [XmlArrayItem("page")]
        public FontPage[] Pages
        {
            get;
            set;
        }

        [XmlArray("chars")]
        [XmlArrayItem("char")]
        public FontChar[] Chars
        {
            get;
            set;
        }

        [XmlArray("kernings")]
        [XmlArrayItem("kerning")]
        public FontKerning[] Kernings
        {
            get;
            set;
        }
    }

    [Serializable]
    public class FontPage
    {
        [XmlAttribute("id")]
        public int ID
        {
            get;
            set;
        }

        [XmlAttribute("file")]
        public string File
        {
            get;
            set;
        }
    }

    [Serializable]
    public class FontChar
    {
        /// <summary>
        /// Glyph attributes are integers; id is the character code that GUI3DFontManager uses as
        /// the array index.
        /// </summary>
        [XmlAttribute("id")]
        public int ID
        {
            get;
            set;
        }

        [XmlAttribute("x")]
        public int X
        {
            get;
            set;
        }

        [XmlAttribute("y")]
        public int Y
        {
            get;
            set;
        }

        [XmlAttribute("width")]
        public int Width
        {
            get;
            set;
        }

        [XmlAttribute("height")]
        public int Height
        {
            get;
            set;
        }

        [XmlAttribute("xoffset")]
        public int XOffset
        {
            get;
            set;
        }

        [XmlAttribute("yoffset")]
        public int YOffset
        {
            get;
            set;
        }

        [XmlAttribute("xadvance")]
        public int XAdvance
        {
            get;
            set;
        }

        [XmlAttribute("page")]
        public int Page
        {
            get;
            set;
        }

        [XmlAttribute("chnl")]
        public int Channel
        {
            get;
            set;
        }
    }

    [Serializable]
    public class FontKerning
    {
        /// <summary>
        /// One kerning pair: the spacing Amount applies between the characters with codes First and
        /// Second.
        /// </summary>
        [XmlAttribute("first")]
        public int First
        {
            get;
            set;
        }

        [XmlAttribute("second")]
        public int Second
        {
            get;
            set;
        }

        [XmlAttribute("amount")]
        public int Amount
        {
            get;
            set;
        }
    }

    public class FontLoader
    {
        /// <summary>
        /// filename is a Resources path without extension, such as GUI3D/Fonts/Title. Malformed XML
        /// makes Deserialize throw instead of returning null.
        /// </summary>
        static public FontFile Load(string filename)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(FontFile));
            if (deserializer == null)
            {
                UnityEngine.Debug.Log("Couldn't create deserializer...");
                return null;
            }

            // Resources.Load returns null when no TextAsset exists at the path, which leads to the
            // null result at the end.
            UnityEngine.TextAsset text = UnityEngine.Resources.Load(filename, typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
            if (text != null)
            {
                System.IO.MemoryStream memory = new System.IO.MemoryStream(text.bytes);
                if (memory == null)
                {
                    UnityEngine.Debug.Log("Couldn't create memory stream...");
                    return null;
                }

                XmlReaderSettings settings = new XmlReaderSettings();
                // DTDs are skipped and no resolver is set, so the reader fetches no external
                // entities or schemas.
                settings.DtdProcessing = DtdProcessing.Ignore;
                settings.XmlResolver = null;
                FontFile file;
                using (XmlReader reader = XmlReader.Create(memory, settings))
                {
                    file = (FontFile)deserializer.Deserialize(reader);
                }
                memory.Close();

                return file;
            }
            return null;
        }
    }
}
