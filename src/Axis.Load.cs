/*
 * Restores an axis's saved settings from an IPersistReader. The base class and the property
 * manager load first, and the reader's style and FileContents flags then decide which properties
 * are considered at all. Each property has a fixed slot from 0 to 31, and the same slot is passed
 * to ShouldSerialize, Set and Reset. A value that is read is stored through propertyManager.Set.
 * When isRead is true, a property whose value was not read falls back to its default, through a
 * Reset method or propertyManager.Reset. CompleteLoad closes the sequence once every slot has been
 * handled.
 */
using System;
using System.Drawing;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	#region Axis class

	public abstract partial class Axis : AxisSectionBase
	{
		#region IPersistable Members

		/// <summary>
		/// Each property block follows the same steps: clear isAny, ask ShouldSerialize for the
		/// slot, read the value, commit it only when the read succeeded, and otherwise reset it if
		/// isRead holds. Keep the slot number identical across all three calls when adding or
		/// moving a block.
		/// </summary>
		[CLSCompliant(false)]
		protected override void Load(IPersistReader reader)
		{
			#region Load

			// Local variables
			bool isTwoWay, isRead, isAny;
			FileContents fileContents;
			int index;
			AxisStyles style;
			bool notify, visible, forceBaseline, staggered, inverted, zoomed;
			AxisScaleCollection scales;
			ValueFormat labelsFormat, format;
			short labelAngle;
			Line line;
			AxisPosition position;
			int separation;
			double lineSpacing;
			int maxPercentage;
			System.Drawing.StringTrimming trimming;
			LabelCollection keyLabels, labels;
			Font font;
			int scrollPosPixel;
			double unit;
			int totalInPixels;
			Title title;
			AxisSectionCollection axisSections;
			AxisScaleBreaks customGridLines;
			int marginFromMin, marginFromMax;
			double dataMin, dataMax, baselineValue;

			#endregion Load

			#region Axis

			// Base AxisSectionBase state is read first, then the property manager's own data,
			// before any ShouldSerialize query below is made.
			base.Load(reader);

			#endregion Axis

			propertyManager.Load(reader);
			// isTwoWay selects between two sections: Index is read only when it is false, and the
			// Notify through Inverted flags only when it is true.
			isTwoWay = ((reader.Style & PersistStyle.TwoWay) != 0);
			// isRead is true when the Read flag is absent from the reader's style. In that case
			// every considered property that is not found is reset to its default. When the Read
			// flag is present, unread properties keep their current values.
			isRead = ((reader.Style & PersistStyle.Read) == 0);
			// These flags gate whole groups below (scales, data, fonts, scroll/zoom, titles,
			// sections, custom gridlines); a group whose flag is absent is neither read nor reset.
			fileContents = (FileContents)reader.FileContents;

			#region Index

			// Index goes straight into axisIndex without propertyManager.Set. If it is missing and
			// isRead is true, it falls back to 0.
			if (!isTwoWay)
			{
				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 0))
				{
					index = 0;
					isAny = reader.Read("Index", ref index);
					if (isAny)
						axisIndex = index;
				}
				if (isRead && !isAny)
					axisIndex = 0;
			}

			#endregion Index

			#region Style

			// Slot 1 reads the whole AxisStyles value at once; the individual flag slots 2 to 6
			// that follow then adjust single bits of it.
			isAny = false;
			if (propertyManager.ShouldSerialize(reader, 1))
			{
				style = (AxisStyles)(long)reader.ReadEnum
					("Style", typeof(AxisStyles), out isAny);
				if (isAny)
					styles = propertyManager.Set(style, 1);
			}
			if (isRead && !isAny)
				ResetStyle();

			#endregion Style

			if (isTwoWay)
			{
				#region Notify

				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 2))
				{
					notify = false;
					isAny = reader.Read("Notify", ref notify);
					// The candidate flag set is built from the current styles even when the read
					// failed, but it is committed only if isAny is true. For example, styles =
					// Notify|Hidden with notify read as false gives Hidden.
					style = notify ? (styles | AxisStyles.Notify) : (styles & ~AxisStyles.Notify);
					if (isAny)
						styles = propertyManager.Set(style, 2);
				}
				if (isRead && !isAny)
					ResetNotify();

				#endregion Notify

				#region Visible

				// Visible is kept as the inverse Hidden bit: true clears Hidden and false sets it.
				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 3))
				{
					visible = false;
					isAny = reader.Read("Visible", ref visible);
					// Because each flag block starts from the current styles, a bit committed by
					// an earlier slot (such as Notify in slot 2) survives the later ones.
					style = visible ? (styles & ~AxisStyles.Hidden) : (styles | AxisStyles.Hidden);
					if (isAny)
						styles = propertyManager.Set(style, 3);
				}
				if (isRead && !isAny)
					ResetVisible();

				#endregion Visible

				#region ForceBaseline

				// ForceBaseline, Staggered and Inverted (slots 4 to 6) each toggle only their own
				// bit, using the same commit-on-success pattern.
				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 4))
				{
					forceBaseline = false;
					isAny = reader.Read("ForceBaseline", ref forceBaseline);
					style = forceBaseline ? (styles | AxisStyles.ForceBaseline) : (styles & ~AxisStyles.ForceBaseline);
					if (isAny)
						styles = propertyManager.Set(style, 4);
				}
				if (isRead && !isAny)
					ResetForceBaseline();

				#endregion ForceBaseline

				#region Staggered

				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 5))
				{
					staggered = false;
					isAny = reader.Read("Staggered", ref staggered);
					style = staggered ? (styles | AxisStyles.Staggered) : (styles & ~AxisStyles.Staggered);
					if (isAny)
						styles = propertyManager.Set(style, 5);
				}
				if (isRead && !isAny)
					ResetStaggered();

				#endregion Staggered

				#region Inverted

				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 6))
				{
					inverted = false;
					isAny = reader.Read("Inverted", ref inverted);
					style = inverted ? (styles | AxisStyles.Inverted) : (styles & ~AxisStyles.Inverted);
					if (isAny)
						styles = propertyManager.Set(style, 6);
				}
				if (isRead && !isAny)
					ResetInverted();

				#endregion Inverted
			}

			#region Scales

			// Scales are considered only when the Scale content flag is set. ReadCollection
			// receives the current collection along with the collection type and no element type,
			// and a reset sets slot 7 back to null.
			if ((fileContents & FileContents.Scale) != 0)
			{
				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 7))
				{
					scales = (AxisScaleCollection)(object)reader.ReadCollection
						("Scales", this.scales, typeof(AxisScaleCollection), null,
						out isAny);
					if (isAny)
						this.scales = propertyManager.Set(scales, 7);
				}
				if (isRead && !isAny)
					this.scales = propertyManager.Reset<AxisScaleCollection>(7, null);
			}

			#endregion Scales

			#region LabelsFormat

			// LabelsFormat (slot 8) and DataFormat (slot 9) are both ValueFormat objects, and when
			// unread they reset to null through the property manager.
			isAny = false;
			if (propertyManager.ShouldSerialize(reader, 8))
			{
				labelsFormat = (ValueFormat)(object)
					reader.ReadObject
					("LabelsFormat", this.labelsFormat, typeof(ValueFormat), out isAny);
				if (isAny)
					this.labelsFormat = propertyManager.Set(labelsFormat, 8);
			}
			if (isRead && !isAny)
				this.labelsFormat = propertyManager.Reset<ValueFormat>(8, null);

			#endregion LabelsFormat

			#region DataFormat

			isAny = false;
			if (propertyManager.ShouldSerialize(reader, 9))
			{
				format = (ValueFormat)(object)
					reader.ReadObject
					("DataFormat", dataFormat, typeof(ValueFormat), out isAny);
				if (isAny)
					dataFormat = propertyManager.Set(format, 9);
			}
			if (isRead && !isAny)
				dataFormat = propertyManager.Reset<ValueFormat>(9, null);

			#endregion DataFormat

			#region LabelAngle

			isAny = false;
			if (propertyManager.ShouldSerialize(reader, 10))
			{
				// labelAngle is a short, so the short overload of Read is used. The field is
				// stored as whatever the reader produced, with no range check here.
				labelAngle = 0;
				isAny = reader.Read("LabelAngle", ref labelAngle);
				if (isAny)
					this.labelAngle = propertyManager.Set(labelAngle, 10);
			}
			if (isRead && !isAny)
				ResetLabelAngle();

			#endregion LabelAngle

			#region Line

			isAny = false;
			if (propertyManager.ShouldSerialize(reader, 11))
			{
				line = (Line)(object)reader.ReadObject
					("Line", axisLine, typeof(Line), out isAny);
				if (isAny)
					axisLine = propertyManager.Set(line, 11);
			}
			if (isRead && !isAny)
				axisLine = propertyManager.Reset<Line>(11, null);

			#endregion Line

			#region Position

			isAny = false;
			if (propertyManager.ShouldSerialize(reader, 12))
			{
				// ReadEnum's result is cast through int before the conversion to AxisPosition,
				// whereas Style above is cast through long.
				position = (AxisPosition)(int)reader.ReadEnum
					("Position", typeof(AxisPosition), out isAny);
				if (isAny)
					this.position = propertyManager.Set(position, 12);
			}
			if (isRead && !isAny)
				ResetPosition();

			#endregion Position

			#region Separation

			isAny = false;
			if (propertyManager.ShouldSerialize(reader, 13))
			{
				separation = 0;
				isAny = reader.Read("Separation", ref separation);
				if (isAny)
					this.separation = propertyManager.Set(separation, 13);
			}
			if (isRead && !isAny)
				ResetSeparation();

			#endregion Separation

			#region LineSpacing

			isAny = false;
			if (propertyManager.ShouldSerialize(reader, 14))
			{
				lineSpacing = 0.0;
				isAny = reader.Read("LineSpacing", ref lineSpacing);
				if (isAny)
					this.lineSpacing = propertyManager.Set(lineSpacing, 14);
			}
			if (isRead && !isAny)
				ResetLineSpacing();

			#endregion LineSpacing

			#region MaxSizePercentage

			isAny = false;
			if (propertyManager.ShouldSerialize(reader, 15))
			{
				maxPercentage = 0;
				isAny = reader.Read("MaxSizePercentage", ref maxPercentage);
				if (isAny)
					maxSizePercentage = propertyManager.Set(maxPercentage, 15);
			}
			if (isRead && !isAny)
				ResetMaxSizePercentage();

			#endregion MaxSizePercentage

			#region LabelTrimming

			isAny = false;
			if (propertyManager.ShouldSerialize(reader, 16))
			{
				trimming = (System.Drawing.StringTrimming)(int)
					reader.ReadEnum
					("LabelTrimming", typeof(System.Drawing.StringTrimming), out isAny);
				if (isAny)
					labelTrimming = propertyManager.Set(trimming, 16);
			}
			if (isRead && !isAny)
				ResetLabelTrimming();

			#endregion LabelTrimming

			// Labels and KeyLabels (slots 17 and 18) are read only with Data content, as
			// collections whose elements are of type String.
			if ((fileContents & FileContents.Data) != 0)
			{
				#region Labels

				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 17))
				{
					labels = (LabelCollection)(object)reader.ReadCollection
						("Labels", this.labels, typeof(LabelCollection), typeof(String),
						out isAny);
					if (isAny)
						this.labels = propertyManager.Set(labels, 17);
				}
				if (isRead && !isAny)
					this.labels = propertyManager.Reset<LabelCollection>(17, null);

				#endregion Labels

				#region KeyLabels

				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 18))
				{
					keyLabels = (LabelCollection)(object)reader.ReadCollection
						("KeyLabels", this.keyLabels, typeof(LabelCollection), typeof(String),
						out isAny);
					if (isAny)
						this.keyLabels = propertyManager.Set(keyLabels, 18);
				}
				if (isRead && !isAny)
					this.keyLabels = propertyManager.Reset<LabelCollection>(18, null);

				#endregion KeyLabels
			}

			#region Font

			// Font needs the Fonts flag. The local starts as null, so a failed read leaves nothing
			// to commit and ResetFont applies when isRead is true.
			if ((fileContents & FileContents.Fonts) != 0)
			{
				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 19))
				{
					font = null;
					isAny = reader.Read("Font", ref font);
					if (isAny)
						this.font = propertyManager.Set(font, 19);
				}
				if (isRead && !isAny)
					ResetFont();
			}

			#endregion Font

			// Slots 20 to 23 carry scroll and zoom state and are read only when ScrollZoomInfo
			// content is present.
			if ((fileContents & FileContents.ScrollZoomInfo) != 0)
			{
				#region Zoomed

				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 20))
				{
					zoomed = false;
					isAny = reader.Read("Zoomed", ref zoomed);
					// The Zoomed value is stored in hasPendingZoom.
					if (isAny)
						hasPendingZoom = propertyManager.Set(zoomed, 20);
				}
				if (isRead && !isAny)
					ResetZoomed();

				#endregion Zoomed

				#region ScrollPositionPixel

				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 21))
				{
					scrollPosPixel = 0;
					isAny = reader.Read("ScrollPositionPixel", ref scrollPosPixel);
					// The ScrollPositionPixel value is stored into the labelPadding field, while
					// its default comes from ResetScrollPositionPixel.
					if (isAny)
						labelPadding = propertyManager.Set(scrollPosPixel, 21);
				}
				if (isRead && !isAny)
					ResetScrollPositionPixel();

				#endregion ScrollPositionPixel

				#region PixelsPerUnit

				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 22))
				{
					unit = 0.0;
					isAny = reader.Read("PixelsPerUnit", ref unit);
					// PixelsPerUnit is a double, and TotalSizeInPixels below is an int; neither is
					// validated here.
					if (isAny)
						pixelsPerUnit = propertyManager.Set(unit, 22);
				}
				if (isRead && !isAny)
					ResetPixelsPerUnit();

				#endregion PixelsPerUnit

				#region TotalSizeInPixels

				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 23))
				{
					totalInPixels = 0;
					isAny = reader.Read("TotalSizeInPixels", ref totalInPixels);
					if (isAny)
						totalPixels = propertyManager.Set(totalInPixels, 23);
				}
				if (isRead && !isAny)
					ResetTotalSizeInPixels();

				#endregion TotalSizeInPixels
			}

			#region Title

			// The Title object (slot 24) is loaded only with Titles content and reset to null
			// otherwise when isRead is true.
			if ((fileContents & FileContents.Titles) != 0)
			{
				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 24))
				{
					title = (Title)(object)reader.ReadObject
						("Title", this.title, typeof(Title), out isAny);
					if (isAny)
						this.title = propertyManager.Set(title, 24);
				}
				if (isRead && !isAny)
					this.title = propertyManager.Reset<Title>(24, null);
			}

			#endregion Title

			#region AxisSections

			// Sections are stored under the name "Sections" as an AxisSectionCollection of
			// AxisSection elements.
			if ((fileContents & FileContents.AxisSections) != 0)
			{
				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 25))
				{
					axisSections = (AxisSectionCollection)(object)reader.ReadCollection
						("Sections", sections, typeof(AxisSectionCollection), typeof(AxisSection),
						out isAny);
					if (isAny)
						sections = propertyManager.Set(axisSections, 25);
				}
				if (isRead && !isAny)
					sections = propertyManager.Reset<AxisSectionCollection>(25, null);
			}

			#endregion AxisSections

			#region CustomGridLines

			// Custom gridlines are read into an AxisScaleBreaks collection whose elements are
			// CustomGridLine, in slot 26.
			if ((fileContents & FileContents.CustomGridlines) != 0)
			{
				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 26))
				{
					customGridLines = (AxisScaleBreaks)
						(object)reader.ReadCollection(
						"CustomGridLines", this.customGridLines, typeof(AxisScaleBreaks),
						typeof(CustomGridLine), out isAny);
					if (isAny)
						this.customGridLines = propertyManager.Set(customGridLines, 26);
				}
				if (isRead && !isAny)
					this.customGridLines = propertyManager.Reset<AxisScaleBreaks>(26, null);
			}

			#endregion CustomGridLines

			#region MarginFromMin

			// MarginFromMin and MarginFromMax (slots 27 and 28) are read regardless of the
			// FileContents flags.
			isAny = false;
			if (propertyManager.ShouldSerialize(reader, 27))
			{
				marginFromMin = 0;
				isAny = reader.Read("MarginFromMin", ref marginFromMin);
				if (isAny)
					this.marginFromMin = propertyManager.Set(marginFromMin, 27);
			}
			if (isRead && !isAny)
				ResetMarginFromMin();

			#endregion MarginFromMin

			#region MarginFromMax

			isAny = false;
			if (propertyManager.ShouldSerialize(reader, 28))
			{
				marginFromMax = 0;
				isAny = reader.Read("MarginFromMax", ref marginFromMax);
				if (isAny)
					this.marginFromMax = propertyManager.Set(marginFromMax, 28);
			}
			if (isRead && !isAny)
				ResetMarginFromMax();

			#endregion MarginFromMax

			// DataMin and DataMax are assigned to PreviousMinimum and PreviousMaximum directly,
			// bypassing propertyManager.Set. When isRead is true and a value is missing, it falls
			// back to 0.0 rather than to a Reset method.
			if ((fileContents & FileContents.Data) != 0)
			{
				#region DataMin

				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 29))
				{
					dataMin = 0.0;
					isAny = reader.Read("DataMin", ref dataMin);
					if (isAny)
						PreviousMinimum = dataMin;
				}
				if (isRead && !isAny)
					PreviousMinimum = 0.0;

				#endregion DataMin

				#region DataMax

				isAny = false;
				if (propertyManager.ShouldSerialize(reader, 30))
				{
					dataMax = 0.0;
					isAny = reader.Read("DataMax", ref dataMax);
					if (isAny)
						PreviousMaximum = dataMax;
				}
				if (isRead && !isAny)
					PreviousMaximum = 0.0;

				#endregion DataMax
			}

			#region Baseline

			// Baseline (slot 31) is the last property and, like the margins, is read for any
			// FileContents value.
			isAny = false;
			if (propertyManager.ShouldSerialize(reader, 31))
			{
				baselineValue = 0.0;
				isAny = reader.Read("Baseline", ref baselineValue);
				if (isAny)
					baseline = propertyManager.Set(baselineValue, 31);
			}
			if (isRead && !isAny)
				ResetBaseline();

			#endregion Baseline

			// CompleteLoad runs only after every slot has been read or reset, so it sees the fully
			// restored state.
			CompleteLoad(reader);
		}

		#endregion
	}

	#endregion
}
