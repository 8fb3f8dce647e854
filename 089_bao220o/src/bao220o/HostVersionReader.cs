using System.Collections.Generic;
using System.Data.Common;
using EvdeFen.Sql;
using System.Management;
using bao220o.rD;

namespace bao220o
{
  internal class HostVersionReader : bS
  {
    private aUM results = new aUM();

    public HostVersionReader()
    {
    }

    public string GetSupportedVersion(aCF c, aDY d)
    {
      string maxResults = d.dd("maxresults");
      d.eV("maxresults", "");
      string rawXml = d.dd("rawxml");
      string objectType = d.dd("objecttype");
      string objectName = d.dd("objectname");
      d.eV("rawxml", "<?xml version=\"1.0\" ?><?qbxml version=\"6.0\"?><QBXML><QBXMLMsgsRq onError=\"stopOnError\"><HostQueryRq/></QBXMLMsgsRq></QBXML>");
      d.eV("objecttype", "List");
      d.eV("objectname", "Host");
      rS operation = new TTX();
      c.kI(operation, d, this);
      d.eV("rawxml", rawXml);
      d.eV("objecttype", objectType);
      d.eV("objectname", objectName);
      d.eV("maxresults", maxResults);
      string result;
      if (this.results.h() > 0)
      {
        aDY hostRow = (aDY)this.results.i(0);
        int versionCount = hostRow.dy("");
        if (versionCount > -1)
        {
          result = hostRow.ew("supportedqbxmlversion", versionCount - 1);
          return result;
        }
      }
      result = "8.0";
      return result;
    }

    public void py(aDY d)
    {
      this.results.Add(d);
    }
  }
}
