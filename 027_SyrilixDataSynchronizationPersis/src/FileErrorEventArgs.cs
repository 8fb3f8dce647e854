/*
 * Error event arguments that also carry the path of the file whose loading failed; the storage
 * classes raise them through LoadingErrorOcurred.
 */
using System;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;

namespace Syrilix.Data.Synchronization.Persistence
{
    internal class FileErrorEventArgs : ErrorEventArgs
    {
        public FileErrorEventArgs(string fileName, Exception error)
            : base(error)
        {
            FileName = fileName;
        }

        #region Public Properties

        public string FileName { get; private set; }

        #endregion
    }
}
