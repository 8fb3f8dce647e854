/*
 * Turns a user script into a calculated column over the records of a schema. The script and the
 * schema's fields are combined into a compiler, which is built lazily and compiled on first use.
 * The compiled property then reads or writes a record through a dictionary made from that record.
 * Setting Script or Schema to a new value disposes the compiled property and drops the compiler,
 * so the next access rebuilds both from the new values.
 */
using System;
using Syrilix.Common;
using Syrilix.Data.Sdr.Extensions;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    public class CalculatedColumn : IDisposable
    {
        private const string ASSEMBLY_NAME = "Syrilix.Data.DynamicTransformations.dll";
        
        private const string NAMESPACE = "Syrilix.Data.Dynamic";
        
        private CompiledProperty _compiledProperty;

        private PropertyCompiler _compiler;

        private string _script;

        private Schema _schema;

        public string Script
        {
            get { return _script; }
            set
            {
                if (_script == value)
                    return;
                _script = value;
                // The old compiled property is disposed, so any application domain it claimed
                // is released.
                Dispose();
                // Clearing the compiler makes the Compiler property rebuild it from the new script
                // on its next use.
                _compiler = null;
            }
        }

        public Schema Schema
        {
            get { return _schema; }
            set
            {
                if (_schema == value)
                    return;
                _schema = value;
                Dispose();
                _compiler = null;
            }
        }

        public Type GetColumnType()
        {
            return CompiledProperty.Type;
        }

        public object GetValue(Record record)
        {
            // A new argument dictionary is built from the record on each call.
            var arguments = record.ToDictionary();
            return CompiledProperty.Get(arguments);
        }

        public ValidationResults Validate()
        {
            return Compiler.Validate();
        }

        public bool IsReadOnly => CompiledProperty.IsReadOnly;

        /// <summary>
        /// Only the compiled property is released and the compiler is kept, so the object stays
        /// usable: a later CompiledProperty access compiles again.
        /// </summary>
        public void Dispose()
        {
            if (_compiledProperty != null)
            {
                _compiledProperty.Dispose();
                _compiledProperty = null;
            }
        }

        public void Compile()
        {
            // Any earlier compiled property is disposed before it is replaced, so calling Compile
            // twice does not leave the first one undisposed.
            Dispose();
            _compiledProperty = Compiler.Compile();
        }

        public void SetValue(Record record, object value)
        {
            var arguments = record.ToDictionary();
            CompiledProperty.Set(arguments, value);
            // Every entry of the dictionary is copied back into the record, changed or not, so any
            // field the setter wrote is kept.
            foreach (var key in arguments.Keys)
                record[key] = arguments[key];
        }

        private PropertyCompiler Compiler
        {
            get
            {
                if (_compiler == null)
                    _compiler = CreateCompiler(Schema, Script);
                return _compiler;
            }
        }

        private static PropertyCompiler CreateCompiler(Schema schema, string script)
        {
            if (schema == null)
                throw ErrorHandling.CreateException("Schema cannot be null!");
            var s = new Script
                    {
                        ArgumentsDictionaryName = "fields", Namespace = NAMESPACE, AssemblyName = ASSEMBLY_NAME
                    };
            s.AddReference("mscorlib");
            s.AddReference("System");
            s.AddReference("System.Core");
            s.AddReference("Newtonsoft.Json");
            s.AddNamespace("System");
            s.AddNamespace("System.IO");
            s.AddNamespace("System.Net");
            s.AddNamespace("System.Linq");
            s.AddNamespace("System.Text");
            s.AddNamespace("System.Text.RegularExpressions");
            s.AddNamespace("System.Collections.Generic");
            s.AddNamespace("System.Reflection");
            s.AddNamespace("Newtonsoft.Json");
            s.AddNamespace("Newtonsoft.Json.Linq");
            s.AddType<Record>();
            s.AddType<IMethod>();
            s.Body = script;
            // Each schema field becomes a script argument with its name and data type.
            foreach (var field in schema.Fields)
                s.AddArgument(field.Name, field.DataType);
            return new PropertyCompiler(s);
        }

        private CompiledProperty CompiledProperty
        {
            get
            {
                // The first read of the column compiles it if Compile has not been called.
                if (_compiledProperty == null)
                    Compile();
                return _compiledProperty;
            }
        }
    }
}
