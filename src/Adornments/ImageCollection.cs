using System.Collections.ObjectModel;
using System.Drawing;

namespace DravoTec.WinForms.Adornments
{
	// images used by image borders and backgrounds
	public class ImageCollection : Collection<Image>
	{
	}
}
