/*
 * The info element of a bitmap font description: how the font was generated (face, size, style,
 * character set, padding and spacing around the glyphs).
 */
using System;
using System.Xml.Serialization;

namespace BmFont
{
    [Serializable]
    public class FontInfo
    {
        [XmlAttribute("face")]
        public string Face
        {
            get;
            set;
        }

        /// <summary>
        /// Size the glyphs were rendered at, in pixels; negative when it was given as a character
        /// height.
        /// </summary>
        [XmlAttribute("size")]
        public int Size
        {
            get;
            set;
        }

        [XmlAttribute("bold")]
        public int Bold
        {
            get;
            set;
        }

        [XmlAttribute("italic")]
        public int Italic
        {
            get;
            set;
        }

        [XmlAttribute("charset")]
        public string CharSet
        {
            get;
            set;
        }

        [XmlAttribute("unicode")]
        public int Unicode
        {
            get;
            set;
        }

        [XmlAttribute("stretchH")]
        public int StretchHeight
        {
            get;
            set;
        }

        [XmlAttribute("smooth")]
        public int Smooth
        {
            get;
            set;
        }

        [XmlAttribute("aa")]
        public int SuperSampling
        {
            get;
            set;
        }

        /// <summary>
        /// Padding around each glyph as "up,right,down,left".
        /// </summary>
        [XmlAttribute("padding")]
        public string Padding
        {
            get;
            set;
        }

        /// <summary>
        /// Spacing between glyphs in the texture as "horizontal,vertical".
        /// </summary>
        [XmlAttribute("spacing")]
        public string Spacing
        {
            get;
            set;
        }

        [XmlAttribute("outline")]
        public int OutLine
        {
            get;
            set;
        }
    }
}
