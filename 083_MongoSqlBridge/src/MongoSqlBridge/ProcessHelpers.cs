/*
 * Reports a disabled flag that is always false.
 */
namespace MongoSqlBridge;


internal static class ProcessHelpers
{
  public static bool IsDisabled() { bool disabled = false; return disabled; }
}
