using System;
using System.IO;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// A gallery template: one of the presets of T (its xml read from the chart's vector template resources)
	// or a custom template (its xml, or the path or url of a file holding it). A custom template has no preset:
	// its Preset reads as -1.
	public abstract class TemplateValue<T> : IPropertyManagerContainer where T : struct
	{
		protected string m_template;
		private T m_preset;

		public string Template
		{
			get { return this.m_template; }
			set
			{
				this.m_template = value;
				this.m_preset = (T)Enum.ToObject(typeof(T), -1);
			}
		}

		public T Preset
		{
			get { return this.m_preset; }
			set
			{
				this.m_preset = value;
				this.m_template = this.GetTemplateFromResources(value);
			}
		}

		public int PresetValue
		{
			get { return Convert.ToInt32(this.m_preset); }
			set { this.Preset = (T)Enum.ToObject(typeof(T), value); }
		}

		protected abstract string GetTemplateFromResources(T template);

		// a template holds no property managers of its own
		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			isAnyPropertySet = false;
			isAnyPropertyDirty = false;
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
		}

		void IPropertyManagerContainer.ResetDirty()
		{
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
		}

		public override string ToString()
		{
			return this.PresetValue == -1 ? this.m_template : this.m_preset.ToString();
		}
	}
}
