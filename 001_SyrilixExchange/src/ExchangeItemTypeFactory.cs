/*
 * Chooses and caches an item type definition from a folder's class. The key is the lower-cased
 * first two dot-separated parts of FolderClass. A known key builds a typed definition through a
 * registered factory, and any other key gets an UnknownItemTypeDefinition. Each key's definition
 * is created once and then shared by all folders that have that key.
 */
using System;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
	internal class ExchangeItemTypeFactory
	{
		private readonly ExchangeAccess _service;

		/// <summary>
		/// Keys must be lower case with two parts, matching what GetFolderTypeKey produces.
		/// </summary>
		private readonly IDictionary<string, Func<IExchangeItemTypeDefinition>> _itemTypeFactories = new Dictionary
			<string, Func<IExchangeItemTypeDefinition>>();

		private readonly IDictionary<string, IExchangeItemTypeDefinition> _itemTypes = new Dictionary
			<string, IExchangeItemTypeDefinition>();

		public ExchangeItemTypeFactory(ExchangeAccess service)
		{
			_service = service;
			// Sticky notes reuse EmailMessage but with ItemType.Note, which selects
			// NoteDefinition.
			_itemTypeFactories.Add("ipf.stickynote", () => CreateItemType<EmailMessage>(ItemType.Note));
			_itemTypeFactories.Add("ipf.note", () => CreateItemType<EmailMessage>(ItemType.Mail));
			_itemTypeFactories.Add("ipf.appointment", () => CreateItemType<Appointment>(ItemType.Calendar));
			_itemTypeFactories.Add("ipf.contact", () => CreateItemType<Contact>(ItemType.Contact));
			_itemTypeFactories.Add("ipf.task", () => CreateItemType<Task>(ItemType.Task));
		}

		private ExchangeItemTypeDefinition<T> CreateItemType<T>(ItemType itemType) where T : Item
		{
			// Calendar, Note and Contact get specialized definitions; Mail and Task use the
			// generic one.
			switch (itemType)
			{
				case ItemType.Calendar:
					return new AppointmentDefinition<T>(_service);
				case ItemType.Note:
					return new NoteDefinition<T>(_service);
				case ItemType.Contact:
					return new ContactDefinition<T>(_service);
				default:
					return new ExchangeItemTypeDefinition<T>(_service, itemType);
			}
		}

		public IExchangeItemTypeDefinition Create(string path, Folder folder)
		{
			// A null FolderClass counts as empty, which yields the key "" and so an unknown type.
			string folderClass = folder.FolderClass ?? string.Empty;
			string key = GetFolderTypeKey(folderClass);
			IExchangeItemTypeDefinition itemTypeDefinition;
			// A cached definition is returned even for a different path, so an unknown type keeps
			// the path of the first folder that created it.
			if (_itemTypes.TryGetValue(key, out itemTypeDefinition))
			{
				return itemTypeDefinition;
			}
			// The unknown definition is the default and is replaced when a factory exists for the
			// key.
			itemTypeDefinition = new UnknownItemTypeDefinition(_service, path, folderClass);
			Func<IExchangeItemTypeDefinition> factoryMethod;
			if (_itemTypeFactories.TryGetValue(key, out factoryMethod))
			{
				itemTypeDefinition = factoryMethod();
			}
			_itemTypes.Add(key, itemTypeDefinition);
			return _itemTypes[key];
		}

		private static string GetFolderTypeKey(string folderClass)
		{
			// Example: "IPF.Appointment.Birthday" gives "ipf.appointment", while "IPF" alone has
			// one part and gives "".
			string[] folderClassParts = folderClass.ToLower().Split('.');
			string key = string.Empty;
			if (folderClassParts.Length > 1)
			{
				key = folderClassParts[0] + "." + folderClassParts[1];
			}
			return key;
		}
	}
}
