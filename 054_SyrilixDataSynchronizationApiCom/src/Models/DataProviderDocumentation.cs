/*
 * Optional documentation details for a data provider: whether it is explicitly documented, plus
 * FAQ and help references.
 */
namespace Syrilix.Data.Synchronization.Api.Common.Models
{
    #region Using directives

    using global::System;
    using global::System.Runtime.Serialization;

    #endregion

    [DataContract]
    public class DataProviderDocumentation
    {
        [DataMember(Name = "isExplicitlyDocumented")]
        public Nullable<bool> IsExplicitlyDocumented { get; }

        /// <summary>
        /// Serialized as "FaqLink" and "HelpLink", capitalized, unlike isExplicitlyDocumented.
        /// </summary>
        [DataMember(Name = "FaqLink")]
        public string FaqLink { get; }

        [DataMember(Name = "HelpLink")]
        public string HelpLink { get; }


        public DataProviderDocumentation(
            Nullable<bool> isExplicitlyDocumented = null, string faqLink = null, string helpLink = null)
        {
            IsExplicitlyDocumented = isExplicitlyDocumented;
            FaqLink = faqLink;
            HelpLink = helpLink;
        }
    }
}
