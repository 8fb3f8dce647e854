/*
 * Reads per-application settings from registry values under HKEY_LOCAL_MACHINE at
 * ROOT_REGISTRY_KEY plus the application name, and falls back to the appSettings of the
 * configuration file when the registry has no value. Reads go through advapi32 P/Invoke so that
 * the 32-bit registry view is tried first and the 64-bit view second, whatever the bitness of the
 * process. Values from either source are turned into T by ExtendedConvert, and a failed conversion
 * is logged and gives the default. Writes go through Microsoft.Win32.Registry and store the value
 * as a string.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Runtime.InteropServices;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Microsoft.Win32;

namespace Syrilix.CloudConnector.Common
{
    public static class ConfigurationUtility
    {
        private const string ROOT_REGISTRY_KEY = @"Software\Syrilix GmbH\";

        [DllImport("Advapi32.dll")]
        static extern UInt32 RegOpenKeyEx(UIntPtr hKey, string lpSubKey, UInt32 ulOptions, int samDesired, out UIntPtr phkResult);

        [DllImport("Advapi32.dll")]
        static extern UInt32 RegCloseKey(UIntPtr hKey);

        [DllImport("advapi32.dll")]
        static extern int RegQueryValueEx(UIntPtr hKey, string lpValueName, int lpReserved, ref RegistryValueKind lpType, IntPtr data, ref int dataSize);

        /// <summary>
        /// Windows access-mask bits for opening a key; Win32Key and Win64Key select the WOW64
        /// 32-bit or 64-bit registry view, and GetRegKey combines QueryValue with one of these two.
        /// </summary>
        [Flags]
        private enum RegistryAccess
        {
            QueryValue = 0x0001,
            SetValue = 0x0002,
            CreateSubKey = 0x0004,
            EnumerateSubKeys = 0x0008,
            Notify = 0x0010,
            CreateLink = 0x0020,
            Win32Key = 0x0200,
            Win64Key = 0x0100,
            WOW64_Res = Win64Key | Win32Key,
            Read = 0x00020019,
            Write = 0x00020006,
            Execute = 0x00020019,
            AllAccess = 0x000f003f
        }

        /// <summary>
        /// Predefined Windows handle value for the HKEY_LOCAL_MACHINE root, passed to RegOpenKeyEx.
        /// </summary>
        private static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
        private static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);

        public static void SetConfigurationSetting<T>(string application, string name, T value)
        {
            // Registry.SetValue creates the key when missing and uses the process's default
            // registry view; since reads check both views, the value is found either way.
            var key = @"HKEY_LOCAL_MACHINE\Software\Syrilix GmbH\" + application;

            Registry.SetValue(key, name, ExtendedConvert.Convert<string>(value));
        }

        public static T GetConfigurationSetting<T>(string application, string name, T defaultValue)
        {
            var configurationKeyName = ROOT_REGISTRY_KEY + application;
            // The registry wins over appSettings: only when neither view has the value is the
            // configuration file consulted, and a registry value that fails conversion yields
            // defaultValue without looking at appSettings.
            var configurationValue = GetRegKey32(configurationKeyName, name) ?? GetRegKey64(configurationKeyName, name);

            return configurationValue != null ? ConvertValue<T>(name, configurationValue, defaultValue) : GetAppSetting(name, defaultValue);
        }

        public static T GetAppSetting<T>(string name, T defaultValue)
        {
            try
            {
                var appSettings = ConfigurationManager.AppSettings;
                // The key test ignores case; a configuration file that cannot be parsed throws
                // ConfigurationErrorsException, which also gives the default.
                if (!appSettings.Keys.Cast<string>().Any(x => x.EqualsIgnoreCase(name)))
                {
                    return defaultValue;
                }

                return ConvertValue<T>(name, appSettings[name], defaultValue);
            }
            catch (ConfigurationErrorsException)
            {
                return defaultValue;
            }
        }

        private static T ConvertValue<T>(string settingName, object settingValue, T defaultValue)
        {
            try
            {
                // A null value returns the default without calling the converter.
                return settingValue == null ? defaultValue : ExtendedConvert.Convert<T>(settingValue);
            }
            catch (ConversionException ex)
            {
                Logger.Write(LoggingLevel.Debug, $"The setting '{settingName}' could not be read: " +
                                                      $"{ex.Message} Returning default value '{defaultValue}'.");
                return defaultValue;
            }
        }

        private static object GetRegKey64(string inKeyName, string inPropertyName)
        {
            return GetRegKey(inKeyName, RegistryAccess.Win64Key, inPropertyName);
        }

        private static object GetRegKey32(string inKeyName, string inPropertyName)
        {
            return GetRegKey(inKeyName, RegistryAccess.Win32Key, inPropertyName);
        }

        /// <summary>
        /// Returns a string, int or long for REG_SZ, REG_DWORD and REG_QWORD values, and null for
        /// everything else: a missing key or value, a failed call, another value kind, or a
        /// platform without advapi32. The value is read in two calls, the first with no buffer to
        /// learn its size in bytes, the second into a buffer of that size.
        /// </summary>
        private static object GetRegKey(string inKeyName, RegistryAccess access, string inPropertyName)
        {
            var hkResult = UIntPtr.Zero;
            var lpData = IntPtr.Zero;

            try
            {
                // samDesired adds the view flag to QueryValue, so the same key path is opened in
                // the 32-bit or 64-bit view.
                var ret = RegOpenKeyEx(HKEY_LOCAL_MACHINE, inKeyName, 0, (int) RegistryAccess.QueryValue | (int) access,
                                       out hkResult);

                if (ret != 0)
                {
                    return null;
                }

                var outKeyType = RegistryValueKind.Unknown;
                var lpcbData = 0;

                if (RegQueryValueEx(hkResult, inPropertyName, 0, ref outKeyType, IntPtr.Zero, ref lpcbData) != 0)
                {
                    return null;
                }

                lpData = Marshal.AllocHGlobal(lpcbData);

                if (RegQueryValueEx(hkResult, inPropertyName, 0, ref outKeyType, lpData, ref lpcbData) != 0)
                {
                    return null;
                }

                switch (outKeyType)
                {
                    case RegistryValueKind.String:
                        // The imports use C#'s default ANSI marshalling, so string data comes back
                        // as ANSI text, which PtrToStringAnsi reads.
                        return Marshal.PtrToStringAnsi(lpData);
                    case RegistryValueKind.DWord:
                        return Marshal.ReadInt32(lpData);
                    case RegistryValueKind.QWord:
                        return Marshal.ReadInt64(lpData);
                }
            }
            catch (DllNotFoundException)
            {
                // No Windows registry on this platform: the value counts as missing.
                return null;
            }
            finally
            {
                // Runs on every path, including the early returns, so the buffer is freed and an
                // opened key handle is closed.
                if (lpData != IntPtr.Zero)
                    Marshal.FreeHGlobal(lpData);

                if (hkResult != UIntPtr.Zero)
                    RegCloseKey(hkResult);
            }

            // Reached for value kinds other than the three handled above.
            return null;
        }
    }
}
