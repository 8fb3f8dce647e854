/*
 * Reads one registry value from a full path whose last segment is the value name:
 * "HKEY_CURRENT_USER\Software\X\Timeout" reads the value "Timeout" under the key "...\X". A
 * missing key or value returns the default; any other value is converted to T with
 * ExtendedConvert.
 */
using System;
using Microsoft.Win32;

namespace Syrilix.Common
{
	internal static class RegistryUtility
	{
		public static T ReadValue<T>(string registryPath, T defaultValue)
		{
			PathUtility genericPath = PathUtility.GenericPath;
			string path = genericPath.RemoveLastSegment(registryPath);
			string name = genericPath.GetLeafName(registryPath);
			object value = Registry.GetValue(path, name, null);
			if (value == null)
			{
				return defaultValue;
			}
			return ExtendedConvert.Convert<T>(value);
		}
	}
}
