/*
 * Drives a drop-down panel where the user chooses how chart items are highlighted relative to an
 * axis section or a custom grid line. LoadState reads the current setup back from two places: the
 * element's own hover highlight settings, and the chart's conditional attributes whose condition
 * references that element. It then sets the check boxes and radio buttons to match. Each user
 * change goes through OnSettingChanged to ApplyHighlight, which first removes the element's
 * existing conditional attributes and then either turns on the element's hover highlight or adds
 * an always-on attribute, plus an optional dimming attribute. Event handlers are detached around
 * every programmatic change so that setting controls does not re-enter ApplyHighlight.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal.UI
{
	internal class SectionGridLineHighlightForm : DropDownMenuForm
	{

		/// <summary>
		/// The inside/outside radio captions are not set here; LoadHighlightState sets them because
		/// they depend on whether the target is a section or a grid line.
		/// </summary>
		protected override void LoadStrings(IAmbient ambient)
		{
			IStringAmbient strings = (IStringAmbient)ambient;
			this.highlightWhenLabel.Text = strings.GetStringFromTable("HighlightItemsWhen");
			this.alwaysRadio.Text = strings.GetStringFromTable("Always");
			this.enableHighlightingCheckBox.Text = strings.GetStringFromTable("HighlightItems");
			this.hoverRadio.Text = strings.GetStringFromTable("OnHover");
			this.checkBox1.Text = strings.GetStringFromTable("DimItemsNotHighlighted");
		}

		/// <summary>
		/// All control fields stay null until InitializeForm runs InitializeComponent.
		/// </summary>
		private System.ComponentModel.IContainer components ;
		private System.Windows.Forms.RadioButton highlightOutsideRadio;
		private System.Windows.Forms.RadioButton highlightInsideRadio;
		private System.Windows.Forms.Label highlightWhenLabel;
		private System.Windows.Forms.CheckBox enableHighlightingCheckBox;
		private System.Windows.Forms.RadioButton hoverRadio;
		private System.Windows.Forms.RadioButton alwaysRadio;
		/// <summary>
		/// Check box for dimming the items that are not highlighted; it can only be enabled in the
		/// "always" mode.
		/// </summary>
		private System.Windows.Forms.CheckBox checkBox1;
		/// <summary>
		/// The two panels split the radios into two groups, inside/outside and hover/always, so
		/// each pair is mutually exclusive on its own.
		/// </summary>
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;

		/// <summary>
		/// Resolves what the panel edits: a section or grid line directly, or the Context of a
		/// hit-test element; anything else gives null.
		/// </summary>
		object TargetElement
		{
			get
			{
				if ( this.element is AxisSection || this.element is CustomGridLine )
					return this.element;
				if ( this.element is IHitTestElement )
					return ((IHitTestElement)this.element).Context;
				return null;
			}
		}

		/// <summary>
		/// Rebuilds the control state from the chart. If a non-dimming attribute exists, "always"
		/// mode is shown; otherwise "hover" mode is shown, read from the element's Highlight.
		/// </summary>
		void LoadHighlightState()
		{
			bool isSection = this.TargetElement is AxisSection;
			ConditionalAttributes[] attributes = GetConditionalAttributes( this.TargetElement, this.Chart );
			ConditionalAttributes highlightAttributes, dimAttributes;
			FindAttributes( attributes, out highlightAttributes, out dimAttributes );

			if ( highlightAttributes != null )
			{
				this.checkBox1.Checked = dimAttributes != null;
				// Inverse has opposite meanings for the two kinds, mirroring
				// AddConditionalAttributes. A section highlighting inside stores Inverse false,
				// while a grid line highlighting inside stores Inverse true; both read back here
				// as inside checked.
				this.highlightInsideRadio.Checked = isSection ? !highlightAttributes.Condition.Inverse : highlightAttributes.Condition.Inverse;
				this.highlightOutsideRadio.Checked = !this.highlightInsideRadio.Checked;
				this.alwaysRadio.Checked = true;
				this.hoverRadio.Checked = false;
			}
			else
			{
				// The hover branch reads inside from AxisSectionCondition.Inside or
				// HighlightCondition.LessThan, the values ApplyHighlight writes when outside is
				// false.
				bool inside = isSection
					? ((AxisSection)this.TargetElement).Highlight.Condition == AxisSectionCondition.Inside
					: ((CustomGridLine)this.TargetElement).Highlight.Condition == HighlightCondition.LessThan;
				this.highlightInsideRadio.Checked = inside;
				this.hoverRadio.Checked = true;
				this.alwaysRadio.Checked = false;
				this.highlightOutsideRadio.Checked = !inside;
				this.checkBox1.Checked = false;
				this.checkBox1.Enabled = false;
			}

			IStringAmbient strings = (IStringAmbient)this.Ambient;
			if ( isSection )
			{
				this.highlightInsideRadio.Text = strings.GetStringFromTable("SectionGridLine_InsideSection");
				this.highlightOutsideRadio.Text = strings.GetStringFromTable("SectionGridLine_OutsideSection");
				AxisSection axisSection = this.TargetElement as AxisSection;
				// Highlighting counts as on if either the hover highlight or an always-on
				// attribute is active.
				this.UpdateControls( axisSection.Highlight.Enabled || highlightAttributes != null );
			}
			else
			{
				this.highlightInsideRadio.Text = strings.GetStringFromTable("SectionGridLine_AboveLine");
				this.highlightOutsideRadio.Text = strings.GetStringFromTable("SectionGridLine_BelowLine");
				CustomGridLine customGridLine = this.TargetElement as CustomGridLine;
				this.UpdateControls( customGridLine.Highlight.Condition != HighlightCondition.None || highlightAttributes != null );
			}
		}

		/// <summary>
		/// Splits attributes by whether they carry a DimColorEffect. If several of one kind exist,
		/// the last one in the array wins; both outputs stay null for a null array.
		/// </summary>
		static void FindAttributes( ConditionalAttributes[] attributes, out ConditionalAttributes highlightAttributes, out ConditionalAttributes dimAttributes )
		{
			highlightAttributes = null;
			dimAttributes = null;
			if ( attributes == null )
				return;
			foreach ( ConditionalAttributes ehStyle in attributes )
			{
				bool hasDim = false;
				foreach ( AttributeEffect effect in ehStyle.Effects )
				{
					if ( effect is DimColorEffect )
					{
						dimAttributes = ehStyle;
						hasDim = true;
						break;
					}
				}
				if ( !hasDim )
					highlightAttributes = ehStyle;
			}
		}

		/// <summary>
		/// Collects the chart's conditional attributes bound to the element through a
		/// SectionCondition, or, for non-section elements, through a CustomGridLineCondition.
		/// Returns null rather than an empty array when none match.
		/// </summary>
		static ConditionalAttributes[] GetConditionalAttributes( object element, Chart chart )
		{
			bool isAxis = ( element is AxisSection );
			if ( chart.ConditionalAttributesCollection == null )
				return null;
			System.Collections.Generic.List<ConditionalAttributes> conditions = new System.Collections.Generic.List<ConditionalAttributes>();
			foreach ( ConditionalAttributes att in chart.ConditionalAttributesCollection )
			{
				SectionCondition sc = att.Condition as SectionCondition;
				// The element is compared with ==, not by value, so only conditions built on this
				// very element match.
				if ( sc != null && sc.Section == element )
					conditions.Add( att );
				else if ( isAxis == false )
				{
					CustomGridLineCondition gridCondition = att.Condition as CustomGridLineCondition;
					if ( gridCondition != null && gridCondition.GridLine == element )
						conditions.Add( att );
				}
			}
			if ( conditions.Count > 0 )
				return conditions.ToArray();
			return null;
		}

		/// <summary>
		/// Enables or disables every option together. It then forces each radio pair into a
		/// consistent state, with inside taking the opposite of outside and hover the opposite of
		/// always.
		/// </summary>
		void UpdateControls( bool enabled )
		{
			this.enableHighlightingCheckBox.Checked = enabled;
			this.highlightInsideRadio.Enabled = enabled;
			this.highlightOutsideRadio.Enabled = enabled;
			this.hoverRadio.Enabled = enabled;
			this.alwaysRadio.Enabled = enabled;
			this.checkBox1.Enabled = enabled;
			this.highlightInsideRadio.Checked = !(this.highlightOutsideRadio.Checked);
			this.hoverRadio.Checked = !(this.alwaysRadio.Checked);
			// Overrides the line above: dimming stays disabled in hover mode even when
			// highlighting is enabled.
			this.checkBox1.Enabled = this.hoverRadio.Checked ?false:enabled;
		}

		/// <summary>
		/// Gathers the matches into a separate array before removing them, so the removal loop does
		/// not walk the collection it changes.
		/// </summary>
		static void RemoveConditionalAttributes( object element, Chart chart )
		{
			ConditionalAttributes[] attributes;
			if ( chart.ConditionalAttributesCollection == null )
				return;
			attributes = GetConditionalAttributes( element, chart );
			if ( attributes != null )
			{
				foreach ( ConditionalAttributes style in attributes )
				{
					chart.ConditionalAttributesCollection.Remove( style );
				}
			}
		}

		/// <summary>
		/// Builds one conditional attribute for the element, copies the chart's current highlight
		/// point attributes into it, and adds it to the chart. When diming is true, the attribute
		/// also gets a DimColorEffect.
		/// </summary>
		static void AddConditionalAttributes( object element, Chart chart, bool outside, bool diming )
		{
			AxisSection axisSection;
			CustomGridLine customGridLine;
			HighlightAttributeBuilder builder = new HighlightAttributeBuilder();
			builder.Attributes = new ConditionalAttributes();
			if ( element is AxisSection )
			{
				axisSection = element as AxisSection;
				builder.Attributes.Condition = new SectionCondition( axisSection );
				// The condition tests the data value on the other axis: X for a section or line on
				// a Y axis, otherwise Y.
				builder.Attributes.Condition.DataElement = axisSection.Axis.IsY?DataElement.X: DataElement.Y;
				builder.Attributes.Condition.Inverse = outside;
			}
			else
			{
				customGridLine = element as CustomGridLine;
				builder.Attributes.Condition = new CustomGridLineCondition( customGridLine );
				builder.Attributes.Condition.DataElement = customGridLine.Axis.IsY?DataElement.X: DataElement.Y;
				// Grid lines store the inverse of outside, so outside=false gives Inverse=true;
				// LoadHighlightState relies on this.
				builder.Attributes.Condition.Inverse = !outside;
			}
			builder.BaseAttributes = chart.Highlight.PointAttributes;
			// ForEachAttribute calls ApplyAttribute for each attribute, which copies only those
			// the base actually sets.
			if ( builder.BaseAttributes.HasAttributes )
				builder.BaseAttributes.ForEachAttribute( new PointAttributes.AttributeCallback( builder.ApplyAttribute ) );
			if ( diming == true )
				builder.Attributes.Effects.Add( new DimColorEffect() );
			chart.ConditionalAttributes.Add( builder.Attributes );
		}

		/// <summary>
		/// Sets the attributes required to highlight the items related to an axis section or a custom grid line.
		/// </summary>
		/// <param name="origin">The axis section or custom grid line.</param>
		/// <param name="chart">The owner chart instance.</param>
		/// <param name="enableHighlighting">Whether highlighting is enabled.</param>
		/// <param name="outside">Whether the items outside the section (or below the line) are highlighted.</param>
		/// <param name="hover">Whether highlighting happens only on hover.</param>
		/// <param name="diming">Whether the items not highlighted are dimmed.</param>
		public static void ApplyHighlight( object origin, Chart chart, bool enableHighlighting, bool outside, bool hover, bool diming )
		{
			// A toolbar element is replaced by its command context before use.
			if ( origin is DravoTec.WinForms.DockableBarElement )
			{
				origin = ((DravoTec.WinForms.DockableBarElement)origin).GetCommandContext();
			}
			// Old attributes are removed first, so repeated calls replace rather than pile up
			// entries for the same element.
			RemoveConditionalAttributes( origin, chart );

			if ( !enableHighlighting )
			{
				if ( origin is AxisSection )
				{
					((AxisSection)origin).Highlight.Enabled = false;
				}
				else
				{
					(origin as CustomGridLine).Highlight.Condition = HighlightCondition.None;
				}
				chart.Repaint( RepaintFlags.AttributesChanged );
				return;
			}

			// Hover mode uses the element's built-in highlight; "always" mode adds a conditional
			// attribute and turns the built-in highlight off so the two do not both apply.
			if ( hover )
			{
				if ( origin is AxisSection )
				{
					AxisSection axisSection = origin as AxisSection;
					axisSection.Highlight.Enabled = true;
					if ( outside )
					{
						axisSection.Highlight.Condition = AxisSectionCondition.Outside;
					}
					else
					{
						axisSection.Highlight.Condition = AxisSectionCondition.Inside;
					}
				}
				else
				{
					CustomGridLine customGridLine = origin as CustomGridLine;
					customGridLine.Highlight.Condition = outside ? HighlightCondition.GreaterThan : HighlightCondition.LessThan;
				}
			}
			else
			{
				AddConditionalAttributes( origin, chart, outside, false );
				if ( origin is AxisSection )
				{
					((AxisSection)origin).Highlight.Enabled = false;
				}
				else
				{
					((CustomGridLine)origin).Highlight.Condition = HighlightCondition.None;
				}
			}

			if ( diming )
			{
				// The dimming attribute targets the opposite region. Example: a section with
				// outside=true and diming=true gets a highlight attribute with Inverse true and a
				// dim attribute with Inverse false, so items inside are dimmed.
				AddConditionalAttributes( origin, chart, !outside, true );
			}
			chart.Repaint( RepaintFlags.AttributesChanged );
		}

		public SectionGridLineHighlightForm()
		{
		}

		public override void LoadState(object state)
		{
			// Handlers are detached so the Checked changes made while loading do not call
			// ApplyHighlight.
			this.DetachEvents();
			base.LoadState(state);
			this.LoadHighlightState();
			this.AttachEvents();
		}

		void AttachEvents()
		{
			this.alwaysRadio.CheckedChanged += new EventHandler(this.OnSettingChanged);
			this.enableHighlightingCheckBox.CheckedChanged += new EventHandler(this.OnSettingChanged);
			this.highlightInsideRadio.CheckedChanged += new EventHandler(this.OnSettingChanged);
			this.highlightOutsideRadio.CheckedChanged += new EventHandler(this.OnSettingChanged);
			this.hoverRadio.CheckedChanged += new EventHandler(this.OnSettingChanged);
			this.checkBox1.CheckedChanged += new EventHandler(this.OnSettingChanged);
		}

		void DetachEvents( )
		{
			this.alwaysRadio.CheckedChanged -= new EventHandler(this.OnSettingChanged);
			this.enableHighlightingCheckBox.CheckedChanged -= new EventHandler(this.OnSettingChanged);
			this.highlightInsideRadio.CheckedChanged -= new EventHandler(this.OnSettingChanged);
			this.highlightOutsideRadio.CheckedChanged -= new EventHandler(this.OnSettingChanged);
			this.hoverRadio.CheckedChanged -= new EventHandler(this.OnSettingChanged);
			this.checkBox1.CheckedChanged -= new EventHandler(this.OnSettingChanged);
		}

		void OnSettingChanged( object sender, EventArgs e )
		{
			// Detaching stops UpdateControls' own Checked assignments from firing this handler
			// again.
			this.DetachEvents();
			this.UpdateControls( this.enableHighlightingCheckBox.Checked );
			// Dimming is passed as false in hover mode, whatever the check box shows.
			ApplyHighlight( this.TargetElement, this.Chart, this.enableHighlightingCheckBox.Checked, this.highlightOutsideRadio.Checked, this.hoverRadio.Checked, this.hoverRadio.Checked?false:this.checkBox1.Checked );
			this.AttachEvents();
		}

		public override System.Drawing.Size DefaultSize
		{
			get
			{
				return new Size( 210, 208 );
			}
		}

		/// <summary>
		/// Creates the child controls; the other members use them.
		/// </summary>
		public override void InitializeForm()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SectionGridLineHighlightForm));
			this.highlightOutsideRadio = new System.Windows.Forms.RadioButton();
			this.highlightInsideRadio = new System.Windows.Forms.RadioButton();
			this.highlightWhenLabel = new System.Windows.Forms.Label();
			this.enableHighlightingCheckBox = new System.Windows.Forms.CheckBox();
			this.hoverRadio = new System.Windows.Forms.RadioButton();
			this.alwaysRadio = new System.Windows.Forms.RadioButton();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_highlightOutsideRadio
			// 
			resources.ApplyResources(this.highlightOutsideRadio, "m_highlightOutsideRadio");
			this.highlightOutsideRadio.Name = "m_highlightOutsideRadio";
			this.highlightOutsideRadio.UseVisualStyleBackColor = true;
			// 
			// m_highlightInsideRadio
			// 
			resources.ApplyResources(this.highlightInsideRadio, "m_highlightInsideRadio");
			this.highlightInsideRadio.Checked = true;
			this.highlightInsideRadio.Name = "m_highlightInsideRadio";
			this.highlightInsideRadio.TabStop = true;
			this.highlightInsideRadio.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			resources.ApplyResources(this.highlightWhenLabel, "label2");
			this.highlightWhenLabel.Name = "label2";
			// 
			// m_enableHighlightingCheckBox
			// 
			resources.ApplyResources(this.enableHighlightingCheckBox, "m_enableHighlightingCheckBox");
			this.enableHighlightingCheckBox.Name = "m_enableHighlightingCheckBox";
			this.enableHighlightingCheckBox.UseVisualStyleBackColor = true;
			// 
			// m_hoverRadio
			// 
			resources.ApplyResources(this.hoverRadio, "m_hoverRadio");
			this.hoverRadio.Checked = true;
			this.hoverRadio.Name = "m_hoverRadio";
			this.hoverRadio.TabStop = true;
			this.hoverRadio.UseVisualStyleBackColor = true;
			// 
			// m_alwaysRadio
			// 
			resources.ApplyResources(this.alwaysRadio, "m_alwaysRadio");
			this.alwaysRadio.Name = "m_alwaysRadio";
			this.alwaysRadio.UseVisualStyleBackColor = true;
			// 
			// m_outsideDimCheckbox
			// 
			resources.ApplyResources(this.checkBox1, "m_outsideDimCheckbox");
			this.checkBox1.Name = "m_outsideDimCheckbox";
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.highlightOutsideRadio);
			this.panel2.Controls.Add(this.highlightInsideRadio);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.hoverRadio);
			this.panel3.Controls.Add(this.alwaysRadio);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// SectionGridLineHighlight
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.enableHighlightingCheckBox);
			this.Controls.Add(this.highlightWhenLabel);
			this.Name = "SectionGridLineHighlight";
			this.Controls.SetChildIndex(this.highlightWhenLabel, 0);
			this.Controls.SetChildIndex(this.enableHighlightingCheckBox, 0);
			this.Controls.SetChildIndex(this.checkBox1, 0);
			this.Controls.SetChildIndex(this.panel3, 0);
			this.Controls.SetChildIndex(this.panel2, 0);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Carries the new attribute and the chart's base attributes into the ForEachAttribute
		/// callback.
		/// </summary>
		private sealed class HighlightAttributeBuilder
		{
			public ConditionalAttributes Attributes;
			public PointAttributes BaseAttributes;

			public void ApplyAttribute( AttributeCode code, object value )
			{
				// Copies a value only when the base has that attribute set itself; the false
				// argument is passed through to GetAttribute unchanged.
				if ( this.BaseAttributes.GetAttribute( code, false ) != null )
					this.Attributes.SetAttribute( code, value );
			}
		}
	}
}
