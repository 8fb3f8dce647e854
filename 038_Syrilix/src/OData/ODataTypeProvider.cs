/*
 * Resolves EDM type names to ODataType instances and caches each result by name. A name of the
 * form Collection(X) becomes an ODataType whose CLR type is an IList of X's resolved type. Any
 * other name maps to a type registered through Add, matched case-insensitively, or else to a new
 * ODataType that carries only the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Syrilix.Common;

namespace Syrilix.OData
{
    internal class ODataTypeProvider
    {
        private static readonly Regex COLLECTION_REGEX = new Regex(@"Collection\(([^)]+)\)", RegexOptions.Compiled);

        private readonly Cache<String, ODataType> _cache;
        private readonly IList<ODataType> _declaredTypes = new List<ODataType>();


        public ODataTypeProvider()
        {
            _cache = new Cache<string, ODataType>(CreateType, Int32.MaxValue);
        }

        private ODataType CreateType(string edmTypeName)
        {
            var match = COLLECTION_REGEX.Match(edmTypeName);
            if (match.Success)
            {
                var innerTypeName = match.Groups[1].Value;
                var innerType = Get(innerTypeName);
                // For example, "Collection(Model.Order)" first resolves "Model.Order" through Get,
                // then builds the IList`1 type name from that result's Type.
                var odataType = Type.GetType(String.Format("System.Collections.Generic.IList`1[{0}]", innerType.Type));
                return new ODataType(edmTypeName, odataType);
            }

            // Declared types registered through Add are searched first; an unmatched name gets a
            // fresh ODataType.
            return _declaredTypes.FirstOrDefault(x => x.Name.EqualsIgnoreCase(edmTypeName)) ?? new ODataType(edmTypeName);
        }

        public void Add(ODataType type)
        {
            _declaredTypes.Add(type);
        }

        public ODataType Get(String edmType)
        {
            return _cache.Get(edmType);
        }
    }
}
