/*
 * Defines an internal exception with a message and an optional inner exception, and lets it be
 * rebuilt from serialized data.
 */
using Syrilix.Common.Interfaces;
using Syrilix.Diagnostics.Logger;
using Syrilix.Diagnostics.Logger.Interfaces;
using Microsoft.Exchange.WebServices.Data;
using Microsoft.SharePoint.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using XMLHELPER = Syrilix.Common.XmlHelper;

namespace Syrilix.Common
{
    /// <summary>
    /// The debugger treats these members as non-user code, so stepping with Just My Code passes
    /// over them.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class NamingRestrictionViolationException : System.Exception
    {
        public NamingRestrictionViolationException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying failure as InnerException.
        /// </summary>
        public NamingRestrictionViolationException(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization uses this constructor, and the base class restores the message and inner
        /// exception from the stored data.
        /// </summary>
        protected NamingRestrictionViolationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
