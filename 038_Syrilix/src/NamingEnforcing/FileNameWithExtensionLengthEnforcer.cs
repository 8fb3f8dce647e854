/*
 * Keeps a file's name plus extension within MaxLength by cutting characters from the end of the
 * name and leaving the extension and the rest of the path untouched. Example: with MaxLength 8 and
 * an extension "txt", four characters are reserved for the extension, so the name is cut to its
 * first four characters.
 */
using Syrilix.Common;
using Syrilix.Common.Exceptions;
using Syrilix.CloudConnector.Common;

namespace Syrilix.NamingEnforcing
{
    internal class FileNameWithExtensionLengthEnforcer : ItemLengthEnforcer
    {
        private readonly char _separator;

        public FileNameWithExtensionLengthEnforcer(int maxLength, char separator) : this(maxLength, separator, false)
        {
        }

        public FileNameWithExtensionLengthEnforcer(int maxLength, char separator, bool throwException) : base(maxLength, throwException)
        {
            _separator = separator;
        }

        protected override string GetEscapedValue(string valueToEnforce, string originalValue)
        {
            if (string.IsNullOrEmpty(valueToEnforce))
            {
                return valueToEnforce;
            }

            FilePath filePath = FilePath.Create(valueToEnforce, _separator);
            if (filePath.FileNameWithExtension.Length <= MaxLength)
            {
                return valueToEnforce;
            }

            // In throwing mode any over-length value is rejected before shortening is tried.
            if (ThrowException)
            {
                throw ErrorHandling.CreateException<NamingRestrictionViolationException>("Value exceeds the maximum length of {0} characters: {1}", MaxLength, valueToEnforce);
            }

            // When an extension exists, its length plus one is reserved. The name can use only the
            // rest of MaxLength.
            int extentionLength = string.IsNullOrEmpty(filePath.Extension) ? 0 : filePath.Extension.Length + 1;
            // When nothing is left for the name, the method throws even if ThrowException is
            // false, because no cut can make the value fit. When exactly zero is left, the name is
            // cut to an empty string.
            if (MaxLength - extentionLength < 0)
            {
                throw ErrorHandling.CreateException<NamingRestrictionViolationException>("The extension of the file '{0}' exceeds the maximum filename length of {1} characters. As only the name of the file (not the extension) can be shortened, this file can not be uploaded.", valueToEnforce, MaxLength);
            }

            filePath.FileName = filePath.FileName.Substring(0, MaxLength - extentionLength);

            return filePath.ToString();
        }
    }
}
