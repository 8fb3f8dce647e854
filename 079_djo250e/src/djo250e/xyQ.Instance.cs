/*
 * Exposes a shared static xyQ instance, built through jhV's parameterless constructor.
 */
namespace djo250e {
    internal sealed partial class xyQ : jhV {
        
        public xyQ() : 
                base() {
        }
        public static xyQ x = new xyQ();
    }
    
}
