using System.Globalization;

namespace DravoTec.WinForms.Internal
{
	// Names the companion assemblies and types of this product: "{0}" in a pattern is the platform part
	// of the product's names.
	internal static class AssemblyAuthorizer
	{
		private const string Platform = "WinForms";

		public static string ResolveControlType(string pattern)
		{
			return string.Format(CultureInfo.InvariantCulture, pattern, Platform);
		}
	}
}
