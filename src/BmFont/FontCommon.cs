/*
 * The common element of a bitmap font description: line height, baseline, the size of the
 * texture pages the glyph coordinates refer to, and how the channels are used.
 */
using System;
using System.Xml.Serialization;

namespace BmFont
{
    [Serializable]
    public class FontCommon
    {
        /// <summary>
        /// Distance between two lines of text, in pixels.
        /// </summary>
        [XmlAttribute("lineHeight")]
        public int LineHeight
        {
            get;
            set;
        }

        /// <summary>
        /// Distance from the top of a line to the baseline, in pixels.
        /// </summary>
        [XmlAttribute("base")]
        public int Base
        {
            get;
            set;
        }

        /// <summary>
        /// Width of a texture page, in pixels; glyph x coordinates are divided by it for UVs.
        /// </summary>
        [XmlAttribute("scaleW")]
        public int ScaleW
        {
            get;
            set;
        }

        [XmlAttribute("scaleH")]
        public int ScaleH
        {
            get;
            set;
        }

        [XmlAttribute("pages")]
        public int Pages
        {
            get;
            set;
        }

        [XmlAttribute("packed")]
        public int Packed
        {
            get;
            set;
        }

        [XmlAttribute("alphaChnl")]
        public int AlphaChannel
        {
            get;
            set;
        }

        [XmlAttribute("redChnl")]
        public int RedChannel
        {
            get;
            set;
        }

        [XmlAttribute("greenChnl")]
        public int GreenChannel
        {
            get;
            set;
        }

        [XmlAttribute("blueChnl")]
        public int BlueChannel
        {
            get;
            set;
        }
    }
}
