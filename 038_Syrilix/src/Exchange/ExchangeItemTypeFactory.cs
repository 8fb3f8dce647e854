/*
 * Maps a folder's class to an item-type definition and caches one definition per class key. The
 * key is made of the first two dot-separated parts of the lowercased FolderClass. Five keys have
 * factories, and any other key gets an UnknownItemTypeDefinition. Calendar, note and contact types
 * get dedicated definition classes; mail and task use the generic one.
 */
using System;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal class ExchangeItemTypeFactory
    {
        private readonly ExchangeService _service;

        private readonly IDictionary<string, Func<IExchangeItemTypeDefinition>> _itemTypeFactories = new Dictionary<string, Func<IExchangeItemTypeDefinition>>();

        private readonly IDictionary<string, IExchangeItemTypeDefinition> _itemTypes = new Dictionary<string, IExchangeItemTypeDefinition>();

        public ExchangeItemTypeFactory(ExchangeService service)
        {
            _service = service;

            // Sticky notes and mail both use EmailMessage, but ItemType.Note routes sticky notes
            // to NoteDefinition.
            _itemTypeFactories.Add("ipf.stickynote", () => CreateItemType<EmailMessage>(ItemType.Note));
            _itemTypeFactories.Add("ipf.note", () => CreateItemType<EmailMessage>(ItemType.Mail));
            _itemTypeFactories.Add("ipf.appointment", () => CreateItemType<Appointment>(ItemType.Calendar));
            _itemTypeFactories.Add("ipf.contact", () => CreateItemType<Contact>(ItemType.Contact));
            _itemTypeFactories.Add("ipf.task", () => CreateItemType<Task>(ItemType.Task));
        }

        private ExchangeItemTypeDefinition<T> CreateItemType<T>(ItemType itemType) where T : Item
        {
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
            string folderClass = folder.FolderClass ?? string.Empty;
            string folderTypeKey = GetFolderTypeKey(folderClass);

            IExchangeItemTypeDefinition itemTypeDefinition;
            // Folders that share a key share one definition instance; for an unknown key, the path
            // of the first folder seen is the one kept.
            if (_itemTypes.TryGetValue(folderTypeKey, out itemTypeDefinition))
            {
                return itemTypeDefinition;
            }

            // The unknown definition is built first as the fallback and replaced when a factory
            // exists for the key.
            itemTypeDefinition = new UnknownItemTypeDefinition(_service, path, folderClass);
            Func<IExchangeItemTypeDefinition> factory;
            if (_itemTypeFactories.TryGetValue(folderTypeKey, out factory))
            {
                itemTypeDefinition = factory();    
            }
            
            _itemTypes.Add(folderTypeKey, itemTypeDefinition);
            return _itemTypes[folderTypeKey];
        }

        private static string GetFolderTypeKey(string folderClass)
        {
            // Example: "IPF.Note.Custom" yields "ipf.note"; "IPF" or an empty class has one part
            // and yields the empty key, under which an unknown definition is cached.
            string[] folderClassParts = folderClass.ToLower().Split('.');

            string folderTypeKey = string.Empty;
            if (folderClassParts.Length > 1)
            {
                folderTypeKey = folderClassParts[0] + "." + folderClassParts[1];
            }

            return folderTypeKey;
        }
    }
}
