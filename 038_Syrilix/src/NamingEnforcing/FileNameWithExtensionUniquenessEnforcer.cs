/*
 * Passes only the name-with-extension part of a path to the base uniqueness enforcer, together
 * with the matching part of the original value. It then writes the result back into the parsed
 * path, so the directory part is kept as it was. The fileExists callback, item path, separator and
 * maximum length go to the base constructor unchanged.
 */
using System;
using Syrilix.Common;
using Syrilix.Common.Exceptions;
using Syrilix.CloudConnector.Common;

namespace Syrilix.NamingEnforcing
{
    internal class FileNameWithExtensionUniquenessEnforcer : FileNameUniquenessEnforcer
    {
        public FileNameWithExtensionUniquenessEnforcer(Func<string, bool> fileExists, string itemPath, char separator, int maxLength) : this(fileExists, itemPath, separator, maxLength, false)
        {
        }

        public FileNameWithExtensionUniquenessEnforcer(Func<string, bool> fileExists, string itemPath, char separator, int maxLength, bool throwException) : base(fileExists, itemPath, separator, maxLength, throwException)
        {
        }

        protected override string GetEscapedValue(string valueToEnforce, string originalValue)
        {
            FilePath newFilePath = FilePath.Create(valueToEnforce, Separator);
            FilePath originalFilePath = FilePath.Create(originalValue, Separator);

            newFilePath.FileNameWithExtension = base.GetEscapedValue(newFilePath.FileNameWithExtension, originalFilePath.FileNameWithExtension);

            return newFilePath.ToString();
        }
    }
}
