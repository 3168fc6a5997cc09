/*
 * Describes the binding side of a data field: the container that owns it, the property descriptors
 * its values are read through, and its converter to doubles. It also carries read-progress events
 * and factories for filter operands, filter editors and renderable items, plus a by-name store of
 * dynamic properties.
 */
using System;
using System.ComponentModel;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace SysaVo.WinForms.Data.Internal
{
	// The binding side of a DataField: where its values come from and how they are read.
	public interface IDataFieldEx
	{
		IDataFieldContainer Container { get; set; }
		PropertyDescriptor[] PropertyDescriptors { get; set; }
		PropertyDescriptor ItemDescriptor { get; }
		NumericConverter DoubleConverter { get; }
		event EventHandler ReadStart;
		event EventHandler RowRead;
		void OnReadStart();
		void OnRowRead(double value);
		IOperand<object> CreateLeafOperand();
		IOperand<object> CreateLeafOperand(object value);
		ConditionEditorContainer GetFilterEditor();
		ConditionEditorContainer GetFilterEditor(TreeFieldFilteringConditionContainer condition);
		IRenderableItem CreateRenderableItem();
		object GetDynamicProperty(string name);
		void SetDynamicProperty(string name, object value);
	}
}
