namespace DravoTec.WinForms.Internal
{
	internal static class RangeAdjuster
	{
		public static void Swap<T>(ref T first, ref T second)
		{
			T temp = first;
			first = second;
			second = temp;
		}

		// Exchanges the coordinates of a point, for horizontal charts.
		public static void a(ref int x, ref int y)
		{
			Swap(ref x, ref y);
		}
	}
}
