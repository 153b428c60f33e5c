/*
 * Lays out and draws a grid of cells, each a styled text, a check box or a nested Table, kept
 * sparsely by (column, row) with spans. Fixed columns keep their width, and auto columns share
 * what is left of the table width equally; fixed rows keep their height, and auto rows take their
 * tallest single-row cell at layout. Print runs Layout and then Draw, which paints each cell once,
 * recursing into nested tables at their cell's location, and then draws the borders.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace RepTable
{
    // a grid of cells (texts, check boxes, tables) measured and drawn in the Graphics' page unit (inches in the reports)
    public class Table
    {
        public class Cell
        {
            public LineString Text;
            public bool? Check;
            public Table Table;
            public int ColSpan = 1;
            public int RowSpan = 1;
            public float topBorderWidth;
            public float bottomBorderWidth;
            public float leftBorderWidth;
            public float rightBorderWidth;

            /// <summary>
            /// Write-only shortcut that sets all four border widths at once.
            /// </summary>
            public float outerBorderWidth
            {
                set { topBorderWidth = bottomBorderWidth = leftBorderWidth = rightBorderWidth = value; }
            }
        }

        // a row's height is measured from its cells until it is set or adjusted
        public class Row
        {
            internal Table table_;
            internal int index_;
            internal float height_;
            internal bool auto_ = true;

            public float Height
            {
                get { return height_; }
                set { height_ = value; auto_ = false; }
            }

            // the cell's height, its text wrapped at its columns' width once they are set or adjusted
            public void AdjustHeightByCell(int col, Graphics g)
            {
                Cell c = table_.GetCell(col, index_);
                if (c == null) return;
                bool sized = true;
                // The text wraps at the cell's width only if every spanned column is fixed;
                // otherwise it is measured unwrapped (width 0), because auto columns only get
                // their share during layout.
                for (int i = col; i < col + c.ColSpan && i < table_.columns_.Count; i++) sized &= !table_.columns_[i].auto_;
                float h = table_.Measure(c, g, sized ? table_.CellWidth(col, c.ColSpan) : 0).Height;
                // The first adjustment replaces the auto height, and later ones only grow it, e.g.
                // 0.3 then 0.2 stays 0.3; assigning Height also marks the row fixed.
                Height = auto_ ? h : Math.Max(height_, h);
            }
        }

        // a column's width is a share of what the set and adjusted columns leave until it is set or adjusted
        public class Column
        {
            internal Table table_;
            internal int index_;
            internal float width_;
            internal bool auto_ = true;

            public float Width
            {
                get { return width_; }
                set { width_ = value; auto_ = false; }
            }

            public void AdjustWidthByCell(int row, Graphics g)
            {
                Cell c = table_.GetCell(index_, row);
                if (c == null) return;
                // Measured unwrapped, so the column takes the text's full single-line width with
                // margins; the cell's ColSpan is not considered.
                float w = table_.Measure(c, g, 0).Width;
                Width = auto_ ? w : Math.Max(width_, w);
            }
        }

        private List<Row> rows_ = new List<Row>();
        private List<Column> columns_ = new List<Column>();
        private Dictionary<Point, Cell> cells_ = new Dictionary<Point, Cell>();
        /// <summary>
        /// -1 means unset, in which case Width gives 0 for a top-level table and the host cell's
        /// width for a nested one.
        /// </summary>
        private float width_ = -1;
        private Table parent_;
        private Point place_;

        public PointF Location;
        /// <summary>
        /// Padding inside each cell, in page units, on the left and right when drawing and on all
        /// sides when measuring.
        /// </summary>
        public float margin = 0.02f;
        public float outerBorderWidth;
        public float bottomBorderWidth;

        public List<Row> Rows { get { return rows_; } }
        public List<Column> Columns { get { return columns_; } }

        // a table in a cell is, unless set, as wide as the cell and the empty cells right of it
        public float Width
        {
            get
            {
                if (width_ >= 0 || parent_ == null) return Math.Max(width_, 0);
                Cell host = parent_.GetCell(place_.X, place_.Y);
                int span = host != null && host.Table == this ? host.ColSpan : 1;
                while (place_.X + span < parent_.columns_.Count && parent_.GetCell(place_.X + span, place_.Y) == null) span++;
                return parent_.CellWidth(place_.X, span);
            }
            set { width_ = value; }
        }

        public Cell GetCell(int col, int row)
        {
            Cell c;
            return cells_.TryGetValue(new Point(col, row), out c) ? c : null;
        }

        private Cell Put(int col, int row, Cell c)
        {
            while (columns_.Count <= col) columns_.Add(new Column { table_ = this, index_ = columns_.Count });
            while (rows_.Count <= row) rows_.Add(new Row { table_ = this, index_ = rows_.Count });
            cells_[new Point(col, row)] = c;
            return c;
        }

        // a new row
        public void Add(int col, string text, string style)
        {
            Add(col, rows_.Count, text, style);
        }

        public void Add(int col, int row, string text, string style)
        {
            Put(col, row, new Cell { Text = new LineString(text, style) });
        }

        public void AddRowSpace(float h)
        {
            rows_.Add(new Row { table_ = this, index_ = rows_.Count, Height = h });
        }

        public Table AddTable(int col, int cols, int rows)
        {
            return AddTable(col, rows_.Count, cols, rows);
        }

        public Table AddTable(int col, int row, int cols, int rows)
        {
            // The nested table keeps its place so that its Width can find its host cell.
            Table t = new Table { parent_ = this, place_ = new Point(col, row) };
            for (int i = 0; i < cols; i++) t.columns_.Add(new Column { table_ = t, index_ = i });
            for (int i = 0; i < rows; i++) t.rows_.Add(new Row { table_ = t, index_ = i });
            Put(col, row, new Cell { Table = t });
            return t;
        }

        // a one-row table of {text or bool (a check box), style, ...}; fit: every column as wide as its content
        public Table AddObjectRow(int col, int row, object[] items, Graphics g)
        {
            return AddObjectRow(col, row, items, g, false);
        }

        public Table AddObjectRow(int col, int row, object[] items, Graphics g, bool fit)
        {
            // items alternate value and style, so there are Length / 2 columns; with an odd count
            // the last value has no style and is dropped.
            Table t = AddTable(col, row, items.Length / 2, 1);
            for (int i = 0; i + 1 < items.Length; i += 2)
            {
                // A bool becomes an empty text whose style still sizes the check box; other values
                // go through Convert.ToString, and a style that is not a string becomes null.
                Cell c = new Cell { Text = new LineString(items[i] is bool ? "" : Convert.ToString(items[i]), items[i + 1] as string) };
                if (items[i] is bool) c.Check = (bool)items[i];
                t.Put(i / 2, 0, c);
                if (fit) t.columns_[i / 2].AdjustWidthByCell(0, g);
            }
            return t;
        }

        private void LayoutColumns()
        {
            float fixedWidth = 0;
            int autos = 0;
            foreach (Column c in columns_)
            {
                if (c.auto_) autos++;
                else fixedWidth += c.width_;
            }
            // E.g. width 6 with one fixed column 2 wide and two auto columns gives each auto
            // column 2; if the fixed columns exceed the width, the auto ones get 0.
            float share = autos > 0 ? Math.Max(0, Width - fixedWidth) / autos : 0;
            foreach (Column c in columns_)
                if (c.auto_) c.width_ = share;
        }

        internal float CellWidth(int col, int span)
        {
            // Auto widths are recomputed on every call, so a changed Width or fixed column shows
            // up in the next measurement.
            LayoutColumns();
            float w = 0;
            for (int i = col; i < col + span && i < columns_.Count; i++) w += columns_[i].width_;
            return w;
        }

        private float CellHeight(int row, int span)
        {
            float h = 0;
            for (int i = row; i < row + span && i < rows_.Count; i++) h += rows_[i].height_;
            return h;
        }

        // the size a cell wants, margins included; width > 0 wraps the text at it
        internal SizeF Measure(Cell c, Graphics g, float width)
        {
            if (c.Table != null)
            {
                // The width argument is not used here; a nested table's size comes from its own
                // layout.
                c.Table.Layout(g);
                return c.Table.Size;
            }
            // A check box wants one em of width and 1.2 em of height; text wraps at the width
            // inside the margins, or not at all when the width leaves no room for them.
            SizeF sz = c.Check != null ? new SizeF(c.Text.EmHeight, c.Text.EmHeight * 1.2f)
                : c.Text.Measure(width > 2 * margin ? width - 2 * margin : 0, c.Text.Format(StringAlignment.Center));
            return new SizeF(sz.Width + 2 * margin, sz.Height + 2 * margin);
        }

        // widths of the columns, heights of the rows that are not set
        private void Layout(Graphics g)
        {
            LayoutColumns();
            foreach (Row r in rows_)
            {
                // Fixed rows keep their height, and cells spanning several rows are left out, so a
                // tall spanning cell does not stretch its first row.
                if (!r.auto_) continue;
                r.height_ = 0;
                for (int col = 0; col < columns_.Count; col++)
                {
                    Cell c = GetCell(col, r.index_);
                    if (c != null && c.RowSpan == 1)
                        r.height_ = Math.Max(r.height_, Measure(c, g, CellWidth(col, c.ColSpan)).Height);
                }
            }
        }

        public SizeF Size
        {
            get { return new SizeF(CellWidth(0, columns_.Count), CellHeight(0, rows_.Count)); }
        }

        public void Print(Graphics g, ref RectangleF printed)
        {
            // Layout must run before Draw, which reads the widths and heights it sets.
            Layout(g);
            Draw(g);
            printed = new RectangleF(Location, Size);
        }

        private void Draw(Graphics g)
        {
            // Points taken by a spanning cell, so the cells under it are skipped rather than
            // painted over it.
            HashSet<Point> covered = new HashSet<Point>();
            float y = Location.Y;
            for (int row = 0; row < rows_.Count; row++)
            {
                float x = Location.X;
                for (int col = 0; col < columns_.Count; col++)
                {
                    Cell c = GetCell(col, row);
                    if (c != null && !covered.Contains(new Point(col, row)))
                    {
                        for (int i = 0; i < c.ColSpan; i++)
                            for (int j = 0; j < c.RowSpan; j++)
                                covered.Add(new Point(col + i, row + j));
                        DrawCell(g, c, new RectangleF(x, y, CellWidth(col, c.ColSpan), CellHeight(row, c.RowSpan)));
                    }
                    // x and y advance by every column and row, covered or not, so the following
                    // cells keep their place.
                    x += columns_[col].width_;
                }
                y += rows_[row].height_;
            }
            RectangleF all = new RectangleF(Location, Size);
            if (outerBorderWidth > 0)
                using (Pen p = new Pen(Color.Black, outerBorderWidth))
                    g.DrawRectangle(p, all.X, all.Y, all.Width, all.Height);
            Line(g, bottomBorderWidth, all.Left, all.Bottom, all.Right, all.Bottom);
        }

        private void DrawCell(Graphics g, Cell c, RectangleF r)
        {
            if (c.Table != null)
            {
                // The nested table is moved to its cell first, since its Draw starts at its
                // Location.
                c.Table.Location = r.Location;
                c.Table.Layout(g);
                c.Table.Draw(g);
            }
            else
            {
                if (c.Text.Has("cellBackColor"))
                    using (Brush b = new SolidBrush(Color.FromName(c.Text.getString("cellBackColor"))))
                        g.FillRectangle(b, r);
                // The margins apply only on the left and right; the text is centered vertically by
                // its format.
                RectangleF inner = new RectangleF(r.X + margin, r.Y, Math.Max(0, r.Width - 2 * margin), r.Height);
                if (c.Check != null)
                {
                    float sz = c.Text.EmHeight * 0.8f;
                    // The box is 0.8 em square, at the left and centered vertically; a checked box
                    // gets both diagonals.
                    RectangleF box = new RectangleF(inner.X, inner.Y + (inner.Height - sz) / 2, sz, sz);
                    using (Pen p = new Pen(Color.Black, 0.01f))
                    {
                        g.DrawRectangle(p, box.X, box.Y, sz, sz);
                        if (c.Check.Value)
                        {
                            g.DrawLine(p, box.Left, box.Top, box.Right, box.Bottom);
                            g.DrawLine(p, box.Left, box.Bottom, box.Right, box.Top);
                        }
                    }
                }
                else
                    c.Text.Draw(g, inner, c.Text.Format(StringAlignment.Center));
            }
            // Cell borders are drawn after the background and content, so they stay on top; zero
            // widths are skipped in Line.
            Line(g, c.topBorderWidth, r.Left, r.Top, r.Right, r.Top);
            Line(g, c.bottomBorderWidth, r.Left, r.Bottom, r.Right, r.Bottom);
            Line(g, c.leftBorderWidth, r.Left, r.Top, r.Left, r.Bottom);
            Line(g, c.rightBorderWidth, r.Right, r.Top, r.Right, r.Bottom);
        }

        private static void Line(Graphics g, float width, float x1, float y1, float x2, float y2)
        {
            if (width > 0)
                using (Pen p = new Pen(Color.Black, width))
                    g.DrawLine(p, x1, y1, x2, y2);
        }
    }
}
