/*
 * Substitutes for the property named TextBody.Text, which is a writable string and loads both Body
 * and TextBody. A write stores the value through the substituted property and copies it into
 * Body.Text, with the body type set to text.
 */
using System;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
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
            get { return typeof (string); }
        }

        public override bool ReadOnly
        {
            get { return false; }
        }

        public override IEnumerable<PropertyDefinitionBase> PropertiesToLoad
        {
            get { return new PropertyDefinition[] { ItemSchema.Body, ItemSchema.TextBody }; }
        }

        protected override void SetValueInternal(ExchangeItem item, object value)
        {
            // If Body.Text was already changed in this session other than through this property, that
            // change wins and this value is dropped.
            if (item.IsPropertyDirty("Body.Text") && !item.IsPropertyDirty(Name))
            {
                return;
            }
            
            // The value is written twice: first to the substituted property, then into Body.Text.
            base.SetValueInternal(item, value);
            item.SetValue("Body.Text", value);
            // The body type is forced to Text so the copied value is handled as plain text, not
            // HTML.
            item.SetValue("Body.BodyType", BodyType.Text);
        }
    }
}
