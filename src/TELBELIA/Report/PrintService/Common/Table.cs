/*
 * Lays out and draws a grid of Items in inches. Callers fill the grid with Append, Add or
 * AddTable, which grow Rows and Columns on demand, and set column policies, row heights and
 * borders; nothing is measured until layout. Layout first works out column widths from each cell's
 * minimum and preferred widths and the columns' policies against the available width. It then
 * computes row heights from each cell's height at its final width, storing both results in colW_
 * and rowH_. Draw repeats layout for the box it receives, draws each visible cell and then its
 * borders. Nested Tables take part as ordinary items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace TELBELIA.Report.PrintService.Common
{
    // a grid of items (texts, check boxes, images, nested tables); its columns and rows sized by their policies, in inches
    public class Table : Item
    {
        public class Column
        {
            // Fixed, FIXED, CM: the width given; Dynamic: the width given, more if a word needs it; Static, Contents, Optimal, MinFit, REMAINDER: the contents' width;
            // FILLPARENT, FreeSpace, Scalable, MANUAL: the contents' width and a share of the free space, which columns without a policy get when no column asks for it
            public enum SizePolicy { Fixed, FIXED = Fixed, CM, Dynamic, Static, Contents, Optimal, MinFit, REMAINDER, FILLPARENT, FreeSpace, Scalable, MANUAL }

            internal SizePolicy? policy_;
            internal float width_;
        }

        public class Row
        {
            // FIXED, CM: the height given; Dynamic (and none): at least the height given
            public enum SizePolicy { FIXED, CM, Dynamic }

            internal SizePolicy? policy_;
            internal List<Item> items_ = new List<Item>();
            public float Height { get; set; }
        }

        public List<Row> Rows { get; } = new List<Row>();
        public List<Column> Columns { get; } = new List<Column>();
        public float Width { get; set; }
        public float Height { get; set; }

        /// <summary>
        /// Results of the last Layout. RowHeights reads colW_, so columns must be laid out before
        /// rows.
        /// </summary>
        internal float[] colW_ = new float[0], rowH_ = new float[0];

        public void Append(params object[] items)
        {
            // The first item lands in column 0 of a new row, because Add starts one column before
            // the one given and steps forward on the first item.
            Add(0, Rows.Count, items);
        }

        // a row holding a table of its own, with these items
        public Table AppendRow(params object[] items)
        {
            Table t = AppendTable();
            t.Append(items);
            return t;
        }

        public Table AppendTable(params int[] unused)
        {
            return AddTable(0, Rows.Count);
        }

        public Table AddTable(int col, int row, params int[] unused)
        {
            Table t = new Table();
            Put(col, row, t);
            return t;
        }

        // items from column `column` on: each text (bool: a check box, Img, Table) may be followed by its Style, its column's SizePolicy and its column span
        public void Add(int column, int row, params object[] items)
        {
            // col trails the last item placed, and each new item moves it forward by the previous
            // item's span. For example, Add(0, r, "Name", 2, "Age") puts Name at column 0 spanning
            // two columns and Age at column 2.
            int col = column - 1;
            Item last = null;
            foreach (object o in items)
            {
                // A Style or a span applies to the item before it, so neither may come first. A
                // Style following an item that is not a TextItem fails the cast.
                if (o is Style)
                    ((TextItem)last).style_ = (Style)o;
                else if (o is Column.SizePolicy)
                    Columns[col].policy_ = (Column.SizePolicy)o;
                else if (o is int)
                {
                    last.ColSpan = (int)o;
                    // The item is put again so Columns grows to cover the new span.
                    Put(col, row, last);
                }
                else
                {
                    col += last == null ? 1 : last.ColSpan;
                    // Anything that is not an Item or a bool becomes a text through ToString, and
                    // null becomes an empty text.
                    last = o is Item ? (Item)o : o is bool ? new CheckItem((bool)o) : new TextItem(o?.ToString());
                    Put(col, row, last);
                }
            }
        }

        void Put(int col, int row, Item item)
        {
            while (Rows.Count <= row) Rows.Add(new Row());
            while (Columns.Count < col + item.ColSpan) Columns.Add(new Column());
            List<Item> items = Rows[row].items_;
            while (items.Count <= col) items.Add(null);
            items[col] = item;
        }

        public Item GetItem(int col, int row)
        {
            Item it = At(col, row);
            // Fills an empty slot with an empty text so that borders can be set on cells that were
            // never filled.
            if (it == null) Put(col, row, it = new TextItem(""));
            return it;
        }

        Item At(int col, int row)
        {
            return row < Rows.Count && col < Rows[row].items_.Count ? Rows[row].items_[col] : null;
        }

        /// <summary>
        /// Passing no indices means all current ones. For example, ColumnsAutosize() with no
        /// arguments sets Optimal on every existing column.
        /// </summary>
        IEnumerable<int> Pick(int[] given, int count)
        {
            return given == null || given.Length == 0 ? Enumerable.Range(0, count) : given;
        }

        public void SetColumnWidth(Column.SizePolicy policy, params int[] cols)
        {
            SetColumnWidth(0, policy, cols);
        }

        /// <summary>
        /// Listed columns past the end are created. The width is in inches for Fixed and Dynamic
        /// and in centimetres for CM, as Measure converts it.
        /// </summary>
        public void SetColumnWidth(float width, Column.SizePolicy policy, params int[] cols)
        {
            foreach (int c in Pick(cols, Columns.Count))
            {
                while (Columns.Count <= c) Columns.Add(new Column());
                Columns[c].policy_ = policy;
                Columns[c].width_ = width;
            }
        }

        public void ColumnsAutosize(params int[] cols)
        {
            SetColumnWidth(Column.SizePolicy.Optimal, cols);
        }

        /// <summary>
        /// Applies to rows that exist now; rows added later keep their default Height of 0.
        /// </summary>
        public void SetRowHeight(float height)
        {
            SetRowHeight(height, Row.SizePolicy.Dynamic);
        }

        public void SetRowHeight(float height, Row.SizePolicy policy, params int[] rows)
        {
            foreach (int r in Pick(rows, Rows.Count))
            {
                while (Rows.Count <= r) Rows.Add(new Row());
                Rows[r].policy_ = policy;
                Rows[r].Height = height;
            }
        }

        // the given borders of every cell of a row
        public void SetBorder(int row, RectangleStyle.Border border, float width)
        {
            // Only columns that exist now are touched. Empty cells receive empty texts through
            // GetItem so they can carry the border.
            SetBorder(row, Enumerable.Range(0, Columns.Count).ToArray(), new[] { border }, width);
        }

        // the given borders of every cell of these rows (null: all rows)
        public void SetBorder(RectangleStyle.Border border, int[] rows, float width)
        {
            foreach (int r in Pick(rows, Rows.Count))
                SetBorder(r, border, width);
        }

        public void SetBorder(int row, int[] cols, RectangleStyle.Border[] borders, float width)
        {
            foreach (int c in cols)
                foreach (RectangleStyle.Border b in borders)
                    GetItem(c, row).CellStyle.Set(b, width);
        }

        public void BorderBottom(float width)
        {
            // Sets the bottom border of this table's own cell, which the enclosing table draws.
            CellStyle.Set(RectangleStyle.Border.Bottom, width);
        }

        // the items that are drawn, each with its column and row (items covered by another's span are not)
        internal List<Tuple<int, int, Item>> Cells()
        {
            var cells = new List<Tuple<int, int, Item>>();
            // covered marks grid positions taken by an earlier item's span. Items sitting in those
            // positions are skipped, and spans running past the grid edge are cut off.
            var covered = new bool[Columns.Count, Rows.Count];
            for (int r = 0; r < Rows.Count; ++r)
                for (int c = 0; c < Columns.Count; ++c)
                {
                    Item it = At(c, r);
                    if (it == null || covered[c, r]) continue;
                    cells.Add(Tuple.Create(c, r, it));
                    // An item at (1, 0) with ColSpan 2 and RowSpan 2 covers (1,0), (2,0), (1,1)
                    // and (2,1).
                    for (int i = c; i < Math.Min(c + it.ColSpan, Columns.Count); ++i)
                        for (int j = r; j < Math.Min(r + it.RowSpan, Rows.Count); ++j)
                            covered[i, j] = true;
                }
            return cells;
        }

        static bool Fixed(Column.SizePolicy? p)
        {
            // CM counts as fixed; Measure converts its width from centimetres.
            return p == Column.SizePolicy.Fixed || p == Column.SizePolicy.CM;
        }

        static bool Fill(Column.SizePolicy? p)
        {
            // These are the columns that receive a share of the free width in ColumnWidths.
            return p == Column.SizePolicy.FILLPARENT || p == Column.SizePolicy.FreeSpace || p == Column.SizePolicy.Scalable || p == Column.SizePolicy.MANUAL;
        }

        // the least and the wished width of each column
        void Measure(Canvas cv, out float[] min, out float[] pref)
        {
            int n = Columns.Count;
            min = new float[n];
            pref = new float[n];
            var cells = Cells();
            // Single-column cells set each column's own widths first, so spanning cells later add
            // only what those columns lack.
            foreach (var cell in cells.Where(x => x.Item3.ColSpan == 1))
            {
                min[cell.Item1] = Math.Max(min[cell.Item1], cell.Item3.MinWidth(cv));
                pref[cell.Item1] = Math.Max(pref[cell.Item1], cell.Item3.PrefWidth(cv));
            }
            for (int c = 0; c < n; ++c)
            {
                Column col = Columns[c];
                // Fixed and CM ignore the contents; CM 2.54 gives exactly 1 inch. Dynamic keeps
                // its minimum from the contents but prefers at least its given width.
                if (Fixed(col.policy_))
                    min[c] = pref[c] = col.policy_ == Column.SizePolicy.CM ? col.width_ / 2.54f : col.width_;
                else if (col.policy_ == Column.SizePolicy.Dynamic)
                    pref[c] = Math.Max(col.width_, min[c]);
            }
            foreach (var cell in cells.Where(x => x.Item3.ColSpan > 1))
            {
                Spread(min, cell.Item1, cell.Item3.ColSpan, cell.Item3.MinWidth(cv));
                Spread(pref, cell.Item1, cell.Item3.ColSpan, cell.Item3.PrefWidth(cv));
            }
        }

        // a spanning item's width shared among the columns it spans that are not fixed
        void Spread(float[] w, int col, int span, float need)
        {
            // Subtracts what the spanned columns already have and splits the rest evenly over the
            // ones that are not fixed. A 3-inch item over free columns of 1 and 0.5 inch adds 0.75
            // to each. If every spanned column is fixed, nothing grows.
            var cols = Enumerable.Range(col, Math.Min(span, w.Length - col)).ToList();
            need -= cols.Sum(c => w[c]);
            var free = cols.Where(c => !Fixed(Columns[c].policy_)).ToList();
            if (need <= 0 || free.Count == 0) return;
            foreach (int c in free) w[c] += need / free.Count;
        }

        float[] ColumnWidths(Canvas cv, float avail)
        {
            float[] min, pref;
            Measure(cv, out min, out pref);
            int n = Columns.Count;
            float sumMin = min.Sum(), sumPref = pref.Sum();
            // When the preferred widths fit, the slack is shared evenly among fill columns, or
            // among columns with no policy when there are no fill columns. If neither kind exists,
            // the slack stays unused and the table is narrower than avail.
            if (sumPref <= avail)
            {
                var grow = Enumerable.Range(0, n).Where(c => Fill(Columns[c].policy_)).ToList();
                if (grow.Count == 0) grow = Enumerable.Range(0, n).Where(c => Columns[c].policy_ == null).ToList();
                foreach (int c in grow) pref[c] += (avail - sumPref) / grow.Count;
                return pref;
            }
            // When even the minimums do not fit, the minimums are returned and the table is wider
            // than avail.
            if (sumMin >= avail) return min;
            // Otherwise each column gets its minimum plus the same fraction of its gap from
            // minimum to preferred. For example, min 1 + 1, pref 3 + 2 and avail 3 give f = 1/3
            // and widths 1.67 and 1.33.
            float f = (avail - sumMin) / (sumPref - sumMin);
            return Enumerable.Range(0, n).Select(c => min[c] + (pref[c] - min[c]) * f).ToArray();
        }

        /// <summary>
        /// Sums count widths starting at index from, cut off at the array end. Span(w, 0, c)
        /// therefore gives the left edge of column c.
        /// </summary>
        float Span(float[] w, int from, int count)
        {
            float s = 0;
            for (int i = from; i < Math.Min(from + count, w.Length); ++i) s += w[i];
            return s;
        }

        /// <summary>
        /// Heights use colW_, so ColumnWidths must have run first, as Layout ensures.
        /// </summary>
        float[] RowHeights(Canvas cv)
        {
            float[] h = new float[Rows.Count];
            var cells = Cells();
            foreach (var cell in cells.Where(x => x.Item3.RowSpan == 1))
                h[cell.Item2] = Math.Max(h[cell.Item2], cell.Item3.HeightAt(cv, Span(colW_, cell.Item1, cell.Item3.ColSpan)));
            for (int r = 0; r < Rows.Count; ++r)
            {
                Row row = Rows[r];
                // A NaN height leaves the row to its contents. FIXED forces the given height even
                // when the contents need more, CM converts from centimetres, and otherwise the
                // given height is a minimum.
                if (float.IsNaN(row.Height)) continue;
                if (row.policy_ == Row.SizePolicy.FIXED) h[r] = row.Height;
                else if (row.policy_ == Row.SizePolicy.CM) h[r] = row.Height / 2.54f;
                else h[r] = Math.Max(h[r], row.Height);
            }
            // A row-spanning cell adds any missing height to the last row it spans. A 2-inch cell
            // over rows of 0.5 and 0.7 inch adds 0.8 to the second row.
            foreach (var cell in cells.Where(x => x.Item3.RowSpan > 1))
            {
                int last = Math.Min(cell.Item2 + cell.Item3.RowSpan, Rows.Count) - 1;
                float need = cell.Item3.HeightAt(cv, Span(colW_, cell.Item1, cell.Item3.ColSpan)) - Span(h, cell.Item2, cell.Item3.RowSpan);
                if (need > 0) h[last] += need;
            }
            return h;
        }

        internal void Layout(Canvas cv, float avail)
        {
            // A table with its own Width lays out to that width instead of the space offered.
            colW_ = ColumnWidths(cv, Width > 0 ? Width : avail);
            rowH_ = RowHeights(cv);
        }

        /// <summary>
        /// Width wins when it is wider than the columns, but the columns can still exceed it when
        /// their minimums do not fit.
        /// </summary>
        internal float LaidWidth => Math.Max(Width, colW_.Sum());
        /// <summary>
        /// A NaN Height means the contents alone decide; otherwise Height is a floor under the sum
        /// of the rows.
        /// </summary>
        internal float LaidHeight => float.IsNaN(Height) ? rowH_.Sum() : Math.Max(Height, rowH_.Sum());

        /// <summary>
        /// A set Width is reported as both the minimum and the preferred width, so the parent
        /// cannot squeeze the table below it.
        /// </summary>
        internal override float MinWidth(Canvas cv)
        {
            float[] min, pref;
            Measure(cv, out min, out pref);
            return Width > 0 ? Width : min.Sum();
        }

        internal override float PrefWidth(Canvas cv)
        {
            float[] min, pref;
            Measure(cv, out min, out pref);
            return Width > 0 ? Width : pref.Sum();
        }

        /// <summary>
        /// Lays out at the offered width only to learn the height. Draw lays out again for its
        /// final box.
        /// </summary>
        internal override float HeightAt(Canvas cv, float width)
        {
            Layout(cv, width);
            return LaidHeight;
        }

        internal override void Draw(Canvas cv, RectangleF r)
        {
            // Each cell's box starts at the sum of the widths and heights before it. The item
            // draws first and its borders are drawn on top.
            Layout(cv, r.Width);
            foreach (var cell in Cells())
            {
                var box = new RectangleF(r.X + Span(colW_, 0, cell.Item1), r.Y + Span(rowH_, 0, cell.Item2),
                    Span(colW_, cell.Item1, cell.Item3.ColSpan), Span(rowH_, cell.Item2, cell.Item3.RowSpan));
                cell.Item3.Draw(cv, box);
                cell.Item3.CellStyle.Draw(cv, box);
            }
        }
    }
}
