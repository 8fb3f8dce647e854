/*
 * Abstract multi-bulk base that adds cursor reading and writing for scan-style commands to the
 * array-reply handling.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal abstract class ScanCommandBase : MultiBulkCommand
    {
        internal abstract void SetCursor(string cursor);
        internal abstract string GetCursor();
        protected internal ScanCommandBase(string[] args) : base(args)
        {
        }
    }
}
