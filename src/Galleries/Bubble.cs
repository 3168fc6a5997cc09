/*
 * Draws a chart gallery in which series are taken in pairs: one series of each pair places every
 * point and the other sets its bubble size, scaled against that series' largest value. Each bubble
 * is drawn either from a parsed vector data template or as a 3D sphere. Three settings (maximum
 * size, template and area mode) are tracked by a property manager whose slots are the StateCodes
 * values, and that manager drives binary state saving, named persistence and dirty tracking.
 * Setters and resets ask the ambient chart to repaint, and the legend lists only the first series
 * of each pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using DravoTec.WinForms.Adornments;


using DravoTec.WinForms;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.Vector;

namespace DravoTec.WinForms.Galleries
{
	/// <summary>The Bubble class manages the Bubble gallery.</summary>
	public sealed class Bubble : IGallery, IRequiresAmbient, IGalleryType,
		ILegendItemCollection, IPropertyManagerContainer, IGalleryDefaults,
		IExtension, IPersistable, ILegendBoxItemCollection
	{
		public Bubble()
		{
			// The template starts at the default outline and the maximum size at 20, while UseArea
			// keeps the field default of false, which matches its declared default.
			this._template = (VectorBubbleValue)VectorBubbleTemplate.Default;
			this._maximumBubbleSize = MaximumBubbleSize_DefaultValue;
		}//EndConstructor

		#region [Public Members]

		/// <summary>Resets the MaximumBubbleSize property to its default value.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetMaximumBubbleSize()
		{
			// Reset hands back the default value for the slot, so the field and the property
			// manager agree after the call.
			this._maximumBubbleSize = _PM.Reset<int>((int)StateCodes.Idle, MaximumBubbleSize_DefaultValue);
			_OnChanged();
		}//EndMethod

		/// <summary>Resets the UseArea property to its default value.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetUseArea()
		{
			this._useArea = _PM.Reset<bool>((int)StateCodes.Finished, UseArea_DefaultValue);
			_OnChanged();
		}//EndMethod

		#endregion [Public Members]
	
		#region [Serialization]
		/// <summary>
		/// Writes this object's own manager state first, then lets a one-entry container collection
		/// handle Template under the Active slot one nesting level deeper, so nested state follows
		/// its parent in the stream.
		/// </summary>
		private void _ResolveNestedProperties(System.IO.BinaryWriter writer, int level, int index, bool serializing, out bool anyDirty, out bool anySet)
		{
			_PM.SaveState(writer, level, index);
			anyDirty = anySet = false;

			PropertyManager.ContainerCollection _L_containers = new PropertyManager.ContainerCollection(1);
			_L_containers.Add(Template, (int)StateCodes.Active);

			_L_containers.ResolveNestedProperties(ref _PM, writer, level + 1, 0, serializing, ref anyDirty, ref anySet);
		}//EndMethod

		/// <summary>
		/// Mirrors _ResolveNestedProperties step for step, so reading must follow the same order
		/// and levels used when writing.
		/// </summary>
		private void _RestorePropertyManagers(System.IO.BinaryReader reader, int level, int index, bool serializing)
		{
			_PM.RestoreFromState(reader, level, index);

			PropertyManager.ContainerCollection _L_containers = new PropertyManager.ContainerCollection(1);
			_L_containers.Add(Template, (int)StateCodes.Active);

			_L_containers.RestorePropertyManagers(ref _PM, reader, level + 1, 0, serializing);
		}//EndMethod

		/// <summary>
		/// The container collection is rebuilt on every call, so it always points at the current
		/// Template instance.
		/// </summary>
		private void _ResetDirty()
		{
			PropertyManager.ContainerCollection _L_containers = new PropertyManager.ContainerCollection(1);
			_L_containers.Add(Template, (int)StateCodes.Active);

			_L_containers.ResetDirty(ref _PM);
		}//EndMethod

		private void _MakeSetDirty()
		{
			PropertyManager.ContainerCollection _L_containers = new PropertyManager.ContainerCollection(1);
			_L_containers.Add(Template, (int)StateCodes.Active);

			_L_containers.MakeSetDirty(ref _PM);
		}//EndMethod

		/// <summary>
		/// Each value is written only when the manager says its slot should be serialized; the
		/// names match those read back in Load.
		/// </summary>
		void IPersistable.Save(IPersistWriter writer)
		{
			_PM.Save(writer);

			if (_PM.ShouldSerialize(writer, (int)StateCodes.Idle))
			{
				writer.Write("MaximumBubbleSize", _maximumBubbleSize);
			}

			if (_PM.ShouldSerialize(writer, (int)StateCodes.Active))
			{
				writer.WriteObject("Template", _template, typeof(VectorBubbleValue));
			}

			if (_PM.ShouldSerialize(writer, (int)StateCodes.Finished))
			{
				writer.Write("UseArea", _useArea);
			}
		}//EndMethod


		void IPersistable.Load(IPersistReader reader)
		{
			_PM.Load(reader);

			// When bit 0 of the reader style is clear, any property not found in the input falls
			// back to its default; when it is set, missing properties keep their current values.
			bool _L_resetMissing = ((int)((IPersistBase)reader).Style & 1) == 0;
			bool _L_found = false;

			if (_PM.ShouldSerialize(reader, (int)StateCodes.Idle))
			{
				int _L_maximumBubbleSize = 0;
				_L_found = reader.Read("MaximumBubbleSize", ref _L_maximumBubbleSize);
				if (_L_found)
				{
					this._maximumBubbleSize = _PM.Set<int>(_L_maximumBubbleSize, (int)StateCodes.Idle);
				}
			}
			if (_L_resetMissing && !_L_found)
			{
				ResetMaximumBubbleSize();
			}

			// Cleared before each property so a hit on an earlier property cannot suppress the
			// reset of a later one.
			_L_found = false;
			if (_PM.ShouldSerialize(reader, (int)StateCodes.Active))
			{
				VectorBubbleValue _L_template = (VectorBubbleValue)reader.ReadObject("Template", _template, typeof(VectorBubbleValue), out _L_found);
				if (_L_found)
				{
					this._template = _PM.Set<VectorBubbleValue>(_L_template, (int)StateCodes.Active);
				}
			}
			if (_L_resetMissing && !_L_found)
			{
				this._template = _PM.Reset<VectorBubbleValue>((int)StateCodes.Active, (VectorBubbleValue)VectorBubbleTemplate.Default);
			}
			// The parsed template may now be stale, so the cache is dropped and rebuilt on next
			// use.
			this._dataTemplateCache = null;

			// Inputs older than version 27 end here, leaving UseArea untouched even when missing
			// values would otherwise be reset.
			if (((IPersistBase)reader).FileVersion < 27)
			{
				return;
			}

			_L_found = false;
			if (_PM.ShouldSerialize(reader, (int)StateCodes.Finished))
			{
				bool _L_useArea = false;
				_L_found = reader.Read("UseArea", ref _L_useArea);
				if (_L_found)
				{
					this._useArea = _PM.Set<bool>(_L_useArea, (int)StateCodes.Finished);
				}
			}
			if (_L_resetMissing && !_L_found)
			{
				ResetUseArea();
			}
		}//EndMethod

		/// <summary>
		/// Only a value explicitly set through the manager is serialized, not one merely equal to
		/// the default.
		/// </summary>
		private bool ShouldSerializeMaximumBubbleSize()
		{
			return _PM.IsSet((int)StateCodes.Idle);
		}//EndMethod
		private bool ShouldSerializeUseArea()
		{
			return _PM.IsSet((int)StateCodes.Finished);
		}//EndMethod


		#endregion [Serialization]

		#region [IPropertyManagerContainer Members]

		void IPropertyManagerContainer.ResolveNestedProperties(System.IO.BinaryWriter writer, int level, int index, bool serializing, out bool anyDirty, out bool anySet)
		{
			_ResolveNestedProperties(writer, level, index, serializing, out anyDirty, out anySet);
		}//EndMethod
		void IPropertyManagerContainer.RestorePropertyManagers(System.IO.BinaryReader reader, int level, int index, bool serializing)
		{
			_RestorePropertyManagers(reader, level, index, serializing);
		}//EndMethod
		void IPropertyManagerContainer.ResetDirty()
		{
			_ResetDirty();
		}//EndMethod
		void IPropertyManagerContainer.MakeSetDirty()
		{
			_MakeSetDirty();
		}//EndMethod

		#endregion [IPropertyManagerContainer Members]

		#region [IGalleryType Members]

		/// <summary>
		/// Returns null when there is no template, when its enum value is 0, or when its text is
		/// empty; otherwise the text is parsed once and cached until Template changes or Load runs.
		/// </summary>
		private DataTemplate DataTemplate
		{
			get
			{
				if(this._template == null || (int)(VectorBubbleTemplate)this._template == 0 || String.IsNullOrEmpty(this._template.Template))
				{
					return null;
				}
				if(this._dataTemplateCache == null)
				{
					this._dataTemplateCache = new DataTemplate(this._template.Template, new ResourceDictionary.ResourceKeyParser(TemplateBindingHelpers.ParseAttributeCode));
				}
				return this._dataTemplateCache;
			}
		}//EndProperty

		object IGalleryDefaults.GetAttribute(AttributeCode code)
		{
			if(DataTemplate != null)
			{
				return DataTemplate.GetDefaultValue(code);
			}
			else
			{
				return null;
			}
		}//EndMethod

		IEnumerator IGalleryDefaults.GetAttributeKeys()
		{
			if(DataTemplate != null)
			{
				return DataTemplate.GetDefaultValueKeys();
			}
			else
			{
				return null;
			}
		}//EndMethod

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			_ambient = ambient;
		}//EndMethod

		/// <summary>
		/// Every point needs two series, one for position and one for size, so the legend code
		/// steps through series in strides of this count.
		/// </summary>
		int IGalleryType.GetNumSeries(int index)
		{
			return 2;
		}//EndMethod

		GalleryProp IGalleryType.GetProperties(int index)
		{
			// CustomLegend is added only when all series share one color; the cast means
			// SetAmbient must have received a Chart before this is called.
			GalleryProp _L_retVal = GalleryProp.Horz | GalleryProp.XY | GalleryProp.Centered |
				GalleryProp.Axis | GalleryProp.NoValueClipping | GalleryProp.ForceClippingRegion;

			if (!((Chart)_ambient).AllSeries.MultipleColors)
			{
				_L_retVal |= GalleryProp.CustomLegend;
			}

			return _L_retVal;
		}//EndMethod

		object IGalleryType.GetAttr(int index, GalleryAttribute attribute, object value, PaintMarkBase paintMark)
		{
			GalleryAttribute _L_type = attribute;

			// Any other attribute yields null.
			if(_L_type == GalleryAttribute.DesignObject)
			{
				return new DesignObjectProvider();
			}
			return null;
		}//EndMethod

		void IGalleryType.Paint(PaintMarkBase paintMark, AttributesBase[] attributes, LogicalItem[][] items)
		{
			// The sign picks which series of the pair gives position: with sign 1 points come from
			// series 0 and sizes from series 1, with sign -1 it is the reverse.
			int _L_seriesID = paintMark.m_seriesSign < 0 ? 1 : 0;
			int _L_seriesID2 = _L_seriesID + paintMark.m_seriesSign;

			int _L_seriesIndex = attributes[_L_seriesID].seriesIndex;
			int _L_seriesIndex2 = attributes[_L_seriesID2].seriesIndex;

			IDataElement _L_yData = paintMark.m_scaleInfo.m_data.Y;
			double _L_minDistance = 0.0;
			// Sizes are scaled against the largest value in the size series, with zero as the
			// lower bound.
			double _L_maxDistance = _L_yData[_L_seriesIndex2, _L_yData.GetMaxIndex(_L_seriesIndex2)];

			int _L_i = 0;
			// Walks the points in order, stopping early at an end marker or once the hit test
			// returns true for the current point.
			while (_L_i < items[0].Length)
			{
				// EndMarkers should not be painted
				if (items[0][_L_i].IsEndMarker)
				{
					break;
				}

				AttributesBase _L_attributes = paintMark.GetPointAttributes(attributes[_L_seriesID], items[_L_seriesID][_L_i].pointIndex);

				// The size of the bubble comes from the second series
				double _L_distance = DataUnit.ReplaceHiddenWithZero(items[_L_seriesID2][_L_i].yValue);

				// Get minimum bounds for the height and width of the current item
				int _L_minBounds = Math.Min(_L_attributes.bounds.Width, _L_attributes.bounds.Height);

				// For example a size value of 25 with a maximum of 100 gives a factor of 0.25.
				double _L_pixelfactor = ((_L_distance - _L_minDistance) / (_L_maxDistance - _L_minDistance));

				if (UseArea)
				{
					// The area has to be proportional, so we take the square-root of the distance for the radius
					_L_pixelfactor = Math.Sqrt(_L_pixelfactor);
				}

				// Calculate the bubble size
				int _L_diameter = (int)(_L_pixelfactor * (MaximumBubbleSize * _L_minBounds / 200d)) + 1;

				Point3D _L_center;
				_L_center.x = items[_L_seriesID][_L_i].xValuePixel;
				_L_center.y = items[_L_seriesID][_L_i].yValuePixel;
				// Depth is placed at the middle of the item's slot.
				_L_center.z = items[_L_seriesID][_L_i].zPixel + (items[_L_seriesID][_L_i].slotDepth / 2);

				// The template path is used only for real painting of flat charts with a template
				// text; measuring, 3D mode or no template falls through to the sphere.
				if (!paintMark.m_measureOnly && !String.IsNullOrEmpty(_template.Template) && !paintMark.IsFlag(AttributesFlags.Show3D))
				{
					DataTemplate _L_dataTemplate = this.DataTemplate;
					// The rectangle extends the computed value on each side of the center, so a
					// value of 8 gives a 16 by 16 box.
					RectangleF _L_rect = new RectangleF(_L_center.x - _L_diameter, _L_center.y - _L_diameter,
						_L_diameter * 2, _L_diameter * 2);

					if (_L_diameter > 0)
					{
						// Every binding is applied to the template from the current point before
						// it is painted.
						foreach (Binding _L_binding in _L_dataTemplate.Bindings)
						{
							TemplateBindingHelpers.BindAttribute(_L_dataTemplate, _L_binding, paintMark, _L_attributes, items[0][_L_i]);
						}

						float _L_glow = 1f;
						if (paintMark.m_highlightState == HighlightState.Dimmed)
						{
							// Dimmed points are drawn at a quarter of normal strength.
							_L_glow = 0.25f;
						}

						_L_dataTemplate.Paint(paintMark.m_gx, _L_rect, _L_glow, DataTemplatePaintFlags.ExactBounds);
					}
				}
				else
				{
					// Draw the item
					Brush _L_b = paintMark.GetFillBrush(_L_attributes);
					Pen _L_p = paintMark.GetBorderPen(_L_attributes);

					// The color is selected on the 3D engine before the sphere is drawn with the
					// same brush and pen.
					paintMark.m_engine3D.SelectColor(paintMark.m_gx, _L_b, _L_attributes.color, _L_attributes.borderEffect);
					paintMark.m_engine3D.Sphere(paintMark.m_gx, _L_center, _L_diameter, _L_b, _L_p);
				}

				// Measure and hit passes share this loop; once the current point is hit, no later
				// points are processed.
				if (paintMark.HitTestPoint(attributes[_L_seriesID].seriesIndex, items[_L_seriesID][_L_i].pointIndex))
				{
					break;
				}

				_L_i++;
			}
		}//EndMethod
		#endregion [IGalleryType Members]

		#region [Public Properties]

		/// <summary>Gets or sets the outline of bubbles drawn by the Bubble gallery.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(VectorBubbleTemplate.Default)]
		public VectorBubbleValue Template
		{
			get { return _template; }
			set
			{
				// The cached template is dropped so the next paint parses the new text, and the
				// repaint includes a size change because the outline can alter layout.
				_template = _PM.Set<VectorBubbleValue>(value, (int)StateCodes.Active);
				_dataTemplateCache = null;
				if (_ambient != null)
				{
					_ambient.Repaint(RepaintFlags.SizeChanged | RepaintFlags.Invalidate | RepaintFlags.RefreshSpecialObjects);
				}
			}
		}//EndProperty

		#endregion [Public Properties]

		#region [ILegendItemCollection Members]

		bool ILegendItemCollection.ShowInLegend { get { return true; } }
		bool ILegendItemCollection.HasKeyLegends { get {return false;} }

		/// <summary>
		/// Measures only visible first series of each pair and returns the largest width and
		/// largest height found; with no visible series it returns 0 by 0, and result is always
		/// true.
		/// </summary>
		Size ILegendItemCollection.GetTextExtent(IGraphicsEx graphics, Font font, out bool result, out Size secondarySize)
		{
			Size _L_size = Size.Empty;
			secondarySize = Size.Empty;
			result = true;

			int _L_maxWidth = 0;
			int _L_maxHeight = 0;

			int _L_numSeries = ((IGalleryType)this).GetNumSeries(0);
			SeriesAttributesCollection _L_scc = ((Chart)_ambient).SeriesAttributes;

			for (int _L_i = 0; _L_i < _L_scc.Count; _L_i += _L_numSeries)
			{
				if (!_L_scc[_L_i].Visible)
				{
					continue;
				}

				string _L_text = ((ILegendItem)_L_scc[_L_i]).LegendText;
				_L_size = graphics.MeasureString(_L_text, font, 0 /* Font Specific */, false /* Do not wrap text in legend items */).ToSize();

				if (_L_size.Width > _L_maxWidth)
				{
					_L_maxWidth = _L_size.Width;
				}
				if (_L_size.Height > _L_maxHeight)
				{
					_L_maxHeight = _L_size.Height;
				}
			}

			return new Size(_L_maxWidth, _L_maxHeight);
		}//EndMethod

		bool ILegendItemCollection.GetHighlightArgs(Chart chart, int index, HighlightEventArgs args)
		{
			return false;
		}//EndMethod

		IEnumerable<ILegendItem> ILegendItemCollection.GetItems(bool option1, bool option2, bool option3)
		{
			int _L_numSeries = ((IGalleryType)this).GetNumSeries(0);

			SeriesAttributesCollection _L_scc = ((Chart)_ambient).SeriesAttributes;
			// Same stride as GetTextExtent, so the series object of the position half of each pair
			// stands for the bubble in the legend.
			for (int _L_i = 0; _L_i < _L_scc.Count; _L_i += _L_numSeries)
			{
				if (_L_scc[_L_i].Visible)
				{
					yield return _L_scc[_L_i];
				}
			}
		}//EndMethod



		#endregion [ILegendItemCollection Members]

		#region [Protected And Private Members]

		/// <summary>
		/// Does nothing before an ambient is attached, so properties can be set on a detached
		/// instance.
		/// </summary>
		private void _OnChanged()
		{
			if (this._ambient != null)
			{
				this._ambient.Repaint(RepaintFlags.Invalidate | RepaintFlags.RefreshSpecialObjects);
			}
		}//EndMethod

		/// <summary>Returns the name of this <see cref="Bubble"/> instance.</summary>
		/// <returns>The name of this <see cref="Bubble"/> instance.</returns>
		/// <remarks>The Name property can be used to quickly identify the type of gallery
		/// associated to a chart. Developers can quickly identify and update the appearance
		/// and behavior of a chart by detecting its gallery type, structure and functionality.</remarks>
		public override string ToString()
		{
			return "Bubble";
		}//EndMethod

		#endregion [Protected And Private Members]

		#region Shared Code
		[DefaultValue(20)]
		[LocalizedDescription("Bubble.MaximumBubbleSize")]
		public int MaximumBubbleSize
		{
			get{ return _maximumBubbleSize; }
			// The manager marks the Idle slot as set, which makes ShouldSerializeMaximumBubbleSize
			// return true afterwards.
			set{ _maximumBubbleSize = _PM.Set<int>(value, (int)StateCodes.Idle); _OnChanged();}
		}//EndProperty

		[LocalizedDescription("Bubble.UseArea")]
		[DefaultValue(false)]
		public bool UseArea
		{
			get { return _useArea; }
			// Area mode takes the square root of the size factor, so bubble area rather than width
			// grows in line with the value.
			set { _useArea = _PM.Set<bool>(value, (int)StateCodes.Finished); _OnChanged(); }
		}//EndProperty


		#region Shared Bubble_PM_Info entries

		private const bool UseArea_DefaultValue = false;
		private const int MaximumBubbleSize_DefaultValue = 20;

		#endregion

		#region Shared Bubble_PM_Info Casts

		/// <summary>
		/// Order matters: the StateCodes values 0, 1 and 2 are used as indexes for these three
		/// names.
		/// </summary>
		private static readonly string[] Bubble_PM_Info = new string[]
		{
			"MaximumBubbleSize","Template","UseArea"
		};

		/// <summary>
		/// Created with the names above and an empty second array.
		/// </summary>
		private PropertyManager _PM = new PropertyManager(Bubble_PM_Info, new int[0]);
		#endregion

		#endregion

		#region Shared Code Bubble
		private IAmbient _ambient;
		private int _maximumBubbleSize;
		private bool _useArea;
		private VectorBubbleValue _template;
		/// <summary>
		/// Holds the parsed template; it must be cleared wherever _template changes.
		/// </summary>
		private DataTemplate _dataTemplateCache;

		/// <summary>
		/// Each value names a property-manager slot: Idle for MaximumBubbleSize, Active for
		/// Template and Finished for UseArea.
		/// </summary>
		private enum StateCodes
		{
			Idle = 0,
			Active = 1,
			Finished = 2
		}
		#endregion Shared Code Bubble
	}//EndClass

}//EndNamespace
