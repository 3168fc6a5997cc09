using System;
using System.ComponentModel;
using System.Drawing;
using DravoTec.WinForms;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;
using System.ComponentModel.Design;

namespace DravoTec.WinForms {
	/// <summary>
	/// Provides an implementation that increases color "brightness".
	/// </summary>
	public class DimColorEffect : AttributeEffect, IPropertyManagerContainer
	{
		private const int kDefaultAlpha = 32;

		#region Static and Shared
		private static readonly string[] PropertyNames = new string[] {
			"Alpha", "UseTranslucency"
		};
		#endregion

		#region Locals
		/// <summary>
		/// The order of PropertyNames must match the constants in PropertyIndices.
		/// </summary>
		PropertyManager pm = new PropertyManager(PropertyNames,
			new int[0]);

		private int alpha;

		private bool isTranslucency;
		#endregion

		#region Constructors (1)
		/// <include file='XmlDocumentation.xml' path='DesignTime/DimColorEffect/ctor[@name="DimColorEffect"]/*'/>
		public DimColorEffect() : base() {
			// These defaults must match the DefaultValue attributes and the Reset methods.
			this.alpha = kDefaultAlpha;
			this.isTranslucency = true;
		}
		#endregion

		#region Static methods (3)
		internal static Color ApplyDefaultAlpha(Color color) { return ApplyAlpha(color, kDefaultAlpha, true); }
		internal static Color ApplyAlpha(Color color, int alpha, bool translucency) { 
			// Empty and fully transparent colors are returned unchanged. Otherwise the white blend
			// would turn an invisible color into an opaque near-white one.
			if (!color.IsEmpty && color.A != (byte)0) {
				// The translucent path replaces the existing alpha rather than scaling it, so a
				// color with A 128 ends up with A equal to alpha.
				return translucency ? 
				Color.FromArgb(alpha, color) : AlphaColor(color, alpha);
			}
			return color; 
		}
		/// <summary>
		/// Blends the specified color with white using the specified alpha value.
		/// </summary>
		static Color AlphaColor(Color color, int alpha) {
			// Each channel is mixed with white so that alpha 255 keeps the color and 0 gives
			// white. Integer division truncates. For example, with alpha 32 a channel of 0 becomes
			// 0 + 223 = 223 and 255 becomes 32 + 223 = 255. Alpha must stay within 0..255 or
			// Color.FromArgb throws.
			return
				Color.FromArgb(
				color.R * alpha / 255 + 255 - alpha,
				color.G * alpha / 255 + 255 - alpha,
			    color.B * alpha / 255 + 255 - alpha
				);
		}

		internal static void ApplyAlphaToAttributes(AttributesBase attributes, int alpha, bool translucency) {
			attributes.color = ApplyAlpha(attributes.color, alpha, translucency);
			// The border color is only dimmed when the border has no line effect.
			if (attributes.borderEffect == Adornments.LineEffect.None) {
				attributes.border.color = ApplyAlpha(attributes.border.color, alpha, translucency);
			}
			attributes.alternateColor = ApplyAlpha(attributes.alternateColor, alpha, translucency);
			attributes.pointLabels.textColor = ApplyAlpha(attributes.pointLabels.textColor, alpha, translucency);
			attributes.pointLabels.backColor = ApplyAlpha(attributes.pointLabels.backColor, alpha, translucency);
			attributes.pointLabels.borderColor = ApplyAlpha(attributes.pointLabels.borderColor, alpha, translucency);
			// Flags these members as overridden so the dimmed values are taken from these
			// attributes.
			attributes.multiMask |= MultiFlag.BorderColor | MultiFlag.Color | MultiFlag.PointLabelTextColor | MultiFlag.PointLabelBackColor | MultiFlag.PointLabelBorderColor;
		}
		#endregion

		#region Methods (8)
		// Public methods.

		/// <summary>
		/// Applies the effect to the specified attributes.
		/// </summary>
		protected internal override void Apply(AttributesBase attributes) {
			ApplyAlphaToAttributes(attributes, this.Alpha, this.UseTranslucency);
		}

		#region IPropertyManagerContainer Members
		/// <summary>
		/// Returns null because this effect has no nested containers.
		/// </summary>
		PropertyManager.ContainerCollection GetNestedContainers() { return null; }

		/// <summary>
		/// Preprocesses nested properties before their attributes are accessed. This is re-called as long as any creation operation occurs.
		/// </summary>
		/// <param name="savedPropertyManagers">A scratch area to be passed to the nested objects. The provider is responsible for its contents.</param>
		/// <param name="level">The depth of the nested containers (0 is the root container).</param>
		/// <param name="index">The collection index of the requested container. Ignored for non-collections.</param>
		/// <param name="reverseOperations">When `true`, any inherited properties should remove themselves from the referenced attributes, and, when `false`, they should add themselves.</param>
		/// <param name="isAnyPropertySet">It should be bitwise `OR`ed by the object with whether any of the nested properties are set.</param>
		/// <param name="isAnyPropertyDirty">It should be bitwise `OR`ed by the object with whether any of the nested properties are dirty.</param>
		[CLSCompliant(false)]
		protected override void ResolveNestedProperties(System.IO.BinaryWriter savedPropertyManagers,
			int level, int index, bool reverseOperations,
			out bool isAnyPropertySet, out bool isAnyPropertyDirty) {
			// The state for this level is saved before the base writes level + 1.
			// RestorePropertyManagers must read in the same order.
			pm.SaveState(savedPropertyManagers, level, index);
			base.ResolveNestedProperties(savedPropertyManagers, level + 1, 0, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
			// The base assigns the out flags, so this object's own state is ORed in only
			// afterwards.
			isAnyPropertySet |= pm.IsAnySet;
			isAnyPropertyDirty |= pm.IsAnyDirty;
		}

		/// <summary>
		/// Restore the appropriate saved property managers.
		/// </summary>
		/// <param name="savedPropertyManagers">A scratch area to be passed to the nested objects. The provider is responsible for its contents.</param>
		/// <param name="level">The depth of the nested containers (0 is the root container).</param>
		/// <param name="index">The collection index of the requested container. Ignored for non-collections.</param>
		/// <param name="reverseOperations">When `true`, any inherited properties should remove themselves from the referenced attributes, and, when `false`, they should add themselves.</param>
		[CLSCompliant(false)]
		protected override void RestorePropertyManagers(System.IO.BinaryReader savedPropertyManagers,
			int level, int index, bool reverseOperations) {
			// Mirrors ResolveNestedProperties: this level first, then the base at level + 1, index
			// 0.
			pm.RestoreFromState(savedPropertyManagers, level, index);
			base.RestorePropertyManagers(savedPropertyManagers, level + 1, 0, reverseOperations);
		}

		/// <summary>
		/// Resets the specified nested containers only if they meet the specified criteria.
		/// </summary>
		protected override void ResetDirty(){
			base.ResetDirty();
			pm.ResetDirty();
		}

		/// <summary>
		/// Sets the specified nested containers only if they meet the specified criteria.
		/// </summary>

		protected override void MakeSetDirty(){
			base.MakeSetDirty();
			pm.MakeSetDirty();
		}

		/// <summary>
		/// Saves the effect to the specified writer.
		/// </summary>
		/// <param name="writer"></param>
		[CLSCompliant(false)]
		protected override void Save(IPersistWriter writer) {
			base.Save(writer);
			pm.Save(writer);

			// Order of serialization must not change.
			if (pm.ShouldSerialize(writer, PropertyIndices.AlphaIndex))
				writer.Write("Alpha", this.alpha);
			if (pm.ShouldSerialize(writer, PropertyIndices.UseTranslucencyIndex))
				writer.Write("UseTranslucency", this.isTranslucency);
		}

		/// <summary>
		/// Loads the effect from the specified reader.
		/// </summary>
		/// <param name="reader"></param>
		[CLSCompliant(false)]
		protected override void Load(IPersistReader reader) {
			// True for every non-binary style. In those styles a property missing from the reader
			// is reset to its default instead of keeping its current value.
			bool anySet = (((IPersistBase)reader).Style & PersistStyle.Binary) == 0;
			bool auto = false;

			base.Load(reader);
			pm.Load(reader);

			// Order of serialization must not change.
			if (pm.ShouldSerialize(reader, PropertyIndices.AlphaIndex)) {
				// The initial value is used only if Read returns true.
				int alphaValue = 0;
				auto = reader.Read("Alpha", ref alphaValue);
				if (auto)
					this.alpha = pm.Set<int>(alphaValue, PropertyIndices.AlphaIndex);
			}
			if (anySet && !auto)
				this.ResetAlpha();

			// Cleared so that the Alpha read result cannot suppress the reset of UseTranslucency.
			auto = false;
			if (pm.ShouldSerialize(reader, PropertyIndices.UseTranslucencyIndex)) {
				bool translucencyValue = false;
				auto = reader.Read("UseTranslucency", ref translucencyValue);
				if (auto)
					this.isTranslucency = pm.Set<bool>(translucencyValue, PropertyIndices.UseTranslucencyIndex);
			}
			if (anySet && !auto)
				this.ResetUseTranslucency();
		}

		// Property handlers.
		bool ShouldSerializeAlpha() { return this.pm.IsSet(PropertyIndices.AlphaIndex); }
		/// <summary>
		/// Reset Alpha to its default value (32).
		/// </summary>/// <remarks>Value is the default.</remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetAlpha() { this.alpha = this.pm.Reset<int>(PropertyIndices.AlphaIndex, kDefaultAlpha); }
		bool ShouldSerializeUseTranslucency() { return this.pm.IsSet(PropertyIndices.UseTranslucencyIndex); }
		/// <summary>
		/// Reset UseTranslucency to its default value (`true`).
		/// </summary>/// <remarks>Value is the default.</remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetUseTranslucency() { this.isTranslucency = this.pm.Reset<bool>(PropertyIndices.UseTranslucencyIndex, true); }
		#endregion
		#endregion

		#region Properties (2)

		/// <summary>
		/// Gets or sets the value of the `alpha` property. Default value is 32.
		/// </summary>
		[DefaultValue(kDefaultAlpha)]
		public int Alpha {
			get { return this.alpha; }
			// The value goes through pm so its set and dirty state is tracked, and
			// ShouldSerializeAlpha depends on that state.
			set { this.alpha = pm.Set<int>(value, PropertyIndices.AlphaIndex); }
		}

		/// <summary>
		/// Gets or sets the value of the `isTranslucency` property. Default value is `true`.
		/// </summary>
		[DefaultValue(true)]
		public bool UseTranslucency {
			get { return this.isTranslucency; }
			set { this.isTranslucency = pm.Set<bool>(value, PropertyIndices.UseTranslucencyIndex); }
		}
		#endregion
		
		#region Nested Types (1)
		static class PropertyIndices {
			/// <summary>
			/// These are positions in PropertyNames. Changing them alters which flag each property
			/// uses.
			/// </summary>
			public const int AlphaIndex = 0;
			public const int UseTranslucencyIndex = 1;
		}
		#endregion
	}
}
