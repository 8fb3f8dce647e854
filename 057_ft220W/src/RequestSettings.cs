namespace ft220W;


/// <summary>
/// Holds the settings of a request.
/// </summary>
internal class RequestSettings 
{
    /// <summary>
    /// The name is fixed at construction and has no setter.
    /// </summary>
    public RequestSettings(string t) {
        name = t;
    }

    #region GetterSetter		

    private string name;
    public string R() { 
        return name; 
    }

    private string url;
    public string x() { 
        return url; 
    }
    public void u(string setUrl) { 
        url = setUrl; 
    }

    private string signature;
    public string E() { 
        return signature; 
    }
    public void Q(string setSig) { 
        signature = setSig; 
    }

    private string auth;
    public string H() { 
        return auth; 
    }
    public void x(string setAu) { 
        auth = setAu; 
    }

    /// <summary>
    /// Starts as an empty collection, so P never returns null unless y sets null.
    /// </summary>
    private dQh certificates = new dQh();
    public dQh P() { 
        return certificates; 
    }
    public void y(dQh setCert) { 
        certificates = setCert; 
    }

    #endregion
}
