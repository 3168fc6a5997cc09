using System;
using System.Collections.ObjectModel;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// The columns of one read of the data source, each with the role it plays in the chart data.
	public class DataFieldMappingCollection : Collection<DataFieldMapping>
	{
		private FieldUsageCount usageCount;

		public FieldUsageCount UsageCount
		{
			get { return this.usageCount; }
			set { this.usageCount = value; }
		}

		// Adds a mapping and gives it its index among the mappings of the same usage.
		public DataFieldMapping Add(DataField field, System.ComponentModel.PropertyDescriptor descriptor, DataFieldUsage usage)
		{
			DataFieldMapping mapping = new DataFieldMapping(field, descriptor, usage);
			mapping.BindingIndex = NextIndex(ref this.usageCount, usage);
			this.Add(mapping);
			return mapping;
		}

		// Numbers the mappings again after their usages changed.
		public void Renumber()
		{
			FieldUsageCount count = new FieldUsageCount();
			foreach (DataFieldMapping mapping in this)
				mapping.BindingIndex = NextIndex(ref count, mapping.Usage);
			this.usageCount = count;
		}

		private static int NextIndex(ref FieldUsageCount count, DataFieldUsage usage)
		{
			switch (usage)
			{
				case DataFieldUsage.YValue:
					return count.yValues++;
				case DataFieldUsage.FromValue:
					return count.fromValues++;
				case DataFieldUsage.XValue:
					return count.xValues++;
				case DataFieldUsage.Label:
					return count.labels++;
				case DataFieldUsage.KeyLabel:
					return count.keyLabels++;
				default:
					return 0;
			}
		}

		// The role a field plays by its type: numbers are Y values, dates X values (or labels), the rest labels.
		public static DataFieldUsage FieldUsageFromType(DataField field, DataSourceStyles styles)
		{
			if (field is ImageDataField || field is ReferenceDataField)
				return DataFieldUsage.Default;
			if (field.IsMeasure)
				return DataFieldUsage.YValue;
			if (field is DateTimeDataField || field is TimeSpanDataField)
				return (styles & DataSourceStyles.DatesAsLabels) != 0 ? DataFieldUsage.Label : DataFieldUsage.XValue;
			return DataFieldUsage.Label;
		}
	}
}
