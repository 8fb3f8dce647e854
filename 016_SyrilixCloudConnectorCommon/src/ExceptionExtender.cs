/*
 * Checks whether an exception's HRESULT is 0x80070020, the Win32 sharing-violation error wrapped
 * as an HRESULT.
 */
using System;
using System.Runtime.InteropServices;

namespace Syrilix.CloudConnector.Common
{
    public static class ExceptionExtender
    {
        private const uint ERROR_SHARING_VIOLATION = 0x80070020;

        public static bool IsSharingViolation(this Exception ex) => Marshal.GetHRForException(ex) == unchecked((int) ERROR_SHARING_VIOLATION);
    }
}
