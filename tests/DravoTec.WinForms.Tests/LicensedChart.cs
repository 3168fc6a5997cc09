using System;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using SysaVo.WinForms.Internal;
using Xunit;

namespace DravoTec.WinForms.Tests
{
	// The tests that build a Chart share the process-wide licence context: they run one at a time.
	[CollectionDefinition("Chart", DisableParallelization = true)]
	public sealed class ChartCollection
	{
	}

	// A licensed application carries the key that its designer saved; at run time the licence context hands it back.
	internal sealed class SavedKeyLicenseContext : LicenseContext
	{
		/// <summary>
		/// The same key is handed back for every type and assembly that asks for one.
		/// </summary>
		private readonly string key;

		public SavedKeyLicenseContext(string key)
		{
			this.key = key;
		}

		public override LicenseUsageMode UsageMode
		{
			// Always runtime, so the chart is licensed as in a deployed application and reads the
			// saved key instead of working as in a designer.
			get { return LicenseUsageMode.Runtime; }
		}

		public override string GetSavedLicenseKey(Type type, Assembly resourceAssembly)
		{
			return this.key;
		}

		/// <summary>
		/// Nothing is stored: every chart made under this context reads the key given to the
		/// constructor.
		/// </summary>
		public override void SetSavedLicenseKey(Type type, string key)
		{
		}
	}

	internal static class LicensedChart
	{
		// Installs the context and forgets the licence that an earlier chart left in the provider's cache.
		public static void UseContext(string key)
		{
			LicenseManager.CurrentContext = new SavedKeyLicenseContext(key);
			RuntimeLicenseProvider.CurrentLicense = null;
		}

		public static Chart Create(int width = 400, int height = 300)
		{
			// A fresh context is installed for each chart, so a key set by an earlier test through
			// UseContext does not carry over to this one.
			UseContext(Convert.ToBase64String(Encoding.UTF8.GetBytes("Type=DravoTec.WinForms.Chart")));
			Chart chart = new Chart();
			chart.Size = new System.Drawing.Size(width, height);
			return chart;
		}
	}
}
