/*
 * Resolves a folder path separated by backslashes or slashes to an ExchangeFolder. GetFolder reads
 * the first segment as a WellKnownFolderName, or prefixes the store root path when it is not one.
 * It then binds that folder, in a delegated mailbox if one is given, and FindFolder walks each
 * later segment by listing child folders and matching display names case-insensitively. The final
 * folder is wrapped with an item type definition chosen from its folder class and with an
 * ExchangeItemLoader that points back to this finder, whose GetChildFolders also serves recursive
 * item queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
	internal class ExchangeFolderFinder
	{
		/// <summary>
		/// First segment "Root" parses as a WellKnownFolderName, and the remaining segments are
		/// walked from there.
		/// </summary>
		private const string ROOT_TOP_OF_INFORMATION_STORE_PATH = @"Root\Top of Information Store\";

		/// <summary>
		/// Alternative display names accepted for the store's top folder when no folder carries
		/// that exact display name.
		/// </summary>
		private static readonly IDictionary<string, IEnumerable<string>> _folderAliases = new Dictionary<string, IEnumerable<string>>
		{
			{"Top of Information Store", new[] {"IPM_SUBTREE", "Oberste Ebene des Informationsspeichers", "Höchste Hierarchiestufe des IS", "Top of Outlook data file", "Top of Personal Folders"}}
		};

		private readonly ExchangeAccess _service;
		private readonly ExchangeItemTypeFactory _itemTypeFactory;
		private readonly PathUtility _pathUtility;

		public ExchangeFolderFinder(ExchangeAccess service, ExchangeItemTypeFactory itemTypeFactory)
		{
			_service = service;
			_itemTypeFactory = itemTypeFactory;
			// Matching is case-insensitive, a path may not start with a separator, and both '\'
			// and '/' split segments.
			_pathUtility = new PathUtility(caseSensitive: false, allowInitialSeparator: false, separators: new[] { '\\', '/' });
		}

		public ExchangeFolder GetFolder(string path, string delegatedMailbox)
		{
			Logger.Write(LoggingLevel.Info, "Searching for exchange-folder at '{0}'.", path);
			List<string> segments = _pathUtility.GetPathSegments(path).ToList();
			if (!segments.Any())
			{
				// A path that yields no segments cannot name a start folder, so the message lists
				// the valid well-known names.
				throw new InvalidOperationException(string.Format(Syrilix_Exchange_Texts.EmptyPathErrorMessage, path, GetValidWellKnownFolders()));
			}
			// Example: "Inbox\Sub" starts with a well-known name and is used as is, while
			// "Projects\Archive" is retried as "Root\Top of Information Store\Projects\Archive".
			// The StartsWith check keeps the prefix from being added more than once.
			if (!GetWellKnownFolderNames().Contains(segments[0], StringComparer.InvariantCultureIgnoreCase)
				&& !path.StartsWith(ROOT_TOP_OF_INFORMATION_STORE_PATH, StringComparison.InvariantCultureIgnoreCase))
			{
				return GetFolder(ROOT_TOP_OF_INFORMATION_STORE_PATH + path, delegatedMailbox);
			}
			WellKnownFolderName folderName = GetWellKnownFolderName(segments[0]);
			// A null or empty delegatedMailbox addresses the service's own mailbox; otherwise the
			// same well-known folder is addressed in the named mailbox.
			FolderId folderId = string.IsNullOrEmpty(delegatedMailbox) ? (FolderId)folderName : new FolderId(folderName, new Mailbox(delegatedMailbox));
			try
			{
				var wellKnownFolder = _service.GetFolder(folderId);
				var firstClassProperties = PropertySet.FirstClassProperties;
				// The WellKnownFolderName property is only requested when the requested server
				// version is at least the version that defines it, by comparing the enum values as
				// integers.
				if ((int) _service.RequestedServerVersion >= (int) FolderSchema.WellKnownFolderName.Version)
				{
					firstClassProperties = new PropertySet(BasePropertySet.FirstClassProperties,
						FolderSchema.WellKnownFolderName);
				}
				wellKnownFolder.Load(firstClassProperties);
				// The full path is passed on; FindFolder skips segment 0 because that folder is
				// already bound.
				return FindFolder(wellKnownFolder, path);
			}
			catch (ServiceRequestException ex)
			{
				// HandleServiceRequestException throws in both of its branches, so nothing is ever
				// returned here.
				throw HandleServiceRequestException(ex);
			}
		}

		private static string GetValidWellKnownFolders()
		{
			return GetWellKnownFolderNames().ToHumanReadable();
		}

		private static IEnumerable<string> GetWellKnownFolderNames()
		{
			return Enum.GetValues(typeof(WellKnownFolderName)).Cast<object>().Select(x => x.ToString());
		}

		private static WellKnownFolderName GetWellKnownFolderName (string folderName)
		{
			try
			{
				return (WellKnownFolderName) Enum.Parse(typeof (WellKnownFolderName), folderName, true);
			}
			catch (ArgumentException ex)
			{
				throw new InvalidOperationException(string.Format(Syrilix_Exchange_Texts.InvalidWellKnownFolderNameErrorMessage, folderName, GetValidWellKnownFolders()), ex);
			}
		}

		private ExchangeFolder FindFolder(Folder currentFolder, string path)
		{
			string[] segments = _pathUtility.GetPathSegments(path).ToArray();
			// Starts at index 1 and replaces currentFolder with the matching child at each step; a
			// missing child ends the walk with an exception.
			for (int childSegment = 1; childSegment < segments.Length; childSegment++)
			{
				currentFolder = GetChildFolder(currentFolder, segments, childSegment);
			}

			// Loads the final folder so that its FolderClass is available to the item type
			// factory.
			currentFolder.Load();

			IExchangeItemTypeDefinition itemTypeDefinition = _itemTypeFactory.Create(path, currentFolder);

			var propertyLoader = new PropertyLoader(_service, itemTypeDefinition);
			return new ExchangeFolder(new ExchangeItemLoader(_service, this, propertyLoader), currentFolder, itemTypeDefinition);
		}

		private Folder GetChildFolder(Folder parentFolder, IList<string> pathSegments, int childSegment)
		{
			IEnumerable<Folder> childFolders = GetChildFolders(parentFolder);

			string folderName = pathSegments[childSegment];
			Folder childFolder = FindFolder(childFolders, folderName);
			if (childFolder != null)
			{
				return childFolder;
			}

			string path = GetChildPath(pathSegments, childSegment);
			// Example: for segments Inbox, A, B with B missing at index 2, GetChildPath combines
			// all three in lower case, and removing the last segment leaves A's path for the
			// message.
			throw new InvalidOperationException(string.Format(Syrilix_Exchange_Texts.FolderNotFoundErrorMessage, folderName, _pathUtility.RemoveLastSegment(path)));
		}

		private static Folder FindFolder(IEnumerable<Folder> folders, string folderName)
		{
			// Materializes the sequence once, because it may be searched twice.
			var folderArray = folders as Folder[] ?? folders.ToArray();
			Folder folder1 = folderArray.FirstOrDefault(x => StringEquals(x.DisplayName, folderName));
			// Try alias only if folder was not found via DisplayName
			if (_folderAliases.ContainsKey(folderName) && folder1 == null)
			{
				// Used only when no display name matched and the key matches exactly, which today
				// means "Top of Information Store"; the first child whose display name is one of
				// its aliases is returned.
				return folderArray.FirstOrDefault(x => _folderAliases[folderName].Contains(x.DisplayName, StringComparer.InvariantCultureIgnoreCase));
			}
			return folder1;
		}

		/// <summary>
		/// Lists only the direct children. ExchangeItemLoader also calls this to descend into
		/// subfolders. The label built first is used only for logging, and prefers the well-known
		/// name from the folder ID, then the loaded WellKnownFolderName property when the server
		/// version supports it, then the display name.
		/// </summary>
		public IEnumerable<Folder> GetChildFolders(Folder parentFolder)
		{
			string folderName = parentFolder.DisplayName;
			if (parentFolder.Id.FolderName != null)
			{
				folderName = $"{parentFolder.Id.FolderName} ({parentFolder.DisplayName})";
			}
			else if ((int) _service.RequestedServerVersion >= (int) FolderSchema.WellKnownFolderName.Version)
			{
				if (parentFolder.WellKnownFolderName != null)
				{
					folderName = parentFolder.WellKnownFolderName.ToString();
				}
			}
			Logger.Write(LoggingLevel.Debug, "Reading child-folders for '{0}'.", folderName);
			try
			{
				// A page size of int.MaxValue requests all children in a single call.
				var folderView = new FolderView(int.MaxValue)
				{
					PropertySet = PropertySet.FirstClassProperties
				};
				FindFoldersResults results = _service.FindFolders(parentFolder.Id, folderView);
				Logger.Write(LoggingLevel.Debug, "{0} child-folders found for '{1}'.", results.Count(), folderName);
				return results;
			}
			catch (ServiceResponseException ex)
			{
				// Server errors are rewrapped with the parent's display name and the server
				// message.
				throw new InvalidOperationException(string.Format(Syrilix_Exchange_Texts.LoadingFolderErrorMessage, parentFolder.DisplayName, ex.Message), ex);
			}
		}

		private string GetChildPath(IEnumerable<string> segments, int childSegment)
		{
			// Keeps the segments up to and including the one that was not found.
			IEnumerable<string> foldersUntilErrorOccurs = segments.Take(childSegment + 1);

			return _pathUtility.Combine(foldersUntilErrorOccurs.ToArray()).ToLower();
		}

		private static bool StringEquals(string string1, string string2)
		{
			return string1.Equals(string2, StringComparison.InvariantCultureIgnoreCase);
		}

		private Exception HandleServiceRequestException(Exception ex)
		{
			// Only an XmlException as the inner cause is turned into an invalid server response
			// message naming the URL; any other exception is thrown again.
			if (!(ex.InnerException is System.Xml.XmlException))
			{
				throw ex;
			}
			throw new InvalidOperationException(string.Format(Syrilix_Exchange_Texts.InvalidServerResponseErrorMessage, _service.Url), ex);
		}
	}
}
