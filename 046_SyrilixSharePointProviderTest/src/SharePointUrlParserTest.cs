/*
 * Unit tests for SharePointUrlParser, which splits a SharePoint address and an optional list
 * parameter into a site address, list name, view name and folder path. Each test passes an input
 * and four expected values to TestParser. The five-argument overload supplies an empty list
 * parameter and forwards to the six-argument overload. That overload builds the parser and asserts
 * all four properties in turn. The cases cover plain site URLs, "Lists" and "Forms" paths,
 * percent-encoded segments, the id, RootFolder and viewid query parameters, the
 * "_layouts/15/start.aspx#" form, and a string with no scheme.
 */
using System;

using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Syrilix.SharePoint.Provider.Test {
    [TestClass]
    public class SharePointUrlParserTest {
        /// <summary>
        /// A URL holding only a site leaves list, view and folder empty and keeps the address
        /// exactly as given, host casing included.
        /// </summary>
        [TestMethod]
        public void ParsingUrlToWeb() => TestParser("http://myCompany.sharepoint.com/sites/mySite", "http://myCompany.sharepoint.com/sites/mySite", string.Empty, string.Empty, string.Empty);

        /// <summary>
        /// A trailing slash on a site-only URL is expected to survive unchanged.
        /// </summary>
        [TestMethod]
        public void ParsingUrlToWebWithTrailingSlash() => TestParser("http://someTextAboutCompanyNames/sites/mySite/", "http://someTextAboutCompanyNames/sites/mySite/", string.Empty, string.Empty, string.Empty);

        /// <summary>
        /// The segment after "Lists" is the list and the last segment is the view; the expected
        /// site address here has a lowercase host and a trailing slash.
        /// </summary>
        [TestMethod]
        public void ParsingListUrl() => TestParser("http://myCompany.sharepoint.com/sites/mySite/Lists/myList/myView.aspx", "http://mycompany.sharepoint.com/sites/mySite/", "myList", "myView.aspx", string.Empty);

        /// <summary>
        /// "%20" in the list segment is expected to be decoded to a space.
        /// </summary>
        [TestMethod]
        public void ParsingUrlEncodedListUrl() => TestParser("http://myCompany.sharepoint.com/sites/mySite/Lists/myList%20WithWhitespace/myView.aspx", "http://mycompany.sharepoint.com/sites/mySite/", "myList WithWhitespace", "myView.aspx", string.Empty);

        /// <summary>
        /// For libraries, the segment directly before "Forms" is the list and everything before it,
        /// sub-site included, is the site.
        /// </summary>
        [TestMethod]
        public void ParsingLibraryUrlWithForms() => TestParser("https://myCompany.sharepoint.com/sites/mySite/mySubSite/MyLibrary/Forms/CustomView.aspx", "https://mycompany.sharepoint.com/sites/mySite/mySubSite/", "MyLibrary", "CustomView.aspx", string.Empty);

        /// <summary>
        /// The site's own "Forms" segment stays in the site address; only the "Forms" next to the
        /// view marks the library.
        /// </summary>
        [TestMethod]
        public void ParsingLibraryUrlWithFormsSiteAndFormsInUrl() => TestParser("https://myCompany.sharepoint.com/sites/mySite/Forms/MyLibrary/Forms/CustomView.aspx", "https://mycompany.sharepoint.com/sites/mySite/Forms/", "MyLibrary", "CustomView.aspx", string.Empty);

        /// <summary>
        /// The decoded id value with the site path and library name removed becomes the folder
        /// path: "/personal/…/DocLib/Kekse/Sub-Folder/$Temp$" leaves "/Kekse/Sub-Folder/$Temp$".
        /// </summary>
        [TestMethod]
        public void ParsingLibraryUrlWithFolderId() => TestParser("https://fabrikam-my.sharepoint.example/personal/jdoe_fabrikam_example/DocLib/Forms/AllItems.aspx?id=%2Fpersonal%2Fjdoe%5Ffabrikam%5Fexample%2FDocLib%2FKekse%2FSub%2DFolder%2F%24Temp%24", "https://fabrikam-my.sharepoint.example/personal/jdoe_fabrikam_example/", "DocLib", "AllItems.aspx", "/Kekse/Sub-Folder/$Temp$");

        /// <summary>
        /// RootFolder is treated like id; the other query parameters do not affect the result.
        /// </summary>
        [TestMethod]
        public void ParsingLibraryUrlWithRootFolder() => TestParser("http://sp-server01.example/sites/rctestenvironment/automatedtest_DELL20140102/FileDump/Forms/AllItems.aspx?RootFolder=%2Fsites%2Frctestenvironment%2Fautomatedtest%5FDELL20140102%2FFileDump%2FMyFolder%2FSend%20Help&InitialTabId=Ribbon%2EDocument&VisibilityContext=WSSTabPersistence", "http://sp-server01.example/sites/rctestenvironment/automatedtest_DELL20140102/", "FileDump", "AllItems.aspx", "/MyFolder/Send Help");

        /// <summary>
        /// A viewid parameter replaces "AllItems.aspx" as the view name, with "%2D" decoded to
        /// hyphens.
        /// </summary>
        [TestMethod]
        public void ParsingLibraryUrlWithViewId() => TestParser("https://fabrikam.sharepoint.example/sites/qscloudconnector/SampleUser/Freigegebene%20Dokumente/Forms/AllItems.aspx?viewid=af77da73%2D2109%2D4b99%2Dbc91%2Dcb51cf33bc71", "https://fabrikam.sharepoint.example/sites/qscloudconnector/SampleUser/", "Freigegebene Dokumente", "af77da73-2109-4b99-bc91-cb51cf33bc71", string.Empty);

        /// <summary>
        /// When the URL itself names a library, its name wins over the list parameter.
        /// </summary>
        [TestMethod]
        public void ParsingLibraryUrlWithDifferentListParameter() => TestParser("ListParameterValue", "https://fabrikam.sharepoint.example/sites/qscloudconnector/ccbestp/MyLibrary/Forms/AllItems.aspx", "https://fabrikam.sharepoint.example/sites/qscloudconnector/ccbestp/", "MyLibrary", "AllItems.aspx", string.Empty);

        /// <summary>
        /// With a site-only URL, the list parameter becomes the list name and the view stays empty.
        /// </summary>
        [TestMethod]
        public void ParsingLibraryUrlWithGivenListParameter() => TestParser("ListParameterValue", "https://fabrikam.sharepoint.example/sites/qscloudconnector/ccbestp/", "https://fabrikam.sharepoint.example/sites/qscloudconnector/ccbestp/", "ListParameterValue", string.Empty, string.Empty);

        /// <summary>
        /// The list parameter is percent-decoded like URL segments.
        /// </summary>
        [TestMethod]
        public void ParsingLibraryUrlWithUrlEncodedListParameter() => TestParser("ListParameterValue%20WithWhitespace", "https://fabrikam.sharepoint.example/sites/qscloudconnector/ccbestp/", "https://fabrikam.sharepoint.example/sites/qscloudconnector/ccbestp/", "ListParameterValue WithWhitespace", string.Empty, string.Empty);

        /// <summary>
        /// For "Lists" URLs only the site path and "/Lists" are removed from RootFolder, so the
        /// folder path still starts with the list name.
        /// </summary>
        [TestMethod]
        public void ParsingListUrlWithRootFolder() => TestParser("http://sp-server01.example/sites/rctestenvironment/automatedtest_DELL20140102/Lists/TestListWithFolder/AllItems.aspx?RootFolder=%2Fsites%2Frctestenvironment%2Fautomatedtest%5FDELL20140102%2FLists%2FTestListWithFolder%2FMyTestFolder&FolderCTID=0x012000E1A8FA96BEFE3D429EDED5B7CAE7EFE0&View={9D55C327-D5BD-4DCC-BAE6-3257BE875B69}&InitialTabId=Ribbon%2EListItem&VisibilityContext=WSSTabPersistence", "http://sp-server01.example/sites/rctestenvironment/automatedtest_DELL20140102/", "TestListWithFolder", "AllItems.aspx", "/TestListWithFolder/MyTestFolder");

        /// <summary>
        /// The list path after "#" is used, and the "_layouts/15/start.aspx" part is dropped from
        /// the site address.
        /// </summary>
        [TestMethod]
        public void ParsingListUrlWithOldFormat() => TestParser("https://fabrikamdev.sharepoint.example/sites/SampleUser/_layouts/15/start.aspx#/Lists/SAPList/AllItems.aspx", "https://fabrikamdev.sharepoint.example/sites/SampleUser/", "SAPList", "AllItems.aspx", string.Empty);

        /// <summary>
        /// A "Forms" segment before "Lists" is treated as part of the site, not as a library
        /// marker.
        /// </summary>
        [TestMethod]
        public void ParsingListUrlWithFormsSubSiteAndList() => TestParser("https://fabrikam.sharepoint.example/sites/qscloudconnector/ccbestp/Forms/Lists/MyList/AllItems.aspx", "https://fabrikam.sharepoint.example/sites/qscloudconnector/ccbestp/Forms/", "MyList", "AllItems.aspx", string.Empty);

        /// <summary>
        /// A list literally named "Lists" must not be confused with the "Lists" marker before it.
        /// </summary>
        [TestMethod]
        public void ParsingListUrlWithFormsSubSiteAndListNamedLists() => TestParser("https://fabrikam.sharepoint.example/sites/qscloudconnector/ccbestp/Forms/Lists/Lists/AllItems.aspx", "https://fabrikam.sharepoint.example/sites/qscloudconnector/ccbestp/Forms/", "Lists", "AllItems.aspx", string.Empty);

        /// <summary>
        /// Same precedence as the library case: the list in the URL beats the parameter.
        /// </summary>
        [TestMethod]
        public void ParsingListUrlWithDifferentListParameter() => TestParser("ListParameterValue", "https://fabrikam.sharepoint.example/sites/qscloudconnector/ccbestp/Lists/MyList/AllItems.aspx", "https://fabrikam.sharepoint.example/sites/qscloudconnector/ccbestp/", "MyList", "AllItems.aspx", string.Empty);

        /// <summary>
        /// A site address ending in "Forms/" with a parameter must not be read as a library path.
        /// </summary>
        [TestMethod]
        public void ParsingListUrlWithSubSiteFormsAndListParameter() => TestParser("MyList", "https://fabrikam.sharepoint.example/sites/qscloudconnector/ccbestp/Forms/", "https://fabrikam.sharepoint.example/sites/qscloudconnector/ccbestp/Forms/", "MyList", string.Empty, string.Empty);

        [TestMethod]
        public void ParsingListUrlWithGivenListParameter() => TestParser("ListParameterValue", "https://fabrikam.sharepoint.example/sites/qscloudconnector/ccbestp/", "https://fabrikam.sharepoint.example/sites/qscloudconnector/ccbestp/", "ListParameterValue", string.Empty, string.Empty);

        /// <summary>
        /// A list named "Forms" under "Lists" is read as the list, not as a library marker.
        /// </summary>
        [TestMethod]
        public void ParsingListUrlWithFormsSubSiteWithListNamedForms() => TestParser("https://fabrikam.sharepoint.example/sites/qscloudconnector/ccbestp/Forms/Lists/Forms/AllItems.aspx", "https://fabrikam.sharepoint.example/sites/qscloudconnector/ccbestp/Forms/", "Forms", "AllItems.aspx", string.Empty);

        /// <summary>
        /// The "#" form combined with RootFolder: the site and library prefix are stripped, leaving
        /// "/Target".
        /// </summary>
        [TestMethod]
        public void ParsingLibraryUrlWithOldFormatAndRootFolder() => TestParser("https://fabrikam.sharepoint.example/sites/qscloudconnector/AutomatedTest_DELL20140102/_layouts/15/start.aspx#/Doclib/Forms/AllItems.aspx?RootFolder=%2Fsites%2Fqscloudconnector%2FAutomatedTest_DELL20140102%2FDoclib%2FTarget", "https://fabrikam.sharepoint.example/sites/qscloudconnector/AutomatedTest_DELL20140102/", "Doclib", "AllItems.aspx", "/Target");

        /// <summary>
        /// "Waldo" has no scheme, so the constructor is expected to throw UriFormatException.
        /// </summary>
        [TestMethod]
        public void ParsingJunk() {
            try {
                TestParser("Waldo", string.Empty, string.Empty, string.Empty, string.Empty);
                // ReSharper disable once PossibleIntendedRethrow
                Assert.Fail("Expected exception was not thrown.");
            } catch (UriFormatException) { }
        }

        /// <summary>
        /// Most cases pass no list parameter, so this overload fills in an empty one.
        /// </summary>
        private static void TestParser(string url, string expectedSiteAddress, string expectedListName, string expectedViewName, string expectedFolderPath) => TestParser(string.Empty, url, expectedSiteAddress, expectedListName, expectedViewName, expectedFolderPath);

        private static void TestParser(string listParameterValue, string url, string expectedSiteAddress, string expectedListName, string expectedViewName, string expectedFolderPath) {
            // All parsing happens in the constructor; the properties are only read afterwards.
            var parser = new SharePointUrlParser(url, listParameterValue);
            Assert.AreEqual(expectedSiteAddress, parser.SiteAddress);
            Assert.AreEqual(expectedListName, parser.ListName);
            Assert.AreEqual(expectedViewName, parser.ViewName);
            Assert.AreEqual(expectedFolderPath, parser.FolderPath);
        }
    }
}
