/*
 * Checks the license-request values read from the context and builds a query URL for the license
 * service. It then downloads the reply and writes it as a .lic file into the given directory. When
 * the product key fails the oCm.Ah check, the request becomes a trial request, which needs Name
 * and Email and adds trial parameters. Otherwise the key is sent as the serial number. Download
 * and write failures are rethrown as errors naming the license kind.
 */
namespace ft220W {
  using System;

  /// <summary>
  /// Callback that downloads a license file and stores it in the given directory
  /// </summary>
  internal sealed class TEQ : ENJ {

    public string Mg() {
      return null;
    }

    public void hV(ENQ context) {
      string name = context.aq("Name");
      string email = context.aq("Email");
      string productKey = context.aq("ProductKey");
      string fileLocation = context.aq("FileLocation");
      // A product key flagged by oCm.Ah selects the trial path, and Name and Email are required
      // only on that path.
      bool isTrial = oCm.Ah(productKey);
      if (isTrial) {
        if (oCm.Ah(name)) {
          throw oNz.C("", "The 'Name' is required.");
        }
        if (oCm.Ah(email)) {
          throw oNz.C("", "The 'Email' is required.");
        }
      }
      if (oCm.Ah(fileLocation)) {
        throw oNz.C("", "The 'FileLocation' is required.");
      }
      // A missing location is reported before a location that exists but is not a directory.
      if (!oCm.R(fileLocation)) {
        throw oNz.C("", "The location doesn't exist. '{0}'", new object[1] { fileLocation });
      }
      if (!oCm.fj(fileLocation)) {
        throw oNz.C("", "The FileLocation should be a directory name.");
      }
      string productId = Tzv.eje;
      string productInfo = Tzv.g;
      string licenseFileName = Tzv.U;
      string language = Tzv.H("Lang");
      // A language equal to "en" per oCm.VU, or one flagged by oCm.Ah, uses the bare host. Any
      // other value is appended as a path segment, so "de" gives the host plus "/de".
      string licenseHost = oCm.Ah(language) || oCm.VU("en", language) ? "lic.vendor.example" : ("lic.vendor.example/" + language);
      string licenseKind = isTrial ? "trial license" : "license";
      string nodeId = Tas.G();
      dEB url = new dEB();
      url.lT("").lT(licenseHost).lT("/lic/").lT("?prod=")
        .lT(productId)
        .lT("&nodeid=")
        .lT(nodeId)
        .lT("")
        .lT(productInfo)
        .lT("&uid=")
        .lT(name)
        .lT("&name=")
        .lT(name)
        .lT("&email=")
        .lT(email)
        .lT("&canemail=")
        .lT("0")
        .lT("&c=")
        .lT("1")
        .lT("&setup=")
        .lT("true");
      // Trial requests add a=itrial and exp=0, while keyed requests send the key as sno and use
      // a=xset.
      if (isTrial) {
        url.lT("&a=")
          .lT("itrial");
        url.lT("&exp=")
          .lT("0");
      } else {
        url.lT("&sno=")
          .lT(productKey);
        url.lT("")
          .lT("true");
        url.lT("&a=")
          .lT("xset");
      }
      EsR client = new EsR(null /* delimiterMap */, this /* owner */);
      string licenseData;
      string licensePath;
      try {
        // Only the setup and fetch calls are inside this try, so errors raised later while reading
        // the reply are not wrapped.
        client.MZ("EncodeURL=true");
        client.MM(1);
        client.NO(url.ToString());
      } catch (System.Exception ex) {
        throw oNz.C("", "Unable to download {0} file: {1}", new object[] { licenseKind, oCm.qR(ex), ex });
      }
      licenseData = oCm.qn(client.z());
      // A reply that does not start with REGEDIT4 is rejected before anything is written, so an
      // unexpected reply never reaches disk.
      if (!licenseData.StartsWith("REGEDIT4")) {
        throw oNz.C("", "Invalid {0} data: {1}", new object[2] { licenseKind, licenseData });
      }
      // The file name is Tzv.U plus ".lic", joined to the directory already checked above.
      licensePath = oCm.j(fileLocation, licenseFileName + ".lic");
      try {
        oad.P(oao.a, licenseData, licensePath, 2, false);
      } catch (System.Exception ex) {
        throw oNz.C("", "Unable to write {0} file: {1}", new object[] { licenseKind, oCm.qR(ex), ex });
      }
    }
  }
}
