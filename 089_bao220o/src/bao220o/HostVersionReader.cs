/*
 * Asks the host for its supported versions. It swaps a fixed host-query request into the caller's
 * parameters, runs it through RawXmlOperation with this object as receiver, and puts the four
 * swapped values back after the call returns. Response rows arrive through py into results.
 */
using System.Collections.Generic;
using System.Data.Common;
using EvdeFen.Sql;
using System.Management;
using bao220o.rD;

namespace bao220o
{
  internal class HostVersionReader : IRowReceiver
  {
    private ObjectList results = new ObjectList();

    public HostVersionReader()
    {
    }

    public string GetSupportedVersion(OperationContext c, NamedValues d)
    {
      string maxResults = d.dd("maxresults");
      // maxresults is blanked for the host query and put back afterwards.
      d.eV("maxresults", "");
      string rawXml = d.dd("rawxml");
      string objectType = d.dd("objecttype");
      string objectName = d.dd("objectname");
      d.eV("rawxml", "<?xml version=\"1.0\" ?><?qbxml version=\"6.0\"?><QBXML><QBXMLMsgsRq onError=\"stopOnError\"><HostQueryRq/></QBXMLMsgsRq></QBXML>");
      d.eV("objecttype", "List");
      d.eV("objectname", "Host");
      IQbOperation operation = new RawXmlOperation();
      c.kI(operation, d, this);
      d.eV("rawxml", rawXml);
      d.eV("objecttype", objectType);
      d.eV("objectname", objectName);
      d.eV("maxresults", maxResults);
      string result;
      if (this.results.h() > 0)
      {
        NamedValues hostRow = (NamedValues)this.results.i(0);
        int versionCount = hostRow.dy("");
        // The last entry of the supportedqbxmlversion list is returned, e.g. a count of 3 selects
        // index 2.
        if (versionCount > -1)
        {
          result = hostRow.ew("supportedqbxmlversion", versionCount - 1);
          return result;
        }
      }
      // With no result rows, or a count below 0, a fixed default string is returned.
      result = "8.0";
      return result;
    }

    public void py(NamedValues d)
    {
      this.results.Add(d);
    }
  }
}
