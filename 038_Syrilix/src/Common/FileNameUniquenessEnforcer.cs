/*
 * Naming restriction that makes a file name unique inside the folder _itemPath. A value equal to
 * its original is returned as it is. Otherwise the candidate path is tested against the current
 * transfer, against values already enforced in the transfer, and against the fileExists callback.
 * On a collision the enforcer throws, or it retries with a counter added to the base file name.
 * Once adding the counter would exceed the maximum length, it overwrites the end of the name
 * instead. Each attempt starts again from the base name, not from the previous candidate.
 */
using System;
using System.Globalization;
using Syrilix.CloudConnector.Common;
using Syrilix.NamingEnforcing;

namespace Syrilix.Common
{
	internal class FileNameUniquenessEnforcer : RestrictionEnforcer
	{
		private readonly int _maxLength;

		protected readonly char Separator;

		private readonly Func<string, bool> _fileExists;

		private readonly string _itemPath;

		private readonly PathUtility _pathUtility;

		private readonly ElementStorage _elementStorage;

		public FileNameUniquenessEnforcer(Func<string, bool> fileExists, string itemPath, char separator, int maxLength, bool throwException)
			: base(throwException)
		{
			_fileExists = fileExists;
			_itemPath = (string.IsNullOrEmpty(itemPath) ? string.Empty : itemPath);
			Separator = separator;
			_maxLength = maxLength;
			// A backslash separator selects file-system path rules; every other separator selects
			// URL rules.
			_pathUtility = GetPathUtilityFromSeparator();
			_elementStorage = ElementStorage.Get();
		}

		private PathUtility GetPathUtilityFromSeparator()
		{
			if (Separator == '\\')
			{
				return PathUtility.FilePath;
			}
			return PathUtility.Url;
		}

		public FileNameUniquenessEnforcer(Func<string, bool> fileExists, string itemPath, char separator, int maxLength)
			: this(fileExists, itemPath, separator, maxLength, throwException: false)
		{
		}

		protected override string GetEscapedValue(string valueToEnforce, string originalValue)
		{
			return GetUniqueFilePath(valueToEnforce, originalValue).ToString();
		}

		private FilePath GetUniqueFilePath(string valueToEnforce, string originalValue)
		{
			// Values left unchanged by earlier steps skip the existence check entirely.
			if (valueToEnforce.Equals(originalValue))
			{
				return FilePath.Create(valueToEnforce, Separator);
			}
			// Three separate FilePath objects: the first keeps the base name, the second is
			// changed on each attempt, and the third only feeds the error message.
			return GetUniqueFilePath(FilePath.Create(valueToEnforce, Separator), FilePath.Create(valueToEnforce, Separator), FilePath.Create(originalValue, Separator), 0);
		}

		private FilePath GetUniqueFilePath(FilePath filePathToEnforce, FilePath newFilePath, FilePath originalFilePath, int counter)
		{
			string path = _pathUtility.Combine(_itemPath, newFilePath.FileNameWithExtension);
			// The candidate is accepted if it is the file currently in transfer (compared
			// case-insensitively), or if no enforced value in the transfer claims it and it does
			// not exist.
			if (_elementStorage.CurrentFileInTransfer.EqualsIgnoreCase(path) || (!_elementStorage.EnforcedValueAlreadyInTransfer(path) && !_fileExists.Invoke(path)))
			{
				return newFilePath;
			}
			// In throwing mode the first collision aborts, and no counter is tried.
			if (ThrowException)
			{
				throw ErrorHandling.CreateException<NamingRestrictionViolationException>("The file '{0}' already exists.", originalFilePath.ToString());
			}
			// The counter starts at 0, so "report" is tried as "report0", then "report1", and so
			// on.
			string text = counter.ToString(CultureInfo.InvariantCulture);
			// The length of the whole path plus the counter's digits is compared with the limit.
			// With a limit of 10 and a path of length 9, "0" is appended (10 ≤ 10), but "10" would
			// need 11, so characters are replaced instead.
			if (filePathToEnforce.Length + text.Length <= _maxLength)
			{
				return GetAppendedUniqueFilePath(filePathToEnforce, newFilePath, originalFilePath, text, counter + 1);
			}
			return GetReplacedUniqueFilePath(filePathToEnforce, newFilePath, originalFilePath, text, counter + 1);
		}

		private FilePath GetReplacedUniqueFilePath(FilePath filePathToEnforce, FilePath newFilePath, FilePath originalFilePath, string replacement, int nextCounter)
		{
			if (filePathToEnforce.FileName.Length < replacement.Length)
			{
				throw ErrorHandling.CreateException<NamingRestrictionViolationException>("The filename '{0}' for the full URI '{1}' can not be made unique. The next possible modification would exceed the maximum URI length '{2}'.", filePathToEnforce.FileName, filePathToEnforce.ToString(), _maxLength);
			}
			// The counter overwrites the last characters of the base name, so "report" with "12"
			// becomes "repo12"; a name shorter than the counter's digits cannot be shortened and
			// throws above.
			newFilePath.FileName = filePathToEnforce.FileName.Substring(0, filePathToEnforce.FileName.Length - replacement.Length) + replacement;
			return GetUniqueFilePath(filePathToEnforce, newFilePath, originalFilePath, nextCounter);
		}

		private FilePath GetAppendedUniqueFilePath(FilePath filePathToEnforce, FilePath newFilePath, FilePath originalFilePath, string replacement, int nextCounter)
		{
			newFilePath.FileName = filePathToEnforce.FileName + replacement;
			return GetUniqueFilePath(filePathToEnforce, newFilePath, originalFilePath, nextCounter);
		}
	}
}
