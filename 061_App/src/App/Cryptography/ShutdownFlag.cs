/*
 * Records a one-way signal in a volatile field that Signal sets to true.
 */
namespace App.Cryptography {
  internal class ShutdownFlag {
    private volatile bool signaled = false;
    public void Signal() {
      signaled = true;
    }
  }
}
