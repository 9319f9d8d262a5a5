/*
 * A DataGridView text column whose cells draw an Image value as a picture and any other value as
 * ordinary text. For an image, the formatted value is empty text, so the base paint draws the
 * background, border and selection with nothing written on them. Paint then draws the image over
 * that at the row's height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FMReaderRO {
    /// <summary>
    /// A text column whose cells show the picture when the value is an image, such as the logo.
    /// </summary>
    public class TextAndImageColumn : DataGridViewTextBoxColumn {
        public TextAndImageColumn() {
            CellTemplate = new TextAndImageCell();
        }
    }

    public class TextAndImageCell : DataGridViewTextBoxCell {
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context) {
            if (value is Image) {
                // Empty text stops the base paint from writing anything under or over the picture.
                return "";
            }
            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts) {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            var img = value as Image;
            if (img != null) {
                // The picture is scaled to the row's height, keeping its proportions.
                var h = Math.Min(img.Height, cellBounds.Height - 2);
                // Integer arithmetic: a 40 x 32 logo in a 22-pixel row gets h = min(32, 20) = 20
                // and width 40 * 20 / 32 = 25. In a taller row h stays at 32, so the picture is
                // never enlarged.
                graphics.DrawImage(img, cellBounds.X + 2, cellBounds.Y + 1, img.Width * h / img.Height, h);
            }
        }
    }
}
