/*
 * A DataGridView button cell with its own Enabled flag. When the flag is false, the cell paints
 * itself as a greyed, disabled push button instead of the normal button. The flag only changes how
 * the cell is painted.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace WelviVio.Controls
{
    /// <summary>
    /// 可禁用的按钮单元格：禁用时按钮画成灰色
    /// </summary>
    public class DataGridViewDisableButtonCell : DataGridViewButtonCell
    {
        private bool m_Enabled = true;

        public bool Enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public override object Clone()
        {
            DataGridViewDisableButtonCell cell = (DataGridViewDisableButtonCell)base.Clone();
            // base.Clone does not carry this field over, so it is copied here. Without this, cells
            // that the grid clones from a column's CellTemplate would always come out enabled.
            cell.Enabled = m_Enabled;
            return cell;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex
            , DataGridViewElementStates elementState, object value, object formattedValue, string errorText
            , DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (m_Enabled)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue
                    , errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }
            // The disabled path paints the whole cell by hand: first the background, then the
            // border, then a button inset by the border widths.
            using (SolidBrush backBrush = new SolidBrush(cellStyle.BackColor))
            {
                graphics.FillRectangle(backBrush, cellBounds);
            }
            PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
            Rectangle buttonArea = cellBounds;
            Rectangle borderWidths = BorderWidths(advancedBorderStyle);
            buttonArea.X += borderWidths.X;
            buttonArea.Y += borderWidths.Y;
            // Width and height lose both opposite borders. For example, a 100x22 cell with
            // left/top/right/bottom widths of 0/0/1/1 gives a 99x21 button at the cell's origin.
            buttonArea.Width -= borderWidths.X + borderWidths.Width;
            buttonArea.Height -= borderWidths.Y + borderWidths.Height;
            ButtonRenderer.DrawButton(graphics, buttonArea, PushButtonState.Disabled);
            TextRenderer.DrawText(graphics, formattedValue as string, cellStyle.Font, buttonArea, SystemColors.GrayText);
        }
    }
}
