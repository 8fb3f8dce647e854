/*
 * Describes SharePoint 2016 limits on top of the 2013 API. Names and URLs may be 400 characters
 * long, fewer characters are prohibited, suffixes and all file types are allowed, and the minimum
 * version is 16.0.3104.1204.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.SharePoint
{
    internal class SharePoint2016Api : SharePointApi2013
    {
        public override string GetUrlPartSignificantForMaxLength(string url)
        {
            var uri = new Uri(url);
            var siteUrl = uri.GetLeftPart(UriPartial.Authority);
            return url.Substring(siteUrl.Length);
        }

        public override int MaxNameLength => 400;

        public override int MaxUrlLength => 400;

        public override bool AllowsSuffixes => true;

        public override IEnumerable<string> ProhibitedCharacters
                                                   => new[] {"*", @"\", ":", "<", ">", "?", "|", "\"", "#", "%"};

        public override IEnumerable<string> ProhibitedPrefixes => new[] { " " };

        public override Version MinVersion => new Version(16, 0, 3104, 1204);

        public override bool SupportsFastFileUpload => false;

        public override bool AllowsAllFileTypes => true;
    }
}
