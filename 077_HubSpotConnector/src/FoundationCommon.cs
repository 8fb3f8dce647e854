/*
 * Defines shared numeric constants and an empty marker behavior that tags driver exceptions, plus
 * helpers that create a tagged exception and test for the tag.
 */
using EvdeFen.Sql;

namespace HubSpotConnector
{
  internal sealed class SentinelValues
  {
    public static long ZeroValue = 0L;
    public static long MaxUnsignedValue = 4294967295L; // UInt32.MaxValue
    public static long OneValue = 1L;
  }

  internal sealed class DefaultErrorBehavior : ErrorBehavior
  {
  }

  internal sealed class DriverErrorFactory : ErrorHelper
  {
    public static DriverException WrapWithDefaultBehavior(ErrorRecord record)
    {
      DriverException result = new DriverException(record).SetBehavior(new DefaultErrorBehavior());
      return result;
    }

    /// <summary>
    /// Returns true when a DriverException carries the marker behavior, and for any
    /// LegacyDriverError; all other errors give false.
    /// </summary>
    public static bool HasDefaultBehavior(ApiException error)
    {
      if (error is DriverException)
      {
        return (((DriverException)error).GetBehavior() is DefaultErrorBehavior);
      }
      else
      {
        return (error is LegacyDriverError);
      }
    }
  }

  internal class ErrorHelpers
  {
  }
}
