using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using SysaVo.WinForms;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Data.Internal;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using Microsoft.Win32;

namespace DravoTec.WinForms
{
	public partial class Chart
		: System.Windows.Forms.Control, 
		ISerializable, 
		ISupportInitialize, 
		IDualData, 
		IContainerX, 
		IAdornmentHost,
		IPaintDCHost,
		ILinkHost,
		IFrameClient,
		IItemSelectionProvider,
		IToolTipSelectionProvider,
		IListSource,
		IReversibleOperationProvider,
		IPropertyManagerContainer,
		IDataAmbient,
		IAmbient,
		IFrameAmbient,
		IDisplayAmbient,
		IStringAmbient,
		IPersistable,
		IDataFieldContainer,
		IChartComponent
	{
		#region IContainerX interface

		/// <summary>
		/// A_1/A_2 are pixel x/y and A_3/A_4 are X/Y axis values; null axes mean the main X and Y
		/// axes. On a horizontal chart the X axis runs vertically, so the X value pairs with pixel
		/// y. Galleries without axes return false and leave every ref unchanged.
		/// </summary>
		bool IContainerX.SolveAttach(AttachOperation A_0, ref int A_1, ref int A_2, ref double A_3, ref double A_4, AxisX A_5, AxisY A_6)
		{
			// helper method for attach/detach to/from axes
			if ((chartScale.m_dwTypeProp & GalleryProp.Axis) == 0)
				return false;

			switch (A_0)
			{
				case AttachOperation.PhysicalToLogical:
					if (A_5 == null)
						A_5 = AxisX;
					if (A_6 == null)
						A_6 = AxisY;
					if (chartScale.m_horizontalChart)
					{
						A_3 = A_5.PixelToValue(A_2);
						A_4 = A_6.PixelToValue(A_1);
					}
					else
					{
						A_3 = A_5.PixelToValue(A_1);
						A_4 = A_6.PixelToValue(A_2);
					}
					return true;

				case AttachOperation.LogicalToPhysical:
					if (A_5 == null)
						A_5 = AxisX;
					if (A_6 == null)
						A_6 = AxisY;
					if (chartScale.m_horizontalChart)
					{
						A_2 = A_5.ValueToPixel(A_3);
						A_1 = A_6.ValueToPixel(A_4);
					}
					else
					{
						A_1 = A_5.ValueToPixel(A_3);
						A_2 = A_6.ValueToPixel(A_4);
					}
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// A_1 is not used.
		/// </summary>
		void IContainerX.AddBar(IDockableBar A_0, bool A_1)
		{
			// add new serie and point bar to collection
			AddDockableBar(A_0);
		}
		void IContainerX.RemoveBar(IDockableBar A_0)
		{
			// remove a series or point bar
			if (A_0 != null)
				frame.RemoveBar(A_0);
		}

		IFrame IContainerX.Frame
		{
			get
			{
				// Returns IFrame interface externally accessible

				return frame;
			}
		}

		/// <summary>
		/// Only the Designer flag is ever set.
		/// </summary>
		ContainerFlags IContainerX.Flags
		{
			get
			{
				// Returns chart flags, descibed in ContainerFlags enumeration

				ContainerFlags l_0 = 0;
				if (IsDesignMode)
					l_0 |= ContainerFlags.Designer;
				return l_0;
			}
		}

		ILicense IContainerX.License
		{
			get
			{
				// Returns local license object
				return errorCodeProvider;
			}
		}

		IGalleryType IContainerX.GetGalleryObj(Gallery A_0)
		{
			// Just returns gallery object
			IGalleryType l_0;
			IGalleryTypeEx l_1;
			globalAttributes.GetGalleryObject(A_0, out l_0, out l_1);
			return l_0;
		}

		/// <summary>
		/// The bounds grow upward and rightward by the 3D projection waste, while the bottom and
		/// left edges stay put. For example, (10,20,100,80) with a waste of 8 becomes
		/// (10,12,108,88): the bottom stays at 100 and the right edge moves from 110 to 118.
		/// </summary>
		System.Drawing.Rectangle IContainerX.PlotArea
		{
			get
			{
				// Fetches true drawing area

				Rectangle l_0 = chartScale.m_plotAreaBounds;
				l_0.Width  += chartScale.m_3DProyectionWaste;
				l_0.Height += chartScale.m_3DProyectionWaste;
				l_0.Y -= chartScale.m_3DProyectionWaste;
				return l_0;
			}
		}
		
		/// <summary>
		/// With either index at -1 the result is a clone of the global attributes. With both
		/// indices given, the painter's point attributes are returned instead of the clone. A_2 is
		/// applied to whichever object is returned.
		/// </summary>
		AttributesBase IContainerX.GetAttributesBase(int A_0, int A_1, PointAttributes A_2)
		{
			// Returns attributes for specified series/point, applying new parameters
			if (globalAttributes == null)
				return null;
			AttributesBase l_0 = globalAttributes.Attributes.Clone();
			if (l_0 != null && A_0 != -1 && A_1 != -1)
			{
				AttributesBase l_1 = painter.GetSeriesAttributes(A_0);
				l_0 = painter.GetPointAttributes(l_1, A_1);
			}
			if (A_2 != null && l_0 != null)
				A_2.Apply(l_0);
			return l_0;
		}

		/// <summary>
		/// The getter loads the palettes first; the setter stores the array as given.
		/// </summary>
		string[] IContainerX.PaletteNames
		{
			get
			{
				// Returns palette names
				InitializePalettes();
				return loadedSubPalettes;
			}
			set
			{
				// Sets palette names
				loadedSubPalettes = value;
			}
		}

		/// <summary>
		/// The flag is stored inverted: when set, validation is skipped, so the default state
		/// validates.
		/// </summary>
		bool IContainerX.ValidateSeriesGallery
		{
			get
			{
				// Gets whether new series of type gallery should be added
				return (internalFlags & ChartFlags.SkipSeriesGalleryValidation) == 0;
			}
			set
			{
				// Sets whether new series of type gallery should be added
				if (value)
					internalFlags &= ~ChartFlags.SkipSeriesGalleryValidation;
				else
					internalFlags |= ChartFlags.SkipSeriesGalleryValidation;
			}
		}
		#endregion

		#region IPaintDCHost interface

		/// <summary>
		/// Negative series or point indices yield no hot spot. Any other object is returned only if
		/// it already implements IHotSpot.
		/// </summary>
		IHotSpot IPaintDCHost.BuildHotSpot(object A_0)
		{
			// Create IHotSpot object to be used internally by paint engine to understand whether mouse hits perticular series/point
			SeriesPointIndex l_0 = A_0 as SeriesPointIndex;
			if (l_0 != null)
			{
				if (l_0.point < 0)
					return null;
				if (l_0.series < 0)
					return null;
				return new PointAttributesUIObject(this, l_0.series, l_0.point, !l_0.inBetween, l_0.inBetween);
			}
			return A_0 as IHotSpot;
		}
		#endregion

		#region IReversibleOperationProvider interface
		bool IReversibleOperationProvider.BeginOperation()
		{
			// starts savepoint
			return BeginRestore();
		}
		/// <summary>
		/// ChangedByUser is raised only when the undo stack accepted the operation.
		/// </summary>
		bool IReversibleOperationProvider.EndOperation(string A_0)
		{
			// closes savepoint
			bool retVal = false;

			if (undoRedo.EndOperation(A_0))
			{
				OnChangedByUser(new ChangedByUserEventArgs());
				retVal = true;
			}
			return retVal;
		}
		bool IReversibleOperationProvider.CancelOperation()
		{
			// rolls savepoint back
			return undoRedo.CancelOperation();
		}
		#endregion





		#region Properties

		/// <summary>
		/// Specifies whether the chart is drawn with antialiasing.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(true)]
		public bool Antialiasing
		{
			// The getter reads only the Graphics bit. The setter replaces the whole flag set,
			// dropping Transform and Border. Turning it off keeps text smoothing unless the
			// NoTextSmoothing style is set.
			get {return !(((int)smoothFlags & (int)(SmoothFlags.Graphics)) == 0);}
			set
			{
				propertyManager.Set(value, 0);
				smoothFlags = value ? SmoothFlags.Text | SmoothFlags.Graphics : !HasStyle(ChartStyles.NoTextSmoothing) ? SmoothFlags.Text : SmoothFlags.None;
				Repaint(RepaintFlags.Invalidate|RepaintFlags.CommandsOther|RepaintFlags.ApplyToAll);
			}
		}

		/// <summary>
		/// Gets or sets chart's gallery as a simple property.
		/// <seealso cref="GalleryAttributes" />
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All)]
		public Gallery Gallery
		{
			get {return globalAttributes.Gallery;}
			set {globalAttributes.Gallery = value; RequestRepaint(RepaintFlags.CommandsAll);}
		}
		/// <summary>
		/// Sets or gets chart's gallery. This is usually used as a container for setting gallery atributes through code. Read
		/// GalleryAttributes remarks for information on how you would generally set gallery and different gallery types within your program or at design time.
		/// For more information see GalleryAttributes.
		/// 
		/// When you assign a particular gallery object all its appearance attributes are assigned to overall chart appearance attributes.
		/// </summary>
		[Browsable(false),
		Category("Attributes"),
		Editor("DravoTec.Designer.ExternalEditor,DravoTec.Designer.8, Version=8.0.5693.19342, Culture=neutral, PublicKeyToken=a1878e2052c08dce", typeof(System.Drawing.Design.UITypeEditor)),
		TypeConverter(typeof(ExpandableObjectConverter)),
		LocalizedDescription("Chart.GalleryAttributes"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public IGallery GalleryAttributes
		{
			get {return globalAttributes.GalleryType;}
			set
			{
				IGalleryType l_0 = value as IGalleryType;
				// Values that are not IGalleryType, including null, are ignored, and nothing
				// repaints.
				if (l_0 != null)
				{
					// A gallery unknown to Extensions reports 0 and is registered to obtain its
					// value.
					int l_3 = Extensions.GetGalleryValue(l_0);
					if (l_3 == 0)
						l_3 = extensions.RegisterGallery(l_0);
					globalAttributes.SetGalleryObject((Gallery)l_3, l_0, value as IGalleryTypeEx, false);
					RequestRepaint(RepaintFlags.CommandsAll);
					Repaint(RepaintFlags.LeftMargin|RepaintFlags.TopMargin|RepaintFlags.RightMargin|RepaintFlags.BottomMargin|RepaintFlags.SizeChanged|RepaintFlags.Invalidate|RepaintFlags.CommandsOther|RepaintFlags.CommandsGallery|RepaintFlags.Commands3D|RepaintFlags.CommandsAxis|RepaintFlags.ApplyToAll);
					if (IsDesignMode)
					{
						RandomData.Update();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets additional chart styles.
		/// <seealso cref="DravoTec.WinForms.ChartStyles" />
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(ChartStyles.Default)]
		public ChartStyles ExtraStyle
		{
			get {return chartStyles;}
			set
			{
				// The old styles are kept so that a 3D update is requested, once, only when
				// PointIndicators or View3D actually changed.
				ChartStyles l_0 = chartStyles;
				RepaintFlags l_1 = RepaintFlags.Empty;

				l_1 |= RepaintFlags.SizeChanged;
				l_1 |= RepaintFlags.Invalidate;

				ApplyStyles(value);

				if ((chartStyles & ChartStyles.PointIndicators) != (l_0 & ChartStyles.PointIndicators))
					RequestUpdate3D();
				else if ((chartStyles & ChartStyles.View3D) != (l_0 & ChartStyles.View3D))
					RequestUpdate3D();
				Repaint(l_1);
			}
		}
		#endregion
	}
}
