/*
 * One item of a context menu: its command id, texts, check and separator state, a right-side image
 * taken from a strip, its selection and draw state, its place and size, and its click and paint
 * handlers.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SysaVo.WinForms.Internal
{
	public interface IContextMenuItem
	{
		int ID { get; }
		string Text { get; }
		string AlternateText { get; }
		bool AfterSeparator { get; }
		bool Checked { get; }
		bool CloseOnClick { get; }
		string ControlTypeName { get; }
		bool ForceList { get; set; }
		int ImageIndex { get; }
		ContextMenu Menu { get; set; }
		MenuItemRightImageMode RightImageMode { get; }
		Size RightImageSize { get; }
		Image RightImageStrip { get; }
		bool Selected { get; set; }
		bool Visible { get; set; }
		DrawItemCmdState State { get; set; }
		Point Location { get; set; }
		int Width { get; set; }
		int Height { get; set; }
		void OnClick(MouseEventArgs e);
		void OnPaint(PaintEventArgs e);
	}
}
