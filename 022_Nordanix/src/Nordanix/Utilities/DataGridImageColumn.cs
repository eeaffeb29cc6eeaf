/*
 * Three read-only DataGrid column styles that draw their cells themselves: an image, text, and an
 * enabled/disabled icon for a bool. Each keeps the List<int> of selected row numbers it is given
 * and fills the cell with the selection brush when the row number is in that list. Items added or
 * removed later change what the next repaint shows. Each reads the row's "Field_Enabled" column,
 * and "False" there draws grey italic text. Each also looks for a companion column named "Field_"
 * + MappingName. Edit and Abort do nothing and Commit always reports success, so cells cannot be
 * edited.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.Design;

namespace Nordanix.Utilities
{
    public class DataGridImageColumn : DataGridColumnStyle
    {
        /// <summary>
        /// Font used for the next draw. Paint replaces it with _fenabled or _fdisabled on every
        /// call, so a value set through Font lasts only until the next paint.
        /// </summary>
        private Font _f;
        private Font _fenabled;
        private Font _fdisabled;

        private List<int> _selection;
        private Brush _selBack;
        /// <summary>
        /// Background for rows not in _selection, in the system window colour.
        /// </summary>
        private Brush _unselBack = new SolidBrush(Color.FromKnownColor(KnownColor.Window));

        public DataGridImageColumn(Font f, ref List<int> selection, Color selBack)
        {
            _f = f;
            _fenabled = new Font(_f, FontStyle.Regular);
            _fdisabled = new Font(_f, FontStyle.Italic);
            _selection = selection;
            _selBack = new SolidBrush(selBack);       
        }

        public Font Font
        {
            get
            {
                return _f;
            }
            set
            {
                _f = value;
            }
        }

        /// <summary>
        /// Width of the value's text in the current font.
        /// </summary>
        public float GetPreferredWidth(Graphics g, object value)
        {
            return g.MeasureString(value.ToString(), _f).Width;
        }

        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
        {
        }

        protected override void Abort(int rowNum)
        {
        }

        protected override bool Commit(CurrencyManager dataSource, int rowNum)
        {
            return true;
        }

        /// <summary>
        /// Icons are drawn 16x16. The 18-pixel heights below leave one pixel above and below an
        /// icon centred in an 18-pixel row.
        /// </summary>
        protected override Size GetPreferredSize(Graphics g, object value)
        {
            return new Size(16, 16);
        }

        protected override int GetMinimumHeight()
        {
            return 18;
        }

        protected override int GetPreferredHeight(Graphics g, object value)
        {
            return 18;
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
        {
            // Both shorter overloads end in the full Paint. The red and blue brushes passed there
            // are ignored, because it picks its own brushes.
            Paint(g, bounds, source, rowNum, false);
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight)
        {
            Paint(g, bounds, source, rowNum, Brushes.Red, Brushes.Blue, alignToRight);
        }
        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            // Selection is matched by row number in the view, so _selection must be updated
            // whenever rows are reordered or removed.
            if (_selection.Contains(rowNum))
            {
                g.FillRectangle(_selBack, bounds);
            }
            else
            {
                g.FillRectangle(_unselBack, bounds);
            }

            object valObj = GetColumnValueAtRow(source, rowNum);

            foreBrush = new SolidBrush(Color.FromKnownColor(KnownColor.ControlText));
            _f = _fenabled;
            // Looks the column up through the current row's table, which requires the source to be
            // bound to a DataView, and reads the painted row through DataView[rowNum]. Only a
            // value whose text is "False" greys the row; DBNull reads as empty and stays enabled.
            if (((DataRowView)source.Current).Row.Table.Columns.IndexOf("Field_Enabled") != -1 && ((DataRowView)source.Current).DataView[rowNum].Row["Field_Enabled"].ToString() == bool.FalseString)
            {
                foreBrush = Brushes.LightGray;
                _f = _fdisabled;
            }

            // if we have text column: draw text to the right of icon
            Rectangle r;
            int idxColText = ((DataRowView)source.Current).Row.Table.Columns.IndexOf("Field_" + MappingName);
            string strText = null;
            if (idxColText >= 0)
            {
                if (((DataRowView)source.Current).DataView[rowNum].Row.ItemArray[idxColText] != System.DBNull.Value)
                    strText = ((DataRowView)source.Current).DataView[rowNum].Row.ItemArray[idxColText].ToString();
                // With a companion text column, the icon sits at the left edge, vertically
                // centred. Without one, it is centred both ways: bounds (0,0,100,18) give the icon
                // at (42,1).
                r = new Rectangle(bounds.Left, bounds.Top + bounds.Height / 2 - 8, 16, 16);
            }
            else
                r = new Rectangle(bounds.Left + bounds.Width / 2 - 8, bounds.Top + bounds.Height / 2 - 8, 16, 16);              

            // A value that is neither null nor DBNull is cast to Image, so this column must hold
            // images.
            if (valObj != DBNull.Value && valObj != null)
                g.DrawImage((Image)valObj , r);

            // Draw text
            r.Location = new Point(r.Left + 18, r.Top);
            // Text starts 18 pixels right of the icon's left edge, which leaves 2 pixels after a
            // 16-pixel icon. Its box is the measured width plus 4.
            r.Width = (int)g.MeasureString(strText, _f).Width + 4;
            g.DrawString(strText, _f, foreBrush, (RectangleF)r);        
        }
    }

    /// <summary>
    /// Draws the cell value as text using the column's Alignment. If a "Field_" + MappingName
    /// column exists, the text is narrowed by 18 pixels and that column's image is drawn at the
    /// right edge.
    /// </summary>
    public class DataGridTextColumn : DataGridColumnStyle
    {
        private Font _f;
        private Font _fenabled;
        private Font _fdisabled;

        private List<int> _selection;
        private Brush _selBack;
        private Brush _unselBack = new SolidBrush(Color.FromKnownColor(KnownColor.Window));

        /// <summary>
        /// Reused on every paint; its Alignment is reset on each call.
        /// </summary>
        private StringFormat _sf = new StringFormat();

        public DataGridTextColumn(Font f, ref List<int> selection, Color selBack)
        {
            _f = f;
            _fenabled = new Font(_f, FontStyle.Regular);
            _fdisabled = new Font(_f, FontStyle.Italic);
            _selection = selection;
            _selBack = new SolidBrush(selBack);       
        }

        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
        {
        }

        protected override void Abort(int rowNum)
        { 
        }

        protected override bool Commit(CurrencyManager dataSource, int rowNum)
        {
            return true;
        }

        protected override Size GetPreferredSize(Graphics g, object value)
        {
            // The extra "X" adds one character of width as padding.
            return g.MeasureString(value.ToString() + "X", _f).ToSize();
        }

        protected override int GetMinimumHeight()
        {
            return 18;
        }

        protected override int GetPreferredHeight(Graphics g, object value)
        {
            return (int)g.MeasureString(value.ToString(), _f).Height;
        }

        public Font Font
        {
            get
            {
                return _f;
            }
            set
            {
                _f = value;
            }
        }

        public float GetPreferredWidth(Graphics g, object value)
        {
            return g.MeasureString(value.ToString() + "X", _f).Width;
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
        {
            Paint(g, bounds, source, rowNum, false);
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight)
        {
            Paint(g, bounds, source, rowNum, Brushes.Red, Brushes.Blue, alignToRight);
        }
        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            if (_selection.Contains(rowNum))
            {
                g.FillRectangle(_selBack, bounds);
            }
            else
            {
                g.FillRectangle(_unselBack, bounds);
            }
            // ToString on a DBNull value gives an empty string, so empty cells draw nothing.
            string buffer = GetColumnValueAtRow(source, rowNum).ToString();

            Rectangle newBounds = bounds;
            // Shrinks the text box by 2 pixels at the top and the bottom: an 18-pixel row leaves
            // 14 pixels starting 2 below the top.
            newBounds.Inflate(0, -2);

            foreBrush = new SolidBrush(Color.FromKnownColor(KnownColor.ControlText));
            _f = _fenabled;
            if (((DataRowView)source.Current).Row.Table.Columns.IndexOf("Field_Enabled") != -1 && ((DataRowView)source.Current).DataView[rowNum].Row["Field_Enabled"].ToString() == bool.FalseString)
            {
                foreBrush = Brushes.LightGray;
                _f = _fdisabled;
            }
            int idxColText = ((DataRowView)source.Current).Row.Table.Columns.IndexOf("Field_" + MappingName);
            if (idxColText >= 0) // we have an icon column!
            {
                // Keeps the text clear of the 16-pixel icon drawn at the right edge.
                newBounds.Width = newBounds.Width - 18;
            }

            if (Alignment == HorizontalAlignment.Left)
            {
                _sf.Alignment = StringAlignment.Near;
                g.DrawString(buffer, _f, foreBrush, (RectangleF)newBounds, _sf);
            }
            else if (Alignment == HorizontalAlignment.Right)
            {
                _sf.Alignment = StringAlignment.Far;
                g.DrawString(buffer, _f, foreBrush, (RectangleF)newBounds, _sf);
            }
            else
            {
                _sf.Alignment = StringAlignment.Center;
                g.DrawString(buffer, _f, foreBrush, (RectangleF)newBounds, _sf);
            }
            // if we have icon column, draw icon on the right of the text
            if (idxColText < 0)
                return;
            object valImg = null;
             // A DBNull companion value stays null, so no icon is drawn.
             if (((DataRowView)source.Current).DataView[rowNum].Row.ItemArray[idxColText] != System.DBNull.Value)
                valImg = ((DataRowView)source.Current).DataView[rowNum].Row.ItemArray[idxColText];
            
            if (valImg != DBNull.Value && valImg != null)
            {
                // Right-aligned icon: bounds (0,0,100,18) place it at x 82, y 1, ending 2 pixels
                // short of the edge.
                Rectangle r = new Rectangle(bounds.Left + bounds.Width - 18, bounds.Top + bounds.Height / 2 - 8, 16, 16);
                g.DrawImage((Image)valImg, r);
            }
        }
    }

    /// <summary>
    /// Shows one of two resource icons depending on whether the cell's value reads "True". An
    /// optional "Field_" + MappingName text column is drawn beside the icon, as in
    /// DataGridImageColumn.
    /// </summary>
    public class DataGridBoolColumn : DataGridColumnStyle
    {
        private Font _f;
        private Font _fenabled;
        private Font _fdisabled;
        
        private Image _imgEnabled;
        private Image _imgDisabled;

        private List<int> _selection;
        private Brush _selBack;
        private Brush _unselBack = new SolidBrush(Color.FromKnownColor(KnownColor.Window));

        private StringFormat _sf = new StringFormat();

        public DataGridBoolColumn(Font f, ref List<int> selection, Color selBack)
        {
            _f = f;
            _selection = selection;

            _fenabled = new Font(_f, FontStyle.Regular );
            _fdisabled = new Font(_f, FontStyle.Italic );
            // Both icons are converted to bitmaps once, when the column is constructed, and reused
            // on every paint.
            _imgEnabled = Nordanix.Controls.Properties.Resources.ColumnEnabledImage.ToBitmap();
            _imgDisabled = Nordanix.Controls.Properties.Resources.ColumnDisabledImage.ToBitmap();
            _selBack = new SolidBrush(selBack);        
        }

        public Font Font
        {
            get
            {
                return _f;
            }
            set
            {
                _f = value;
            }
        }

        public float GetPreferredWidth(Graphics g, object value)
        {
            return 16.0f;
        }

        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
        {
        }

        protected override void Abort(int rowNum)
        {
        }

        protected override bool Commit(CurrencyManager dataSource, int rowNum)
        {
            return true;
        }

        protected override Size GetPreferredSize(Graphics g, object value)
        {
            return new Size(16, 16);
        }

        protected override int GetMinimumHeight()
        {
            return 18;
        }

        protected override int GetPreferredHeight(Graphics g, object value)
        {
            return 18;
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
        {
            Paint(g, bounds, source, rowNum, false);
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight)
        {
            Paint(g, bounds, source, rowNum, Brushes.Red, Brushes.Blue, alignToRight);
        }
        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            if (_selection.Contains(rowNum))
            {
                g.FillRectangle(_selBack, bounds);
            }
            else
            {
                g.FillRectangle(_unselBack, bounds);
            }

            // Falls back to the disabled icon, so null, DBNull and false all show it; only a value
            // whose text is "True" shows the enabled icon.
            Image img = _imgDisabled;
            object val = GetColumnValueAtRow(source, rowNum);
            if (val != null)
            {
                if (val.ToString() == bool.TrueString)
                    img = _imgEnabled;
            }

            foreBrush = new SolidBrush(Color.FromKnownColor(KnownColor.ControlText));
            _f = _fenabled;
            if (((DataRowView)source.Current).Row.Table.Columns.IndexOf("Field_Enabled") != -1 && ((DataRowView)source.Current).DataView[rowNum].Row["Field_Enabled"].ToString() == bool.FalseString)
            {
                foreBrush = Brushes.LightGray;
                _f = _fdisabled;
            }

            // if we have text column: draw text to the right of icon
            Rectangle r;
            int idxColText = ((DataRowView)source.Current).Row.Table.Columns.IndexOf("Field_" + MappingName);
            string strText = null;
            if (idxColText >= 0)
            {
                if (((DataRowView)source.Current).DataView[rowNum].Row.ItemArray[idxColText] != System.DBNull.Value)
                    strText = ((DataRowView)source.Current).DataView[rowNum].Row.ItemArray[idxColText].ToString();
                // Icon placement and the text drawn after it follow the same rules as
                // DataGridImageColumn.
                r = new Rectangle(bounds.Left, bounds.Top + bounds.Height / 2 - 8, 16, 16);
            }
            else
                r = new Rectangle(bounds.Left + bounds.Width / 2 - 8, bounds.Top + bounds.Height / 2 - 8, 16, 16);

            if (img != null)
                g.DrawImage(img, r);

            // Draw text
            r.Location = new Point(r.Left + 18, r.Top); 
            r.Width = (int)g.MeasureString(strText, _f).Width + 4;
            g.DrawString(strText, _f, foreBrush, (RectangleF)r);
        }
           
    }
}
