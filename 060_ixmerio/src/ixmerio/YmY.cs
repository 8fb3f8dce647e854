/*
 * Declares an empty internal class with only a parameterless constructor.
 */
using ixmerio;

namespace ixmerio {
  internal class YmY {
     public YmY(){
       
     }
  }
}
