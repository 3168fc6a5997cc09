namespace DravoTec.WinForms.Internal
{
	internal static class RangeAdjuster
	{
		/// <summary>
		/// Swaps in place through ref for any type; structs are copied by value.
		/// </summary>
		public static void Swap<T>(ref T first, ref T second)
		{
			T temp = first;
			first = second;
			second = temp;
		}
	}
}
