using Syrilix.License.Xml;
using System.Collections.Generic;

namespace Syrilix.License.LicenseFileDefinitions
{
    /// <summary>
    /// This static class has a poperty that returns all known license file versions as 
    /// IEnumerable of IXmlLicenseFileDefinition
    /// </summary>
    public static class LicenseFileVersions
    {
        /// <summary>
        /// Return IEnumerable of all XML license file versions
        /// </summary>
        public static IEnumerable<IXmlLicenseFileDefinition> All 
        { 
            // Each call builds a new array of new definition instances, so callers never share
            // state.
            get 
            { 
                // Listed from newest to oldest; a consumer that takes the first match will try 1.4
                // first.
                return new IXmlLicenseFileDefinition[]
                {
                    new Layer2StandardLicenseVersion1_4(),
                    new Layer2StandardLicenseVersion1_3(),
                    new Layer2StandardLicenseVersion1_2a(),
                    new Layer2StandardLicenseVersion1_2(),
                    new Layer2StandardLicenseVersion1_1(),
                    new Layer2StandardLicenseVersion1()
                }; 
            } 
        }
    }
}
