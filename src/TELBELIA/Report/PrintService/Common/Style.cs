/*
 * Describes how a text is set: font, alignment and background. A Style is built with defaults
 * (Arial 10, left, top, no background) or from a semicolon-separated key:value string. Properties
 * such as Bold or Center each return a modified copy and leave the original untouched. FontAt
 * creates the Font on demand for a given scale and keeps it until the scale or size changes, and
 * Format builds a new StringFormat on every call.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace TELBELIA.Report.PrintService.Common
{
    // the look of a text: font, alignment, background; "fontFamily:Arial;fontSize:10;fontStyle:bold;align:center"; every variant is a changed copy
    public class Style
    {
        string family_ = "Arial";
        float size_ = 10;
        FontStyle fontStyle_ = FontStyle.Regular;
        internal StringAlignment align_ = StringAlignment.Near;
        internal StringAlignment valign_ = StringAlignment.Near;
        internal Color back_ = Color.Empty;
        Font font_;
        float fontScale_;

        public Style()
        {
        }

        /// <summary>
        /// Parts without a colon and unknown keys are skipped. fontSize is parsed with the
        /// invariant culture, so "10.5" reads the same on any machine. fontStyle takes
        /// comma-separated names case-insensitively, such as "bold, italic", and adds them to
        /// Regular. Any align other than center or right means left.
        /// </summary>
        public Style(string text)
        {
            foreach (string part in text.Split(';'))
            {
                string[] kv = part.Split(':');
                if (kv.Length < 2) continue;
                string key = kv[0].Trim(), value = kv[1].Trim();
                if (key == "fontFamily" || key == "fontName")
                    family_ = value;
                else if (key == "fontSize")
                    size_ = float.Parse(value, CultureInfo.InvariantCulture);
                else if (key == "fontStyle")
                    foreach (string s in value.Split(','))
                        fontStyle_ |= (FontStyle)Enum.Parse(typeof(FontStyle), s.Trim(), true);
                else if (key == "align")
                    align_ = value == "center" ? StringAlignment.Center : value == "right" ? StringAlignment.Far : StringAlignment.Near;
            }
        }

        /// <summary>
        /// The copy's cached font is cleared so the copy creates its own. Otherwise both styles
        /// would hold one Font, and a FontAt call at a new scale on either one would dispose it
        /// under the other.
        /// </summary>
        Style With(Action<Style> change)
        {
            Style s = (Style)MemberwiseClone();
            change(s);
            s.font_ = null;
            return s;
        }

        public Style Bold => With(s => s.fontStyle_ |= FontStyle.Bold);
        public Style Italic => With(s => s.fontStyle_ |= FontStyle.Italic);
        public Style Left => With(s => s.align_ = StringAlignment.Near);
        public Style Center => With(s => s.align_ = StringAlignment.Center);
        public Style Right => With(s => s.align_ = StringAlignment.Far);
        public Style VCenter => With(s => s.valign_ = StringAlignment.Center);

        public Style Size(float n) { return With(s => s.size_ = n); }
        /// <summary>
        /// Resize adds to the current size, so Resize(-2) on a 10-point style gives 8. Size sets
        /// the value outright.
        /// </summary>
        public Style Resize(float n) { return With(s => s.size_ += n); }
        public Style BackColor(Color c) { return With(s => s.back_ = c); }

        public float FontSize
        {
            get { return size_; }
            set { size_ = value; font_ = null; }
        }

        internal Font FontAt(float scale)
        {
            // The point size is multiplied by scale, so 10 at scale 0.5 gives a 5-point font. The
            // previous font is disposed when it is replaced.
            if (font_ == null || fontScale_ != scale) { font_?.Dispose(); font_ = new Font(family_, size_ * (fontScale_ = scale), fontStyle_); }
            return font_;
        }

        internal StringFormat Format
        {
            get
            {
                // GenericTypographic leaves out the extra padding GDI+ normally adds around text.
                // The flags make trailing spaces count in measurement and let text run past its
                // box instead of being clipped.
                StringFormat f = new StringFormat(StringFormat.GenericTypographic);
                f.Alignment = align_;
                f.LineAlignment = valign_;
                f.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoClip;
                return f;
            }
        }
    }
}
