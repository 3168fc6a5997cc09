using System.Resources;
using System.Drawing.Design;
using System.Windows.Forms;
using SysaVo.WinForms;
using SysaVo.WinForms.Data.Comparers;
using DravoTec.WinForms;
using SysaVo.WinForms.Internal;
namespace DravoTec.WinForms.Internal
{
	/// <summary>
	/// Static helpers that fill a toolbar with a fixed list of command identifiers and attach a
	/// command collection to it.
	/// </summary>
	internal static class ToolBarHelper
	{
		
		/// <summary>
		/// A null bar counts as hidden, so callers can test a bar that may not exist without their
		/// own null check.
		/// </summary>
		static internal bool IsBarVisible(IDockableBar bar)
		{
			if(null != bar)
				return bar.Visible;
			return false;
		}
		
		/// <summary>
		/// Picks one identifier list by mode, with animation taking priority over designer mode,
		/// then gives the toolbar the collection and the list.
		/// </summary>
		internal static void InitToolBarItems(SysaVo.WinForms.Internal.ICommandCollection collection, SysaVo.WinForms.Internal.IToolBar tb, bool bAnimation, bool DesignerMode)
		{
			int[] commandsCaptions = null;
			

			if(bAnimation)
			{
				commandsCaptions = new int[]{29470,
											 29457,
											 29471,
											 29458,
											 29472};
			}
			else if(DesignerMode)
			{
				commandsCaptions = new int[]{29490,
										  29457,
										  29443,
										  -1, // separator
										  29467,
										  29495,
										  -1, // separator
										  29542,
										  -1, // separator
										  29466,
										  29453,
										  29456,
										  29448,
										  -1, // separator
										  29585,
										  29595,
										  29603,
										  29546,
										  29547,
										  -1, // separator
										  29581,
										  29582};
			}
			else
				commandsCaptions = new int[]{29490,
										  29457,
										  29443,
										  -1, // separator
										  29467,
										  29495,
										  -1, // separator
										  29542,
										  -1, // separator
										  29466,
										  29453,
										  29456,
										  29448,
										  -1, // separator
										  29585,
										  29595,
										  29603,
										  29546,
										  29547,
										  -1, // separator
										  29581,
										  29582};
			
			// Commands is assigned before Init, so the toolbar already holds the collection when
			// it processes the identifiers.
			tb.Commands = collection;
			tb.Init(commandsCaptions);
		}
		

		/// <summary>
		/// Can be called repeatedly: a null toolbar is ignored, and items are built only when the
		/// toolbar has none.
		/// </summary>
		internal static void PrepareToolBar(SysaVo.WinForms.Internal.ICommandCollection collection, SysaVo.WinForms.Internal.IToolBar tb, bool bAnimation, bool DesignerMode)
		{
			if (tb == null)
				return;

			if (!tb.HasItems)
				InitToolBarItems(collection, tb, bAnimation, DesignerMode);

			// Runs even when items already existed, so a toolbar that kept its items but has an
			// empty command collection still gets the collection.
			if (tb.Commands.Count == 0)
				tb.Commands = collection;
		}
	}
}
