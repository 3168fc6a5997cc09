using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;

using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;
using SysaVo.WinForms.Internal;


namespace DravoTec.WinForms
{
    /// <summary>
    /// Provides the abstract base implementation for Chart axes.
    /// </summary>
    public abstract partial class Axis : AxisSectionBase, IRequiresIndex, IDisposable, IPersistable, ILegendItemCollection, ILegendBoxItemCollection, IVisualHitTestElement, IScrollBarContainer, IHighlightObject, IAxisDataContext, IUIObjPaint, ITrackableHitTestElement, IHitTestElement, IHotSpot, ICommandContext, IPropertyManagerContainer
    {
        /// <summary>
        /// Style bit cleared whenever LabelAngle or Staggered is set explicitly.
        /// </summary>
        private const AxisStyles AutomaticLabelStyle = (AxisStyles)0x2000000L;

        #region Public interface

        /// <summary>
        /// Gets or sets the maximum value of the axis scale.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DataUnit Max
        {
            // Reads the last scale's MaxValue, while the setter writes its To. Only the last scale
            // is ever affected.
            get { return (DataUnit)(double)LastScale.MaxValue; }
            set
            {
                // An invalid limit resets the last scale's upper bound instead of throwing.
                // UpdateDesignState receives whether the value was accepted.
                bool isValid = IsValidLimit((double)value);
                if (isValid)
                    LastScale.To = value;
                else
                    LastScale.ResetTo();
                UpdateDesignState(isValid);
            }
        }

        /// <summary>
        /// Gets and sets the angle to labels along the axis are rotated.
        /// </summary>
        /// <value>
        /// <para>
        /// This value is expressed in degrees.
        /// </para>
        /// <para>
        /// By default, this is set to zero.
        /// </para>
        /// </value>
        [NotifyParentProperty(true), LocalizedDescription("Axis.LabelAngle")]
        public short LabelAngle
        {
            get { return labelAngle; }
            set
            {
                // The angle is normalized after it passes through the property manager, and the
                // field keeps the normalized value.
                labelAngle = propertyManager.Set<short>(value, 10);
                GeometryMath.NormalizeAngle(ref labelAngle);
                // An explicit angle turns off the automatic label style. This assignment goes
                // through the Style setter, so it also records the style and triggers that
                // setter's repaint.
                Style &= ~AutomaticLabelStyle;
                Repaint(AffectedMargins | RepaintFlags.Invalidate | RepaintFlags.CommandsAxis);
            }
        }
        /// <summary>
        /// Gets or sets that labels are displayed differently between the odd and the even
        /// axes.
        /// </summary>
        /// <value>
        /// <para>
        /// <see langword="true" /> to display the text between the odd and even labels in different way; otherwise, <see langword="false" />
        /// </para>
        /// <para>
        /// This property is, by default, set to <see langword="false" />.
        /// </para>
        /// </value>
        [NotifyParentProperty(true), LocalizedDescription("Axis.Staggered")]
        public bool Staggered
        {
            get { return GetStyle(AxisStyles.Show2Levels); }
            set
            {
                // Staggered is the Show2Levels bit. Unlike LabelAngle, the repaint here includes
                // SizeChanged.
                SetStyle(AxisStyles.Show2Levels, propertyManager.Set<bool>(value, 5));
                Style &= ~AutomaticLabelStyle;
                Repaint(AffectedMargins | RepaintFlags.SizeChanged | RepaintFlags.Invalidate | RepaintFlags.CommandsAxis);
            }
        }
        /// <summary>
        /// Gets or sets if this axis is visible or not.
        /// </summary>
        /// <value>
        /// <para>
        /// <see langword="true" /> if visible; otherwise, <see langword="false" />.
        /// </para>
        /// <para>
        /// This property is by default set to <see langword="true" />.
        /// </para>
        /// </value>
        [NotifyParentProperty(true), DefaultValue(true), LocalizedDescription("Axis.Visible")]
        public bool Visible
        {
            // Stored inverted, as the Hide bit.
            get { return ((styles & AxisStyles.Hide) == 0); }
            set
            {
                SetStyle(AxisStyles.Hide, !propertyManager.Set<bool>(value, 3));
                Repaint(repaintFlags | RepaintFlags.Invalidate);
            }
        }
        /// <summary>
        /// Gets the <see cref="ValueFormat" /> object that holds the additional text-formatting
        /// for this <see cref="Axis" />.
        /// </summary>
        /// <value>
        /// The <see cref="ValueFormat" /> object that holds the additional text-formatting
        /// information.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [LocalizedDescription("Axis.LabelsFormat")]
        [NotifyParentProperty(true)]
        public ValueFormat LabelsFormat { get { return labelsFormat; } }
        /// <summary>
        /// Gets or sets the <see cref="Title" /> object displayed for this
        /// <see cref="Axis" />.
        /// </summary>
        /// <value>
        /// The <see cref="Title" /> displayed for this <see cref="Axis" />.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [LocalizedDescription("Axis.Title")]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public Title Title
        {
            get
            {
                // Reading Title creates a default title on first access, so merely reading it adds
                // a title; test the field to check for one. Layout, ambient setup and the
                // SizeChanged repaint happen only once Ambient is set.
                if (title == null)
                {
                    title = new Title();
                    InitializeTitle();
                    title.Owner = this;
                    if (Ambient != null)
                    {
                        LayoutTitle(Ambient.ScaleInfo);
                        AmbientUtils.SetAmbient(title, Ambient);
                        Repaint(RepaintFlags.SizeChanged | this.repaintFlags);
                    }
                }
                return title;
            }
            set
            {
                // The assigned title is stored as given, without setting Owner or ambient. After a
                // null assignment, the next read creates a new default title.
                this.title = value;
                Repaint(RepaintFlags.Invalidate);
            }
        }
        /// <summary>
        /// Gets or sets whether the Axis' baseline should be forced to 0.
        /// </summary>
        /// <value>
        /// Set <value>True</value> if the Axis' baseline should be forced to 0.
        /// By default, the value is set to <value>True</value>.
        /// </value>
        [LocalizedDescription("Axis.ForceBaseline")]
        [DefaultValue(true)]
        [NotifyParentProperty(true)]
        public bool ForceBaseline
        {
            get { return GetStyle(AxisStyles.ForceZero); }
            set
            {
                // The style bit takes the argument itself, not the value returned by the property
                // manager.
                propertyManager.Set<bool>(value, 4);
                SetStyle(AxisStyles.ForceZero, value);
            }
        }
        /// <summary>
        /// Gets or sets the Axis' position within the containing area.
        /// </summary>
        /// <value>
        /// The <see cref="AxisPosition" /> value which defines where is the Axis located
        /// within the containing area.
        /// </value>
        [NotifyParentProperty(true), LocalizedDescription("Axis.Position")]
        public AxisPosition Position
        {
            // Read through the property manager, with GetDefaultPosition as the fallback.
            get { return propertyManager.Get<AxisPosition>(position, 12, GetDefaultPosition); }
            set
            {
                position = propertyManager.Set<AxisPosition>(value, 12);
                // All four margins are repainted because the axis may move to any side.
                Repaint(RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.Invalidate);
            }
        }
        /// <summary>
        /// Holds the default data formatting for this axis.
        /// </summary>
        /// <value>
        /// The <see cref="ValueFormat" /> value that holds the data format.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ValueFormat DataFormat
        {
            get
            {
                // Created on first read with the Ambient current at that moment.
                if (dataFormat == null)
                {
                    dataFormat = new ValueFormat(Ambient);
                }
                return dataFormat;
            }
        }
        /// <summary>
        /// Gets or sets the <see cref="Font" /> which the text in the labels displayed by this axis 
        /// should use.
        /// </summary>
        /// <value>
        /// The <see cref="Font" /> object which determines how text appears on the labels of this axis.
        /// </value>
        [NotifyParentProperty(true), LocalizedDescription("Axis.Font")]
        public Font Font
        {
            // The effective font is resolved from the property manager, Ambient and the local
            // field together.
            get { return AmbientUtils.GetFont(propertyManager, Ambient, font, 19); }
            set
            {
                font = propertyManager.Set<Font>(value, 19);
                Repaint(repaintFlags | RepaintFlags.Invalidate);
            }
        }
        /// <summary>
        /// Gets or sets the graphical style of the line that represents this axis.
        /// </summary>
        /// <value>
        /// The <see cref="AxisStyles" /> value which determines what style should the line take
        /// to be represented on the chart.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(AxisStyles.Default)]
        public AxisStyles Style
        {
            get { return styles; }
            set
            {
                // Replaces every style bit at once, including those behind Visible, Staggered,
                // Inverted, Notify and ForceBaseline.
                styles = propertyManager.Set<AxisStyles>(value, 1);
                Repaint(repaintFlags | RepaintFlags.SizeChanged | RepaintFlags.Invalidate | RepaintFlags.CommandsAxis);
            }
        }
        /// <summary>
        /// Holds the collection of labels used on this axis.
        /// </summary>
        /// <value>
        /// The <see cref="T:IList&lt;String&gt;" /> object which holds the collection of labels
        /// displayed on this axis.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IList<string> Labels
        {
            get
            {
                // Created on first read. KeyLabels gets its own separate instance from
                // CreateLabels.
                if (labels == null)
                    labels = CreateLabels();
                return labels;
            }
        }
        /// <summary>
        /// Gets the collection of key-labels used by this axis.
        /// </summary>
        /// <value>
        /// The collection of strings that represent the key-labels on this axis.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IList<string> KeyLabels
        {
            get
            {
                if (keyLabels == null)
                    keyLabels = CreateLabels();
                return keyLabels;
            }
        }
        /// <summary>
        /// Gets or sets whether the axis sends notifications.
        /// </summary>
        /// <value>
        /// <para>
        /// <c>true</c> if the axis should notify; otherwise, <c>false</c>.
        /// </para>
        /// <para>
        /// This property is, by default, set to <c>false</c>.
        /// </para>
        /// </value>
        [NotifyParentProperty(true), LocalizedDescription("Axis.Notify")]
        [DefaultValue(false)]
        public bool Notify
        {
            get { return GetStyle(AxisStyles.Notify); }
            set
            {
                // As in ForceBaseline, the style bit takes the argument, not the value returned by
                // Set.
                propertyManager.Set<bool>(value, 2);
                SetStyle(AxisStyles.Notify, value);
            }
        }
        /// <summary>
        /// Gets or sets whether this axis graphically displays its scale reversed compared to the positive growth direction.
        /// </summary>
        /// <value>
        /// <para>
        /// <c>true</c> if the scale is displayed reversed; otherwise, <c>false</c>.
        /// </para>
        /// <para>
        /// This property is, by default, set to <c>false</c>.
        /// </para>
        /// </value>
        [NotifyParentProperty(true), LocalizedDescription("Axis.Inverted")]
        [DefaultValue(false)]
        public bool Inverted
        {
            get { return GetStyle(AxisStyles.Inverted); }
            set
            {
                propertyManager.Set<bool>(value, 6);
                SetStyle(AxisStyles.Inverted, value);
                // Inverting repaints all margins and also asks for design-time data to be
                // reloaded.
                Repaint(RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.Invalidate | RepaintFlags.ReloadDesignTimeData);
            }
        }
        /// <summary>
        /// Gets or sets the separation - the space between this axis and the next axis.
        /// </summary>
        /// <value>
        /// The value which determines the space between this axis and the next axis.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int Separation
        {
            get { return separation; }
            set
            {
                separation = propertyManager.Set<int>(value, 13);
                Repaint(repaintFlags | RepaintFlags.Invalidate);
            }
        }
        /// <summary>
        /// Gets a <see cref="Line"/> object that holds the graphical appearance
        /// of the line displayed for this axis.
        /// </summary>
        /// <value>
        /// Holds the graphical appearance of the line displayed for this axis.
        /// </value>
        [NotifyParentProperty(true), LocalizedDescription("Axis.Line")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Line Line { get { return axisLine; } }
        /// <summary>
        /// Gets or sets the percentage at which the axis is scrolled. The value
        /// may range from 0.0 to 1.0.
        /// </summary>
        /// <value>
        /// The value which defines at which percentage is the axis scrolled.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double ScrollPositionPercentage
        {
            // Scroll offset as a fraction of the scrollable extent. With totalPixels 1000 and
            // availableSize 400, an offset of 150 gives 150 / 600 = 0.25.
            get { return labelPadding / ((double)totalPixels - (double)availableSize); }
            set
            {
                // The cast truncates toward zero, so 0.999 of 600 is 599.4, stored as 599.
                // ScrollPositionPixel clamps only negative results; values above 1.0 pass through.
                int value2 = (int)(value * (totalPixels - availableSize));
                ScrollPositionPixel = value2;
            }
        }
        /// <summary>
        /// Gets or sets the axis' scrolled position.
        /// </summary>
        /// <value>
        /// The value which defines the axis' scrolled position.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ScrollPositionPixel
        {
            // The pixel offset is held in labelPadding.
            get { return labelPadding; }
            set
            {
                if (value < 0)
                    value = 0;
                // drawOrder is reset on every assignment, even when the offset is unchanged.
                drawOrder = -1;
                // Only a changed offset is recorded and repainted.
                if (value != labelPadding)
                {
                    labelPadding = propertyManager.Set<int>(value, 21);
                    Repaint(RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
                }
            }
        }
        /// <summary>
        /// Gets or sets whether the <see cref="Axis" /> will use the auto scrollable functionality.
        /// </summary>
        /// <value>
        /// The value which defines whether the <see cref="Axis" /> will use the auto scrollable functionality.
        /// </value>
        [NotifyParentProperty(true), LocalizedDescription("Axis.AutoScroll")]
        [DefaultValue(false)]
        public bool AutoScroll
        {
            // Reports whether the property manager has entry 22 marked; this setter never marks it
            // directly.
            get { return propertyManager.IsSet(22); }
            set
            {
                // Turning it on assigns 40 pixels per unit, and turning it off restores the
                // default.
                if (value)
                    PixelsPerUnit = 40.0;
                else
                    ResetPixelsPerUnit();

                // The total pixel size is reset to follow the new density, and scale info is
                // refreshed at once when Ambient is set.
                ResetTotalSizeInPixels();
                Repaint(RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
                if (Ambient != null)
                    Ambient.UpdateScaleInfo(null, false, Rectangle.Empty);
            }
        }

        #endregion
    }
}
