/*
 * Shortens the file name of a path so that name plus extension fit within MaxLength, parsing the
 * value with FilePath on the configured separator and cutting only the name part. Null, empty and
 * short-enough values pass unchanged. Longer ones throw NamingRestrictionViolationException when
 * ThrowException is set and are truncated otherwise.
 */
namespace Syrilix.Common
{
    public class FileNameWithExtensionLengthEnforcer : ItemLengthEnforcer
    {
        private readonly char _separator;

        public FileNameWithExtensionLengthEnforcer(int maxLength, char separator) : this(maxLength, separator, false)
        {
        }

        public FileNameWithExtensionLengthEnforcer(int maxLength, char separator, bool throwException)
            : base(maxLength, throwException)
        {
            _separator = separator;
        }

        protected override string GetEscapedValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            FilePath filePath = FilePath.Create(value, _separator);

            if (filePath.FileNameWithExtension.Length <= MaxLength)
            {
                return value;
            }

            if (ThrowException)
            {
                throw ErrorHandling.CreateException<NamingRestrictionViolationException>(
                    "Value exceeds the maximum length of {0} characters: {1}", MaxLength, value);
            }

            // Reserves the extension length plus one joining character; e.g. name "report2024",
            // extension "txt" and MaxLength 8 give 4, and the name is cut to "repo".
            int extensionMark = string.IsNullOrEmpty(filePath.Extension) ? 0 : filePath.Extension.Length + 1;
            // This check throws regardless of ThrowException; an extension that exactly fills
            // MaxLength passes and leaves an empty name.
            if (MaxLength - extensionMark < 0)
            {
                throw ErrorHandling.CreateException<NamingRestrictionViolationException>(
                    "The extension of the file '{0}' exceeds the maximum filename length of {1} characters. As only the name of the file (not the extension) can be shortened, this file can not be uploaded.",
                    value, MaxLength);
            }

            filePath.FileName = filePath.FileName.Substring(0, MaxLength - extensionMark);

            return filePath.ToString();
        }
    }
}
