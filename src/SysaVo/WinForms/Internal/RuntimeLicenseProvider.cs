/*
 * Hands every caller one shared license object and reads a license key string from the registry.
 * GetLicense creates the shared license under a lock on the first call. On later calls it either
 * saves the key for a design-time context or swaps the license when a flag is set. Reset clears
 * the license so the next call creates it again. FormatValue opens a key under the classes root,
 * named from the type, and reports each failure through its flags argument.
 */
namespace SysaVo.WinForms.Internal {
    using System;
    using System.ComponentModel;
    using Microsoft.Win32;

    internal sealed class RuntimeLicenseProvider : System.ComponentModel.LicenseProvider, IValueFormatter {
        internal static volatile ChartLicense CurrentLicense;
        static object _locker = new object();

        #region IValueFormatter implementation

        public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, System.Type type, Object instance, bool allowExceptions) {
            // The volatile read lets callers skip the lock once a license exists, and the second
            // check inside the lock stops two threads from both creating one.
            if (CurrentLicense == null) {
                lock (_locker) {
                    if (CurrentLicense == null) {
                        CurrentLicense = LicenseHelper.CreateLicense(context, type, instance, allowExceptions, this);
                    }
                }
            }
            else if (context != null && context.UsageMode == LicenseUsageMode.Designtime) {
                // In design-time mode the current key is saved for the type, so the type's own
                // license is never rebuilt.
                context.SetSavedLicenseKey(type, CurrentLicense.LicenseKey);
            }
            else if ((CurrentLicense.o() & RenderFlags.Flag24) != 0) {
                ChartLicense license = CurrentLicense;
                license.a(license.o() | RenderFlags.Flag26);
                CurrentLicense = CurrentLicense.a(true, false);
            }
            // This runs on every path, including right after the first creation.
            CurrentLicense.a(type);
            return CurrentLicense;
        }

        public void Reset() {
            lock (_locker) {
                CurrentLicense = null;
            }
        }


        /// <summary>
        /// Every failure returns null with flags set: Flag4 for a security error, Flag11 for other
        /// open errors, Flag3 for a missing key, Flag13 when reading throws.
        /// </summary>
        string IValueFormatter.FormatValue(Type type, ref OptionFlags flags) {
            string licenseString = null;
            string path = LicenseHelper.BuildResourceName(type, "License.txt");
            string regPath = @"Licenses\" + path;
            RegistryKey rk = null;

            try {
                rk = Registry.ClassesRoot.OpenSubKey(regPath);
            }
            catch (Exception e) {
                if ((e is System.Security.SecurityException)) {
                    flags = OptionFlags.Flag4;
                }
                else {
                    flags = OptionFlags.Flag11;
                }
                return null;
            }

            if (rk == null && type != null) {
                flags = OptionFlags.Flag3;
                return null;
            }

            string keyStr = null;
            try {
                keyStr = (string)rk.GetValue(null);
                rk.Close();
                // A missing default value sets Flag12 and still returns null.
                if (keyStr == null) {
                    flags = OptionFlags.Flag12;
                }
                licenseString = keyStr;
            }
            catch
            {
                flags = OptionFlags.Flag13;
                licenseString = null;
            }
            return licenseString;
        }

        #endregion
    }
}
