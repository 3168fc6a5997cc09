/*
 * Mutable holder for popup frame settings: border colour, border width and padding, which default
 * to opaque black, 2 and 4. ContentPopup reads BorderWidth to grow its bounds and to offset its
 * child control.
 */
namespace DravoTec.WinForms
{
    using System.Drawing;
    using System.Windows.Forms;

    internal class FrameStyle
    {
        private int padding = 0;
        private Color borderColor;
        /// <summary>
        /// Not validated; ContentPopup adds 2*BorderWidth+2 to each dimension, so the default of 2
        /// adds 6 pixels.
        /// </summary>
        private int borderWidth;
       
       // standard constructor
        public FrameStyle()
        {
            BorderColor = Color.FromArgb(255, 0, 0, 0);

            BorderWidth = 2;
            Padding = 4;
        }

        public int Padding
        {
            get
            {
                return padding;
            }
            set
            {
                padding = value;
            }
        }

        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
            }
        }
        
        public int BorderWidth
        {
            get
            {
                return borderWidth;
            }
            set
            {
                borderWidth = value;
            }
        }
    }
}
