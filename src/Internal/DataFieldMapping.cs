namespace DravoTec.WinForms.Internal
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Resources;
	using System.Xml.Serialization;
	using DravoTec.WinForms;
	using DravoTec.WinForms.Adornments;
	using DravoTec.WinForms.Adornments.Internal;
	using DravoTec.WinForms.DataProviders;
	using DravoTec.WinForms.Globalization;
	using DravoTec.WinForms.LookAndFeel;
	using DravoTec.WinForms.Serialization;
	using SysaVo.WinForms.Data;
	using SysaVo.WinForms.Data.Accessors;
	using SysaVo.WinForms.Data.Internal;
	using SysaVo.WinForms.Externals;
	using SysaVo.WinForms.Internal;
	using SysaVo.WinForms.Serialization;
	
	/// <summary>
	/// Maps a <see cref="SysaVo.WinForms.Data.DataField"/>
	/// to a <see cref="System.ComponentModel.PropertyDescriptor"/>.
	/// <para>
	/// New instances of this class are supposed to be added to an
	/// appropriate <see cref="SysaVo.WinForms.Data.DataFieldMappingCollection"/>.
	/// </para>
	/// </summary>
	[ TypeConverter(typeof(InstanceDescriptorConverter)) ]
	public sealed class DataFieldMapping
	{
		/// <summary>
		/// Both converters are created lazily on first access and then reused.
		/// </summary>
		NumericConverter doubleConverter;
		ToStringConverter stringConverter;

		/// <summary>
		/// Constructs a new empty instance of the <see cref="DataFieldMapping"/>, without a
		/// specific <see cref="SysaVo.WinForms.Data.DataField"/> and with a
		/// <see langword="null"/> <see cref="PropertyDescriptor"/>.
		/// The meaning of this information is to be interpreted in the context of
		/// this instance's parent <see cref="SysaVo.WinForms.Data.DataFieldMappingCollection"/>,
		/// which defines whether this instance is to be considered
		/// as the "default" or the "clear" mapping.
		/// </summary>
		public DataFieldMapping()
		{
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> which represents the current object.
		/// </summary>
		/// <returns>
		/// Returns a <see cref="System.String"/> which represents the current object.
		/// If <see cref="DataField"/> is not <see langword="null"/>, <see cref="SysaVo.WinForms.Data.DataBoundArray.DataPath"/>
		/// is returned; a zero length <see cref="System.String"/>
		/// otherwise.
		/// </returns>
		public override string ToString()
		{
			// A mapping with no DataField, such as the default or clear mapping, renders as an
			// empty string.
			if (DataField != null)
				return DataField.DataPath;
			return string.Empty;
		}

		/// <summary>
		/// Constructs a new scoped instance of the <see cref="DataFieldMapping"/>,
		/// configured to use with the specified <see cref="SysaVo.WinForms.Data.DataField"/>,
		/// <see cref="PropertyDescriptor"/> and <see cref="DataFieldUsage"/>.
		/// These arguments are cached by the newly created instance's corresponding properties,
		/// which can be retrieved at any time.
		/// </summary>
		/// <param name="field">A <see cref="SysaVo.WinForms.Data.DataField"/> to bind.</param>
		/// <param name="propertyDescriptor">A <see cref="System.ComponentModel.PropertyDescriptor"/> to bind to.</param>
		/// <param name="usage">A <see cref="DataFieldUsage"/>, used to specify which role this
		/// instance has in the context of the binding it will be added to.</param>
		/// <seealso cref="DataField"/>
		/// <seealso cref="PropertyDescriptor"/>
		/// <seealso cref="Usage"/>
		public DataFieldMapping(DataField field, PropertyDescriptor propertyDescriptor, DataFieldUsage usage)
		{
			DataField = field;
			Usage = usage;
			PropertyDescriptor = propertyDescriptor;
		}

		/// <summary>
		/// Gets the cached <see cref="SysaVo.WinForms.Data.DataField"/>, with
		/// which this instance was created, or <see langword="null"/> if this
		/// instance was created without a specific <see cref="SysaVo.WinForms.Data.DataField"/>.
		/// </summary>
		public DataField DataField { get; private set; }

		/// <summary>
		/// Gets the cached <see cref="System.ComponentModel.PropertyDescriptor"/>, with
		/// which this instance was created.
		/// </summary>
		public PropertyDescriptor PropertyDescriptor { get; private set; }

		/// <summary>
		/// Gets or sets the <see cref="DataFieldUsage"/> of this instance.
		/// </summary>
		public DataFieldUsage Usage { get; set; }

		/// <summary>Gets or sets a mapping's index bound to a data source PropertyDescriptor collection.
		/// <para>
		/// This value represents the index of the <see cref="System.ComponentModel.PropertyDescriptor"/>
		/// bound to this instance, meaning that whenever the PropertyDescriptor is invalid or not
		/// retrievable, such as when a data source is only known by it's indexer, the index must be used.
		/// </para></summary>
		public int BindingIndex { get; set; }

		/// <summary>
		/// Gets or sets a string to act as the item name. The specified string is a complete,
		/// full text string, which gets picked up as is.
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		/// Gets the string to be used as a display label for a legend box item bound to this instance.
		/// </summary>
		public string DisplayName
		{
			get
			{
				IDataFieldEx dataField;
				// A non-empty Text always wins. With no DataField, Text is returned even when it
				// is null or empty. Otherwise, when the field's first property descriptor is its
				// item descriptor, the field's own name is used; otherwise the bound descriptor's
				// name is used. That last branch needs a non-null PropertyDescriptor and at least
				// one entry in PropertyDescriptors.
				return
					(DataField == null || !string.IsNullOrEmpty(Text)) ? Text :
					(((dataField = DataField).PropertyDescriptors[0] == dataField.ItemDescriptor) ?
						DataField.DisplayName :
						PropertyDescriptor.DisplayName)
				;
			}
		}

		/// <summary>
		/// Gets a <see cref="SysaVo.WinForms.Data.Internal.NumericConverter"/> suitable for converting
		/// a value instance within a data source to a <see cref="System.Double"/>.
		/// <para>
		/// This value is controlled by <see cref="SysaVo.WinForms.Data.Internal.IDataFieldEx.DoubleConverter"/>.
		/// </para>
		/// </summary>
		public NumericConverter ToDoubleConverter
		{
			get
			{
				// DataField must implement IDataFieldEx, or the cast throws. A null DataField
				// leads to a NullReferenceException. If the field yields null, the lookup repeats
				// on every access.
				if (doubleConverter == null)
					doubleConverter = ((IDataFieldEx)DataField).DoubleConverter;
				return doubleConverter;
			}
		}

		/// <summary>
		/// Gets a <see cref="SysaVo.WinForms.Data.Internal.ToStringConverter"/> suitable for
		/// converting a value instance within a data source to a string typed value.
		/// <para>When the property type is numeric, the converter is built upon
		/// <see cref="ToDoubleConverter"/>; otherwise it is built without a numeric converter.
		/// </para>
		/// </summary>
		public ToStringConverter ToStringConverter
		{
			get
			{
				return this.stringConverter != null ? this.stringConverter :
					(this.stringConverter = new ToStringConverter(
						NumericDataField.SupportsDataType(PropertyDescriptor.PropertyType) ?
							ToDoubleConverter : null));
			}
		}

		/// <summary>
		/// Computes the value of <see cref="PropertyDescriptor"/>
		/// using the <paramref name="currentRow"/> argument.
		/// <para>The value returned by this operation may or not be <see langword="null"/>.</para>
		/// </summary>
		/// <param name="currentRow">The row to retrieve a cell value from.</param>
		/// <returns>
		/// Returns a value computed from <see cref="System.ComponentModel.PropertyDescriptor.GetValue"/>.
		/// When that value is <see langword="null"/> and the data field uses database nulls,
		/// the data field's null value is returned instead.
		/// </returns>
		public object GetValue(object currentRow)
		{
			object v;
			// DataField is read only when the descriptor returns null, because && short-circuits.
			// Only under NullUsage.Database is that null replaced by DataField.NullValue. Other
			// usages return null unchanged.
			if ((v = (PropertyDescriptor.GetValue(currentRow))) == null &&
				DataField.NullUsage == NullUsage.Database)
				return DataField.NullValue;
			return v;
		}
	}
}
