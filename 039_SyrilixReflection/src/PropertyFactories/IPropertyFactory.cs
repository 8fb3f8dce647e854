/*
 * Decides whether it can build a Property for a child under a parent, then builds it.
 */
using Syrilix.Reflection.PropertyDefinitions;

namespace Syrilix.Reflection.PropertyFactories
{
    internal interface IPropertyFactory
    {
        bool CanHandle(Property parentProperty, FastPropertyInfo property);
        Property Create( Property parentProperty, FastPropertyInfo property );
    }
}
