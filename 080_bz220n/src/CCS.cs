/*
 * Holds up to seven CCi operations, one per slot. Only the first three slots have both a getter
 * and a setter. The e method gathers the non-null slots into a new aZm, each stored under its own
 * CCl constant in a fixed order.
 */
namespace bz220n {
using bz220n;
internal class CCS {
    private CCi firstOperation;
    private CCi secondOperation;
    private CCi thirdOperation;
    private CCi sixthOperation;
    private CCi fourthOperation;
    private CCi fifthOperation;
    private CCi seventhOperation;
    
  	
    public CCi L() {
        CCi result = firstOperation;
        return result;
    }
    public void d(CCi value) {
        firstOperation = value;
    }
    public CCi T() {
        CCi result = secondOperation;
        return result;
    }
    public void i(CCi value) {
        secondOperation = value;
    }
    public CCi a() {
        CCi result = thirdOperation;
        return result;
    }
    public void e(CCi value) {
        thirdOperation = value;
    }
    /// <summary>
    /// The fourth and fifth slots can only be written here; they are read back only through e.
    /// </summary>
    public void S(CCi value) {
        this.fourthOperation = value;
    }
    public void r(CCi value) {
        fifthOperation = value;
    }
    /// <summary>
    /// Builds a fresh aZm on every call and skips null slots. For example, a CCS with only the
    /// first and fifth slots set yields two entries, stored under CCz and CCs.
    /// </summary>
    public aZm<CCl, CCi> e() {
        aZm<CCl, CCi> operations = new aZm<CCl, CCi>();
        if (firstOperation != null) {
            operations.q(CCl.CCz, firstOperation);
        }
        if (secondOperation != null) {
            operations.q(CCl.CCg, secondOperation);
        }
        if (thirdOperation != null) {
            operations.q(CCl.CCl, thirdOperation);
        }
        if (this.fourthOperation != null) {
            operations.q(CCl.CCr, this.fourthOperation);
        }
        if (fifthOperation != null) {
            operations.q(CCl.CCs, fifthOperation);
        }
        if (sixthOperation != null) {
            operations.q(CCl.CCx, sixthOperation);
        }
        if (seventhOperation != null) {
            operations.q(CCl.CCt, seventhOperation);
        }
        aZm<CCl, CCi> result = operations;
        return result;
    }
	
    private aZm<string, object> vendorExtensions = new aZm<string,object>();
}
}
