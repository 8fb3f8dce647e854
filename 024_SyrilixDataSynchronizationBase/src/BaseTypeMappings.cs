/*
 * Maps each base type to one concrete type and, when asked for the base type, creates the concrete
 * type through its parameterless constructor.
 */
using System;
using System.Collections.Generic;
using Syrilix.Common;

namespace Syrilix.Data.Synchronization.Base
{
    internal class BaseTypeMappings
    {
        private readonly IDictionary<Type, Type> _types = new Dictionary<Type, Type>();

        public void Add<TBase, T>() where T : TBase
        {
            // Registering the same base type twice throws, because Dictionary.Add rejects
            // duplicate keys.
            _types.Add(typeof(TBase), typeof(T));
        }

        public object CreateInstance(Type baseType)
        {
            if (!_types.ContainsKey(baseType))
            {
                throw ErrorHandling.CreateException("There is no base-type mapping defined for base-class '{0}'!", baseType.FullName);
            }
            return Activator.CreateInstance(_types[baseType]);
        }
    }
}
