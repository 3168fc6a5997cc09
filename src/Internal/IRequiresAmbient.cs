namespace DravoTec.WinForms.Internal
{
	// Objects that hold an ambient and take it from the collection or owner that receives them.
	public interface IRequiresAmbient
	{
		void SetAmbient(IAmbient ambient);
	}

	public interface IRequiresFrameAmbient
	{
		void SetAmbient(IFrameAmbient ambient);
	}

	public interface IRequiresDisplayAmbient
	{
		void SetAmbient(IDisplayAmbient ambient);
	}

	// Items that know their position in the collection holding them.
	public interface IRequiresIndex
	{
		void SetIndex(int index);
	}
}
