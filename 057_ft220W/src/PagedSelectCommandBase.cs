namespace ft220W;

using EvdeFen.Sql;

/// <summary>
/// Provide support for the underlying page retrieval.
/// </summary>
internal abstract class PagedSelectCommandBase : SelectCommandBase 
{
    // --------------------------------------------------- 
    //  Protected Members
    // --------------------------------------------------- 

    protected internal ENJ W;
    protected internal IteratorState cop;
    private int r;

    /// <summary>
    /// Get all of the results from the request result out for processing.
    /// </summary>
    public override void Mp() {
        // Rows per page; 1000 when PageSize is missing or not a number.
        r = oCm.bC(P.hr("PageSize"), 1000);
        TEY stateStore = (TEY) M.aK("StateStore");
        // A stored iterator means an earlier page of this query; it is resumed instead of sending
        // a new request.
        cop = (IteratorState) stateStore.qd("ITERATOR");
        if (cop != null) {
            try {
                cop.X.MU();
            } catch (ENT e) {
                // An oCF error drops the stored iterator so a fresh request starts; other errors
                // end the page when no next-page token is set.
                if (e is oCF) {
                    cop = null;
                } else if (oCm.Ah(M.aq("rows@next"))) {
                    return;
                }
            }
        }
        if (cop != null) {
            j(stateStore);
        } else {
            W();

            if (W == null) {
                W = cnq;
            }

            cop = new IteratorState();

            M.Tr("OpSettings", a);
            cop.X = M.TT(W, P);
            // Timeout defaults to 300 seconds.
            int timeout = oCm.bC(P.hr("Timeout"), 5 * 60);
            cop.X.hp(timeout);

            // Example: the default page size of 1000 gives a buffer of 5000.
            cop.X.hS(r * 5);

            cop.X.hq(1);
            stateStore.wK("ITERATOR", cop);
            j(stateStore);
        }
    }

    private void j(TEY stateStore) {
        try {
            A();
        } catch (ENT) {
            // A failed page removes the stored iterator so the next call starts over.
            stateStore.qM("ITERATOR");
            throw;
        }
    }

    /// <summary>
    /// Process each piece of data in the full search result set.
    /// </summary>
    public virtual void A() {
        // Stops at the page size or when the iterator runs out, whichever comes first.
        for (int i = 0; cop.X.MU() && i < r; i ++) {
            cop.X.hd(M);
        }
    }

    /// <summary>
    /// Initializes a new instance of the PagedSelectCommandBase class.
    /// </summary>
    protected PagedSelectCommandBase()
    {
    }
}
