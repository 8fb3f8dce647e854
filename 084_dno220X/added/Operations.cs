namespace dno220X
{
    // The operations the part registers under its script names; where the part holds the operation under its
    // own name, the registered name derives from it.

    /// <summary>netsuiteAddList.</summary>
    internal class BEq : AddListOperation { }

    /// <summary>netsuiteAddListAsync.</summary>
    internal class BEB : AddListAsyncOperation { }

    /// <summary>netsuiteAttach.</summary>
    internal class BEE : AttachOperation { }

    /// <summary>netsuiteAttachRelationship (a contact attached with a role).</summary>
    internal class BEn : AttachContactOperation { }

    /// <summary>netsuiteCheckAsyncStatus.</summary>
    internal class BEx : CheckAsyncStatusOperation { }

    /// <summary>netsuiteDeleteList.</summary>
    internal class BEi : DeleteListOperation { }

    /// <summary>netsuiteDeleteListAsync.</summary>
    internal class BEA : DeleteListAsyncOperation { }
}
