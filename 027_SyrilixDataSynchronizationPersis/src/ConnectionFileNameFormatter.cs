/*
 * Maps a connection definition to and from its storage file name: the connection name plus ".xml"
 * in one direction, and the file name without directory or extension in the other. The Mask
 * "*.xml" is the search pattern the one-file-per-element storage uses to find these files.
 */
using System;
using System.IO;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Persistence
{
    internal class ConnectionFileNameFormatter : IFileNameFormatter<ConnectionDefinition>
    {
        #region Constants

        private const string EXTENSION = ".xml";

        #endregion

        #region IFileNameFormatter<ConnectionDefinition> Members

        public string Mask => "*" + EXTENSION;

        public string GetFileName(ConnectionDefinition element)
        {
            ErrorHandling.CheckForNull(nameof(element), element);

            if (string.IsNullOrEmpty(element.Name))
            {
                throw new ArgumentOutOfRangeException(nameof(element), "The connection name can not be null or empty!");
            }

            return element.Name + EXTENSION;
        }

        public void SetFileName(ConnectionDefinition element, string fileName)
        {
            ErrorHandling.CheckForNull(nameof(element), element);
            ErrorHandling.CheckForNull(nameof(fileName), fileName);

            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentOutOfRangeException(nameof(fileName), "The parameter can not be empty!");
            }

            // Both directory and extension are stripped, so "C:\Data\Orders.xml" gives the name
            // "Orders", which GetFileName turns back into "Orders.xml".
            element.Name = Path.GetFileNameWithoutExtension(fileName);
        }

        #endregion
    }
}
