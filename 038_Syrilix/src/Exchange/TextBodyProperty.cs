using System;
using System.Collections.Generic;

using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    /// <summary>
    /// Substitution property for the Body.Text property
    /// supporting reading and writing of the Body property.
    /// </summary>
    internal class TextBodyProperty : SubstitutionProperty
    {
        public TextBodyProperty(ExchangeVersion version) : base(version)
        {
        }

        public override string Name
        {
            get { return "TextBody.Text"; }
        }

        public override Type DataType
        {
            get { return typeof(string); }
        }

        public override bool ReadOnly
        {
            get { return false; }
        }

        public override IEnumerable<PropertyDefinitionBase> PropertiesToLoad
        {
            get { return new PropertyDefinition[] { ItemSchema.Body, ItemSchema.TextBody }; }
        }

        /// <summary>
        /// When Body.Text was already changed on this item other than through this property, that
        /// change wins and this write is ignored.
        /// </summary>
        protected override void SetValueInternal(ExchangeItem item, object value)
        {
            if (item.IsPropertyDirty("Body.Text") && !item.IsPropertyDirty(Name))
                return;

            base.SetValueInternal(item, value);

            // Writing the body as plain text keeps Body and TextBody consistent on save.
            item.SetValue("Body.Text", value);
            item.SetValue("Body.BodyType", BodyType.Text);
        }
    }
}
