/*
 * FontDefined describes a font by family, size, style flags and color. It can be parsed from a
 * semicolon-separated key:value string and written back as that string or as CSS. Parsing looks
 * each key up with a case-insensitive regex and leaves defaults for missing keys. The Family and
 * Size getters substitute Tahoma and 8 for blank or non-positive stored values, so even a default
 * struct reports a usable font.
 */
using System;
using System.Text.RegularExpressions;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public struct FontDefined
    {
        private string family;
        private System.Drawing.Color color;
        private float size;

        private FontStyle style;

        public FontDefined(string family, float size, FontStyle style, System.Drawing.Color color)
        {
            this.family = family;
            this.size = size;
            this.style = style;
            this.color = color;
        }

        /// <summary>
        /// Null or empty text keeps the defaults: Tahoma, size 8, Regular and Color.Empty.
        /// </summary>
        public FontDefined(string style)
        {
            this.family = "Tahoma";
            this.color = System.Drawing.Color.Empty;
            this.size = 8;
            this.style = FontStyle.Regular;
            if (string.IsNullOrEmpty(style))
            {
                return;
            }
            // A trailing semicolon is appended so the last pair also ends in the ; that every
            // pattern requires; an extra ; after an existing one does no harm.
            style = style + ";";
            // A flag is set only by the literal value true with optional spaces; Bold:false or
            // Bold:1 leave it off.
            bool bold = Regex.Match(style, @"Bold[\s]*[:]{1}[\s]*true[\s]*[;]", RegexOptions.IgnoreCase).Success;
            bool italic = Regex.Match(style, @"Italic[\s]*[:]{1}[\s]*true[\s]*[;]", RegexOptions.IgnoreCase).Success;
            bool underline = Regex.Match(style, @"Underline[\s]*[:]{1}[\s]*true[\s]*[;]", RegexOptions.IgnoreCase).Success;
            bool strikeout = Regex.Match(style, @"Strikeout[\s]*[:]{1}[\s]*true[\s]*[;]", RegexOptions.IgnoreCase).Success;
            this.style = FontStyle.Regular | (bold ? FontStyle.Bold : 0) | (italic ? FontStyle.Italic : 0) | (underline ? FontStyle.Underline : 0) | (strikeout ? FontStyle.Strikeout : 0);

            // Family is cleared here, so a style string with no Family key yields an empty family
            // and the getter reports Tahoma.
            this.family = string.Empty;
            var match = Regex.Match(style, @"Family[\s]*[:]{1}[^;]*[\s]*[;]", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                // Drops the key by its length, which works whatever its case, then removes : and
                // ;. Example: family: Arial; gives ' Arial', which the Family getter trims.
                this.family = match.Value.Substring("Family".Length).Replace(":", string.Empty).Replace(";", string.Empty);
            }

            this.size = 8;
            match = Regex.Match(style, @"Size[\s]*[:]{1}[^;]*[\s]*[;]", RegexOptions.IgnoreCase);
            float fz;
            // A value that does not parse, such as Size:big, keeps size 8.
            if (match.Success && float.TryParse(match.Value.Substring("Size".Length).Replace(":", string.Empty).Replace(";", string.Empty), out fz))
            {
                this.size = fz;
            }

            this.color = System.Drawing.Color.Empty;
            match = Regex.Match(style, @"Color[\s]*[:]{1}[^;]*[\s]*[;]", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                string strC = match.Value.Substring("Color".Length).Replace(":", string.Empty).Replace(";", string.Empty);
                // A trimmed value of # plus six characters is read as hex pairs, so #1E90FF gives
                // 30, 144 and 255. A non-hex pair such as #GG0000 makes Convert.ToInt32 throw
                // FormatException. Any other value is passed to Color.FromName.
                if (!string.IsNullOrEmpty(strC) && strC.Trim().StartsWith("#") && strC.Trim().Length == 7)
                {
                    int r = Convert.ToInt32(strC.Trim().Substring(1, 2), 16);
                    int g = Convert.ToInt32(strC.Trim().Substring(3, 2), 16);
                    int b = Convert.ToInt32(strC.Trim().Substring(5, 2), 16);
                    this.color = System.Drawing.Color.FromArgb(r, g, b);
                }
                else
                {
                    this.color = System.Drawing.Color.FromName(strC.Trim());
                }
            }
        }

        public string Family
        {
            get
            {
                if (string.IsNullOrEmpty(this.family) || string.IsNullOrEmpty(this.family.Trim()))
                {
                    return "Tahoma";
                }
                return this.family.Trim();
            }
        }
        public float Size
        {
            get
            {
                // Non-positive sizes, including the 0 of a default struct, report 8; the stored
                // value itself is left as it is.
                return this.size > 0 ? this.size : 8;
            }
            set
            {
                this.size = value;
            }
        }

        public System.Drawing.Color Color
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }
        public FontStyle Style
        {
            get
            {
                return this.style;
            }
        }

        public bool Bold
        {
            get
            {
                return (this.Style & FontStyle.Bold) == FontStyle.Bold;
            }
            set
            {
                // Reads through Style and writes the backing field, so the other flags are kept;
                // the three setters below work the same way.
                this.style = value ? this.Style | FontStyle.Bold : this.Style & ~FontStyle.Bold;
            }
        }

        public bool Italic
        {
            get
            {
                return (this.Style & FontStyle.Italic) == FontStyle.Italic;
            }
            set
            {
                this.style = value ? this.Style | FontStyle.Italic : this.Style & ~FontStyle.Italic;
            }
        }

        public bool Underline
        {
            get
            {
                return (this.Style & FontStyle.Underline) == FontStyle.Underline;
            }
            set
            {
                this.style = value ? this.Style | FontStyle.Underline : this.Style & ~FontStyle.Underline;
            }
        }

        public bool Strikeout
        {
            get
            {
                return (this.Style & FontStyle.Strikeout) == FontStyle.Strikeout;
            }
            set
            {
                this.style = value ? this.Style | FontStyle.Strikeout : this.Style & ~FontStyle.Strikeout;
            }
        }


        /// <summary>
        /// Produces the format the string constructor parses, with the color as #RRGGBB. Flags
        /// print as True or False, which the case-insensitive patterns read back. Color.Empty has
        /// zero components, so it prints #000000, which parses back as opaque black rather than
        /// Empty.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Family:{0};Size:{1};Color:#{2:X2}{3:X2}{4:X2};Bold:{5};Italic:{6};Underline:{7};Strikeout:{8}"
                , this.Family
                , this.Size
                , this.Color.R, this.Color.G, this.Color.B
                , this.Bold
                , this.Italic
                , this.Underline
                , this.Strikeout
                );
        }

        /// <summary>
        /// Always emits family, size in points and color; the color is #000000 for Color.Empty.
        /// </summary>
        public string ToCSS()
        {
            string css = string.Format("font-family: {0};font-size:{1}pt;color: #{2:X2}{3:X2}{4:X2};"
                , this.Family
                , this.Size
                , this.Color.R, this.Color.G, this.Color.B
                );
            if (this.Bold)
            {
                css = css + "font-weight: bold;";
            }
            if (this.Italic)
            {
                css = css + "font-style: italic;";
            }
            // Underline and strikeout share one text-decoration declaration, because in CSS a
            // second declaration of the same property would replace the first.
            if (this.Underline && this.Strikeout)
            {
                css = css + "text-decoration: underline line-through;";
            }
            else if (this.Underline)
            {
                css = css + "text-decoration: underline;";
            }
            else if (this.Strikeout)
            {
                css = css + "text-decoration: line-through;";
            }
            return css;
        }
    }
}
