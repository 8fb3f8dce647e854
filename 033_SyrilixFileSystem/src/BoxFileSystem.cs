/*
 * Exposes Box as a FileSystem whose file and directory lookups go through BoxClient. A lookup
 * returns an element wrapping the existing item, or a not-yet-existing element for that path. It
 * throws when the path holds an item of the other kind. Created and last-changed dates are
 * reported as fully available.
 */
using System;
using System.IO;
using Box.V2.Models;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;

namespace Syrilix.FileSystem
{
	public class BoxFileSystem : FileSystem
	{
		private readonly BoxClient _client;
		private readonly ChildRetrieval _childRetrieval;

		public BoxFileSystem(BoxClient client, ChildRetrieval childRetrieval, bool includeFolders, bool recursive)
			: base("", includeFolders, recursive)
		{
			_client = client;
			_childRetrieval = childRetrieval;
		}

		public override FieldAvailability GetCreatedAvailability()
		{
			return FieldAvailability.Full;
		}

		public override FieldAvailability GetLastChangedAvailability()
		{
			return FieldAvailability.Full;
		}

		public override IElement GetFile(string relativePath)
		{
			return GetElement(
				relativePath,
				BoxElement.CreateNonExistingFile,
				BoxElement.CreateExistingFile,
				BoxType.File,
				BoxType.Folder);
		}

		public override IElement GetDirectory(string relativePath)
		{
			return GetElement(
				relativePath,
				BoxElement.CreateNonExistingFolder,
				BoxElement.CreateExistingFolder,
				BoxType.Folder,
				BoxType.File);
		}

		/// <summary>
		/// A path that cannot be resolved gives a non-existing element, which a later write can
		/// create. The opposite kind (file versus folder) is checked first so it gets a specific
		/// message, and any other type gets the generic one.
		/// </summary>
		private IElement GetElement(
			string relativePath,
			Func<BoxClient, string, ChildRetrieval, IElement> createNonExisting,
			Func<BoxClient, BoxItem, ChildRetrieval, IElement> createExisting,
			BoxType expectedType,
			BoxType notExpectedType)
		{
			if (_client.TryLoad(relativePath, out BoxItem item).IsFalse())
			{
				return createNonExisting(_client, relativePath, _childRetrieval);
			}
			if (item.GetItemType() == notExpectedType)
			{
				throw ErrorHandling.CreateException($"Could not read {expectedType} '{relativePath}', since it is a {notExpectedType}!");
			}
			if (item.GetItemType() != expectedType)
			{
				throw ErrorHandling.CreateException($"Could not read {expectedType} '{relativePath}', since it is an item of type '{item.Type}'!");
			}
			return createExisting(_client, item, _childRetrieval);
		}
		public override void Dispose()
		{
			// Disposing the client unhooks its token-refresh handler before the base cleanup runs.
			_client.Dispose();
			base.Dispose();
		}
	}
}
