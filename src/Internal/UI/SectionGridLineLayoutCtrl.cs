/*
 * A menu container that edits an axis section or custom grid line through a background editor and
 * a title editor. CreateSubControls must run before LoadContext, because that is where both
 * editors are created.
 */
using SysaVo.WinForms.Data;

namespace DravoTec.WinForms.Internal.UI
{
	internal class SectionGridLineLayoutCtrl : MenuContainer
	{
		private BackgroundOptionForm m_backgroundOption;
		private TitleEditForm m_titleOption;
		
		public override void CreateSubControls()
		{
			this.m_backgroundOption = new BackgroundOptionForm();
			base.SubControls.Add(this.m_backgroundOption);
			this.m_titleOption = new TitleEditForm();
			base.SubControls.Add(this.m_titleOption);
		}
		
		/// <summary>
		/// A hit-test element is unwrapped to its Context, and the background editor gets that
		/// unwrapped object. Any other type reaches the CustomGridLine cast and throws
		/// InvalidCastException. A null context throws NullReferenceException when Title is read.
		/// </summary>
		public override void LoadContext(object context)
		{
			Title title;
			if (context is AxisSection)
			{
				title = ((AxisSection)context).Title;
			}
			else if (context is CustomGridLine)
			{
				title = ((CustomGridLine)context).Title;
			}
			else if (context is IHitTestElement)
			{
				context = ((IHitTestElement)context).Context;
				if (context is AxisSection)
				{
					title = ((AxisSection)context).Title;
				}
				else
				{
					title = ((CustomGridLine)context).Title;
				}
			}
			else
			{
				title = ((CustomGridLine)context).Title;
			}
			this.m_backgroundOption.LoadState(context);
			this.m_titleOption.LoadState(title);
		}
		
		public override void Reset()
		{
		}
	}
}
