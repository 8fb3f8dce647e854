/*
 * Holds a list's field definitions and resolves a name by trying Name, then InternalName, then
 * DisplayName. Lookups go through a Cache built on FindField, so TryFindField and FieldExists
 * share their results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.SharePoint
{
    public class FieldDefinitionCollection : IEnumerable<IFieldDefinition>
    {
        private readonly Cache<string, IFieldDefinition> _fieldCache;
        private readonly IList<IFieldDefinition> _fields;

        public FieldDefinitionCollection() : this(new List<IFieldDefinition>())
        {
        }

        public FieldDefinitionCollection(IEnumerable<IFieldDefinition> fields)
        {
            // The input is copied, so later changes to the caller's sequence do not affect this
            // collection.
            _fields = new List<IFieldDefinition>(fields);
            _fieldCache = new Cache<string, IFieldDefinition>(FindField);
        }

        public IEnumerator<IFieldDefinition> GetEnumerator()
        {
            return _fields.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Name wins over the other two: a field whose Name is "Title" is returned before another
        /// whose InternalName is "Title".
        /// </summary>
        private IFieldDefinition FindField(string fieldName)
        {
            var field = FindField(fieldName, x => x.Name);

            if (field != null)
            {
                return field;
            }
            
            field = FindField(fieldName, x => x.InternalName);

            if (field != null)
            {
                return field;
            }
            
            return FindField(fieldName, x => x.DisplayName);
        }

        public bool TryFindField(string fieldName, out IFieldDefinition field)
        {
            field = _fieldCache.Get(fieldName);
            return field != null;
        }

        private IFieldDefinition FindField(string fieldName, Func<IFieldDefinition, string> getNameFunction)
        {
            // The == comparison is ordinal, so "title" does not match "Title".
            return
                _fields.FirstOrDefault(currentField => getNameFunction.Invoke(currentField) == fieldName);
        }

        public bool FieldExists(string fieldName)
        {
            return _fieldCache.Get(fieldName) != null;
        }

        internal void Add(IFieldDefinition fieldDefinition)
        {
            _fields.Add(fieldDefinition);
        }
    }
}
