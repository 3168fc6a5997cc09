/*
 * Every member here goes through a cast to IAxisDataContext, so it reaches the interface's member
 * however the class implements it. To change what one of these aliases returns, change the member
 * it forwards to, since each alias shares that member's result.
 */
using System.Collections;
using System.Drawing;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// IAxisDataContext names the same members in several ways (see IAxisDataContext.cs); these forward them to the ones this class implements.
	public sealed partial class DataGrid
	{
		int[] IAxisDataContext.CommandMenus
		{
			// CommandMenus, a() and GetCommands all return the same array as Commands.
			get { return ((IAxisDataContext)this).Commands; }
		}

		int[] IAxisDataContext.a()
		{
			return ((IAxisDataContext)this).Commands;
		}

		int[] IAxisDataContext.GetCommands()
		{
			return ((IAxisDataContext)this).Commands;
		}

		/// <summary>
		/// b() and GetField both give the result of GetDataField.
		/// </summary>
		DataField IAxisDataContext.b()
		{
			return ((IAxisDataContext)this).GetDataField();
		}

		DataField IAxisDataContext.GetField()
		{
			return ((IAxisDataContext)this).GetDataField();
		}

		/// <summary>
		/// Bounds, c() and GetBounds all report SelectionBounds.
		/// </summary>
		Rectangle IAxisDataContext.Bounds
		{
			get { return ((IAxisDataContext)this).SelectionBounds; }
		}

		Rectangle IAxisDataContext.c()
		{
			return ((IAxisDataContext)this).SelectionBounds;
		}

		Rectangle IAxisDataContext.GetBounds()
		{
			return ((IAxisDataContext)this).SelectionBounds;
		}

		bool IAxisDataContext.IsSeries
		{
			// IsSeries, IsMultiField, d() and IsActive all report IsScrollable, whatever their
			// names suggest.
			get { return ((IAxisDataContext)this).IsScrollable; }
		}

		bool IAxisDataContext.IsMultiField
		{
			get { return ((IAxisDataContext)this).IsScrollable; }
		}

		bool IAxisDataContext.d()
		{
			return ((IAxisDataContext)this).IsScrollable;
		}

		bool IAxisDataContext.IsActive()
		{
			return ((IAxisDataContext)this).IsScrollable;
		}

		/// <summary>
		/// e() and GetDirection both report Direction.
		/// </summary>
		AxisDirection IAxisDataContext.e()
		{
			return ((IAxisDataContext)this).Direction;
		}

		AxisDirection IAxisDataContext.GetDirection()
		{
			return ((IAxisDataContext)this).Direction;
		}

		/// <summary>
		/// SetDataField, a and SetField pass the field and transformer unchanged to UpdateData.
		/// </summary>
		void IAxisDataContext.SetDataField(DataField field, IDataAnalysisTransformer transformer)
		{
			((IAxisDataContext)this).UpdateData(field, transformer);
		}

		void IAxisDataContext.a(DataField field, IDataAnalysisTransformer transformer)
		{
			((IAxisDataContext)this).UpdateData(field, transformer);
		}

		void IAxisDataContext.SetField(DataField field, IDataAnalysisTransformer transformer)
		{
			((IAxisDataContext)this).UpdateData(field, transformer);
		}

		/// <summary>
		/// Both overloads pass the items and chooser to BindData, and a(Point) returns
		/// GetCommandContext for the location.
		/// </summary>
		void IAxisDataContext.a(ICollection items, FieldChooserForm chooser)
		{
			((IAxisDataContext)this).BindData(items, chooser);
		}

		void IAxisDataContext.PrepareItems(ICollection items, FieldChooserForm chooser)
		{
			((IAxisDataContext)this).BindData(items, chooser);
		}

		ICommandContext IAxisDataContext.a(Point location)
		{
			return ((IAxisDataContext)this).GetCommandContext(location);
		}
	}
}
