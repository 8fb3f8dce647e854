using System;
using System.Runtime.Serialization;

using Syrilix.License.Base.Exceptions;

namespace Syrilix.SharePoint.Base.License
{
    /// <summary>
    /// Die Klasse LicenseFileNotFoundException stellt eine Ausnahme dar, die im Fehlerfall ausgegeben wird, falls eine 
    /// Lizenzdatei nicht gefunden wird.
    /// </summary>
    [Serializable]
    public class LicenseFileNotFoundException : LicenseException
    {
        ///<summary>
        /// Initialisiert eine neue Instanz der LicenseFileNotFoundException-Klasse.
        ///</summary>
        public LicenseFileNotFoundException()
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der LicenseFileNotFoundException-Klasse.
        /// </summary>
        /// <param name="message">Eine Nachricht, die die Ausnahme beschreibt.</param>
        public LicenseFileNotFoundException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der LicenseFileNotFoundException-Klasse mit der angegebenen 
        /// Fehlermeldung und einem Verweis auf die innere Ausnahme, die diese Ausnahme ausgelöst hat.
        /// </summary>
        /// <param name="message">Die Fehlermeldung, in der der Grund für die Ausnahme angegeben wird.</param>
        /// <param name="innerException">
        /// Die Ausnahme, die die aktuelle Ausnahme ausgelöst hat. 
        /// Bei einem NULL-Verweis für innerException wird die aktuelle Ausnahme ohne innere Ausnahme ausgelöst.
        /// </param>
        public LicenseFileNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der LicenseFileNotFoundException-Klasse mit serialisierten Daten.
        /// </summary>
        /// <param name="info">
        /// Das SerializationInfo-Objekt, das die serialisierten Objektdaten zu der Ausnahme enthält.
        /// </param>
        /// <param name="context">
        /// Der StreamingContext mit den Kontextinformationen zu der Quelle oder dem Ziel.
        /// </param>
        protected LicenseFileNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
