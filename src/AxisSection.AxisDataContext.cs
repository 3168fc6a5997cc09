/*
 * Each alias member here casts this to IAxisDataContext and calls one named member of it. The call
 * therefore lands on this class's implementation of that member, and the aliases cannot drift from
 * it. The targets are the command list, the data field getter and setter, the bounds, the
 * multi-field test, the direction, item binding and the command context at a point.
 */
using System.Collections;
using System.Drawing;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// IAxisDataContext names the same members in several ways (see IAxisDataContext.cs); these forward them to the ones this class implements.
	public partial class AxisSection
	{
		int[] IAxisDataContext.Commands
		{
			get { return ((IAxisDataContext)this).CommandMenus; }
		}

		int[] IAxisDataContext.a()
		{
			return ((IAxisDataContext)this).CommandMenus;
		}

		int[] IAxisDataContext.GetCommands()
		{
			return ((IAxisDataContext)this).CommandMenus;
		}

		DataField IAxisDataContext.b()
		{
			return ((IAxisDataContext)this).GetDataField();
		}

		DataField IAxisDataContext.GetField()
		{
			return ((IAxisDataContext)this).GetDataField();
		}

		/// <summary>
		/// SelectionBounds, c and GetBounds all return the same rectangle as Bounds.
		/// </summary>
		Rectangle IAxisDataContext.SelectionBounds
		{
			get { return ((IAxisDataContext)this).Bounds; }
		}

		Rectangle IAxisDataContext.c()
		{
			return ((IAxisDataContext)this).Bounds;
		}

		Rectangle IAxisDataContext.GetBounds()
		{
			return ((IAxisDataContext)this).Bounds;
		}

		/// <summary>
		/// IsSeries, IsScrollable, d and IsActive all report IsMultiField, so they are always true
		/// or false together.
		/// </summary>
		bool IAxisDataContext.IsSeries
		{
			get { return ((IAxisDataContext)this).IsMultiField; }
		}

		bool IAxisDataContext.IsScrollable
		{
			get { return ((IAxisDataContext)this).IsMultiField; }
		}

		bool IAxisDataContext.d()
		{
			return ((IAxisDataContext)this).IsMultiField;
		}

		bool IAxisDataContext.IsActive()
		{
			return ((IAxisDataContext)this).IsMultiField;
		}

		AxisDirection IAxisDataContext.e()
		{
			return ((IAxisDataContext)this).Direction;
		}

		AxisDirection IAxisDataContext.GetDirection()
		{
			return ((IAxisDataContext)this).Direction;
		}

		/// <summary>
		/// UpdateData, a and SetField all pass the field and the transformer unchanged to
		/// SetDataField.
		/// </summary>
		void IAxisDataContext.UpdateData(DataField field, IDataAnalysisTransformer transformer)
		{
			((IAxisDataContext)this).SetDataField(field, transformer);
		}

		void IAxisDataContext.a(DataField field, IDataAnalysisTransformer transformer)
		{
			((IAxisDataContext)this).SetDataField(field, transformer);
		}

		void IAxisDataContext.SetField(DataField field, IDataAnalysisTransformer transformer)
		{
			((IAxisDataContext)this).SetDataField(field, transformer);
		}

		void IAxisDataContext.a(ICollection items, FieldChooserForm chooser)
		{
			((IAxisDataContext)this).BindData(items, chooser);
		}

		void IAxisDataContext.PrepareItems(ICollection items, FieldChooserForm chooser)
		{
			((IAxisDataContext)this).BindData(items, chooser);
		}

		/// <summary>
		/// The only alias for GetCommandContext; location passes through as is.
		/// </summary>
		ICommandContext IAxisDataContext.a(Point location)
		{
			return ((IAxisDataContext)this).GetCommandContext(location);
		}
	}
}
