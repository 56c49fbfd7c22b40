/*
 * Holds a row of positioned text columns for a screen. Each AddColumn overload appends a Column
 * and returns the same Row, so calls can be chained. The relative overload places the new column
 * by offsetting it from the last column's position.
 */
using System.Collections.Generic;

namespace ElectronicScreen
{
    public class Row
    {
        List<Column> _columns = new List<Column>();
        public List<Column> Columns { get => _columns; private set => _columns = value; }

        public Row AddColumn(string text, byte color, int x, int y, TextAlign align = TextAlign.Left, int width = 128, bool scroll = false)
        {
            Columns.Add(new Column() { Text = text, Color = color, X = x, Y = y, Align = align, Width = width, Scoll = scroll });
            return this;
        }
        /// <summary>
        /// The new column copies the last column's X and Y and shifts only X by deltaX; with no
        /// columns yet it goes to (0,0) and deltaX is ignored. For example, a last column at (10,5)
        /// with deltaX 20 gives (30,5), width 128 and no scrolling.
        /// </summary>
        public Row AddColumn(string text, byte color, int deltaX = 0, TextAlign align = TextAlign.Left)
        {
            var x = 0;
            var y = 0;
            if (Columns.Count > 0)
            {
                var last = this.Columns[this.Columns.Count - 1];
                x = last.X;
                y = last.Y;
                x = x + deltaX;
            }
            return this.AddColumn(text, color, x, y, align, 128); 
        }
        public static Row NewRow()
        {
            return new Row();
        }
        /// <summary>
        /// Adds the given Column objects to the new row's own list, so the caller's list is not
        /// kept; a null list makes AddRange throw.
        /// </summary>
        public static Row NewRow(List<Column> columns)
        {
            var r = new Row();
            r.Columns.AddRange(columns);
            return r;
        }
    }


    public class Column
    {
        private string _text;
        private byte _color;
        private int _x;
        private int _y;
        private TextAlign _align;
        private int _width;
        private bool _scoll;

        public string Text { get => _text; set => _text = value; }
        public byte Color { get => _color; set => _color = value; }
        public int X { get => _x; set => _x = value; }
        public int Y { get => _y; set => _y = value; }
        public TextAlign Align { get => _align; set => _align = value; }
        public int Width { get => _width; set => _width = value; }
        public bool Scoll { get => _scoll; set => _scoll = value; }
    }



}
