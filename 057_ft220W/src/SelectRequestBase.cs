namespace ft220W;


/// <summary>
/// Provides the select request of the data source.
/// </summary>
internal abstract class SelectRequestBase : TzU, ENJ, EzB, Esa 
{
    // --------------------------------------------------- 
    //  Protected Members
    // --------------------------------------------------- 
    protected internal int F = 0;
    protected internal string R;
    protected internal TER q;

    #region IExecutionQuery

    public virtual void hV(ENQ query) {
        MU(query);
        //get url.
        Mp();
    }

    public virtual void MU(ENQ query)  {
        this.dT(query);
        t = "/";
        cnp = "get";
        // The "rows@next" value is read before Mp runs.
        R = P.hr("rows@next");
        q = (TER) M.aK("PageProvider");
    }

    public virtual void Mp()  {
        Mq();
        a.eI(this.C);
        a.Q(t);
        a.u(cnp);
        this.E(cnq, P, (ENJ) this, a);
    }

    public string Mg() { 
        return null; 
    }

    public virtual void aM(ENI resultSet) {
        // F counts the result sets received by this request.
        F++;
        i(resultSet);
        A(resultSet);
        L(resultSet);
    }

    #endregion

    #region IResultSet

    public virtual void A(ENI resultSet) {
        //nothing.
    }

    public virtual void i(ENI resultSet) {
        //nothing.
    }

    public virtual void L(ENI resultSet) {
        // Hands the result set to M once the hooks above have run.
        M.dq();
    }

    #endregion

    public abstract void Mq(); //get url and entity.

    /// <summary>
    /// Initializes a new instance of the SelectRequestBase class.
    /// </summary>
    protected SelectRequestBase()
    {
    }
}
