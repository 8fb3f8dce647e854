namespace bz220n {
using bz220n;
/// <summary>
/// Holds up to seven operations for one path, each slot optional.
/// </summary>
internal class PathItem {
    private ApiOperation firstOperation;
    private ApiOperation secondOperation;
    private ApiOperation thirdOperation;
    private ApiOperation sixthOperation;
    private ApiOperation fourthOperation;
    private ApiOperation fifthOperation;
    private ApiOperation seventhOperation;
    
  	
    public ApiOperation L() {
        return firstOperation;
    }
    public void d(ApiOperation value) {
        firstOperation = value;
    }
    public ApiOperation T() {
        return secondOperation;
    }
    public void i(ApiOperation value) {
        secondOperation = value;
    }
    public ApiOperation a() {
        return thirdOperation;
    }
    public void e(ApiOperation value) {
        thirdOperation = value;
    }
    public void S(ApiOperation value) {
        this.fourthOperation = value;
    }
    public void r(ApiOperation value) {
        fifthOperation = value;
    }
    /// <summary>
    /// Builds a new table on every call, keyed by CCl values, with an entry only for each non-null
    /// slot. With all slots empty it returns an empty table.
    /// </summary>
    public aZm<CCl, ApiOperation> e() {
        aZm<CCl, ApiOperation> operations = new aZm<CCl, ApiOperation>();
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
        aZm<CCl, ApiOperation> result = operations;
        return result;
    }
	
    private aZm<string, object> vendorExtensions = new aZm<string,object>();
}
}
