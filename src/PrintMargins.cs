using System.Drawing.Printing;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	/// <summary>
	/// Margins which can be persisted
	/// </summary>
	internal class PrintMargins : System.Drawing.Printing.Margins, IPersistable
	{
		/// <summary>
		/// Creator
		/// </summary>
		/// <param name="left">the left margin</param>
		/// <param name="top">the top margin</param>
		/// <param name="right">the right margin</param>
		/// <param name="bottom">the bottom margin</param>
		public PrintMargins( int left, int top, int right, int bottom )
			:base( left, right, top, bottom )
		{}
		/// <summary>
		/// Creator
		/// </summary>
		/// <param name="margins">the margins to copy</param>
		public PrintMargins( System.Drawing.Printing.Margins margins )
			:base( margins.Left, margins.Right, margins.Top, margins.Bottom )
		{}

		#region IPersistable Members

		/// <summary>
		/// Save property bag contents
		/// </summary>
		/// <param name="writer">the content writer</param>
		void IPersistable.Save(IPersistWriter writer) 
		{
			// The key names written here must match the ones Load reads, or saved values are not
			// restored.
			writer.Write( "Left", this.Left);
			writer.Write( "Right", this.Right);
			writer.Write( "Top", this.Top);
			writer.Write( "Bottom", this.Bottom);
		}

		/// <summary>
		/// Load property bag contents
		/// </summary>
		/// <param name="reader">the content reader</param>
		void IPersistable.Load(IPersistReader reader) 
		{
			// The seed only fills the ref argument; each margin changes only when its Read returns
			// true, so absent keys keep the current value.
			int intVal = this.Left;

			if ( reader.Read( "Left", ref intVal ) ) 
			{
				this.Left = intVal;
			}
			if ( reader.Read( "Right", ref intVal ) ) 
			{
				this.Right = intVal;
			}
			if ( reader.Read( "Top", ref intVal ) ) 
			{
				this.Top = intVal;
			}
			if ( reader.Read( "Bottom", ref intVal ) ) 
			{
				this.Bottom = intVal;
			}
		}

		#endregion
	}
}
