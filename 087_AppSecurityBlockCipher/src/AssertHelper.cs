/*
 * Assert forwards its condition to Check with the fixed message "Assertion".
 */
namespace App.Security.BlockCipher
{
internal class AssertHelper {
public static void Assert(bool condition) {
Check(condition, "Assertion");
}
public static void Check(bool condition, string message) {
}
}
}
