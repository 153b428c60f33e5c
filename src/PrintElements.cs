/*
 * Builds a tree of elements whose leaves are LineString texts. HintSize gives each child in turn
 * the space the earlier children leave, summing sizes along the stacking direction and taking the
 * maximum across it. Print walks the children the same way, places each in its measured slot and
 * reports the union of what they printed. Sizes and rectangles are in the inch units the
 * LineStrings assume.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

// a block of texts and blocks stacked one under another (ColumnElement) or side by side (RowElement)
public abstract class BaseElement
{
    protected List<BaseElement> items_ = new List<BaseElement>();

    protected virtual bool Horizontal
    {
        get { return false; }
    }

    public void Add(BaseElement e)
    {
        items_.Add(e);
    }

    public void Add(string text)
    {
        Add(text, "");
    }

    public void Add(string text, string style)
    {
        items_.Add(new TextElement(new LineString(text, style)));
    }

    public virtual SizeF HintSize(Graphics g, SizeF size)
    {
        SizeF all = new SizeF();
        foreach (BaseElement e in items_)
        {
            // E.g. in a row 5 wide, a first child 2 wide leaves the next one 3.
            SizeF s = e.HintSize(g, Horizontal ? new SizeF(size.Width - all.Width, size.Height) : new SizeF(size.Width, size.Height - all.Height));
            all = Horizontal ? new SizeF(all.Width + s.Width, Math.Max(all.Height, s.Height))
                             : new SizeF(Math.Max(all.Width, s.Width), all.Height + s.Height);
        }
        return all;
    }

    public virtual void Print(Graphics g, RectangleF rect, ref RectangleF printed)
    {
        // printed starts as an empty rectangle at the corner, and each Union below grows it.
        printed = new RectangleF(rect.Location, new SizeF());
        float pos = 0;
        foreach (BaseElement e in items_)
        {
            SizeF s = e.HintSize(g, Horizontal ? new SizeF(rect.Width - pos, rect.Height) : new SizeF(rect.Width, rect.Height - pos));
            // Each child gets its measured length along the stack and the full breadth across it.
            RectangleF r = Horizontal ? new RectangleF(rect.X + pos, rect.Y, s.Width, rect.Height)
                                      : new RectangleF(rect.X, rect.Y + pos, rect.Width, s.Height);
            RectangleF p = new RectangleF();
            e.Print(g, r, ref p);
            printed = RectangleF.Union(printed, p);
            pos += Horizontal ? s.Width : s.Height;
        }
    }

    private class TextElement : BaseElement
    {
        private LineString text_;

        public TextElement(LineString text)
        {
            text_ = text;
        }

        public override SizeF HintSize(Graphics g, SizeF size)
        {
            return text_.Measure(size.Width, text_.Format(StringAlignment.Near));
        }

        public override void Print(Graphics g, RectangleF rect, ref RectangleF printed)
        {
            text_.Draw(g, rect, text_.Format(StringAlignment.Near));
            // The area reported is the text's measured size at the slot's width, not the whole
            // slot.
            printed = new RectangleF(rect.Location, HintSize(g, rect.Size));
        }
    }
}

public class RowElement : BaseElement
{
    protected override bool Horizontal
    {
        get { return true; }
    }
}

public class ColumnElement : BaseElement
{
}
