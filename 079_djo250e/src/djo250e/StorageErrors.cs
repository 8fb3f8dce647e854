using System;

using EvdeFen.Sql;
using EvdeFen.Sql.Command;
using static EvdeFen.Sql.ErrorCodes;
using EvdeFen.Sql.Storage;

namespace djo250e
{

  internal class StorageErrors
  {
    public static LO F()
    {
      return g("DELETE");
    }

    public static LO M()
    {
      return g("COPY");
    }

    public static LO a()
    {
      return g("MOVE");
    }

    public static LO g()
    {
      return g("UPLOAD");
    }

    public static LO g (string operation)
    {
      LO e = yw.a(new EvdeFen.Sql.ErrorRecord.Builder()
                              .WithMessage(TextUtil.bX("The '{0}' operation is not supported for this storage.", operation))
                              .BuildDefaults());
	  return e;
    }

    public static LO F (string message, params object[] args)
    {
      LO e = yw.N(new EvdeFen.Sql.ErrorRecord.Builder ().WithMessage (message, args).BuildDefaults ());
      return e;
    }

    public static LO c (Exception e, string message, params object[] args)
    {
      return yw.cj (e, new EvdeFen.Sql.ErrorRecord.Builder ().WithMessage (message, args).BuildDefaults ());
    }

    public static EvdeFen.Sql.ErrorRecord L (string message, params object[] args)
    {
      EvdeFen.Sql.ErrorRecord e = new EvdeFen.Sql.ErrorRecord.Builder ().WithMessage (message, args).WithCode (327683).BuildDefaults ();
      return e;
    }

    public static LO M (string message, params object[] args)
    {
      LO e = yw.N (L(message, args));
      return e;
    }

    public static LO J (string message, params object[] args)
    {
      LO e = yw.a(new EvdeFen.Sql.ErrorRecord.Builder().WithMessage(message, args).BuildDefaults());
      return e;
    }
  }
}
