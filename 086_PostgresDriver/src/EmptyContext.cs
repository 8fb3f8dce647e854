/*
 * Declares a class with no state and only a parameterless constructor.
 */
namespace PostgresDriver {
  internal class EmptyContext {
    public EmptyContext() {
    }
  }
}
