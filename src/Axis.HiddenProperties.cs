/*
 * Axis members hidden from the designer and from serialization, mostly obsolete wrappers that
 * forward to newer members such as the scales, ForceBaseline and ScrollPositionPercentage. It also
 * holds the serialization checks for sections and custom grid lines, and the explicit
 * IAxisDataContext implementation, which forwards to overridable internal hooks. Property-manager
 * state is saved, restored and marked dirty by walking this axis, then its base class, then a
 * fixed list of nested containers.
 */
namespace DravoTec.WinForms
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Windows.Forms;
	
	using SysaVo.WinForms.Data;
	using SysaVo.WinForms.Internal;

	using DravoTec.WinForms;
	using DravoTec.WinForms.Adornments;
	using DravoTec.WinForms.Internal;
	using DravoTec.WinForms.Internal.Highlight;
    
	public abstract partial class Axis : AxisSectionBase,
		 IRequiresIndex,
		 IDisposable,
		 SysaVo.WinForms.Internal.IPersistable,
		 DravoTec.WinForms.Internal.ILegendItemCollection,
		 DravoTec.WinForms.ILegendBoxItemCollection,
		 IVisualHitTestElement,
		 IScrollBarContainer,
		 IHighlightObject,
		 IAxisDataContext,
		 DravoTec.WinForms.Internal.IUIObjPaint,
		 ITrackableHitTestElement,
		 DravoTec.WinForms.Internal.IHitTestElement,
		 SysaVo.WinForms.Internal.IHotSpot,
		 SysaVo.WinForms.Internal.ICommandContext,
		 SysaVo.WinForms.Internal.IPropertyManagerContainer
	{
		[Browsable(false)]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public DataUnit ScaleUnit
		{
			get
			{
				// Only the first scale is read or written; the unit is cast between DataUnit and
				// the scale's double value.
				return (DataUnit)Scales[0].ScaleUnit;
			}
			set
			{
				Scales[0].ScaleUnit = (double)value;
			}
		}		

		[Browsable(false)]
		[Obsolete("Use ScrollPositionPercentage or ScrollPositionPixel")]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public int ScrollPosition
		{
			get
			{
				// The getter scales the percentage by step and value range, then truncates. With
				// percentage 0.5, step 0.1, minimum 0 and maximum 100 it returns 5, and the setter
				// maps 5 back to 5 / (0.1 * 100) = 0.5.
				return (int)(ScrollPositionPercentage * ScrollStep * (MaximumValue - MinimumValue));
			}
			set
			{
				ScrollPositionPercentage = value / (ScrollStep * (MaximumValue - MinimumValue));
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		[Obsolete("Use GetScrollView")]
		public int ScrollSize
		{
			get
			{	  
				// Scale info is refreshed before ScrollStep is read. With a step of 0.3 the result
				// is ceil(3.33) = 4.
				Ambient.UpdateScaleInfo(null, false, Rectangle.Empty);

				return (int)Math.Ceiling(1.0 / ScrollStep);
			}						  
			
		}
		[Browsable(false)]
		[Obsolete("Use Axis.ForceBaseline")]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public bool ForceZero
		{
			get
			{
				return ForceBaseline;
			}
			set
			{
				ForceBaseline = value;
			}
		}
		
		[Obsolete("Use ResetMin and ResetMax")]
		[Browsable(false)]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public bool AutoScale
		{
			get
			{
				// True only when neither the minimum nor the maximum is fixed.
				if (HasFixedMin)
					return false;
				
				return !HasFixedMax;
			}
			set
			{  
				// The assigned value is ignored: any assignment clears the fixed start of the
				// first scale and the fixed end of the last scale.
				FirstScale.ResetFrom();
				
				LastScale.ResetTo();
			}
		}

		[Obsolete("Use LogarithmicAxisScale")]
		[Browsable(false)]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public double LogBase
		{
			get
			{
				// Returns the base only when the first scale is logarithmic, otherwise 0.
				if(Scales[0] as LogarithmicAxisScale != null)
					return((LogarithmicAxisScale)Scales[0]).Base;
				
				return 0.0d;
			}
			set
			{  
				// A nonzero base replaces the first scale with a new logarithmic scale, and zero
				// replaces it with a new linear scale.
				if ( value != 0.0d)
				{
					LogarithmicAxisScale s = new LogarithmicAxisScale();
					s.Base = value;
					Scales[0] = s;
				}
				else
					Scales[0] = new LinearAxisScale();
			}
		}

		internal bool ShouldSerializeSections()
		{
			// Sections are serialized only when some exist and, if an ambient is attached, it has
			// no extensions.
			if (sections == null || sections.Count <= 0)
				return false;

			if (Ambient == null)
				return true;

			return !Ambient.HasExtensions;
		}
		internal bool ShouldSerializeCustomGridLines()
		{
			// Same rule as for sections, applied to custom grid lines.
			if (customGridLines == null || customGridLines.Count == 0)
				return false;

			if (Ambient == null)
				return true;

			return !Ambient.HasExtensions;
		}
		protected virtual SysaVo.WinForms.Data.DataField GetDataFieldInternal()
		{
			return null;
		}

		internal virtual void BindDataInternal(ICollection items, 
			FieldChooserForm form)
		{
		}
		protected virtual void SetDataFieldInternal(SysaVo.WinForms.Data.DataField dataField, SysaVo.WinForms.Data.IDataAnalysisTransformer dataAnalysisTransformer)
		{
		}
		protected virtual int[] GetCommandsInternal()
		{
			// The cast throws if Ambient is not a Chart. When the analysis transformer UI is
			// hidden or 3D view is on, only one command is offered; otherwise three are.
			Chart chart = (Chart)Ambient;

			if (!chart.DataSourceSettings.ShowDataAnalysisTransformerUI || chart.View3D.Enabled)
				return new int[]{29570};

			return new int[]{29570, 29601, 29595};
		}
		
		int[] IAxisDataContext.Commands
		{
			get
			{
				return GetCommandsInternal();
			}
		}
		void IAxisDataContext.BindData(ICollection items, 
			FieldChooserForm form)
		{
			BindDataInternal(items, form);
		}
		DataField IAxisDataContext.GetDataField()
		{
			return GetDataFieldInternal();
		}
		Rectangle IAxisDataContext.Bounds
		{
			get
			{
				// Uses the stored bounds when set, falling back to PaintBounds when they are
				// empty.
				if (bounds.IsEmpty == false)
					return bounds;
				
				return PaintBounds;
			}
		}
		bool IAxisDataContext.IsSeries
		{
			get
			{
				return false;
			}
		}
		AxisDirection IAxisDataContext.Direction
		{	
			get
			{
				// Vertical axes that are not at the Near position report Horizontal2; every other
				// axis, including any horizontal one, reports Horizontal3.
				if (!Horizontal && Position != AxisPosition.Near)
					return AxisDirection.Horizontal2;

				return AxisDirection.Horizontal3;
			}
		}
		void IAxisDataContext.SetDataField(DataField dataField, 
			IDataAnalysisTransformer dataAnalysisTransformer)
		{
			SetDataFieldInternal(dataField, dataAnalysisTransformer);
		}
		ICommandContext IAxisDataContext.GetCommandContext(Point point)
		{
			// The axis itself serves as the command context, whatever the point.
			return this;
		}
		public void ResetMin()
		{
			FirstScale.ResetFrom();
		}
		public void ResetMax()
		{
			LastScale.ResetTo();
		}
		SysaVo.WinForms.Internal.PropertyManager.ContainerCollection BuildContainers()
		{
			// The same builder feeds save, restore and both dirty operations, so all four see
			// identical container and id pairings in the same order.
			SysaVo.WinForms.Internal.PropertyManager.ContainerCollection propertyManagerContainers = new SysaVo.WinForms.Internal.PropertyManager.ContainerCollection(9);
			propertyManagerContainers.Add(scales, 7);
			propertyManagerContainers.Add(labelsFormat, 8);
			propertyManagerContainers.Add(dataFormat, 9);
			propertyManagerContainers.Add(axisLine, 11);
			propertyManagerContainers.Add(labels, 17);
			propertyManagerContainers.Add(keyLabels, 18);
			propertyManagerContainers.Add(title, 24);
			propertyManagerContainers.Add(sections, 25);
			propertyManagerContainers.Add(customGridLines, 26);
			return propertyManagerContainers;
		}
		[CLSCompliant(false)]
		protected override void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// Own state is written at the given level and index, then the base class at the next
			// level with index 0, then the containers at that level starting at index 1.
			propertyManager.SaveState(savedPropertyManagers, level, index);
			base.ResolveNestedProperties(savedPropertyManagers, level + 1, 0, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
			BuildContainers().ResolveNestedProperties(ref propertyManager, savedPropertyManagers, level + 1, 1, reverseOperations, ref isAnyPropertySet, ref isAnyPropertyDirty);
		}
		[CLSCompliant(false)]
		protected override void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			// Reads follow the same order as ResolveNestedProperties writes, so the reader
			// consumes the saved state in the sequence it was produced.
			propertyManager.RestoreFromState(savedPropertyManagers, level, index);
			base.RestorePropertyManagers(savedPropertyManagers, level + 1, 0, reverseOperations);
			BuildContainers().RestorePropertyManagers(ref propertyManager, savedPropertyManagers, level + 1, 1, reverseOperations);
		}
		protected override void ResetDirty()
		{
			base.ResetDirty();
			// Dirty flags are cleared on the base first, then on every nested container through
			// this axis's property manager.
			BuildContainers().ResetDirty(ref propertyManager);
		}
		protected override void MakeSetDirty()
		{
			base.MakeSetDirty();
			BuildContainers().MakeSetDirty(ref propertyManager);
		}
	}
}
