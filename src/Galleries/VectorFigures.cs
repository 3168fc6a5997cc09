using System;

using SysaVo.WinForms.Internal.Vector;

namespace DravoTec.WinForms.Galleries {
	/// <summary>
	/// Converter from predefined or string values to vector figure urls.
	/// </summary>
	public class VectorPieValue: TemplateValue<VectorPieTemplate> {
		/// <summary>
		/// Default constructor for VectorPieValue.
		/// </summary>
		public VectorPieValue() {}
		/// <summary>
		/// Create a custom template.
		/// </summary>
		/// <param name="template">Url of the template.</param>
		public VectorPieValue(string template) {
			Template = template;
		}
		/// <summary>
		/// Create a predefined template.
		/// </summary>
		/// <param name="preset"><see cref="VectorPieTemplate"/> reference.</param>
		public VectorPieValue(VectorPieTemplate preset) {
			Preset = preset;
		}
		/// <summary>
		/// Override GetTemplateFromResources to use the right resource file.
		/// </summary>
		protected override string GetTemplateFromResources(VectorPieTemplate template) {
			// Pie resources use the bare enum name, while pyramid names carry a "Pyramid" prefix.
			return Chart.GetVectorTemplate(string.Format("{0}", template.ToString()));
		}
		/// <summary>
		/// Implicit conversion from <see cref="VectorPieTemplate" /> to <see cref="VectorPieValue"/> object.
		/// </summary>
		/// <param name="preset"><see cref="VectorPieTemplate"/> reference.</param>
		/// <returns>Shortened notation for creating a new figure <see cref="VectorPieValue"/> object.</returns>
		public static implicit operator VectorPieValue(VectorPieTemplate preset) {	// predefined template
			// This lets a preset be assigned straight to a property of this type.
			return new VectorPieValue(preset);
		}
		/// <summary>
		/// Implicit conversion from string to <see cref="VectorPieValue"/> object.
		/// </summary>
		/// <param name="value">Url of the template.</param>
		/// <returns>Shortened notation for creating a new figure <see cref="VectorPieValue"/> object.</returns>
		public static implicit operator VectorPieValue(string value) {
			// This lets a template string be assigned directly, for example in property setters.
			return new VectorPieValue(value);
		}
		/// <summary>
		/// Implicit conversion from <see cref="VectorPieValue"/> to <see cref="VectorPieTemplate"/> object.
		/// </summary>
		/// <param name="unit"><see cref="VectorPieValue"/> reference.</param>
		/// <returns>Predefined figures.</returns>
		public static implicit operator VectorPieTemplate(VectorPieValue unit) {
			// A null value converts to PieDefault instead of throwing.
			if (unit == null)
				return VectorPieTemplate.PieDefault;
			return unit.Preset;
		}
		/// <summary>
		/// Implicit conversion from <see cref="VectorPieValue"/> to string object.
		/// </summary>
		/// <param name="unit"><see cref="VectorPieValue"/> reference.</param>
		/// <returns>Url of the template.</returns>
		public static implicit operator string(VectorPieValue unit) {
			// A null value converts to an empty string, never null.
			if (unit == null)
				return string.Empty;
			// This reads the base class field directly, not the Template property.
			return unit.m_template;
		}
	}
	/// <summary>
	/// Converter from predefined or string values to vector figure urls.
	/// </summary>
	public class VectorPyramidValue: TemplateValue<VectorPyramidTemplate> {
		/// <summary>
		/// Default constructor for VectorPyramidValue.
		/// </summary>
		public VectorPyramidValue() {}
		/// <summary>
		/// Create a custom template.
		/// </summary>
		/// <param name="template">Url of the template.</param>
		public VectorPyramidValue(string template) {
			Template = template;
		}
		/// <summary>
		/// Create a predefined template.
		/// </summary>
		/// <param name="preset"><see cref="VectorPyramidTemplate"/> reference.</param>
		public VectorPyramidValue(VectorPyramidTemplate preset) {
			Preset = preset;
		}
		/// <summary>
		/// Override GetTemplateFromResources to use the right resource file.
		/// </summary>
		protected override string GetTemplateFromResources(VectorPyramidTemplate template) {
			// The prefix keeps pyramid names apart from pie names, so Default looks up
			// "PyramidDefault".
			return Chart.GetVectorTemplate(string.Format("Pyramid{0}", template.ToString()));
		}
		/// <summary>
		/// Implicit conversion from <see cref="VectorPyramidTemplate" /> to <see cref="VectorPyramidValue"/> object.
		/// </summary>
		/// <param name="preset"><see cref="VectorPyramidTemplate"/> reference.</param>
		/// <returns>Shortened notation for creating a new figure <see cref="VectorPyramidValue"/> object.</returns>
		public static implicit operator VectorPyramidValue(VectorPyramidTemplate preset) {	// predefined template
			return new VectorPyramidValue(preset);
		}
		/// <summary>
		/// Implicit conversion from string to <see cref="VectorPyramidValue"/> object.
		/// </summary>
		/// <param name="value">Url of the template.</param>
		/// <returns>Shortened notation for creating a new figure <see cref="VectorPyramidValue"/> object.</returns>
		public static implicit operator VectorPyramidValue(string value) {
			return new VectorPyramidValue(value);
		}
		/// <summary>
		/// Implicit conversion from <see cref="VectorPyramidValue"/> to <see cref="VectorPyramidTemplate"/> object.
		/// </summary>
		/// <param name="unit"><see cref="VectorPyramidValue"/> reference.</param>
		/// <returns>Predefined figures.</returns>
		public static implicit operator VectorPyramidTemplate(VectorPyramidValue unit) {
			// A null value maps to Default here, whereas the pie converter maps null to
			// PieDefault.
			if (unit == null)
				return VectorPyramidTemplate.Default;
			return unit.Preset;
		}
		/// <summary>
		/// Implicit conversion from <see cref="VectorPyramidValue"/> to string object.
		/// </summary>
		/// <param name="unit"><see cref="VectorPyramidValue"/> reference.</param>
		/// <returns>Url of the template.</returns>
		public static implicit operator string(VectorPyramidValue unit) {
			// As with the pie converter, null becomes an empty string.
			if (unit == null)
				return string.Empty;
			return unit.m_template;
		}
	}
}
