/*
 * Links a set of point attributes to the legend. The owning store and the item's position arrive
 * through IRequiresIndex and ILegendCollectionOwner. The legend reads the text and attributes
 * through ILegendItem. A Text change is reported to the store before the base applies it.
 */
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// A line the user adds to the legend box (LegendBox.CustomItems): its text and the point attributes
	// (color, marker, line) its key is painted with.
	public class CustomLegendItem : PointAttributes, ILegendItemWithAttributes, IRequiresIndex, ILegendCollectionOwner
	{
		private LegendItemStore legendStore;
		/// <summary>
		/// Stays -1 until the collection sets it, and it is the index the store receives on a Text
		/// change.
		/// </summary>
		private int legendIndex = -1;

		public CustomLegendItem()
		{
		}

		void IRequiresIndex.SetIndex(int index)
		{
			this.legendIndex = index;
		}

		void ILegendCollectionOwner.SetLegendCollection(LegendItemStore collection)
		{
			this.legendStore = collection;
		}

		PointAttributes ILegendItemWithAttributes.Attributes
		{
			get { return this; }
		}

		int ILegendItem.Index
		{
			get { return this.legendIndex; }
		}

		ILegendItemCollection ILegendItem.Collection
		{
			// Null when the store does not also implement ILegendItemCollection.
			get { return this.legendStore as ILegendItemCollection; }
		}

		LegendItemReference ILegendItem.Parent
		{
			get { return null; }
		}

		string ILegendItem.LegendText
		{
			get { return this.Text; }
		}

		string ILegendItem.KeyText
		{
			get { return null; }
		}

		bool ILegendItem.ContinousMarker
		{
			get { return false; }
		}

		AttributesBase ILegendItem.GetAttributes(PaintMarkBase paintMark)
		{
			return this.GetLegendAttributes(paintMark);
		}

		bool ILegendItem.ShouldDrawLine(AttributesBase attributes)
		{
			// The key gets a line only when the gallery needs a pen and the attributes are not 3D.
			return ((attributes.typeProp & GalleryProp.NeedPen) != 0) && !attributes.IsFlag(AttributesFlags.Show3D);
		}

		protected internal override bool SetAttribute(AttributeCode attributeCode, object attributeValue)
		{
			// The store hears of the new text before the base stores it. An item not yet in a
			// collection skips this step.
			if (attributeCode == AttributeCode.Text && this.legendStore != null)
				this.legendStore.SetText(this.legendIndex, (string)attributeValue);
			return base.SetAttribute(attributeCode, attributeValue);
		}

		public override string ToString()
		{
			// Falls back to the base text when Text is null.
			return this.Text ?? base.ToString();
		}
	}
}
