using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using DravoTec.WinForms.Internal;

namespace SysaVo.WinForms.Internal
{
	// The licence of the chart, as RuntimeLicenseProvider and LicenseHelper create it.
	//
	// A key is "<content>:<signature>", both Base64. The signature is checked by LicenseHelper.TryValidateLicense
	// (LicenseVerifier, against the public key of the License.xml resource); the content is UTF-8 text of
	// "name=value" pairs separated by ';': Type (full name of the licensed component), and optionally Flags
	// (RenderFlags, decimal), Expires (yyyy-MM-dd: an evaluation licence), Machine (MachineFingerprint mask),
	// SN (serial) and any extra value (GetExtraValue).
	// A key saved in the LicenseContext at run time (created with verifyKey false) was checked when it was saved
	// at design time, so only its content is read again; every other key is verified.
	internal sealed class ChartLicense : License, ILicense
	{
		private const OptionFlags WrongComponent = OptionFlags.Flag5;
		private const OptionFlags BadFormat = OptionFlags.Flag6;
		private const OptionFlags Expired = OptionFlags.Flag14;
		private const OptionFlags NoKey = OptionFlags.Flag15;
		private const OptionFlags Settings = OptionFlags.Flag16 | OptionFlags.Flag17 | OptionFlags.Flag18 | OptionFlags.Flag19;

		private static bool runtime = true;
		private static bool evaluationMode;
		private static bool accepted;

		private readonly Type type;
		private readonly bool verifyKey;
		private string key;
		private bool pending;
		private bool validated;
		private bool evaluation;
		private DateTime expires = DateTime.MaxValue;
		private OptionFlags options;
		private RenderFlags renderFlags;
		private Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly List<Type> licensedTypes = new List<Type>();
		private int suspended;

		public ChartLicense(Type type) : this(type, null, true, default(OptionFlags))
		{
		}

		public ChartLicense(Type type, string licenseKey, bool verifyKey, OptionFlags options)
		{
			this.type = type;
			this.verifyKey = verifyKey;
			this.options = options;
			SetKey(licenseKey);
		}

		public override string LicenseKey
		{
			get { return this.key; }
		}

		public override void Dispose()
		{
		}

		// Design time or run time, for every chart of the process.
		public static bool IsRuntime()
		{
			return runtime;
		}

		public static void SetEvaluation(bool value)
		{
			evaluationMode = value;
		}

		// The user accepted the evaluation offer (Chart.AD): the evaluation marks go away.
		public static void SetAccepted(bool value)
		{
			accepted = value;
		}

		public void AttachToDesigner()
		{
			runtime = false;
		}

		public void SetValue(string licenseKey)
		{
			SetKey(licenseKey);
		}

		private void SetKey(string licenseKey)
		{
			this.key = licenseKey;
			this.validated = false;
			this.evaluation = false;
			this.expires = DateTime.MaxValue;
			this.renderFlags = 0;
			this.values.Clear();
			this.options &= Settings;
			this.pending = licenseKey != null;
			if (licenseKey == null)
				this.options |= NoKey;
		}

		public bool IsPending()
		{
			return this.pending;
		}

		// Checks the key: signature (unless it is a run-time saved key), component, expiry and machine.
		public void Complete()
		{
			this.pending = false;
			this.validated = false;
			string content;
			string signature;
			if (!Split(this.key, out content, out signature) || (this.verifyKey && signature == null))
			{
				this.options |= BadFormat;
				return;
			}
			if (this.verifyKey)
			{
				bool usedAlternate;
				OptionFlags result = default(OptionFlags);
				if (!LicenseHelper.TryValidateLicense(this.type, content, signature, out usedAlternate, ref result))
				{
					this.options |= result == 0 ? OptionFlags.Flag10 : result;
					return;
				}
			}
			if (!Parse(content))
			{
				this.options |= BadFormat;
				return;
			}
			string licensed;
			if (!this.values.TryGetValue("Type", out licensed) || !Licenses(this.type, licensed))
			{
				this.options |= WrongComponent;
				return;
			}
			string text;
			int flags;
			if (this.values.TryGetValue("Flags", out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out flags))
				this.renderFlags = (RenderFlags)flags;
			DateTime date;
			if (this.values.TryGetValue("Expires", out text))
			{
				if (!DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
				{
					this.options |= BadFormat;
					return;
				}
				this.evaluation = true;
				this.expires = date;
			}
			if (this.values.TryGetValue("Machine", out text) && !MachineFingerprint.MatchLicense(this.renderFlags, text, ref this.options))
				return;
			this.validated = true;
			Refresh();
		}

		private void EnsureComplete()
		{
			if (this.pending)
				Complete();
		}

		// Re-reads the time-dependent state (expiry).
		public void Refresh()
		{
			if (this.validated && this.evaluation && DateTime.Today > this.expires)
				this.options |= Expired;
		}

		public bool IsValidated()
		{
			EnsureComplete();
			return this.validated;
		}

		// The chart may paint its data.
		public bool aa()
		{
			EnsureComplete();
			return this.validated && GetFailures() == 0;
		}

		public bool IsEvaluation()
		{
			EnsureComplete();
			return (this.evaluation || evaluationMode) && !accepted;
		}

		// A full licence, without nag: valid and not an evaluation. keepCurrent keeps the last state instead of re-reading it.
		public bool IsValid(bool keepCurrent)
		{
			if (!keepCurrent)
				Refresh();
			return aa() && !IsEvaluation();
		}

		public bool d(bool keepCurrent)
		{
			return IsValid(keepCurrent);
		}

		// A fresh licence for the same key, checked again (verify) and, on reset, without the flags set at run time.
		public ChartLicense Renew(bool verify, bool reset)
		{
			ChartLicense license = new ChartLicense(this.type, this.key, this.verifyKey, this.options & Settings);
			if (!reset)
				license.renderFlags = this.renderFlags;
			license.licensedTypes.AddRange(this.licensedTypes);
			if (verify)
				license.Complete();
			return license;
		}

		public ChartLicense a(bool verify, bool reset)
		{
			return Renew(verify, reset);
		}

		// Registers a component type served by this licence.
		public void a(Type componentType)
		{
			if (componentType != null && !this.licensedTypes.Contains(componentType))
				this.licensedTypes.Add(componentType);
		}

		public RenderFlags GetRenderFlags()
		{
			EnsureComplete();
			return this.renderFlags;
		}

		public RenderFlags o()
		{
			return GetRenderFlags();
		}

		public void a(RenderFlags flags)
		{
			EnsureComplete();
			this.renderFlags = flags;
		}

		public OptionFlags GetOptions()
		{
			return this.options;
		}

		public void SetOptions(OptionFlags value)
		{
			this.options = value;
		}

		public void SetFlags(OptionFlags flags)
		{
			this.options = (this.options & ~Settings) | (flags & Settings);
		}

		public OptionFlags GetOptionFlags()
		{
			return this.options;
		}

		public OptionFlags GetFailures()
		{
			EnsureComplete();
			return this.options & ~Settings;
		}

		// The code shown in "RenderingErrorCode.{0}".
		public int l()
		{
			return (int)GetFailures();
		}

		public string GetExtraValue(string name)
		{
			EnsureComplete();
			string value;
			return this.validated && this.values.TryGetValue(name, out value) ? value : null;
		}

		// The serial shown by the watermark.
		public string g()
		{
			string serial = GetExtraValue("SN");
			return serial ?? string.Empty;
		}

		// A validated licence becomes the one RuntimeLicenseProvider gives to every chart of the process.
		public void Activate()
		{
			if (IsValidated())
				RuntimeLicenseProvider.CurrentLicense = this;
		}

		public void Suspend()
		{
			this.suspended++;
		}

		public void Resume()
		{
			if (this.suspended > 0)
				this.suspended--;
		}

		// The text painted under the chart: what is wrong with the licence, or that it is an evaluation.
		public string GetNagText()
		{
			if (aa())
			{
				if (!IsEvaluation())
					return null;
				return this.expires == DateTime.MaxValue
					? "DravoTec evaluation version"
					: string.Format(CultureInfo.CurrentCulture, "DravoTec evaluation version, expires {0:d}", this.expires);
			}
			return string.Format(CultureInfo.InvariantCulture, "DravoTec is not licensed (RenderingErrorCode.{0})", l());
		}

		public string p()
		{
			if (this.suspended > 0)
				return null;
			return GetNagText();
		}

		// The evaluation text keeps its place even when there is nothing else to show; an invalid licence
		// shows its message (ChartPainter.ResolveStatusText) in the chart area instead.
		public bool t()
		{
			return aa() && IsEvaluation();
		}

		private static bool Split(string licenseKey, out string content, out string signature)
		{
			content = signature = null;
			if (string.IsNullOrEmpty(licenseKey))
				return false;
			int colon = licenseKey.IndexOf(':');
			content = colon < 0 ? licenseKey : licenseKey.Substring(0, colon);
			if (colon >= 0)
				signature = licenseKey.Substring(colon + 1);
			return content.Length > 0 && (signature == null || signature.Length > 0);
		}

		private bool Parse(string content)
		{
			string text;
			try
			{
				text = Encoding.UTF8.GetString(Convert.FromBase64String(content));
			}
			catch (FormatException)
			{
				return false;
			}
			foreach (string pair in text.Split(';'))
			{
				if (pair.Length == 0)
					continue;
				int eq = pair.IndexOf('=');
				if (eq <= 0)
					return false;
				this.values[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
			}
			return true;
		}

		private static bool Licenses(Type type, string licensedName)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				if (t.FullName == licensedName)
					return true;
			}
			return false;
		}
	}
}
