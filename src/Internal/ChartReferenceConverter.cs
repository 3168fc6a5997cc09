using System.ComponentModel;

namespace DravoTec.WinForms.Internal
{
	/// <summary>
	/// The converter provides the property grid with a dropdown list of available chart names.
	/// </summary>
	public class ChartReferenceConverter : ReferenceConverter
	{
		/// <summary>
		/// Initializes a new instance of the <b>ChartReferenceConverter</b> class.
		/// </summary>
		public ChartReferenceConverter() : base(typeof(Chart))
		{
		}
	}
}
