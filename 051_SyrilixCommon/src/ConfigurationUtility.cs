/*
 * Looks up a named setting for an application in the local-machine registry under a fixed root
 * key, falls back to the appSettings section of the application configuration, and converts the
 * value to the requested type. Registry reads go through direct advapi32 calls, so the 32-bit and
 * the 64-bit registry views can each be queried explicitly. A missing setting and a failed
 * conversion both yield the caller's default value.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Runtime.InteropServices;
using Syrilix.Diagnostics;
using Microsoft.Win32;

namespace Syrilix.Common
{
    public static class ConfigurationUtility
    {
        private const string ROOT_REGISTRY_KEY = @"Software\Syrilix GmbH\";
        /// <summary>
        /// Predefined root-key handle passed to RegOpenKeyEx, so every lookup below is relative to
        /// the local-machine hive.
        /// </summary>
        private static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
        private static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);

        [DllImport("Advapi32.dll", EntryPoint = "RegOpenKeyEx")]
        private static extern uint RegOpenKeyEx(UIntPtr hKey, string lpSubKey, uint ulOptions, int samDesired, out UIntPtr phkResult);

        [DllImport("Advapi32.dll", EntryPoint = "RegCloseKey")]
        private static extern uint RegCloseKey(UIntPtr hKey);

        [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx")]
        private static extern int RegQueryValueEx(UIntPtr hKey, string lpValueName, int lpReserved, ref RegistryValueKind lpType, IntPtr data, ref int dataSize);

        /// <summary>
        /// Queries the 64-bit registry view, whatever the bitness of the running process.
        /// </summary>
        private static object GetRegKey64(string inKeyName, string inPropertyName)
        {
            return GetRegKey(inKeyName, RegistryAccess.Win64Key, inPropertyName);
        }

        /// <summary>
        /// Queries the 32-bit registry view, whatever the bitness of the running process.
        /// </summary>
        private static object GetRegKey32(string inKeyName, string inPropertyName)
        {
            return GetRegKey(inKeyName, RegistryAccess.Win32Key, inPropertyName);
        }

        /// <summary>
        /// Opens the key with query rights plus the view flag, calls RegQueryValueEx once with no
        /// buffer to learn the size, allocates that many bytes, and reads again into the buffer.
        /// String, DWord and QWord values come back as string, int and long. Any other value kind,
        /// a missing key or value, or a failed call gives null.
        /// </summary>
        private static object GetRegKey(string inKeyName, RegistryAccess access, string inPropertyName)
        {
            var hKey = UIntPtr.Zero;
            var data = IntPtr.Zero;
            try
            {
                // A nonzero status, such as a missing key, means there is nothing to read, and the
                // finally block still runs.
                if (RegOpenKeyEx(HKEY_LOCAL_MACHINE, inKeyName, 0, (int) RegistryAccess.QueryValue | (int) access, out hKey) != 0)
                    return null;

                var regType = RegistryValueKind.Unknown;
                var regSize = 0;
                // determine the size of the value
                if (RegQueryValueEx(hKey, inPropertyName, 0, ref regType, IntPtr.Zero, ref regSize) != 0) return null;

                // The buffer is sized from the first query, so the second call fits the value as
                // it was measured.
                data = Marshal.AllocHGlobal(regSize);
                // read the value
                if (RegQueryValueEx(hKey, inPropertyName, 0, ref regType, data, ref regSize) != 0) return null;

                switch (regType)
                {
                    case RegistryValueKind.String:
                        // The string is read up to its terminating zero as ANSI text, which
                        // matches the default ANSI marshalling of these imports.
                        return Marshal.PtrToStringAnsi(data);
                    case RegistryValueKind.DWord:
                        return Marshal.ReadInt32(data);
                    case RegistryValueKind.QWord:
                        return Marshal.ReadInt64(data);
                }
            }
            finally
            {
                // Runs on every path, including the early returns, so the unmanaged buffer and the
                // open key handle are always released.
                if (data != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(data);
                }
                if (hKey != UIntPtr.Zero)
                {
                    RegCloseKey(hKey);
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the configuration setting specified by the <paramref name="name" />. Settings can be defined in the registry or via
        /// classical appconfig settings. Returns the specified <paramref name="defaultValue" /> if the setting is not defined or
        /// if the value cannot be converted. Only types which can be handled by the <see cref="ExtendedConvert.Convert(object,System.Type)" />
        /// method can be specified as a value of <em>T</em>.
        /// Note: The key is case-insensitive.
        /// </summary>
        public static T GetConfigurationSetting<T>(string application, string name, T defaultValue)
        {
            // For example, application "X" yields the subkey Software\Syrilix GmbH\X.
            var registryKey = ROOT_REGISTRY_KEY + application;
            // The registry wins over the configuration file, and the 32-bit view is asked first.
            // The 64-bit view is only consulted when the first lookup gives null.
            var value = GetRegKey32(registryKey, name) ?? GetRegKey64(registryKey, name);
            var appSettings = ConfigurationManager.AppSettings;
            // The key check ignores case, and the configuration file is only read when the
            // registry had no value.
            if (value == null && appSettings.Keys.Cast<string>().Any(x => x.EqualsIgnoreCase(name)))
            {
                value = appSettings[name];
            }
            if (value == null)
            {
                return defaultValue;
            }

            // Only ConversionException is caught, logged as a warning and answered with the
            // default value. Any other exception from the conversion propagates.
            try
            {
                return ExtendedConvert.Convert<T>(value);
            }
            catch (ConversionException ex)
            {
                Logger.Write(LoggingLevel.Warning, $"The setting '{name}' could not be read: {ex.Message} Returning default value '{defaultValue}'.");
                return defaultValue;
            }
        }

        /// <summary>
        /// Access-right and view flags combined into the samDesired argument of RegOpenKeyEx.
        /// Win32Key and Win64Key select the registry view.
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
            WOW64_Res = Win32Key | Win64Key,
            Read = 131097,
            Write = 131078,
            Execute = 131097,
            AllAccess = 983103
        }
    }
}
