using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace SysaVo.WinForms.Internal.Vector
{
	// A vector drawing read from xml (the chart's templates, see Resources/CfxVectorTemplates.resx):
	//   <DataTemplate Width="10" Height="10">
	//     <DataTemplate.Resources><Int16 Key="cfxDefLine_Width">2</Int16></DataTemplate.Resources>
	//     <Ellipse Fill="{Binding Fill}" Stroke="{Binding Stroke}"/>
	//   </DataTemplate>
	// Width and Height give the template units that are fitted into the rectangle it is painted in. Attributes
	// written "{Binding Name}" take the Value the painter gives the binding of that name before painting.
	// The resources are the default attribute values the template brings, by key.
	public class DataTemplate : IDisposable
	{
		private string m_template;
		private readonly ResourceDictionary.ResourceKeyParser m_parser;
		private readonly List<Shape> m_shapes = new List<Shape>();
		private readonly List<Binding> m_bindings = new List<Binding>();
		private ResourceDictionary m_resources;
		private SizeF m_size;

		public DataTemplate()
		{
			m_resources = new ResourceDictionary(null);
		}

		public DataTemplate(string template, ResourceDictionary.ResourceKeyParser parser)
		{
			m_parser = parser;
			m_resources = new ResourceDictionary(parser);
			Template = template;
		}

		// the xml of the template, or the path or url of a file holding it
		public string Template
		{
			get { return m_template; }
			set
			{
				m_template = value;
				Load();
			}
		}

		public ICollection<Binding> Bindings
		{
			get { return m_bindings; }
		}

		public object GetDefaultValue(object key)
		{
			return m_resources[key];
		}

		public IEnumerator GetDefaultValueKeys()
		{
			return m_resources.Keys.GetEnumerator();
		}

		#region Reading

		private void Load()
		{
			foreach (Shape shape in m_shapes)
				shape.Dispose();
			m_shapes.Clear();
			m_bindings.Clear();
			m_resources = new ResourceDictionary(m_parser);
			m_size = SizeF.Empty;
			if (string.IsNullOrEmpty(m_template))
				return;
			XmlDocument document = new XmlDocument();
			if (m_template.TrimStart().StartsWith("<", StringComparison.Ordinal))
				document.LoadXml(m_template);
			else
				document.Load(m_template);
			XmlElement root = document.DocumentElement;
			string width = root.GetAttribute("Width");
			string height = root.GetAttribute("Height");
			if (width.Length != 0 && height.Length != 0)
				m_size = new SizeF(VectorUtils.ParseFloat(width), VectorUtils.ParseFloat(height));
			ReadChildren(root);
		}

		private void ReadChildren(XmlElement parent)
		{
			foreach (XmlNode node in parent.ChildNodes)
			{
				XmlElement element = node as XmlElement;
				if (element == null)
					continue;
				string name = element.Name;
				if (name == "Resources" || name.EndsWith(".Resources", StringComparison.Ordinal))
					ReadResources(element);
				else if (name == "Canvas" || name == "Grid")
					ReadChildren(element);
				else
				{
					Shape shape = CreateShape(name);
					if (shape == null)
						continue;
					foreach (XmlAttribute attribute in element.Attributes)
						SetValue(shape, attribute.Name, attribute.Value);
					m_shapes.Add(shape);
				}
			}
		}

		private static Shape CreateShape(string name)
		{
			switch (name)
			{
				case "Rectangle":
					return new RectangleShape();
				case "Ellipse":
					return new EllipseShape();
				case "Line":
					return new LineShape();
				case "Polygon":
					return new PolygonShape(true);
				case "Polyline":
					return new PolygonShape(false);
				case "Path":
					return new PathShape();
				case "TextBlock":
					return new global::DravoTec.WinForms.Internal.Vector.TextShape();
				default:
					return null;
			}
		}

		private void SetValue(Shape shape, string name, string value)
		{
			string text = value.Trim();
			if (text.StartsWith("{Binding", StringComparison.Ordinal) && text.EndsWith("}", StringComparison.Ordinal))
			{
				string bindingName = text.Substring(8, text.Length - 9).Trim();
				shape.SetBinding(name, GetBinding(bindingName));
				return;
			}
			shape.ParseValue(name, value);
		}

		private Binding GetBinding(string name)
		{
			foreach (Binding binding in m_bindings)
			{
				if (binding.Name == name)
					return binding;
			}
			Binding created = new Binding(name);
			m_bindings.Add(created);
			return created;
		}

		// <Type Key="name">value</Type> with Type one of Boolean, Int16, Int32, Single, Double, Color, String
		private void ReadResources(XmlElement resources)
		{
			foreach (XmlNode node in resources.ChildNodes)
			{
				XmlElement element = node as XmlElement;
				if (element == null)
					continue;
				string text = element.InnerText.Trim();
				object value;
				switch (element.Name)
				{
					case "Boolean":
						value = bool.Parse(text);
						break;
					case "Int16":
						value = short.Parse(text, CultureInfo.InvariantCulture);
						break;
					case "Int32":
						value = int.Parse(text, CultureInfo.InvariantCulture);
						break;
					case "Single":
						value = VectorUtils.ParseFloat(text);
						break;
					case "Double":
						value = double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
						break;
					case "Color":
						value = VectorUtils.ParseColor(text);
						break;
					default:
						value = text;
						break;
				}
				m_resources.Add(element.GetAttribute("Key"), value);
			}
		}

		#endregion

		// Paints the template in bounds: stretched to them, or (Middle) scaled evenly and centered, or (NoScale)
		// in template units from their corner. Bound geometry is in device units and is painted as given.
		public void Paint(IGraphicsEx g, RectangleF bounds, float opacity, DataTemplatePaintFlags flags)
		{
			ShapePaintInfo info = new ShapePaintInfo();
			info.Opacity = opacity;
			info.Flags = flags;
			SizeF size = m_size;
			if (size.Width <= 0 || size.Height <= 0)
				size = bounds.Size;
			else if (!bounds.IsEmpty && (flags & DataTemplatePaintFlags.NoScale) == 0)
			{
				info.ScaleX = bounds.Width / size.Width;
				info.ScaleY = bounds.Height / size.Height;
				if ((flags & DataTemplatePaintFlags.Middle) != 0)
					info.ScaleX = info.ScaleY = Math.Min(info.ScaleX, info.ScaleY);
			}
			info.OffsetX = bounds.X + (bounds.Width - size.Width * info.ScaleX) / 2;
			info.OffsetY = bounds.Y + (bounds.Height - size.Height * info.ScaleY) / 2;
			if ((flags & DataTemplatePaintFlags.NoScale) != 0 || bounds.IsEmpty)
			{
				info.OffsetX = bounds.X;
				info.OffsetY = bounds.Y;
			}
			List<IDisposable> created = new List<IDisposable>();
			foreach (Shape shape in m_shapes)
			{
				if (!shape.IsVisible)
					continue;
				RectangleF rect = info.Map(shape.GetBox(size));
				Brush brush = shape.ResolveBrush(opacity, created);
				Pen pen = shape.ResolvePen(opacity, created);
				shape.Paint(g, ref rect, brush, pen, info);
			}
			foreach (IDisposable disposable in created)
				disposable.Dispose();
		}

		public void Dispose()
		{
			foreach (Shape shape in m_shapes)
				shape.Dispose();
			m_shapes.Clear();
		}
	}
}
