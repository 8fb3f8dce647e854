/*
 * Item-type definition for folders of unknown item type. Reading uses the first-class properties
 * plus the item Id, while creating an item or setting a property throws an
 * InvalidOperationException that names the folder.
 */
using System;
using System.Collections.Generic;
using Syrilix.Common;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal class UnknownItemTypeDefinition : ExchangeItemTypeDefinition<Item>
    {
        #region Fields

        private readonly string _folderPath;
        private readonly string _folderClass;

        #endregion //Fields

        #region Constructors

        public UnknownItemTypeDefinition(ExchangeService service, string folderPath, string folderClass)
            : base(service, ItemType.Unknown)
        {
            _folderPath = folderPath;
            _folderClass = folderClass;
        }

        #endregion //Constructors

        #region Methods

        /// <summary>
        /// Requests the first-class properties and adds ItemSchema.Id explicitly.
        /// </summary>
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
            string message = string.Format(Syrilix_Exchange_Texts.UnsupportedFolderClassErrorMessage, _folderPath, _folderClass);
            // An empty or null folder class gives the read-only message, which shows only the
            // path; otherwise the message shows both the path and the folder class.
            if (string.IsNullOrEmpty(_folderClass))
            {
                message = string.Format(Syrilix_Exchange_Texts.ReadOnlyFolderErrorMessage, _folderPath);
            }
            return new InvalidOperationException(message);
        }

        public override void SetPropertyValue(ExchangeItem item, string name, object value)
        {
            throw CreateUnsupportedError();
        }

        /// <summary>
        /// Returns the fixed label Unknown rather than the folder class.
        /// </summary>
        public override string ToString()
        {
            return "Unknown";
        }

        #endregion //Methods
    }
}
