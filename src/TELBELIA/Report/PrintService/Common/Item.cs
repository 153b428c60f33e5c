/*
 * Base building blocks of the printed tables. Canvas wraps a Graphics so layout can work in
 * inches. Item and its subclasses TextItem, CheckItem and Img report a minimum width, a preferred
 * width and a height at a given width, then draw themselves into a rectangle. A layout pass asks
 * for widths first, settles a width, asks for the height at that width, and finally calls Draw
 * with the resulting box, after which RectangleStyle draws the cell's borders. Every size passes
 * through Canvas, which converts inches to device units with factor K and caches text
 * measurements.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace TELBELIA.Report.PrintService.Common
{
    // a Graphics seen in inches, everything shrunk by Scale; libgdiplus lays text out right only in the device's own unit:
    // points on a printer (which tells no visible bounds), 1/100 inch (Display) on a preview page or a bitmap
    class Canvas
    {
        internal Graphics G;
        internal float Scale, K;

        /// <summary>
        /// A printer Graphics reports empty VisibleClipBounds, and that is the test used here. K
        /// then turns inches into points (72 per inch) or Display units (100 per inch), times
        /// scale. For example, scale 0.5 on a preview gives K = 50, so 2 inches are drawn as 100
        /// units.
        /// </summary>
        internal Canvas(Graphics g, float scale)
        {
            G = g;
            Scale = scale;
            bool printer = g.VisibleClipBounds.IsEmpty;
            g.PageUnit = printer ? GraphicsUnit.Point : GraphicsUnit.Display;
            K = (printer ? 72 : 100) * scale;
        }

        /// <summary>
        /// The cache is keyed by text, Style instance and wrap width. Style does not override
        /// equality, so a hit needs the same Style object. Cached sizes stay valid because Scale
        /// and K never change after construction.
        /// </summary>
        Dictionary<Tuple<string, Style, float>, SizeF> measured_ = new Dictionary<Tuple<string, Style, float>, SizeF>();

        internal SizeF Measure(string text, Style s, float width)
        {
            var key = Tuple.Create(text, s, width);
            SizeF sz;
            if (measured_.TryGetValue(key, out sz)) return sz;
            // A positive width wraps the text in a box width inches wide and practically unlimited
            // in height. Width 0 measures one unwrapped run. The device-unit result is divided by
            // K to get inches.
            sz = width > 0 ? G.MeasureString(text, s.FontAt(Scale), new SizeF(width * K, 100000), s.Format)
                : G.MeasureString(text, s.FontAt(Scale), new PointF(), s.Format);
            return measured_[key] = new SizeF(sz.Width / K, sz.Height / K);
        }

        internal float LineHeight(Style s) { return s.FontAt(Scale).GetHeight(G) / K; }

        internal RectangleF Px(RectangleF r) { return new RectangleF(r.X * K, r.Y * K, r.Width * K, r.Height * K); }

        internal void Text(string text, Style s, RectangleF r)
        {
            // A box with zero or negative size, such as a tiny cell after padding, draws nothing.
            if (r.Width > 0 && r.Height > 0) G.DrawString(text, s.FontAt(Scale), Brushes.Black, Px(r), s.Format);
        }

        internal void Line(float width, float x1, float y1, float x2, float y2)
        {
            // The pen is at least one device unit wide, so a 0.01-inch border stays visible at any
            // scale (0.01 × 72 on a printer is 0.72, raised to 1).
            using (Pen pen = new Pen(Color.Black, Math.Max(1, width * K))) G.DrawLine(pen, x1 * K, y1 * K, x2 * K, y2 * K);
        }
    }

    // what a table cell holds (a text, a check box, an image, a table), with its borders and spans; sizes in inches
    public class Item
    {
        public enum SizePolicy { FIXED, PIXELS, Static, FILLPARENT, Free }

        /// <summary>
        /// Padding inside every cell, in inches, applied on both sides horizontally (PadX) and
        /// vertically (PadY).
        /// </summary>
        internal const float PadX = 0.04f, PadY = 0.02f;

        public RectangleStyle CellStyle { get; } = new RectangleStyle();
        public int ColSpan { get; set; } = 1;
        public int RowSpan { get; set; } = 1;

        /// <summary>
        /// The defaults describe an empty cell: no width, no height and nothing drawn.
        /// </summary>
        internal virtual float MinWidth(Canvas c) { return 0; }
        internal virtual float PrefWidth(Canvas c) { return 0; }
        internal virtual float HeightAt(Canvas c, float width) { return 0; }
        internal virtual void Draw(Canvas c, RectangleF r) { }
    }

    // the borders of a cell: all four (outerBorderWidth_) or each side
    public class RectangleStyle
    {
        /// <summary>
        /// Bits 0 to 4 index side_ in the order Left, Top, Right, Bottom, LeftStrong. BOTTOM is an
        /// alias of Bottom, and All covers the four sides but not LeftStrong.
        /// </summary>
        [Flags]
        public enum Border { Left = 1, Top = 2, Right = 4, Bottom = 8, BOTTOM = Bottom, All = 15, LeftStrong = 16 }

        /// <summary>
        /// Applies to all four sides; a side's own width is used only when it is larger.
        /// </summary>
        public float outerBorderWidth_;
        float[] side_ = new float[5];

        internal void Set(Border b, float width)
        {
            // Each set bit writes its slot. For example, Set(Left | Bottom, 0.02f) sets side_[0]
            // and side_[3].
            for (int i = 0; i < 5; ++i)
                if (((int)b & (1 << i)) != 0) side_[i] = width;
        }

        float Side(int i) { return Math.Max(outerBorderWidth_, side_[i]); }

        internal void Draw(Canvas c, RectangleF r)
        {
            // LeftStrong draws the left edge at twice its own width when that beats the normal
            // left width. For example, LeftStrong 0.01 against a left of 0.01 gives 0.02.
            float left = Math.Max(Side(0), side_[4] * 2);
            if (left > 0) c.Line(left, r.Left, r.Top, r.Left, r.Bottom);
            if (Side(1) > 0) c.Line(Side(1), r.Left, r.Top, r.Right, r.Top);
            if (Side(2) > 0) c.Line(Side(2), r.Right, r.Top, r.Right, r.Bottom);
            if (Side(3) > 0) c.Line(Side(3), r.Left, r.Bottom, r.Right, r.Bottom);
        }
    }

    // a text, wrapped at the cell's width
    class TextItem : Item
    {
        internal string text_;
        internal Style style_ = new Style();

        /// <summary>
        /// Windows line breaks become \n so that measuring and splitting see one separator.
        /// </summary>
        internal TextItem(string text) { text_ = (text ?? "").Replace("\r\n", "\n"); }

        public override string ToString() { return text_; }

        internal override float PrefWidth(Canvas c)
        {
            float w = 0;
            foreach (string line in text_.Split('\n')) w = Math.Max(w, c.Measure(line, style_, 0).Width);
            return w + 2 * PadX + 0.02f;
        }

        /// <summary>
        /// Uses the widest single word, which is the narrowest the text can wrap to without
        /// breaking a word.
        /// </summary>
        internal override float MinWidth(Canvas c)
        {
            float w = 0;
            foreach (string word in text_.Split(' ', '\n', '\t')) w = Math.Max(w, c.Measure(word, style_, 0).Width);
            return w + 2 * PadX + 0.02f;
        }

        internal override float HeightAt(Canvas c, float width)
        {
            // Wraps at the width left inside the padding, never below 0.01 inch. An empty text
            // still gets one line's height.
            float h = c.Measure(text_, style_, Math.Max(width - 2 * PadX, 0.01f)).Height;
            return Math.Max(h, c.LineHeight(style_)) + 2 * PadY;
        }

        internal override void Draw(Canvas c, RectangleF r)
        {
            // The background fills the whole cell, padding included. The text is then drawn inset,
            // and r is a copy, so Inflate does not affect the caller.
            if (!style_.back_.IsEmpty) using (Brush back = new SolidBrush(style_.back_)) c.G.FillRectangle(back, c.Px(r));
            r.Inflate(-PadX, -PadY);
            c.Text(text_, style_, r);
        }
    }

    // a check box, marked when its value is true
    class CheckItem : TextItem
    {
        bool on_;

        internal CheckItem(bool on) : base("") { on_ = on; }

        public override string ToString() { return on_.ToString(); }

        /// <summary>
        /// The box side is 0.7 of a text line, so the check box grows with its style's font size.
        /// </summary>
        internal override float PrefWidth(Canvas c) { return c.LineHeight(style_) * 0.7f + 2 * PadX; }
        internal override float MinWidth(Canvas c) { return PrefWidth(c); }

        internal override void Draw(Canvas c, RectangleF r)
        {
            // The base class draws only the background, since the text is empty.
            base.Draw(c, r);
            float b = c.LineHeight(style_) * 0.7f;
            // The box is placed horizontally by the style's alignment inside the cell's padding
            // and centred vertically in the full cell.
            float x = style_.align_ == StringAlignment.Near ? r.X + PadX : style_.align_ == StringAlignment.Center ? r.X + (r.Width - b) / 2 : r.Right - PadX - b;
            float y = r.Y + (r.Height - b) / 2;
            c.Line(0.01f, x, y, x + b, y);
            c.Line(0.01f, x + b, y, x + b, y + b);
            c.Line(0.01f, x + b, y + b, x, y + b);
            c.Line(0.01f, x, y + b, x, y);
            // An unchecked box is just the square; a checked one gets an X across its middle 60
            // percent.
            if (!on_) return;
            c.Line(0.01f, x + b * 0.2f, y + b * 0.2f, x + b * 0.8f, y + b * 0.8f);
            c.Line(0.01f, x + b * 0.8f, y + b * 0.2f, x + b * 0.2f, y + b * 0.8f);
        }
    }

    // an image; WidthPolicy/HeightPolicy FIXED, PIXELS, Static: its own size (shrunk to fit the cell), FILLPARENT: as wide as the cell, Free: fitted into what the cell gives
    public class Img : Item
    {
        Image image_;

        public SizePolicy WidthPolicy { get; set; } = SizePolicy.FIXED;
        public SizePolicy HeightPolicy { get; set; } = SizePolicy.FIXED;

        public Img(Image image) { image_ = image; }

        // a new Bitmap has no resolution under Mono: 96 dpi then
        float W => image_.Width / (image_.HorizontalResolution > 0 ? image_.HorizontalResolution : 96);
        float H => image_.Height / (image_.VerticalResolution > 0 ? image_.VerticalResolution : 96);

        /// <summary>
        /// FIXED, PIXELS and Static all mean the image keeps its own size.
        /// </summary>
        static bool Own(SizePolicy p) { return p != SizePolicy.FILLPARENT && p != SizePolicy.Free; }

        internal override float PrefWidth(Canvas c)
        {
            // A 192-pixel-wide image at 96 dpi asks for 2 inches plus padding. A FILLPARENT or
            // Free image asks only for padding and takes whatever width the column gets.
            return (image_ != null && Own(WidthPolicy) ? W : 0) + 2 * PadX;
        }

        internal override float MinWidth(Canvas c) { return 2 * PadX; }

        /// <summary>
        /// Height follows the width actually given. FILLPARENT scales the image to the whole inner
        /// width, while other width policies only shrink it. For example, a 2 × 1 inch image in a
        /// 1.08-inch cell (1 inch inside) is 0.5 inch high plus padding. A Free or FILLPARENT
        /// height policy asks for no height and leaves the row to decide.
        /// </summary>
        internal override float HeightAt(Canvas c, float width)
        {
            if (image_ == null || !Own(HeightPolicy)) return 0;
            float w = width - 2 * PadX;
            float scale = WidthPolicy == SizePolicy.FILLPARENT ? w / W : Math.Min(1, w / W);
            return H * scale + 2 * PadY;
        }

        internal override void Draw(Canvas c, RectangleF r)
        {
            if (image_ == null) return;
            r.Inflate(-PadX, -PadY);
            // Fits the image into the padded box, keeping its aspect ratio, and centres it. When
            // both policies keep the image's own size, scale is capped at 1, so the image never
            // grows past its natural size.
            float scale = Math.Min(r.Width / W, r.Height / H);
            if (Own(WidthPolicy) && Own(HeightPolicy)) scale = Math.Min(scale, 1);
            float w = W * scale, h = H * scale;
            c.G.DrawImage(image_, c.Px(new RectangleF(r.X + (r.Width - w) / 2, r.Y + (r.Height - h) / 2, w, h)));
        }
    }
}
