using System.Windows.Forms.Design;
using System.Runtime.CompilerServices;

namespace App.BingAdo
{
  /*
   * Holds a flag that is raised when a stop is requested.
   */
  internal class StopSignal
  {
    

    /// <summary>
    /// volatile makes a write from one thread visible to reads on other threads without a lock.
    /// </summary>
    private volatile bool stopRequested = false;

    

    
    /// <summary>
    /// The flag is only ever set, never reset here, so a stop request stays in force for the life
    /// of this instance.
    /// </summary>
    public void RequestStop()
    {
      this.stopRequested = true;
    }
  }
}
