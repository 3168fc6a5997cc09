namespace DravoTec.WinForms.Internal
{
	// An element of the chart found under a pixel: what kind it is and the object it stands for.
	public interface IHitTestElement
	{
		HitType HitType { get; }
		object Context { get; }
	}
}
