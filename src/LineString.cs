/*
 * Parses a "key:value;..." style string into a case-insensitive dictionary and turns it into a
 * Font, a brush and a StringFormat. Measure and Draw work in inches, building an outsized font or
 * path at K units per inch and scaling the result back by 1/K. BaseElement and RepTable's Table
 * use Measure to size a layout and then Draw to paint it with the same format, so the two must
 * stay in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

// a text with its style string ("fontFamily:Arial;fontSize:10;fontStyle:bold;align:center;fontColor:gray"),
// measured and drawn in inches; drawn as a path because libgdiplus places text wrongly on inch and printer pages
public class LineString
{
    private const float K = 1000; // path units an inch
    /// <summary>
    /// Shared by all instances and used only for measuring; its default pixel unit matches the
    /// pixel-sized big font in Measure.
    /// </summary>
    private static Graphics measure_ = Graphics.FromImage(new Bitmap(1, 1));
    private string text_;
    private Dictionary<string, string> values_ = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public LineString(string text, string style)
    {
        text_ = text ?? "";
        foreach (string part in (style ?? "").Split(';'))
        {
            int colon = part.IndexOf(':');
            // Parts with no colon, or with nothing before it, are skipped; a repeated key keeps
            // its last value.
            if (colon > 0)
                values_[part.Substring(0, colon).Trim()] = part.Substring(colon + 1).Trim();
        }
    }

    public string Text
    {
        get { return text_; }
    }

    public bool Has(string member)
    {
        return values_.ContainsKey(member);
    }

    public string getString(string member)
    {
        string v;
        return values_.TryGetValue(member, out v) ? v : "";
    }

    public Font Font
    {
        get
        {
            string family = Has("fontFamily") ? getString("fontFamily") : Has("fontName") ? getString("fontName") : "Arial";
            // The invariant culture makes "10.5" parse the same under any locale; text that is not
            // a number throws.
            float size = Has("fontSize") ? float.Parse(getString("fontSize"), System.Globalization.CultureInfo.InvariantCulture) : 10;
            FontStyle fs = FontStyle.Regular;
            // Styles combine with commas, e.g. "bold,italic"; unknown words are ignored, and a
            // missing fontStyle gives "", which leaves Regular.
            foreach (string s in getString("fontStyle").Split(','))
            {
                switch (s.Trim().ToLower())
                {
                    case "bold": fs |= FontStyle.Bold; break;
                    case "italic": fs |= FontStyle.Italic; break;
                    case "underline": fs |= FontStyle.Underline; break;
                    case "strikeout": fs |= FontStyle.Strikeout; break;
                }
            }
            return new Font(family, size, fs);
        }
    }

    public Brush DrawBrush
    {
        get { return new SolidBrush(Has("fontColor") ? Color.FromName(getString("fontColor")) : Color.Black); }
    }

    internal StringFormat Format(StringAlignment vertical)
    {
        StringFormat f = new StringFormat();
        f.LineAlignment = vertical;
        switch (getString("align").ToLower())
        {
            case "center": f.Alignment = StringAlignment.Center; break;
            case "right":
            case "far": f.Alignment = StringAlignment.Far; break;
        }
        return f;
    }

    internal float EmHeight
    {
        get { using (Font font = Font) return font.SizeInPoints / 72; }
    }

    // width > 0 wraps the text at it
    internal SizeF Measure(float width, StringFormat f)
    {
        using (Font font = Font)
        using (Font big = new Font(font.FontFamily, font.SizeInPoints / 72 * K, font.Style, GraphicsUnit.Pixel))
        {
            // The font's pixel size is its em in inches times K, so the result is in thousandths
            // of an inch and dividing by K gives inches; the + 2 matches the slack in Draw so that
            // text measured at a width does not wrap there when drawn.
            SizeF s = width > 0 ? measure_.MeasureString(text_, big, new SizeF(width * K + 2, 1e7f), f) : measure_.MeasureString(text_, big, PointF.Empty, f);
            return new SizeF(s.Width / K, s.Height / K);
        }
    }

    internal void Draw(Graphics g, RectangleF r, StringFormat f)
    {
        using (Font font = Font)
        using (GraphicsPath p = new GraphicsPath())
        using (Brush b = DrawBrush)
        {
            p.AddString(text_, font.FontFamily, (int)font.Style, font.SizeInPoints / 72 * K, new RectangleF(r.X * K, r.Y * K, r.Width * K + 2, r.Height * K), f); // + 2: float slack, no wrap at the measured width
            // Scaling by 1/K maps the path's K-per-inch coordinates back to inches, the page unit
            // the callers draw in.
            p.Transform(new Matrix(1 / K, 0, 0, 1 / K, 0, 0));
            SmoothingMode sm = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.FillPath(b, p);
            g.SmoothingMode = sm;
        }
    }
}
