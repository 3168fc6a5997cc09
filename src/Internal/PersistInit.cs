using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// A reader with nothing in it: loading from it resets every property to its default.
	public class PersistInit : PersistReaderBase
	{
		public PersistInit(int style) : base(style)
		{
		}

		internal override PersistNode ReadDocument()
		{
			return new PersistNode(PersistNodeKind.Object, null);
		}

		public override bool Start(object root, string signature)
		{
			base.Start(root, signature);
			return true;
		}
	}
}
