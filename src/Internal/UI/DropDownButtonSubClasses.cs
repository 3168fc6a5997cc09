/*
 * Defines three drop-down image buttons, for text angles, dash styles and line widths. Each cuts a
 * resource image strip into equal tiles and pairs tiles with values. AddStrip splits the strip by
 * the ImageSize width, so the size set just before it decides which picture lands at each index.
 * The options below need at least five tiles in each strip.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using DravoTec.WinForms;
using SysaVo.WinForms.Internal.UI;

namespace DravoTec.WinForms.Internal.UI
{
    internal class TextOrientationButton : DropDownImageButton
    {
        public TextOrientationButton() : base()
        {
            RespectImageSize = true;
            ItemsPerRow = 2;
            ImageList = new System.Windows.Forms.ImageList();
            // Must come before AddStrip, since the strip is cut into tiles of this width.
            ImageList.ImageSize = new Size(16, 16);
            ImageList.Images.AddStrip(DravoTec.WinForms.Properties.Resources.TextOrientation);

            // create options
            Items.Add(new DropDownButtonOption() { Image = ImageList.Images[0], Value = (short)0 });
            // Values are boxed as short, so any code reading Value must unbox it as short, not
            // int.
            Items.Add(new DropDownButtonOption() { Image = ImageList.Images[1], Value = (short)90 });
            Items.Add(new DropDownButtonOption() { Image = ImageList.Images[2], Value = (short)-90 });
            Items.Add(new DropDownButtonOption() { Image = ImageList.Images[3], Value = (short)-45 });
            Items.Add(new DropDownButtonOption() { Image = ImageList.Images[4], Value = (short)45 });              
        }
    }

    /// <summary>
    /// Hides the button from the designer toolbox, even though the class is public.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class LineStyleButton : DropDownImageButton
    {
        public LineStyleButton() : base()
        {
            ImageList = new System.Windows.Forms.ImageList();
            // Each tile is 33 by 15 pixels; changing this before AddStrip changes which picture
            // sits at each index.
            ImageList.ImageSize = new Size(33, 15);
            ImageList.Images.AddStrip(DravoTec.WinForms.Properties.Resources.GridLineStyles);

            // create options
            Items.Add(new DropDownButtonOption() { Image = ImageList.Images[4], Value = DashStyle.Solid });
            Items.Add(new DropDownButtonOption() { Image = ImageList.Images[0], Value = DashStyle.Dash });
            Items.Add(new DropDownButtonOption() { Image = ImageList.Images[1], Value = DashStyle.DashDot });
            Items.Add(new DropDownButtonOption() { Image = ImageList.Images[2], Value = DashStyle.DashDotDot });
            Items.Add(new DropDownButtonOption() { Image = ImageList.Images[3], Value = DashStyle.Dot });
        }
    }

    [System.ComponentModel.ToolboxItem(false)]
    public class LineThicknessButton : DropDownImageButton
    {
        public LineThicknessButton() : base()
        {
            ImageList = new System.Windows.Forms.ImageList();
            // Wider 52-pixel tiles, so the AddStrip split differs from the other buttons; the size
            // must stay in step with the resource strip.
            ImageList.ImageSize = new Size(52, 15);
            ImageList.Images.AddStrip(DravoTec.WinForms.Properties.Resources.GridLineThickness);

            // create options
            Items.Add(new DropDownButtonOption() { Image = ImageList.Images[0], Value = 1 });
            Items.Add(new DropDownButtonOption() { Image = ImageList.Images[1], Value = 2 });
            Items.Add(new DropDownButtonOption() { Image = ImageList.Images[2], Value = 3 });
            Items.Add(new DropDownButtonOption() { Image = ImageList.Images[3], Value = 4 });
            Items.Add(new DropDownButtonOption() { Image = ImageList.Images[4], Value = 5 });
        }
    }
}
