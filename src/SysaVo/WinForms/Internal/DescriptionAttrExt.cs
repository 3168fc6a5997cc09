/*
 * Supplies two internal helpers: a description attribute that swaps its text for a lookup from an
 * XML file beside the executing assembly, and a license checker that verifies an RSA signature
 * over SHA1-hashed data. The attribute loads one dictionary on its first read, shared by all
 * instances, and falls back to its own text as the key. The checker decodes Base64 input, takes a
 * named mutex, verifies the hash, then releases the mutex. Each failure stage writes its own value
 * into the caller's flags.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Xml;

namespace SysaVo.WinForms.Internal
{
	[System.AttributeUsage(System.AttributeTargets.All), System.Runtime.InteropServices.ComVisible(false)]
	sealed class LocalizedDescriptionAttribute : DescriptionAttribute
	{
		#region Fields
		/// <summary>
		/// Set before the lookup runs, so each instance tries the lookup at most once.
		/// </summary>
		bool isInited;

		/// <summary>
		/// Shared by every instance. StringDictionary keys ignore case, and a missing key reads as
		/// null.
		/// </summary>
		static StringDictionary values;
		#endregion

		#region Constructors
		public LocalizedDescriptionAttribute()
		{
		}

		public LocalizedDescriptionAttribute(string description)
		: base(description)
		{
		}
		#endregion

		/// <summary>
		/// Reads "members" children whose "name" attribute has its first two dot-separated parts
		/// dropped. For example, "P:A.B.C.Prop" becomes the key "C.Prop", while a name with fewer
		/// than two dots is kept whole.
		/// </summary>
		void LoadValues()
		{
			string assemblyPath = Assembly.GetExecutingAssembly().Location;
			string descriptionFileName = System.IO.Path.GetFileNameWithoutExtension(assemblyPath) + ".xml";
			string descriptionFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(assemblyPath), descriptionFileName);
			if (!System.IO.File.Exists(descriptionFilePath))
				return;

			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(descriptionFilePath);
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				// Only the first "members" element is read, because the break below ends the scan.
				if (node.Name != "members")
					continue;

				foreach (XmlNode childNode in node.ChildNodes)
				{
					XmlAttribute attr = childNode.Attributes["name"];
					if (attr == null)
						continue;
					string name = attr.Value;						
					if (name == null)
						continue;
					int index = name.IndexOf('.');
					index = name.IndexOf('.', index + 1);
					name = name.Substring(index + 1);
					try
					{
						// On a duplicate key, Add throws ArgumentException, which is caught, so
						// the first entry wins.
						Values.Add(name, childNode.ChildNodes[0].InnerText);
					}
					catch (System.ArgumentException)
					{
					}
				}
				break;
			}
		}

		public override string Description
		{
			get
			{
				if (!isInited)
				{
					isInited = true;
					// Replaces the stored text with its translation, so later reads return the
					// translation directly.
					DescriptionValue = GetDescription(base.Description);
				}
				return base.Description;
			}
		}

		string GetDescription(string key)
		{
			// The dictionary is assigned before loading, so an XmlException leaves it empty or
			// partly filled and never reloaded.
			if (Values == null)
			{
				Values = new StringDictionary();
				try
				{
					LoadValues();
				}
				catch (XmlException)
				{
				}
			}

			string value = values[key];
			return value ?? key;
		}

		static StringDictionary Values
		{
			get { return values; }
			set { values = value; }
		}
	}

	static class LicenseVerifier
	{
		#region Fields
		private static string keyContainerName;
		private static bool machineKeyStore;
		#endregion

		#region Properties
		/// <summary>
		/// Used both as the CSP key container name and as the mutex name.
		/// </summary>
		public static string KeyContainerName
		{
			get
			{
				if (keyContainerName == null)
				{
					keyContainerName = "License." + Assembly.GetExecutingAssembly().GetName().Name;
				}
				return keyContainerName;
			}
			set { keyContainerName = value; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Tries the preferred key store, then the other one, then a default provider. It turns off
		/// key persistence so the imported key is not kept in the container.
		/// </summary>
		static RSACryptoServiceProvider CreateProvider()
		{
			var param = new System.Security.Cryptography.CspParameters { KeyContainerName = KeyContainerName };
			var flags = System.Security.Cryptography.CspProviderFlags.NoPrompt;
			param.Flags = machineKeyStore ? System.Security.Cryptography.CspProviderFlags.UseMachineKeyStore | flags : flags;
			RSACryptoServiceProvider provider;
			try
			{
				provider = new System.Security.Cryptography.RSACryptoServiceProvider(param);
			}
			catch
			{
				try
				{
					param.Flags = machineKeyStore ? flags : System.Security.Cryptography.CspProviderFlags.UseMachineKeyStore | flags;
					provider = new RSACryptoServiceProvider(param);
				}
				catch
				{
					provider = new RSACryptoServiceProvider();
				}
			}

			try
			{
				provider.PersistKeyInCsp = false;
			}
			catch
			{
			}
			return provider;
		}

		static RSACryptoServiceProvider CreateProvider(string publicKey)
		{
			var provider = CreateProvider();
			provider.FromXmlString(publicKey);
			return provider;
		}

		/// <summary>
		/// Decodes Base64 into Flag6 on failure and serializes the check on the named mutex. It
		/// still runs the check if the mutex cannot be created. `verify` is written only on
		/// failure.
		/// </summary>
		public static bool VerifyLicense(string publicKey, string text, string sign, ref OptionFlags verify)
		{
			byte[] bytesText;
			byte[] bytesSign;
			try
			{
				bytesText = Convert.FromBase64String(text);
				bytesSign = Convert.FromBase64String(sign);
			}
			catch
			{
				verify = OptionFlags.Flag6;
				return false;
			}
			bool result;
			System.Threading.Mutex mutex = null;
			try
			{
				mutex = CreateMutex();
			}
			catch (Exception e)
			{
				LogError(TraceEventType.Warning, e, "Cannot create RSA mutext");
			}
			result = VerifyHash(publicKey, bytesText, bytesSign, ref verify);
			ReleaseMutex(mutex);
			return result;
		}

		/// <summary>
		/// Each stage reports through `verify` in turn: SHA1 creation gives Flag7, RSA creation or
		/// key import gives Flag8, an exception during the check gives Flag9, and a signature
		/// mismatch gives Flag10.
		/// </summary>
		static bool VerifyHash(string publicKey, byte[] bytesText, byte[] bytesSign, ref OptionFlags verify)
		{
			System.Security.Cryptography.RSACryptoServiceProvider rsaProvider = null;
			System.Security.Cryptography.SHA1CryptoServiceProvider sha1Provider;
			try
			{
				sha1Provider = new System.Security.Cryptography.SHA1CryptoServiceProvider();
			}
			catch (Exception e)
			{
				verify = OptionFlags.Flag7;
				LogError(TraceEventType.Error, e, "Cannot create SH1 provider");
				return false;
			}

			try
			{
				bool result;
				try
				{
					rsaProvider = CreateProvider(publicKey);
				}
				catch (Exception e)
				{
					verify = OptionFlags.Flag8;
					LogError(TraceEventType.Error, e, "Cannot create RSA provider");
					result = false;
					return result;
				}

				try
				{
					var sha1Hash = sha1Provider.ComputeHash(bytesText);
					var isValid = rsaProvider.VerifyHash(sha1Hash, null, bytesSign);
					if (isValid)
					{
						result = true;
						return result;
					}
					verify = OptionFlags.Flag10;
					return false;
				}
				catch (Exception e)
				{
					LogError(TraceEventType.Error, e, " Cannot verify hash");
					verify = OptionFlags.Flag9;
					return false;
				}
			}
			finally
			{
				// Clears both providers on every exit path, logging rather than throwing, so
				// cleanup errors never change the result.
				try
				{
					if (rsaProvider != null)
					{
						rsaProvider.Clear();
					}
				}
				catch (Exception e)
				{
					LogError(TraceEventType.Error, e, "Cannot clear RSA provider");
				}
				try
				{
					sha1Provider.Clear();
				}
				catch (Exception e)
				{
					LogError(TraceEventType.Error, e, "Cannot clear SHA provider");
				}
			}
		}

		static Mutex CreateMutex()
		{
			// The mutex is created unowned, so WaitOne blocks until no other holder of the same
			// name remains. A failed wait is logged, and the mutex is still returned.
			Mutex mutex = new System.Threading.Mutex(false, KeyContainerName);
			try
			{
				mutex.WaitOne();
			}
			catch (Exception exception)
			{
				LogError(TraceEventType.Warning, exception, "Cannot wait on RSA mutext");
			}
			return mutex;
		}

		static void ReleaseMutex(Mutex mutex)
		{
			try
			{
				// A null mutex, from a failed CreateMutex, is skipped. Release errors are logged
				// only.
				if (mutex != null)
				{
					mutex.ReleaseMutex();
					mutex.Close();
				}
			}
			catch (Exception e)
			{
				LogError(TraceEventType.Error, e, "Cannot release RSA mutext");
			}
		}

		static void LogError(TraceEventType type, Exception exception, string text)
		{
			TraceManager.TraceEvent(type, exception, "License verification. " + text);
		}
		#endregion
	}
}
