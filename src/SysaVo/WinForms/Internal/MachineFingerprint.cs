/*
 * Builds a machine identity string from WMI queries and checks it against a license code.
 * BuildMachineInfo joins network adapter MAC addresses, computer manufacturer and model, OS serial
 * number and install date, and the system drive's volume serial into one '?'-separated string.
 * RunQuery drives each query, with an optional callback that can skip rows or capture a value.
 * WmiSearcher and WmiObject reach System.Management only through reflection. MatchLicense compares
 * the string with a license code, first by any shared MAC address and then by the later segments
 * position by position.
 */
namespace SysaVo.WinForms.Internal
{
	using System;
	using System.Collections;
	using System.Globalization;
	using System.Reflection;
	using System.Security.Policy;
	using System.Text;
	using System.Diagnostics;

	using Int = System.Int32;
	using Path = System.IO.Path;

	internal struct MachineFingerprint
	{
		/// <summary>
		/// Splits the fingerprint into segments and is also used to split the license code, so both
		/// sides must use the same character.
		/// </summary>
		private const char Separator = '?';

		internal static string BuildMachineInfo()
		{
			StringBuilder stringBuilder = new StringBuilder();
			string windowsDirectory;
			try
			{
				RunQuery(
					"select MACAddress,Manufacturer from win32_networkadapter where Manufacturer<>'Microsoft'",
					new string[] { "MACAddress" },
					stringBuilder,
					QueryScope.Network,
					CheckNetworkAdapter
				);

				// Adds a second separator after the one that ends the last MAC, which leaves an
				// empty segment that MatchLicense treats as the end of the MAC list.
				stringBuilder.Append(Separator);

				RunQuery(
					"select Manufacturer,Model from win32_computersystem", 
					new string[] { "Manufacturer", "Model" }, 
					stringBuilder, 
					QueryScope.Computer, 
					null
				);

				windowsDirectory = (string)RunQuery(
					"select WindowsDirectory,SerialNumber,InstallDate from win32_operatingsystem",
					new string[]
					{
						"SerialNumber",
						"InstallDate"
					},
					stringBuilder,
					QueryScope.Default,
					CaptureWindowsDirectory
				);

				// A Windows directory such as "C:\Windows" gives "C:" for the drive filter; a
				// value shorter than two characters throws and makes the method return null.
				if (windowsDirectory != null)
				{
					RunQuery(
						String.Format(CultureInfo.CurrentCulture, "select VolumeSerialNumber from win32_logicaldisk where DriveType=3 and Name='{0}'", windowsDirectory.Substring(0, 2)), 
						new string[] { "VolumeSerialNumber" },
						stringBuilder,
						QueryScope.Default,
						null
					);
				}
			}
			catch
			{
				return null;
			}

			return stringBuilder.ToString();
		}

		/// <summary>
		/// The callback sets Succeeded to true to skip a row. Without the Network flag, only the
		/// first row that is not skipped is appended. The value the callback stores in Context is
		/// returned.
		/// </summary>
		private static object RunQuery(string query, string[] attributes, StringBuilder stringBuilder, QueryScope scope, ResultCallback callback)
		{
			WmiSearcher searcher = new WmiSearcher("root\\cimv2", query);
			WmiQueryArgs args = null;
			if (callback != null)
			{
				args = new WmiQueryArgs();
			}
			foreach (WmiObject entry in searcher.EnumerateResults())
			{
				if (callback != null)
				{
					args.Result = entry;
					callback(args);
					if (args.Succeeded)
					{
						continue;
					}
				}
				foreach (string attribute in attributes)
				{
					AppendProperty(entry, attribute, stringBuilder, scope);
				}
				if ((scope & QueryScope.Network) == 0)
				{
					break;
				}
			}
			searcher.Dispose();

			if (callback == null)
			{
				return null;
			}

			return args.Context;
		}

		private static void AppendProperty(WmiObject managementObject, string attribute, StringBuilder stringBuilder, QueryScope scope)
		{
			string value;

			try
			{
				value = (string)managementObject[attribute];

				if ((scope & QueryScope.Computer) != 0)
				{
					value = value.Trim();
				}

				stringBuilder.Append(value);
			}
			catch
			{
			}

			// Appended even when the read fails, so each attribute keeps its segment position; a
			// null value trimmed under Computer scope throws and leaves an empty segment.
			stringBuilder.Append(Separator);
		}

		private delegate void ResultCallback(WmiQueryArgs args);

		private static void CheckNetworkAdapter(WmiQueryArgs args)
		{
			string manufacturer = null,
				macAddress = null;

			try
			{
				manufacturer = (string)args.Result["Manufacturer"];
				macAddress = (string)args.Result["MACAddress"];

				// Adapters with no manufacturer or MAC, or whose manufacturer starts with
				// "VMware", are skipped.
				args.Succeeded = String.IsNullOrEmpty(manufacturer) || String.IsNullOrEmpty(macAddress) ? true : manufacturer.StartsWith("VMware");
			}
			catch
			{
				args.Succeeded = true;
			}
		}

		private static void CaptureWindowsDirectory(WmiQueryArgs args)
		{
			try
			{
				args.Context = (string)args.Result["WindowsDirectory"];
			}
			catch
			{
			}
		}

		/// <summary>
		/// With Flag19 set, MatchLicense uses this fixed value instead of the machine string.
		/// </summary>
		internal static string GetProductEdition()
		{
			return "Web";
		}

		private class WmiQueryArgs : EventArgs
		{
			private WmiObject result;
			private bool succeeded;
			private object context;

			public WmiObject Result
			{
				get { return result; }
				set { result = value; }
			}

			public bool Succeeded
			{
				get { return succeeded; }
				set { succeeded = value; }
			}

			public object Context
			{
				get { return context; }
				set { context = value; }
			}
		}

		/// <summary>
		/// A null fingerprint passes unless Flag20 is set.
		/// </summary>
		internal static bool MatchLicense(RenderFlags bitMask, string licenseCodeMask, ref OptionFlags nullableBinary)
		{
			string uniqueId;
			string[] part, mask;

			if ((bitMask & RenderFlags.Flag19) != 0)
			{
				uniqueId = GetProductEdition();
			}
			else
			{
				uniqueId = BuildMachineInfo();
			}

			if (uniqueId == null)
			{
				return (bitMask & RenderFlags.Flag20) == 0;
			}

			if (uniqueId == licenseCodeMask)
			{
				return true;
			}

			part = licenseCodeMask.Split(Separator);
			mask = uniqueId.Split(Separator);

			var maxPart = part.Length - 1;
			var maxMask = mask.Length - 1;

			var apartPart = 0;
			var apartMask = 0;

			// Checks every license MAC against every machine MAC, stopping each list at its empty
			// segment, and accepts on any equal pair.
			foreach (var subPart in part)
			{
				apartPart++;

				if (subPart.Length == 0)
				{
					break;
				}

				apartMask = 0;

				foreach (var subMask in mask)
				{
					apartMask++;

					if (subMask.Length == 0)
					{
						break;
					}

					if (subPart == subMask)
					{
						return true;
					}
				}
			}

			var matches = 1;
			// For "AA?BB??Dell?X?..." the empty segment is index 2, so apartPart is 3 and the
			// comparison starts at index 4 ("X"). The final segment, which is empty after the
			// trailing separator, is never compared.
			var partIndex = apartPart + 1;
			var maskIndex = apartMask + 1;

			while (partIndex < maxPart && maskIndex < maxMask)
			{
				if (String.Compare(part[partIndex], mask[maskIndex], true, CultureInfo.InvariantCulture) != 0)
				{
					// Records which comparison failed in the bits from 28 up: a mismatch on the
					// first comparison ORs in 1<<28, and one on the second ORs in 2<<28.
					nullableBinary = (OptionFlags)((int)nullableBinary | matches << 28);

					TraceManager.TraceEvent(TraceEventType.Error, "Unable to match machine info with license: {0} != {1}", uniqueId, licenseCodeMask);

					return false;
				}

				partIndex++;
				maskIndex++;
				matches++;
			}

			return true;
		}

		private enum QueryScope
		{
			Default = 0,
			Network = 1,
			Computer = 2
		}

		private class WmiObject
		{
			private static Type managementObjectType;

			private object target;

			public WmiObject(object managementParameter)
			{
				// The loaded type is cached in a static field, so the assembly is loaded only on
				// first use.
				if (null == managementObjectType)
				{
					Assembly system = Assembly.Load("System.Management, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");

					managementObjectType = system.GetType("System.Management.ManagementObject");
				}
				
				// A null argument is replaced by a new, empty ManagementObject.
				this.target = (managementParameter ?? Activator.CreateInstance(managementObjectType, (object[])null));
			}

			public object this[string propertyName]
			{
				get
				{
					return managementObjectType.InvokeMember("Item", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty, null, target, new object[] { propertyName });
				}
			}
		}

		private class WmiSearcher : IDisposable
		{
			private static Type searcherType;

			private object searcher;

			public WmiSearcher(string theScope, string theQueryString)
			{
				if (null == searcherType)
				{
					Assembly system = Assembly.Load("System.Management, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
					searcherType = system.GetType("System.Management.ManagementObjectSearcher");
				}

				this.searcher = Activator.CreateInstance(searcherType, new object[] { theScope, theQueryString });
			}

			/// <summary>
			/// Because this is an iterator, Get runs on the first MoveNext and not on the call
			/// itself.
			/// </summary>
			public IEnumerable EnumerateResults()
			{
				IEnumerable results = (IEnumerable)searcherType.InvokeMember("Get", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, searcher, null);
				foreach (object currentItem in results)
				{
					yield return new WmiObject(currentItem);
				}
			}

			public void Dispose()
			{
				((IDisposable)searcher).Dispose();
			}
		}
	}
}
