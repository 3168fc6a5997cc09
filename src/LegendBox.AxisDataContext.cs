/*
 * Each group of IAxisDataContext members that share one result is routed through a single
 * interface member. The command arrays go through a(), the field getters through b(), the bounds
 * through c(), the four boolean members through d() and the direction members through e(). The
 * setters, item preparation and command context go through the overloads of a. Every call casts to
 * IAxisDataContext so that it reaches the explicit implementation.
 */
using System.Collections;
using System.Drawing;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// IAxisDataContext names the same members in several ways (see IAxisDataContext.cs); these forward them to the ones this class implements.
	public sealed partial class LegendBox
	{
		int[] IAxisDataContext.Commands
		{
			get { return ((IAxisDataContext)this).a(); }
		}

		int[] IAxisDataContext.CommandMenus
		{
			get { return ((IAxisDataContext)this).a(); }
		}

		int[] IAxisDataContext.GetCommands()
		{
			return ((IAxisDataContext)this).a();
		}

		DataField IAxisDataContext.GetDataField()
		{
			return ((IAxisDataContext)this).b();
		}

		DataField IAxisDataContext.GetField()
		{
			return ((IAxisDataContext)this).b();
		}

		Rectangle IAxisDataContext.Bounds
		{
			get { return ((IAxisDataContext)this).c(); }
		}

		Rectangle IAxisDataContext.SelectionBounds
		{
			get { return ((IAxisDataContext)this).c(); }
		}

		Rectangle IAxisDataContext.GetBounds()
		{
			return ((IAxisDataContext)this).c();
		}

		/// <summary>
		/// IsSeries, IsScrollable, IsMultiField and IsActive therefore always report the same
		/// value, and changing how one is computed changes all four.
		/// </summary>
		bool IAxisDataContext.IsSeries
		{
			get { return ((IAxisDataContext)this).d(); }
		}

		bool IAxisDataContext.IsScrollable
		{
			get { return ((IAxisDataContext)this).d(); }
		}

		bool IAxisDataContext.IsMultiField
		{
			get { return ((IAxisDataContext)this).d(); }
		}

		bool IAxisDataContext.IsActive()
		{
			return ((IAxisDataContext)this).d();
		}

		AxisDirection IAxisDataContext.Direction
		{
			get { return ((IAxisDataContext)this).e(); }
		}

		AxisDirection IAxisDataContext.GetDirection()
		{
			return ((IAxisDataContext)this).e();
		}

		/// <summary>
		/// SetDataField, UpdateData and SetField are interchangeable: each makes the same call with
		/// the same arguments.
		/// </summary>
		void IAxisDataContext.SetDataField(DataField field, IDataAnalysisTransformer transformer)
		{
			((IAxisDataContext)this).a(field, transformer);
		}

		void IAxisDataContext.UpdateData(DataField field, IDataAnalysisTransformer transformer)
		{
			((IAxisDataContext)this).a(field, transformer);
		}

		void IAxisDataContext.SetField(DataField field, IDataAnalysisTransformer transformer)
		{
			((IAxisDataContext)this).a(field, transformer);
		}

		void IAxisDataContext.BindData(ICollection items, FieldChooserForm chooser)
		{
			((IAxisDataContext)this).a(items, chooser);
		}

		void IAxisDataContext.PrepareItems(ICollection items, FieldChooserForm chooser)
		{
			((IAxisDataContext)this).a(items, chooser);
		}

		ICommandContext IAxisDataContext.GetCommandContext(Point location)
		{
			return ((IAxisDataContext)this).a(location);
		}
	}
}
