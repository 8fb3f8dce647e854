/*
 * Item-type definition for folders whose item type is not recognised. Items can be read with the
 * first-class properties plus the id. Creating an item or setting a property throws
 * InvalidOperationException naming the folder path.
 */
using System;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal class UnknownItemTypeDefinition : ExchangeItemTypeDefinition<Item>
    {
        private readonly string _folderPath;
        private readonly string _folderClass;

        public UnknownItemTypeDefinition(ExchangeAccess service, string folderPath, string folderClass)
            : base(service, ItemType.Unknown)
        {
            _folderPath = folderPath;
            _folderClass = folderClass;
        }

        protected override IEnumerable<PropertyDefinitionBase> GetSchema()
        {
            return new PropertySet(BasePropertySet.FirstClassProperties, ItemSchema.Id);
        }

        public override Item CreateNew()
        {
            throw CreateUnsupportedError();
        }

        private Exception CreateUnsupportedError()
        {
            var message = string.Format(Texts.UnsupportedFolderClassErrorMessage, _folderPath, _folderClass);
            // An empty folder class swaps in the read-only message; a non-empty one is reported as
            // an unsupported class.
            if (string.IsNullOrEmpty(_folderClass))
            {
                message = string.Format(Texts.ReadOnlyFolderErrorMessage, _folderPath);
            }

            return new InvalidOperationException(message);
        }

        public override void SetPropertyValue(ExchangeItem item, string name, object value)
        {
            throw CreateUnsupportedError();
        }

        public override string ToString()
        {
            return "Unknown";
        }
    }
}
