/*
 * Applies the inherited FileNameUniquenessEnforcer escaping to the name-plus-extension part of a
 * path only: the value is split with FilePath on Separator, the base result replaces
 * FileNameWithExtension, and the path is rebuilt, so any folder part is never passed to the base
 * rule.
 */
using System.Collections.Generic;

namespace Syrilix.Common
{
    public class FileNameWithExtensionUniquenessEnforcer : FileNameUniquenessEnforcer
    {
        public FileNameWithExtensionUniquenessEnforcer(IEnumerable<string> otherElements, char separator, int maxLength)
            : this(otherElements, separator, maxLength, false)
        {
        }

        public FileNameWithExtensionUniquenessEnforcer(IEnumerable<string> otherElements, char separator, int maxLength,
            bool throwException) : base(otherElements, separator, maxLength, throwException)
        {
        }

        protected override string GetEscapedValue(string value)
        {
            FilePath filePath = FilePath.Create(value, Separator);
            filePath.FileNameWithExtension = base.GetEscapedValue(filePath.FileNameWithExtension);

            return filePath.ToString();
        }
    }
}
