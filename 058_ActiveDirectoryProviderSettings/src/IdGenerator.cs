/*
 * Builds a short hex id from a fresh GUID's hash code.
 */
using System;

namespace ActiveDirectoryProvider.Settings
{
    internal class IdGenerator {
        public static String NewId() {
            return Guid.NewGuid().GetHashCode().ToString("x");
        }
    }
}
