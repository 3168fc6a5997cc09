/*
 * Holds the back, text and border colors, border width and font style used to draw a cell, and
 * tracks them in a PropertyManager addressed by the PropertyIndex constants. Each setter and Reset
 * method stores the value the manager returns, then asks the ambient, if one is attached, to
 * repaint the data grid. Save and Load write and read only the values the manager says to
 * serialize. The IPropertyManagerContainer members save, restore and mark the manager's state.
 * Every interface member forwards to a protected virtual method that subclasses can override.
 */
using System; 
using System.ComponentModel; 
using System.Drawing; 
using DravoTec.WinForms.Adornments; 
using DravoTec.WinForms.Internal; 
using SysaVo.WinForms; 
using SysaVo.WinForms.Internal; 

namespace DravoTec.WinForms
{
    public class CellAttributes : MarshalByRefObject, IPropertyManagerContainer, DravoTec.WinForms.Internal.IRequiresAmbient, IPersistable
    {
        private const FontStyle DefaultFontStyle = FontStyle.Regular;
        /// <summary>
        /// The names are positional: each entry's index must equal its PropertyIndex constant
        /// (BackColor 0 through FontStyle 4), because the manager is built from this array and then
        /// queried by index.
        /// </summary>
        private static readonly string[] names = new string[]{"BackColor", "TextColor", "BorderColor", "BorderWidth", "FontStyle"};

        /// <summary>
        /// Receives the repaint requests; when it is null, property changes update state without
        /// any repaint.
        /// </summary>
        private IAmbient ambient;
        private System.Drawing.Color backColor;
        private System.Drawing.Color textColor;
        private System.Drawing.Color borderColor;
        private FontStyle fontStyle;
        private int borderWidth;

        /// <summary>
        /// Copies each color and the font style only when the source's manager marks it set, and
        /// copies the border width whenever it is positive, whatever its set flag; a source width
        /// of -1 or 0 leaves this width unchanged. Values go straight into the fields, bypassing
        /// this instance's manager and requesting no repaint. Returns false only for a null source.
        /// </summary>
        internal bool CopyFrom(CellAttributes source)
        {
            if (source == null)
                return false;
            if (source.propertyManager.IsSet(PropertyIndex.BackColorIndex))
                this.backColor = source.BackColor;
            if (source.propertyManager.IsSet(PropertyIndex.TextColorIndex))
                this.textColor = source.TextColor;
            if (source.propertyManager.IsSet(PropertyIndex.BorderColorIndex))
                this.borderColor = source.BorderColor;
            if (source.propertyManager.IsSet(PropertyIndex.FontStyleIndex))
                this.fontStyle = source.FontStyle;
            if (source.BorderWidth > 0)
                this.borderWidth = source.BorderWidth;

            return true;
        }

        /// <summary>
        /// Field initializers run before either constructor body, so the manager exists no matter
        /// which constructor is used.
        /// </summary>
        private PropertyManager propertyManager = new PropertyManager(names, new int[0]);

        [CLSCompliant(false)]
        protected virtual void ResolveNestedProperties(System.IO.BinaryWriter savedPropertyManagers,
            int level, int index,
            bool reverseOperations,
            out bool isAnyPropertySet,
            out bool isAnyPropertyDirty)
        {
            // Writes this manager's state at the given level and index, then reports whether any
            // property is set or any is dirty.
            propertyManager.SaveState(savedPropertyManagers, level, index);
            isAnyPropertySet = propertyManager.IsAnySet;
            isAnyPropertyDirty = propertyManager.IsAnyDirty;
        }

        /// <summary>
        /// The explicit interface members forward to the protected virtual versions, so overrides
        /// in derived classes are reached through the interface.
        /// </summary>
        void IPropertyManagerContainer.ResolveNestedProperties(System.IO.BinaryWriter A_0, int A_1, int A_2, bool A_3, out bool A_4, out bool A_5)
        {
            ResolveNestedProperties(A_0, A_1, A_2, A_3, out A_4, out A_5);
        }

        [CLSCompliant(false)]
        protected virtual void RestorePropertyManagers(System.IO.BinaryReader savedPropertyManagers,
            int level, int index, bool reverseOperations)
        {
            propertyManager.RestoreFromState(savedPropertyManagers, level, index);
        }

        void IPropertyManagerContainer.RestorePropertyManagers(System.IO.BinaryReader A_0, int A_1, int A_2, bool A_3)
        {
            RestorePropertyManagers(A_0, A_1, A_2, A_3);
        }

        protected virtual void ResetDirty()
        {
            propertyManager.ResetDirty();
        }

        void IPropertyManagerContainer.ResetDirty()
        {
            ResetDirty();
        }

        protected virtual void MakeSetDirty()
        {
            propertyManager.MakeSetDirty();
        }

        void IPropertyManagerContainer.MakeSetDirty()
        {
            MakeSetDirty();
        }

        void IPersistable.Save(IPersistWriter A_0)
        {
            Save(A_0);
        }

        [CLSCompliant(false)]
        protected virtual void Save(IPersistWriter writer)
        {
            // Manager state is written before the values, and Load reads it back in the same order
            // before it decides which values to read.
            propertyManager.Save(writer);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.BackColorIndex))
                writer.Write("BackColor", this.backColor);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.TextColorIndex))
                writer.Write("TextColor", this.textColor);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.BorderColorIndex))
                writer.Write("BorderColor", this.borderColor);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.BorderWidthIndex))
                writer.Write("BorderWidth", this.borderWidth);
            if (propertyManager.ShouldSerialize(writer, PropertyIndex.FontStyleIndex))
                writer.WriteEnum("FontStyle", (ulong)this.fontStyle, typeof(FontStyle));
        }

        void IPersistable.Load(IPersistReader A_0)
        {
            Load(A_0);
        }

        [CLSCompliant(false)]
        protected virtual void Load(IPersistReader reader)
        {
            propertyManager.Load(reader);
            // Without the Compact flag, any property that is not read successfully is reset to its
            // default. In compact style, such properties keep their current values.
            bool resetMissing = ((int)reader.Style & (int)PersistStyle.Compact) == 0; 
            bool ok = false;

            if (propertyManager.ShouldSerialize(reader, PropertyIndex.BackColorIndex))
            {
                System.Drawing.Color _theBackColor = new Color();
                ok = reader.Read("BackColor", ref _theBackColor);
                if (ok)
                    this.backColor = propertyManager.Set(_theBackColor, PropertyIndex.BackColorIndex);
            }
            if (resetMissing && !ok)
                ResetBackColor();

            // ok is cleared before each property, so that a successful read of the previous
            // property cannot suppress this property's reset.
            ok = false;
            if (propertyManager.ShouldSerialize(reader, PropertyIndex.TextColorIndex))
            {
                System.Drawing.Color _theTextColor = new Color();
                ok = reader.Read("TextColor", ref _theTextColor);
                if (ok)
                    this.textColor = propertyManager.Set(_theTextColor, PropertyIndex.TextColorIndex);
            }
            if (resetMissing && !ok)
                ResetTextColor();

            ok = false;
            if (propertyManager.ShouldSerialize(reader, PropertyIndex.BorderColorIndex))
            {
                System.Drawing.Color _theBorderColor = new Color();
                ok = reader.Read("BorderColor", ref _theBorderColor);
                if (ok)
                    this.borderColor = propertyManager.Set(_theBorderColor, PropertyIndex.BorderColorIndex);
            }
            if (resetMissing && !ok)
                ResetBorderColor();

            ok = false;
            if (propertyManager.ShouldSerialize(reader, PropertyIndex.BorderWidthIndex))
            {
                int _borderWidth = 0;
                ok = reader.Read("BorderWidth", ref _borderWidth);
                if (ok)
                    this.borderWidth = propertyManager.Set(_borderWidth, PropertyIndex.BorderWidthIndex);
            }
            if (resetMissing && !ok)
                ResetBorderWidth();

            ok = false;
            if (propertyManager.ShouldSerialize(reader, PropertyIndex.FontStyleIndex))
            {
                // ReadEnum reports success through its out parameter rather than through a return
                // value like the other reads.
                FontStyle _theFontStyle = (FontStyle)reader.ReadEnum("FontStyle", typeof(FontStyle), out ok);
                if (ok)
                    this.fontStyle = propertyManager.Set(_theFontStyle, PropertyIndex.FontStyleIndex);
            }
            if (resetMissing && !ok)
                ResetFontStyle();
        }

        /// <summary>
        /// Each ShouldSerializeX and ResetX pair follows the component model naming pattern, so
        /// designers treat a property as non-default exactly when the manager reports it set.
        /// </summary>
        private bool ShouldSerializeBackColor()
        {
            return propertyManager.IsSet(PropertyIndex.BackColorIndex); 
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetBackColor()
        {
            // The field takes the default that the manager's Reset returns, Color.Empty for each
            // color, and the repaint then shows the cleared value.
            this.backColor = propertyManager.Reset(PropertyIndex.BackColorIndex, Color.Empty);
            this.RequestRepaint(); 
        }

        private bool ShouldSerializeTextColor()
        {
            return propertyManager.IsSet(PropertyIndex.TextColorIndex); 
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetTextColor()
        {
            this.textColor = propertyManager.Reset(PropertyIndex.TextColorIndex, Color.Empty);
            this.RequestRepaint(); 
        }

        private bool ShouldSerializeBorderColor()
        {
            return propertyManager.IsSet(PropertyIndex.BorderColorIndex); 
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetBorderColor()
        {
            this.borderColor = propertyManager.Reset(PropertyIndex.BorderColorIndex, Color.Empty);
            this.RequestRepaint(); 
        }

        private bool ShouldSerializeBorderWidth()
        {
            return propertyManager.IsSet(PropertyIndex.BorderWidthIndex); 
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetBorderWidth()
        {
            // Resetting gives a width of 0, which differs from the -1 that the parameterless
            // constructor starts with.
            this.borderWidth = propertyManager.Reset(PropertyIndex.BorderWidthIndex, 0);
            this.RequestRepaint(); 
        }

        private bool ShouldSerializeFontStyle()
        {
            return propertyManager.IsSet(PropertyIndex.FontStyleIndex); 
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetFontStyle()
        {
            // The reset default matches DefaultFontStyle and the DefaultValue attribute on
            // FontStyle.
            this.fontStyle = propertyManager.Reset(PropertyIndex.FontStyleIndex, FontStyle.Regular);
            this.RequestRepaint(); 
        }

        /// <summary>
        /// A width of -1 is not positive, so copying from a fresh instance with CopyFrom leaves the
        /// target's width alone.
        /// </summary>
        public CellAttributes()
        {
            fontStyle = DefaultFontStyle;
            borderWidth = (-1);
        }

        /// <summary>
        /// Replacing the ambient redirects later repaint requests, and passing null stops them.
        /// </summary>
        void IRequiresAmbient.SetAmbient(IAmbient A_0)
        {
            ambient = A_0;  
        }

        /// <summary>
        /// This constructor assigns neither fontStyle nor borderWidth, so they keep their zero
        /// values: FontStyle.Regular, and a width of 0 rather than -1.
        /// </summary>
        public CellAttributes(IAmbient ambient)
        {
            this.ambient = ambient;  
        }

        public System.Drawing.Color BackColor
        {
            get
            {
                return backColor;
            } 
            set
            {
                // The field stores what Set returns rather than value itself, and the repaint
                // follows only after the stored value is updated.
                backColor = propertyManager.Set(value, PropertyIndex.BackColorIndex); 
                this.RequestRepaint(); 
            }
        }
        public System.Drawing.Color TextColor
        {
            get
            {
                return textColor;
            } 
            set
            {
                textColor = propertyManager.Set(value, PropertyIndex.TextColorIndex); 
                this.RequestRepaint(); 
            }
        }

        public System.Drawing.Color BorderColor
        {
            get
            {
                return borderColor;
            } 
            set
            {
                borderColor = propertyManager.Set(value, PropertyIndex.BorderColorIndex); 
                this.RequestRepaint(); 
            }
        }

        /// <summary>
        /// DefaultValue uses the same constant the parameterless constructor assigns, so the
        /// designer's notion of default matches a new instance.
        /// </summary>
        [DefaultValue(DefaultFontStyle)]
        public FontStyle FontStyle
        {
            get
            {
                return fontStyle;
            } 
            set
            {
                fontStyle = propertyManager.Set(value, PropertyIndex.FontStyleIndex); 
                this.RequestRepaint(); 
            }
        }

        public int BorderWidth
        {
            get
            {
                return borderWidth;
            } 
            set
            {
                borderWidth = propertyManager.Set(value, PropertyIndex.BorderWidthIndex); 
                this.RequestRepaint(); 
            }
        }

        /// <summary>
        /// Every setter and Reset method ends here, and each single change requests a repaint of
        /// the whole data grid.
        /// </summary>
        private void RequestRepaint()
        {
            if (ambient != null)
                ambient.Repaint(RepaintFlags.DataGrid);
        }

        /// <summary>
        /// These are indices into the manager and must match the positions of the entries in names.
        /// </summary>
        private static class PropertyIndex
        {
            public const int BackColorIndex = 0;
            public const int TextColorIndex = 1;
            public const int BorderColorIndex = 2;
            public const int BorderWidthIndex = 3;
            public const int FontStyleIndex = 4;
        }
    }
}
