using System;
using System.Drawing;
using System.Xml.Serialization;
using DravoTec.WinForms.Internal.Enums;
using System.Windows.Forms;
using DravoTec.WinForms.Internal.UI;
using DravoTec.WinForms.Serialization;
using DravoTec.WinForms.SerializationHelpers;
using DravoTec.WinForms.Adornments;

namespace DravoTec.WinForms.Internal.UI
{
    /// <summary>
    /// Served as a base class for any item that can exist in a <see cref="DravoTec.WinForms.Internal.UI.ImageListItems"/> collection that the 
    /// <see cref="DravoTec.WinForms.Adornments.SelectorToolBar"/> can display.
    /// </summary>
    public class ImageListItem
    {
        /// <summary>
        /// The constructor never assigns key or image, so both remain null until set through their
        /// properties.
        /// </summary>
        string key;
        string text;
        bool showText;
        int imageIndex;
        Image image;

        #region Constructor
        /// <summary>
        /// Creates a new instance that can be added to the <see cref="DravoTec.WinForms.Internal.UI.ImageListItems"/> collection of a 
        /// <see cref="DravoTec.WinForms.Adornments.SelectorToolBar"/>.
        /// </summary>
        /// <param name="text">A <see cref="System.String"/> that represents the text of this <see cref="DravoTec.WinForms.Internal.UI.ImageListItem"/>. 
        /// It can be accesed through <see cref="DravoTec.WinForms.Internal.UI.ImageListItem.Text"/> property or, if this 
        /// <see cref="DravoTec.WinForms.Internal.UI.ImageListItem"/> is displayed in a <see cref="DravoTec.WinForms.Adornments.SelectorToolBar"/>,
        /// either as its label or inside the tooltip associated with the button.</param>
        /// <param name="showLabel">A <see cref="System.Boolean"/> value that indicates whether the item's text should be displayed or only
        /// an image belonging to this item should appear on the button when its displayed inside a <see cref="DravoTec.WinForms.Adornments.SelectorToolBar"/>.</param>
        /// <param name="imageIndex">A <see cref="System.Int32"/> value that represents what image should be displayed for this item. If the image
        /// belongs to a <see cref="System.Windows.Forms.ImageList"/>, then this is the index of the image in this <see cref="System.Windows.Forms.ImageList"/>.</param>
        public ImageListItem(string text, bool showLabel, int imageIndex)
        {
            // The index is stored without a range check, so a negative value or one past the end
            // of an image list is accepted here.
            this.ImageIndex = imageIndex;
            this.Text = text;
            this.ShowText = showLabel;
        }
        #endregion

        #region Key
        /// <summary>
        /// Gets or sets the key of this <see cref="DravoTec.WinForms.Internal.UI.ImageListItem"/>.
        /// </summary>
        public string Key
        {
            get { return key; }
            // Stored as given. This class does not reject null or check for duplicate keys among
            // items.
            set { key = value; }
        }
        #endregion

        #region Text
        /// <summary>
        /// Gets or sets the text of this <see cref="DravoTec.WinForms.Internal.UI.ImageListItem"/>. When this instance belongs to a 
        /// <see cref="DravoTec.WinForms.Internal.UI.ImageListItems"/> collection in a <see cref="DravoTec.WinForms.Adornments.SelectorToolBar"/>,
        /// the value represents either the text of the label next to every item, or it is displayed inside the item's tooltip.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        #endregion

        #region ShowText
        /// <summary>
        /// Gets a <see cref="System.Boolean"/> value that indicates whether the text associated with 
        /// this <see cref="DravoTec.WinForms.Internal.UI.ImageListItem"/> should be desplayed or not.
        /// </summary>
        public bool ShowText
        {
            get { return showText; }
            // The private setter fixes ShowText to the constructor argument for the item's
            // lifetime, unlike Text, which stays publicly settable.
            private set { showText = value; }
        }
        #endregion

        #region ImageIndex
        /// <summary>
        /// Gets an <see cref="System.Int32"/> value that represents the index of the image in the image list to be displayed 
        /// for this <see cref="DravoTec.WinForms.Internal.UI.ImageListItem"/>.
        /// </summary>
        public int ImageIndex
        {
            get { return imageIndex; }
            // Only derived classes can change the index after construction.
            protected set { imageIndex = value; }
        }
        #endregion

        #region Image
        /// <summary>
        /// Gets a <see cref="System.Drawing.Image"/> associated with this <see cref="DravoTec.WinForms.Internal.UI.ImageListItem"/>.
        /// </summary>
        public Image Image
        {
            get { return image; }
            // Only derived classes can assign an image. For a plain ImageListItem it stays null,
            // and ImageIndex is its only image reference.
            protected set { image = value; }
        }
        #endregion

        #region ToString
        /// <summary>
        /// Converts the current instance to a <see cref="System.String"/> representation.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            // Returns Text unchanged, so the string form is null whenever Text is null.
            return this.Text;
        }
        #endregion
    }
}
