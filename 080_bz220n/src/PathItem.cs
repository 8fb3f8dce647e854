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
    /// Builds a new table on every call, keyed by OperationMethod values, with an entry only for each non-null
    /// slot. With all slots empty it returns an empty table.
    /// </summary>
    public aZm<OperationMethod, ApiOperation> e() {
        aZm<OperationMethod, ApiOperation> operations = new aZm<OperationMethod, ApiOperation>();
        if (firstOperation != null) {
            operations.q(OperationMethod.CCz, firstOperation);
        }
        if (secondOperation != null) {
            operations.q(OperationMethod.CCg, secondOperation);
        }
        if (thirdOperation != null) {
            operations.q(OperationMethod.CCl, thirdOperation);
        }
        if (this.fourthOperation != null) {
            operations.q(OperationMethod.CCr, this.fourthOperation);
        }
        if (fifthOperation != null) {
            operations.q(OperationMethod.CCs, fifthOperation);
        }
        if (sixthOperation != null) {
            operations.q(OperationMethod.CCx, sixthOperation);
        }
        if (seventhOperation != null) {
            operations.q(OperationMethod.CCt, seventhOperation);
        }
        aZm<OperationMethod, ApiOperation> result = operations;
        return result;
    }
	
    private aZm<string, object> vendorExtensions = new aZm<string,object>();
}
}
