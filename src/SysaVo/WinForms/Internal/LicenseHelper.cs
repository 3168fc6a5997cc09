/*
 * Creates and checks component licenses for design-time and run-time use, and looks up license
 * resources by name. CreateLicense reuses a saved key at run time when it can; otherwise it asks
 * the formatter for a key and builds a ChartLicense. At run time it can drop that license after
 * inspecting the call stack through IsCalledFromLicensedAssembly. TryValidateLicense chooses a
 * license XML resource by the static UseJavaLicense switch and resolves it through
 * BuildResourceName. Every resource lookup depends on SetResourceSet having been called first.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Resources;
using System.Reflection;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design;
namespace SysaVo.WinForms.Internal
{
	internal static class LicenseHelper
	{
		/// <summary>
		/// Shared by all callers. While it is null, GetResourceObject returns null, and so does
		/// BuildResourceName.
		/// </summary>
		private static ResourceSet resourceSet;
		internal static bool UseJavaLicense;

		static LicenseHelper()
		{
			UseJavaLicense = false;
		}

		/// <summary>
		/// Returns the token as lowercase hex, two characters per byte, so bytes 0x0A, 0xFF give
		/// "0aff". An empty token array yields "", which is what an unsigned assembly produces.
		/// </summary>
		internal static string GetPublicKeyTokenHex(Assembly assembly)
		{
			string publicKeyToken;
			if (assembly == null)
			{
				return null;
			}
			try
			{
				AssemblyName name = assembly.GetName();
				byte[] publicKeyToken2 = name.GetPublicKeyToken();
				if (publicKeyToken2 == null)
				{
					publicKeyToken = null;
				}
				else
				{
					StringBuilder stringBuilder = new StringBuilder(publicKeyToken2.Length);
					for (int i = 0; i < publicKeyToken2.Length; i++)
					{
						stringBuilder.Append(publicKeyToken2[i].ToString("x2", CultureInfo.InvariantCulture));
					}
					publicKeyToken = stringBuilder.ToString();
				}
			}
			catch (System.Security.SecurityException)
			{
				string fullName = assembly.FullName;
				int num = fullName.IndexOf("PublicKeyToken=");
				if (num != -1)
				{
					num += "PublicKeyToken=".Length;
					int num2 = fullName.IndexOf(',', num);
					if (num2 == -1)
					{
						num2 = fullName.Length;
					}
					publicKeyToken = fullName.Substring(num, num2 - num);
				}
				else
				{
					publicKeyToken = null;
				}
			}
			return publicKeyToken;
		}

		/// <summary>
		/// Walks the stack in three phases. It finds the first constructor frame of type, then
		/// skips further constructor frames from that assembly (chained constructors), then skips
		/// frames whose assembly token is one of two fixed tokens. The check passes when the first
		/// remaining caller's token equals publicKeyToken, or when that caller is in the type's own
		/// assembly.
		/// </summary>
		internal static bool IsCalledFromLicensedAssembly(Type type, string publicKeyToken)
		{
			StackTrace stackTrace = new StackTrace();
			Assembly typeAssembly = null;
			int num = 0;
			while (num < stackTrace.FrameCount)
			{
				MethodBase method = stackTrace.GetFrame(num).GetMethod();
				if (method.DeclaringType.Equals(type) && method.IsConstructor)
				{
					typeAssembly = method.DeclaringType.Assembly;
					break;
				}
				num++;
			}
			if (typeAssembly == null)
			{
				return false;
			}

			Assembly callerAssembly = null;
			num++;
			while (num < stackTrace.FrameCount)
			{
				MethodBase method = stackTrace.GetFrame(num).GetMethod();
				Assembly assembly = method.DeclaringType.Assembly;
				if (assembly != typeAssembly || !method.IsConstructor)
				{
					callerAssembly = assembly;
					break;
				}
				num++;
			}
			if (callerAssembly == null)
			{
				return false;
			}

			string callerToken = null;
			while (num < stackTrace.FrameCount)
			{
				callerAssembly = stackTrace.GetFrame(num).GetMethod().DeclaringType.Assembly;
				callerToken = GetPublicKeyTokenHex(callerAssembly);
				if (("b77a5c561934e089" != callerToken) && ("b03f5f7f11d50a3a" != callerToken))
				{
					break;
				}
				num++;
			}
			// If the third loop runs off the stack, the token and assembly of the last frame it
			// examined are compared.
			if (publicKeyToken == callerToken)
			{
				return true;
			}
			return callerAssembly == typeAssembly;
		}

		public static ChartLicense CreateLicense(LicenseContext context, Type type, object obj, bool throwOnFailure, IValueFormatter formatter)
		{
			bool flag = true;
			LicenseUsageMode licenseUsageMode = LicenseUsageMode.Runtime;
			if (context != null)
			{
				licenseUsageMode = context.UsageMode;
			}
			// A null context is treated as run time.
			flag = (licenseUsageMode == LicenseUsageMode.Designtime);
			string licenseKey = null;
			if (!flag)
			{
				if (context != null)
				{
					Assembly entryAssembly = Assembly.GetEntryAssembly();
					if (entryAssembly != null)
					{
						// The saved key is read only when there is an entry assembly. Without one,
						// or when no key was saved, the code falls through to the formatter path.
						licenseKey = context.GetSavedLicenseKey(type, null);
					}
				}
				if (licenseKey == null)
				{
					flag = true;
				}
			}
			if (!flag)
			{
				return new ChartLicense(type, licenseKey, false, default(OptionFlags));
			}

			OptionFlags options = default(OptionFlags);
			licenseKey = formatter.FormatValue(type, ref options);
			ChartLicense license = null;
			if (licenseKey != null)
			{
				license = new ChartLicense(type, licenseKey, true, options);
				if (license.IsPending())
				{
					license.Complete();
				}
				// The empty expected token matches callers whose token is also "", meaning
				// unsigned assemblies. Any caller from the type's own assembly also matches.
				// Either match drops a license that carries Flag20.
				if (licenseUsageMode == LicenseUsageMode.Runtime &&
					(license.GetRenderFlags() & RenderFlags.Flag20) != 0 &&
					IsCalledFromLicensedAssembly(type, ""))
				{
					license = null;
				}
			}
			if (license == null)
			{
				if (!throwOnFailure)
				{
					return null;
				}
				string text;
				if (licenseUsageMode == LicenseUsageMode.Designtime)
				{
					text = "Design Time";
				}
				else
				{
					text = "Run Time";
				}
				throw new LicenseException(type, obj, "Couldn't get " + text + " license for " + type.FullName);
			}
			// At design time, the key is stored in the context, and the run-time branch reads it
			// back through GetSavedLicenseKey. The license is attached to a designer only when an
			// IDesignerHost service is available.
			if (licenseUsageMode == LicenseUsageMode.Designtime)
			{
				if ((license.GetRenderFlags() & RenderFlags.Flag22) != 0)
				{
					license.SetOptions(license.GetOptions() | OptionFlags.Flag16);
				}
				if (context != null)
				{
					context.SetSavedLicenseKey(type, licenseKey);
					if (context.GetService(typeof(IDesignerHost)) != null)
					{
						license.AttachToDesigner();
					}
				}
			}
			return license;
		}

		/// <summary>
		/// Performs no usage-mode, stack or null-key checks; whatever the formatter returns goes
		/// straight to the constructor.
		/// </summary>
		public static ChartLicense CreateLicenseForType(IValueFormatter formatter, Type type)
		{
			OptionFlags options = default(OptionFlags);
			string licenseKey = formatter.FormatValue(type, ref options);
			return new ChartLicense(type, licenseKey, true, options);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static void SetResourceSet(ResourceSet value)
		{
			resourceSet = value;
		}

		public static object GetResourceObject(string name)
		{
			if (resourceSet == null)
			{
				return null;
			}
			return resourceSet.GetObject(name);
		}

		/// <summary>
		/// With exactly one LabelAttribute, the name is Namespace.Label.resourceName; otherwise it
		/// is FullName.resourceName. For example, type A.B.Chart without the attribute and
		/// "License.xml" give "A.B.Chart.License.xml". The cast throws if the resource found is not
		/// a string.
		/// </summary>
		public static string BuildResourceName(Type type, string resourceName)
		{
			string result;
			object[] array;
			if (type != null)
			{
				if (((array = type.GetCustomAttributes(typeof(LabelAttribute), true)) != null) && array.Length == 1)
				{
					LabelAttribute obj = (LabelAttribute)array[0];
					result = type.Namespace + "." + obj.GetLabel() + "." + resourceName;
				}
				else
				{
					result = type.FullName + "." + resourceName;
				}
			}
			else
			{
				result = resourceName;
			}
			return (string)GetResourceObject(result);
		}

		internal static bool TryValidateLicense(Type type, string typeName, string licenseKey, out bool usedAlternate, ref OptionFlags options)
		{
			usedAlternate = false;
			OptionFlags originalOptions = options;
			bool flag = false;
			try
			{
				string resource;
				if (UseJavaLicense)
				{
					resource = "LicenseJava.xml";
				}
				else
				{
					resource = "License.xml";
				}
				flag = LicenseVerifier.VerifyLicense(BuildResourceName(type, resource), typeName, licenseKey, ref options);
				// A retry happens only when the first check fails and options came back exactly
				// Flag10. The options are then restored so the alternate check starts from the
				// caller's values.
				if (!flag && options == OptionFlags.Flag10)
				{
					options = originalOptions;
					usedAlternate = true;
					flag = LicenseVerifier.VerifyLicense(BuildResourceName(null, "SysaVo.AlternateLicense.xml"), typeName, licenseKey, ref options);
				}
			}
			catch (System.Security.SecurityException ex)
			{
				// A security exception always leads to a false result, since flag is set only from
				// a completed verification.
				options = OptionFlags.Flag9;
				TraceManager.TraceEvent(TraceEventType.Error, ex, "A security exception occurred while trying to validate the license for {0}", new object[] { type });
			}
			return flag;
		}
	}
}
