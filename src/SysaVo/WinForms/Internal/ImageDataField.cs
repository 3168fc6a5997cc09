using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data;

namespace SysaVo.WinForms.Internal
{
	// A column of images: shown in tooltips and labels, never plotted, grouped or filtered.
	public class ImageDataField : DataField
	{
		public ImageDataField()
		{
		}

		public ImageDataField(string dataPath) : base(dataPath)
		{
		}

		public override bool CanGroupBy
		{
			get { return false; }
		}

		public override bool CanFilterBy
		{
			get { return false; }
		}

		public override bool CanSortBy
		{
			get { return false; }
		}
	}
}
