/*
 * Draws a series as a cardinal-spline curve or a filled curve area, in 2D or 3D, optionally
 * through a parsed vector data template. Paint allocates point buffers and runs the segment
 * enumeration twice. The first run uses a collector that stores pixel points in slots.
 * EnumerateCurve then fills the padding slots before and after with neighbouring points. The
 * second run uses a painter that draws from those buffers, so the shared cursor firstIterSlot must
 * advance the same way in both runs. Tension and Template are tracked by a PropertyManager under
 * indices 0 and 1 for binary and named persistence, and changing either asks the ambient host to
 * repaint.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;

using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.Vector;
using DataTemplate = SysaVo.WinForms.Internal.Vector.DataTemplate;

namespace DravoTec.WinForms.Galleries
{
	#region Curve gallery

	/// <summary>
	/// A curve gallery.
	/// </summary>
	[DesignerSerializer("DravoTec.Designer.GalleryObjSerializer,DravoTec.Designer.8, Version=8.0.5693.19342, Culture=neutral, PublicKeyToken=a1878e2052c08dce", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	public sealed class Curve : IPropertyManagerContainer, IGalleryType, IGallery, IExtension, IPersistable, IRequiresAmbient, IGalleryDefaults
	{
		#region	Members

		/// <summary>
		/// The order fixes the PropertyManager indices: 0 is Tension and 1 is Template, the values
		/// the ToggleStates constants carry.
		/// </summary>
		static readonly string[]	subNames = {"Tension", "Template"};
		/// <summary>
		/// Records which of the two properties were set explicitly; it backs ShouldSerialize, Set
		/// and Reset for both indices.
		/// </summary>
		PropertyManager				myPropMan = new PropertyManager(subNames, new int[0]);
		/// <summary>
		/// Set through SetAmbient; while it is null, property changes skip the repaint request.
		/// </summary>
		IAmbient					ambient;

		/// <summary>
		/// Number of padding slots kept on each side of the collected points, and the most
		/// neighbouring points TestDuplicate looks up on each side.
		/// </summary>
		int		curveDepth = 2;
		float	tension = 0.5f;
		string	theDesignerGalleryString;

		/// <summary>
		/// Slot cursor shared by the collector and painter callbacks. Each callback starts here and
		/// leaves it on the slot of its last point, so consecutive runs share an endpoint slot.
		/// </summary>
		int		firstIterSlot;
		/// <summary>
		/// Curve points in slot order; allocated by SetPrimaryIterBufferSize at the start of Paint
		/// and cleared at its end.
		/// </summary>
		Point[]	lowerBounds;
		/// <summary>
		/// Lower-edge points, stored mirrored: lower slot s maps to Length - s - 1, so reading
		/// forward traces the edge backwards. It is null unless the area sits on a series below or
		/// the data has YFrom values.
		/// </summary>
		Point[]	upperBounds;

		VectorCurveValue		template = (VectorCurveValue)VectorCurveTemplate.CurveDefault;
		/// <summary>
		/// Cached parse of template; every change to template sets it to null so the DataTemplate
		/// getter rebuilds it.
		/// </summary>
		DataTemplate			dataTemplate;

		static class ToggleStates
		{
			public const int Disabled = 0;
			public const int Enabled = 1;
		}

		#endregion

		#region Nested properties

		/// <summary>
		/// Only the template takes part as a nested container, registered under index
		/// ToggleStates.Enabled.
		/// </summary>
		PropertyManager.ContainerCollection GetNestedProperties()
		{
			PropertyManager.ContainerCollection a = new PropertyManager.ContainerCollection(1);
			a.Add(template, ToggleStates.Enabled);
			return a;
		}

		#endregion

        // LOAD/SAVE PROPERTY IMPLEMENTATION

		#region Load/save property implementation

		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter writer,
			int version, int primitiveVersion, bool setIsDefault, out bool isDefault, out bool written)
		{
			ResolveNestedProperties(writer, version, primitiveVersion, setIsDefault, out isDefault, out written);
		}

		void ResolveNestedProperties(BinaryWriter writer,
			int version, int primitiveVersion, bool setIsDefault, out bool isDefault, out bool written)
		{
			// This container's own state is written before the nested one; RestorePropertyManagers
			// reads in the same order, so the two must stay in step.
			myPropMan.SaveState(writer, version, primitiveVersion);	// Save proper values.

			// Cleared here so the nested containers can accumulate into them by ref.
			written = isDefault = false;
	
			// Nested state is written at version + 1 with primitive version 0, the same values the
			// restore call passes.
			GetNestedProperties().ResolveNestedProperties(
				ref myPropMan, writer, version + 1, 0 /*prim ver*/, setIsDefault, ref isDefault, ref written);
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader reader, int version,
			int primitiveVersion, bool restoreProperties)
		{
			RestorePropertyManagers(reader, version, primitiveVersion, restoreProperties);
		}

		void RestorePropertyManagers(BinaryReader reader, int version, int primitiveVersion, bool restoreProperties)
		{
			// Reads this container's state before the nested template's, mirroring
			// ResolveNestedProperties.
			myPropMan.RestoreFromState(reader, version, primitiveVersion);	// Restore values.

			GetNestedProperties().RestorePropertyManagers(
				ref myPropMan, reader, version + 1, 0 /*prim ver*/, restoreProperties);
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			ResetDirty();
		}

		void ResetDirty()
		{
			GetNestedProperties().ResetDirty(ref myPropMan);
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			MakeSetDirty();
		}

		void MakeSetDirty()
		{
			GetNestedProperties().MakeSetDirty(ref myPropMan);
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			Save(writer);
		}

		void Save(IPersistWriter writer)
		{
			myPropMan.Save(writer);

			// Index i follows subNames; a property is written only when the manager reports it
			// serializable for this writer.
			for (int i = 0; i < subNames.Length; i++)
			{
				if ( !myPropMan.ShouldSerialize(writer, i) ) continue;

				switch (i)
				{
				case ToggleStates.Disabled:
					writer.Write("Tension", tension);
					break;

				case ToggleStates.Enabled:
					writer.WriteObject("Template", template, typeof(VectorCurveValue));
					break;
				}
			}
		}

		void IPersistable.Load(IPersistReader reader)
		{
			Load(reader);
		}

		void Load(IPersistReader reader)
		{
			myPropMan.Load(reader);

			// During a resource load, properties missing from the reader keep their current
			// values; otherwise they revert to their defaults.
			bool styleIsResLoad = (((IPersistBase)reader).Style & PersistStyle.ResLoad) != 0;
			bool found = false;

			if (myPropMan.ShouldSerialize(reader, ToggleStates.Disabled))
			{
				float value = 0f;
				// found stays false when the manager skips index 0, and that also resets Tension
				// outside a resource load.
				found = reader.Read("Tension", ref value);
				if (found)
					tension = myPropMan.Set(value, ToggleStates.Disabled);
			}

			if (!styleIsResLoad && !found)
				ResetTension();

			// Reused for the Template read, so a found Tension doesn't stop Template from
			// resetting.
			found = false;

			if (myPropMan.ShouldSerialize(reader, ToggleStates.Enabled))
			{
				VectorCurveValue value = (VectorCurveValue)reader.ReadObject("Template", template, typeof(VectorCurveValue), out found);
				if (found)
					template = myPropMan.Set(value, ToggleStates.Enabled);
			}

			if (!styleIsResLoad && !found)
				ResetTemplate();
			// Drops the cached parse so the loaded template is parsed on next use.
			dataTemplate = null;
		}

		#endregion


        // PROPERTY IMPLEMENTATION

		void RequestRepaint()
		{
			if (ambient != null)
				ambient.Repaint(RepaintFlags.Invalidate | RepaintFlags.RefreshSpecialObjects);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(VectorCurveTemplate.CurveDefault)]
		public VectorCurveValue Template
		{
			get
			{
				return template;
			}
			set
			{
				// Marks index 1 as set and clears the cached parse; unlike Tension, the repaint
				// here also flags a size change.
				template = myPropMan.Set(value, ToggleStates.Enabled);
				dataTemplate = null;
				if (ambient != null)
					ambient.Repaint(RepaintFlags.SizeChanged | RepaintFlags.Invalidate | RepaintFlags.RefreshSpecialObjects);
			}
		}

		bool ShouldSerializeTemplate()
		{
			// True only after Template was set or loaded explicitly; Paint uses this to decide
			// whether to change the preset for the CurveArea gallery.
			return myPropMan.IsSet(ToggleStates.Enabled);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetTemplate()
		{
			// Clears the set flag for index 1 and restores the default curve template, which again
			// needs a fresh parse.
			template = myPropMan.Reset(ToggleStates.Enabled, (VectorCurveValue)VectorCurveTemplate.CurveDefault);
			dataTemplate = null;
			RequestRepaint();
		}

		public override string ToString()
		{
			// Holds the string last passed with GalleryAttribute.DesignString to GetAttr.
			if (theDesignerGalleryString != null)
				return theDesignerGalleryString;

			return "Curve";
		}


		#region General properties

		/// <summary>
		/// Obsolete; always true.
		/// </summary>
		[
		LocalizedDescription("Curve.Native"),
		DefaultValue(true),
		NotifyParentProperty(true),
		Obsolete
		]
		public bool Native
		{
			get { return true; }
			set { }
		}
		


		/// <summary>
		/// Sets/gets the control's tension.
		/// </summary>
		[
		LocalizedDescription("Curve.Tension"),
		DefaultValue(0.5f),
		NotifyParentProperty(true)
		]
		public float Tension
		{
			get { return tension; }

			set
			{
				// Marks index 0 as set; the value feeds every AddCurve and DrawCurve call on the
				// next Paint.
				tension = myPropMan.Set(value, ToggleStates.Disabled);
				RequestRepaint();
			}
		}
	
		/// <summary>
		/// Tells whether we should serialize the Tension
		/// property
		/// </summary>
		private bool ShouldSerializeTension()
		{
			return myPropMan.IsSet(ToggleStates.Disabled);
		}

		/// <summary>
		/// Resets the Tension property
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetTension()
		{
			// 0.5 matches the field initializer and the DefaultValue attribute.
			tension = myPropMan.Reset(ToggleStates.Disabled, 0.5f);
			RequestRepaint();
		}

		#endregion	// General properties


		#region	Methods

		#region	EnumerateSegments() helpers

		/// <summary>
		/// Fills the padding slots around the collected points. TestDuplicate walks backward from
		/// the first visible point, filling slots below curveDepth, and any slot it doesn't reach
		/// copies the earliest filled slot. Example with curveDepth 2: if one neighbour is found,
		/// slot 1 gets it, edge = 1 and slot 0 copies slot 1. If none is found, slots 1 and 0 both
		/// copy slot 2, the first visible point. lastSlot is the last collected slot plus
		/// curveDepth + 1.
		/// </summary>
		void EnumerateCurve(PaintMarkBase paintMark, AttributesBase attrs, int lastSlot)
		{
			int firstMatchIndex, lastMatchIndex;
			int edge;

			// Points before the first visible point.
			firstMatchIndex = TestDuplicate(paintMark, attrs, paintMark.m_firstPoint, curveDepth, -1);

			edge = curveDepth - firstMatchIndex;

			for (int i = edge - 1; i >= 0; i--)
			{
				lowerBounds[i] = lowerBounds[edge];
				if (upperBounds != null)
					upperBounds[upperBounds.Length - 1 - i] = upperBounds[upperBounds.Length - 1 - edge];
			}

			// Points after the last visible point.
			lastMatchIndex = TestDuplicate(paintMark, attrs, paintMark.m_lastPoint, lastSlot - curveDepth - 1, 1);
			// edge is the last filled slot: the last collected slot plus the neighbours found
			// after it. Example: last collected slot 7 and curveDepth 2 give lastSlot 10; one
			// neighbour gives edge = 10 - 2 + 1 - 1 = 8, and slots 9 onward copy slot 8.
			edge = lastSlot - curveDepth + lastMatchIndex - 1;

			// With edge at or past the buffer end there are no trailing slots to fill.
			if (edge >= paintMark.m_scaleInfo.m_pointsPerPage + curveDepth * 2)
				return;

			for (int i = edge + 1; i < lowerBounds.Length; i++)
			{
				lowerBounds[i] = lowerBounds[edge];
				if (upperBounds != null)
					upperBounds[upperBounds.Length - 1 - i] = upperBounds[upperBounds.Length - 1 - edge];
			}
		}

		/// <summary>
		/// Walks the data from iterPoint in direction iterSlotDir, scaled by m_pointSign, skipping
		/// hidden Y values. It stores up to curveDepth found points, converted to pixels, in
		/// successive slots and returns how many it stored. The walk stops at either end of the
		/// data or of the buffer.
		/// </summary>
		int TestDuplicate(PaintMarkBase paintMark, AttributesBase attrs, int iterPoint,
			int slot, int iterSlotDir)
		{
			int count = 0;

			while (count < curveDepth)
			{
				iterPoint += iterSlotDir * paintMark.m_pointSign;

				if (iterPoint < 0 || iterPoint >= paintMark.m_scaleInfo.m_pointCount)
					break;

				double yTo = paintMark.m_scaleInfo.m_data.Y[attrs.seriesIndex, iterPoint];

				if (DataUnit.IsValueHidden(yTo))
					continue;

				slot += iterSlotDir;

				// Only the forward walk can reach the buffer end. The backward walk starts at slot
				// curveDepth and stores at most curveDepth points, so it stops at slot 0.
				if (slot >= lowerBounds.Length)
					break;

				double xValue = paintMark.GetXValue(attrs.seriesIndex, iterPoint, attrs.axisX, attrs.typeProp);

				lowerBounds[slot].X = attrs.axisX.ToAbsolutePosition(paintMark.m_scaleInfo, attrs.scaleY, xValue);
				lowerBounds[slot].Y = attrs.axisY.ToAbsolutePosition(paintMark.m_scaleInfo, attrs.scaleY, yTo);

				if (upperBounds != null)
				{
					// The mirrored upper slot takes this point's YFrom pixel and reuses the lower
					// X, so both edges line up.
					int upperSlot = upperBounds.Length - slot - 1;
					upperBounds[upperSlot].Y = attrs.axisY.ToAbsolutePosition(paintMark.m_scaleInfo, attrs.scaleY, paintMark.m_scaleInfo.m_data.YFrom[attrs.seriesIndex, iterPoint]);
					upperBounds[upperSlot].X = lowerBounds[slot].X;
				}

				count++;
			}

			return count;
		}

		#endregion	// EnumerateSegments() helpers


		#region	IGallery implementation

		void ResetIterBounds()
		{
			lowerBounds = upperBounds = null;
		}

		int IGalleryType.GetNumSeries(int index)
		{
			return 1;
		}

		GalleryProp IGalleryType.GetProperties(int index)
		{
			// Index 6 reports a set with NeedPen and the marker flags but without MustCluster and
			// UseIniValues; every other index gets the second set.
			if (index == 6)
			{
				return GalleryProp.NeedPen | GalleryProp.Connected | GalleryProp.Stacked | GalleryProp.Marker | GalleryProp.XY | GalleryProp.Centered |
					GalleryProp.Axis | GalleryProp.MarkerAlternate | GalleryProp.ForceClippingRegion;
			}
			return GalleryProp.Connected | GalleryProp.MustCluster | GalleryProp.Stacked | GalleryProp.XY | GalleryProp.Centered | GalleryProp.Axis | GalleryProp.UseIniValues
				| GalleryProp.ForceClippingRegion;
		}

		object IGalleryType.GetAttr(int index, GalleryAttribute ga, object val, PaintMarkBase pm)
		{
			switch (ga)
			{
			case GalleryAttribute.DesignString:
				// kept for ToString()
				theDesignerGalleryString = val as string;
				break;
			// Highlight answers Gallery.Bar; DesignString and every other attribute return null.
			case GalleryAttribute.Highlight:
				return Gallery.Bar;
			case GalleryAttribute.NumSeriesPaint:
				break;
			default:
				break;
			}
			return null;
		}

		void IGalleryType.Paint(PaintMarkBase paintMark, AttributesBase[] attrs, LogicalItem[][] items)
		{
			SegmentPainterDelegate painter;
			SegmentBreakTestDelegate matcher;
			SegmentPainterDelegate collector;

			// An upper buffer is needed when the area sits on a series below or the data carries
			// YFrom values.
			bool hasFrom = paintMark.m_scaleInfo.HasSeriesBelow(attrs[0].seriesIndex) || paintMark.m_scaleInfo.m_data.YFrom.HasData;

			// Template handling happens only when painting, not measuring, and only when the
			// template text is non-empty.
			if (!paintMark.m_measureOnly && Template != null && !string.IsNullOrEmpty(template.Template))
			{
				// The preset is assigned on the returned object rather than through the setter, so
				// the manager still counts Template as unset. The cached parse is dropped so the
				// getter parses the new preset.
				if (!ShouldSerializeTemplate() && attrs[0].gallery == Gallery.CurveArea)
				{
					Template.PresetValue = 3;
					dataTemplate = null;
				}

				// A non-null m_template routes PaintCurve and PaintArea to template painting.
				attrs[0].m_template = DataTemplate;
			}

			bool enable3D = paintMark.IsFlag(AttributesFlags.Show3D);

			// 3D curves and areas both use IsSegmentBreak; in 2D only the curve uses IsCurveBreak.
			if (enable3D)
			{
				matcher = new SegmentBreakTestDelegate(ChartPainter.IsSegmentBreak);

				if (attrs[0].gallery == Gallery.Curve)
					painter = new SegmentPainterDelegate(PaintCurve3D);
				else
					painter = new SegmentPainterDelegate(PaintArea3D);
			}
			else if (attrs[0].gallery == Gallery.Curve)
			{
				painter = new SegmentPainterDelegate(PaintCurve);
				matcher = new SegmentBreakTestDelegate(ChartPainter.IsCurveBreak);
			}
			else
			{
				painter = new SegmentPainterDelegate(PaintArea);
				matcher = new SegmentBreakTestDelegate(ChartPainter.IsSegmentBreak);
			}

			// Buffers are rebuilt on every paint; starting at curveDepth leaves the leading
			// padding slots free for EnumerateCurve.
			SetPrimaryIterBufferSize(paintMark, hasFrom);
			firstIterSlot = curveDepth;

			if (enable3D)
				collector = new SegmentPainterDelegate(PaintSlot3D);
			else
				collector = new SegmentPainterDelegate(PaintSlot);

			// First pass: the collector stores every point, and EnumerateCurve then pads from the
			// last stored slot.
			paintMark.EnumerateSegments(items[0], attrs[0], collector, matcher);
			EnumerateCurve(paintMark, attrs[0], firstIterSlot + curveDepth + 1);
			// Rewinds so the painters retrace the collector's slots; they rely on the same
			// ForceBreak skip and length advance.
			firstIterSlot = curveDepth;
			paintMark.EnumerateSegments(items[0], attrs[0], painter, matcher);
			// Buffers are dropped after painting; they are rebuilt on the next Paint.
			ResetIterBounds();
		}

		DataTemplate DataTemplate
		{
			get
			{
				// Null when there is no template, the None preset is used, or the template text is
				// empty.
				if (this.template == null || (VectorCurveTemplate)this.template == VectorCurveTemplate.None
					|| string.IsNullOrEmpty(this.template.Template))
				{
					return null;
				}

				// Parsed once per template value; the setter, reset, load and preset change clear
				// the cache.
				if (this.dataTemplate == null)
				{
					string template = this.template.Template;

					this.dataTemplate = new DataTemplate(template, 
						new ResourceDictionary.ResourceKeyParser(TemplateBindingHelpers.ParseAttributeCode));
				}

				return this.dataTemplate;
			}
		}

		object IGalleryDefaults.GetAttribute(AttributeCode code)
		{
			// Defaults come from the parsed template; there are none without one.
			if (this.DataTemplate != null)
			{
				return this.DataTemplate.GetDefaultValue(code);
			}

			return null;
		}

		IEnumerator IGalleryDefaults.GetAttributeKeys()
		{
			if (this.DataTemplate != null)
			{
				return this.DataTemplate.GetDefaultValueKeys();
			}

			return null;
		}

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			this.ambient = ambient;
		}

		#endregion	// IGallery implementation


		#region	Point collection

		void SetPrimaryIterBufferSize(PaintMarkBase paintMark, bool useExtra)
		{
			// Visible page points plus curveDepth padding on each side; for example, pointsPerPage
			// 10 and curveDepth 2 give 14 slots.
			int count = paintMark.m_scaleInfo.m_pointsPerPage + curveDepth * 2;

			lowerBounds = new Point[count];

			if (useExtra)
			{
				upperBounds = new Point[count];
			}
		}

		/// <summary>
		/// 2D collector: stores each item's pixel point in consecutive slots and its YFrom pixel in
		/// the mirrored upper slot. A forced break first skips one slot so the new run doesn't
		/// share the previous run's last slot.
		/// </summary>
		void PaintSlot(PaintMarkBase paintMark, AttributesBase attrs, LogicalItem[] items, int start, int end)
		{
			if (items[start].ForceBreak)
				firstIterSlot++;

			for (int i = start, slot = firstIterSlot; i <= end; i++, slot++)
				lowerBounds[slot] = new Point(items[i].xValuePixel, items[i].yValuePixel);

			if (upperBounds != null)
			{
				for (int i = start, slot = lowerBounds.Length - firstIterSlot - 1; i <= end; i++, slot--)
					upperBounds[slot] = new Point(items[i].xValuePixel, items[i].yFromValuePixel);
			}

			firstIterSlot += end - start;
		}

		void PaintSlot3D(PaintMarkBase paintMark, AttributesBase attrs, LogicalItem[] items, int start, int end)
		{
			int zStart, zEnd;
			Point3D lbnd3D;

			if (items[start].ForceBreak)
				firstIterSlot++;

			zStart = items[start].zPixel;
			zEnd = zStart + items[start].slotDepth;

			// When the engine reports the probe point at z -100 as not visible, zStart and zEnd
			// swap, so points project onto the other depth face.
			if (!paintMark.m_engine3D.IsVisible(0, 0, -100, out lbnd3D))
				ColorMath.Swap(ref zStart, ref zEnd);

			for (int i = start, slot = firstIterSlot; i <= end; i++, slot++)
			{
				Point3D point = new Point3D(items[i].xValuePixel, items[i].yValuePixel, zStart);
				lowerBounds[slot] = paintMark.m_engine3D.Project(ref point);
			}

			if (upperBounds != null)
			{
				for (int i = start, slot = lowerBounds.Length - firstIterSlot - 1; i <= end; i++, slot--)
				{
					Point3D point = new Point3D(items[i].xValuePixel, items[i].yFromValuePixel, zStart);
					upperBounds[slot] = paintMark.m_engine3D.Project(ref point);
				}
			}

			firstIterSlot += end - start;
		}

		#endregion	// Point collection


		#region	2D Painting

		/// <summary>
		/// Draws one run as a spline of length segments starting at firstIterSlot. The whole buffer
		/// is passed, so the padding slots on either side still shape the end tangents. With a
		/// template the path goes through the template; otherwise it is stroked with the border
		/// pen.
		/// </summary>
		void PaintCurve(PaintMarkBase paintMark, AttributesBase attrs, LogicalItem[] items, int start, int end)
		{
			GraphicsPath path;
			int length;

			if (items[start].ForceBreak)
				firstIterSlot++;

			length = end - start;

			if (!paintMark.m_measureOnly && attrs.m_template != null)
			{
				path = new GraphicsPath();
				path.AddCurve(lowerBounds, firstIterSlot, length, tension);
				PaintPath(paintMark, attrs, path, items[start]);
				path.Dispose();
			}
			else
			{
				paintMark.m_gx.DrawCurve(paintMark.GetBorderPen(attrs), lowerBounds,
					firstIterSlot, length, tension);
			}

			firstIterSlot += length;
		}

		void PaintArea(PaintMarkBase paintMark, AttributesBase attrs, LogicalItem[] items, int start, int end)
		{
			GraphicsPath areaPath;
			int length;

			if (items[start].ForceBreak)
				firstIterSlot++;

			length = end - start;

			areaPath = new GraphicsPath();
			// The outline runs forward along the lower points, then along the upper buffer from
			// Length - firstIterSlot - 1 - length. Example: Length 10, firstIterSlot 2 and length
			// 3 cover lower slots 2..5, and the upper read from slot 4 gives the YFrom points of
			// lower slots 5 back to 2.
			areaPath.AddCurve(lowerBounds, firstIterSlot, length, tension);

			if (upperBounds != null)
			{
				areaPath.AddCurve(upperBounds, upperBounds.Length - firstIterSlot - 1 - length, length, tension);
			}
			else
			{
				// Without an upper buffer, the outline closes down from the end point to its YFrom
				// pixel and then straight across to the start's YFrom pixel.
				areaPath.AddLine(items[end].xValuePixel, items[end].yValuePixel, items[end].xValuePixel, items[end].yFromValuePixel);
				areaPath.AddLine(items[end].xValuePixel, items[end].yFromValuePixel, items[start].xValuePixel, items[start].yFromValuePixel);
			}

			if (!paintMark.m_measureOnly && attrs.m_template != null)
			{
				// Separate top and bottom edges feed the GeometryTop and GeometryBottom bindings.
				GraphicsPath topPath = new GraphicsPath();
				topPath.AddCurve(lowerBounds, firstIterSlot, length, tension);

				GraphicsPath bottomPath = new GraphicsPath();

				if (upperBounds != null)
				{
					bottomPath.AddCurve(upperBounds, upperBounds.Length - firstIterSlot - 1 - length, length, tension);
				}
				else
				{
					bottomPath.AddLine(items[end].xValuePixel, items[end].yValuePixel, items[end].xValuePixel, items[end].yFromValuePixel);
					bottomPath.AddLine(items[end].xValuePixel, items[end].yFromValuePixel, items[start].xValuePixel, items[start].yFromValuePixel);
				}

				PaintPathWithSides(paintMark, attrs, areaPath, topPath, bottomPath, items[start]);
			}
			else
			{
				Pen p = paintMark.GetBorderPen(attrs);
				paintMark.m_gx.PaintPath(paintMark.GetFillBrush(attrs), p, areaPath);
				Area.PaintInternalBorders(paintMark, attrs, items, start, end, p);
			}

			areaPath.Dispose();

			firstIterSlot += length;
		}

		#endregion	// 2D Painting


		#region	Template painting

		internal static void PaintPath(PaintMarkBase paintMark, AttributesBase attrs, GraphicsPath path, LogicalItem item)
		{
			PaintPathWithSides(paintMark, attrs, path, null, null, item);
		}

		/// <summary>
		/// Binds the area, top and bottom geometry under their short or long names and every other
		/// binding through BindAttribute, then paints with empty bounds. topPath and bottomPath are
		/// null when called from PaintPath.
		/// </summary>
		internal static void PaintPathWithSides(PaintMarkBase paintMark, AttributesBase attrs, GraphicsPath areaPath, GraphicsPath topPath, GraphicsPath bottomPath, LogicalItem item)
		{
			DataTemplate template = attrs.m_template;

			foreach (Binding binding in template.Bindings)
			{
				switch (binding.Name)
				{
				case "G":
				case "Geometry":
					binding.Value = areaPath;
					break;

				case "GT":
				case "GeometryTop":
					binding.Value = topPath;
					break;

				case "GB":
				case "GeometryBottom":
					binding.Value = bottomPath;
					break;

				default:
					TemplateBindingHelpers.BindAttribute(template, binding, paintMark, attrs, item);
					break;
				}
			}

			PaintTemplate(paintMark, template, RectangleF.Empty);
			areaPath.Dispose();
		}

		internal static void PaintTemplate(PaintMarkBase paintMark, DataTemplate template, System.Drawing.RectangleF bounds)
		{
			float opacity;

			// A dimmed highlight paints the template at quarter opacity.
			if (paintMark.m_highlightState == HighlightState.Dimmed)
			{
				opacity = 0.25f;
			}
			else
			{
				opacity = 1f;
			}

			template.Paint(paintMark.m_gx, bounds, opacity, DataTemplatePaintFlags.WriteVectors);
		}

		#endregion	// Template painting


		#region	3D Painting

		/// <summary>
		/// 3D curve: an extruded ribbon along the lower points. PaintSegmentSimple gets a null
		/// brush, so each piece picks the top or lateral shadow brush. The ForceBreak skip happens
		/// inside PaintSegmentSimple, and the advance by length happens here.
		/// </summary>
		void PaintCurve3D(PaintMarkBase paintMark, AttributesBase attrs, LogicalItem[] items, int start, int end)
		{
			paintMark.m_engine3D.SelectColor(paintMark.m_gx, paintMark.GetFillBrush(attrs), attrs.color, attrs.borderEffect);

			this.PaintSegmentSimple(paintMark, items, start, end, null, paintMark.GetBorderPen(attrs));

			firstIterSlot += end - start;
		}

		/// <summary>
		/// 3D area: draws a shadow ribbon along the top when no series is stacked above, then a
		/// bottom ribbon or floor when none is below. It then draws the end walls and finally the
		/// front face at zStart. firstIterSlot is restored to offset after each helper, so every
		/// step starts at the same slot; only the final skip and advance count.
		/// </summary>
		void PaintArea3D(PaintMarkBase paintMark, AttributesBase attrs, LogicalItem[] items, int start, int end)
		{
			Pen curvePen;
			Brush backTop;
			GraphicsPath myCurve;
			Point p;
			int zStart, zEnd;
			int offset;
			int length;

			curvePen = paintMark.GetBorderPen(attrs);
			backTop = paintMark.GetFillBrush(attrs);

			paintMark.m_engine3D.SelectColor(paintMark.m_gx, backTop, attrs.color, attrs.borderEffect);

			// After this call, the zStart is the top
			Area.GetDepthRange(paintMark.m_engine3D, ref items[start], out zStart, out zEnd);

			offset = firstIterSlot;

			if (!paintMark.m_scaleInfo.HasSeriesAbove(attrs.seriesIndex))
			{
				this.PaintAreaShadow(paintMark, attrs, items, start, end);
				firstIterSlot = offset;
			}

			if (!paintMark.m_scaleInfo.HasSeriesBelow(attrs.seriesIndex))
			{
				firstIterSlot = offset;
				this.PaintAreaSimple(paintMark, attrs, items, start, end);
				firstIterSlot = offset;
			}

			Area.PaintEndWalls(paintMark, items, start, end, items[start].xValuePixel, items[start].yValuePixel, items[start].yFromValuePixel,
				items[end].xValuePixel, items[end].yValuePixel, items[end].yFromValuePixel);

			if (items[start].ForceBreak)
				firstIterSlot++;

			length = end - start;

			myCurve = new GraphicsPath();
			myCurve.AddCurve(lowerBounds, firstIterSlot, length, tension);

			if (upperBounds != null)
			{
				myCurve.AddCurve(upperBounds, upperBounds.Length - firstIterSlot - 1 - length, length, tension);
			}
			else
			{
				Point3D x, y;

				x = new Point3D(items[end].xValuePixel, items[end].yFromValuePixel, zStart);
				y = new Point3D(items[start].xValuePixel, items[start].yFromValuePixel, zStart);
				p = paintMark.m_engine3D.Project(ref x);
				// lowerBounds[firstIterSlot + length] is the run's last point, so the face closes
				// down to its projected YFrom and back across to the start's.
				myCurve.AddLine(lowerBounds[firstIterSlot + length], p);
				myCurve.AddLine(p, paintMark.m_engine3D.Project(ref y));
			}

			paintMark.m_gx.PaintPath(backTop, curvePen, myCurve);
			myCurve.Dispose();

			Area.PaintInternalBorders(paintMark, attrs, items, start, end, curvePen, zStart);

			firstIterSlot += length;
		}

		void PaintAreaShadow(PaintMarkBase paintMark, AttributesBase attrs, LogicalItem[] items, int start, int end)
		{
			Brush mainBrush, shadowBrush;
			Pen myPen, shadowPen;

			paintMark.m_engine3D.GetShadowGDIObjects(out mainBrush, out shadowBrush, out myPen, out shadowPen);
			this.PaintSegmentSimple(paintMark, items, start, end, mainBrush, myPen);
		}

		void PaintAreaSimple(PaintMarkBase paintMark, AttributesBase attrs, LogicalItem[] items, int start, int end)
		{
			Brush mainBrush, shadowBrush;
			Pen myPen, shadowPen;
			int length;

			if (items[start].ForceBreak)
				firstIterSlot++;

			// With no upper buffer a floor is drawn from the start X to the end X. The ForceBreak
			// step has no lasting effect because PaintArea3D restores firstIterSlot.
			if (upperBounds == null)
			{
				Area.PaintFloor(paintMark, attrs, items, start, end, items[start].xValuePixel, items[end].xValuePixel);
				return;
			}

			paintMark.m_engine3D.GetShadowGDIObjects(out mainBrush, out shadowBrush, out myPen, out shadowPen);

			length = end - start;

			// Ribbon along the mirrored upper buffer, read from the same offset the 2D area uses.
			this.PaintSegmentSimple(paintMark, items, start, end, mainBrush,
				myPen, upperBounds.Length - firstIterSlot - 1 - length,
				upperBounds, true);
		}

		void PaintSegmentSimple(PaintMarkBase paintMark, LogicalItem[] items, int start, int end, Brush mainBrush, Pen myPen)
		{
			if (items[start].ForceBreak)
				firstIterSlot++;

			this.PaintSegmentSimple(paintMark, items, start, end, mainBrush, myPen,
				firstIterSlot, lowerBounds, false);
		}

		/// <summary>
		/// Draws a run as an extruded ribbon. extractX and extractY are the screen shift between
		/// depths zEnd and zStart, projected at the origin. The spline is flattened, split at peaks
		/// and valleys, and each piece becomes a polygon along the piece and back along its shifted
		/// copy. A null brush makes each piece choose the top or lateral brush from the visibility
		/// of a plane through its corners.
		/// </summary>
		void PaintSegmentSimple(PaintMarkBase paintMark, LogicalItem[] items, int start, int end, Brush mainBrush, Pen myPen, int offset, System.Drawing.Point[] points, bool extract)
		{
			Point3D lbnd3D;
			Point3D left, right;
			Point p1, p2;
			int extractX, extractY;
			int zStart, zEnd;
			Brush topBrush, lateralBrush;
			Pen shadowPen, lateralPen;

			zStart = items[start].zPixel;
			zEnd = zStart + items[start].slotDepth;

			if (!paintMark.m_engine3D.IsVisible(0, 0, -100, out lbnd3D))
				ColorMath.Swap(ref zStart, ref zEnd);

			left = new Point3D(0, 0, zEnd);
			right = new Point3D(0, 0, zStart);
			p1 = paintMark.m_engine3D.Project(ref left);
			p2 = paintMark.m_engine3D.Project(ref right);

			extractX = p1.X - p2.X;
			extractY = p1.Y - p2.Y;

			GraphicsPath graphicsPath = new GraphicsPath();

			graphicsPath.AddCurve(points, offset, end - start, tension);

			// Flattening turns the spline into line segments whose points can be split and
			// shifted.
			graphicsPath.Flatten();

			PointF[] pathPoints = graphicsPath.PathPoints;

			IEnumerable<int> peaks = FindPeaksAndValleys(pathPoints);

			topBrush = lateralBrush = null;
			shadowPen = lateralPen = null;

			if (mainBrush == null)
			{
				paintMark.m_engine3D.GetShadowGDIObjects(out topBrush, out lateralBrush, out shadowPen, out lateralPen);
			}

			int oldIter = 0;

			using (IEnumerator<int> iterList = peaks.GetEnumerator())
			{
				while (iterList.MoveNext())
				{
					int a = iterList.Current;
					int iterLength = a - oldIter + 1;
					PointF[] linePointList = new PointF[iterLength * 2];

					for (int lPLIndex = 0; lPLIndex < iterLength; lPLIndex++)
					{
						linePointList[lPLIndex] = pathPoints[lPLIndex + oldIter];
					}

					for (int lPLIndex = iterLength - 1; lPLIndex >= 0; lPLIndex--)
					{
						// The second half is reversed: lPLIndex iterLength - 1 lands at index
						// iterLength and 0 at the last index, which closes the ribbon.
						linePointList[iterLength + iterLength - 1 - lPLIndex] =
							new PointF(pathPoints[lPLIndex + oldIter].X + extractX, pathPoints[lPLIndex + oldIter].Y + extractY);
					}

					if (mainBrush != null)
					{
						paintMark.m_gx.PaintPolygon(mainBrush, myPen, linePointList);
					}
					else
					{
						Point3D[] p = new Point3D[3];

						p[0] = new Point3D((int)linePointList[0].X, (int)linePointList[0].Y, zEnd);		// Back corner.
						p[1] = new Point3D((int)linePointList[iterLength - 1].X, (int)linePointList[iterLength - 1].Y, zEnd);	// Right corner.
						p[2] = new Point3D((int)linePointList[iterLength - 1].X, (int)linePointList[iterLength - 1].Y, zStart); // End corner.

						paintMark.m_engine3D.IsPlaneVisible(p, out lbnd3D);

						if (lbnd3D.z >= 0)
						{
							paintMark.m_gx.ExtraClass = "Lateral";
							paintMark.m_gx.PaintPolygon(lateralBrush, myPen, linePointList);
						}
						else
						{
							paintMark.m_gx.ExtraClass = "Top";
							paintMark.m_gx.PaintPolygon(topBrush, myPen, linePointList);			// Paint top
						}

						// Clears the class so later drawing isn't tagged as lateral or top.
						paintMark.m_gx.ExtraClass = string.Empty;
					}

					// The next piece starts at this boundary point, so adjacent pieces share an
					// edge.
					oldIter = a;
				}
			}
		}

		/// <summary>
		/// Returns, in order, the indices where the vertical direction (up, flat, down) changes,
		/// followed by the last index; it needs at least two points. Example: Y = 5, 3, 4, 4 gives
		/// directions up, down, flat, so the result is [1, 2, 3]. PaintSegmentSimple then draws the
		/// pieces 0..1, 1..2 and 2..3.
		/// </summary>
		static IEnumerable<int> FindPeaksAndValleys(PointF[] pathPoints)
		{
			List<int> intlist;
			int previous, current;

			intlist = new List<int>();

			// The first pair seeds previous, so index 0 is never reported as a change.
			if (pathPoints[0].Y > pathPoints[1].Y)
				previous = 1;
			else if (pathPoints[0].Y == pathPoints[1].Y)
				previous = 0;
			else
				previous = -1;

			for (int p = 1; p < pathPoints.Length; p++)
			{
				if (pathPoints[p - 1].Y > pathPoints[p].Y)
					current = 1;
				else if (pathPoints[p - 1].Y == pathPoints[p].Y)
					current = 0;
				else
					current = -1;

				if (current != previous)
				{
					intlist.Add(p - 1);
				}

				previous = current;
			}

			intlist.Add(pathPoints.Length - 1);

			return intlist;
		}

		#endregion	// 3D Painting
	

		#endregion	// Methods
	}

	#endregion
}
