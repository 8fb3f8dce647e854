/*
 * Checks both directions of the conversion between a DataTable and a JSON schema in ModelUtility.
 * FillSchema builds columns from a schema text, and GetSchema turns a table's columns into a
 * draft-04 schema string. The FillSchema tests all read one embedded resource, testSchema.json,
 * through GetTestSchema, which keeps the text in a static field after the first non-empty read.
 * The GetSchema tests build small tables in code and parse the output with JObject. Shared helpers
 * then look up named entries under "properties" and compare type, format, limits and type-name
 * values as strings.
 */
namespace Syrilix.Data.Synchronization.Api.Common.Test
{
    using global::System;
    using global::System.Data;
    using global::System.Linq;
    using global::System.Reflection;
    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Syrilix.Common;

    /// <summary>
    /// Each test is independent: the FillSchema tests fill a fresh DataTable, and the GetSchema
    /// tests parse a fresh schema string, so no test depends on another's table.
    /// </summary>
    [TestClass]
    public class ModelUtilityTest
    {
        /// <summary>
        /// Holds the text of testSchema.json once it has been read; it is static, so every test in
        /// the class shares it.
        /// </summary>
        private static string _testSchema;
        
        #region Filling schema tests
        /// <summary>
        /// A table that already has a name keeps it after FillSchema, so the schema's own title, if
        /// any, does not rename it.
        /// </summary>
        [TestMethod]
        public void FillSchemaWithSchemaMaintainsTableName()
        {
            // Arrange
            var table = new DataTable("TableName");
            
            // Act
            ModelUtility.FillSchema(table, GetTestSchema());

            // Assert
            Assert.AreEqual("TableName", table.TableName);
        }

        /// <summary>
        /// Nullability comes from the schema: fields it lists as required become columns with
        /// AllowDBNull false, and the others stay nullable.
        /// </summary>
        [TestMethod]
        public void FillSchemaWithExpectedFields()
        {
            // Arrange
            var table = new DataTable();
            
            // Act
            ModelUtility.FillSchema(table, GetTestSchema());

            // Assert
            Assert.IsFalse(table.Columns["ID"].AllowDBNull);
            // The boolean field is non-nullable in the resource, so this check fails if that field
            // leaves the required list.
            Assert.IsFalse(table.Columns["booleanField"].AllowDBNull);
            Assert.IsTrue(table.Columns["floatField"].AllowDBNull);
            Assert.IsTrue(table.Columns["charField"].AllowDBNull);
        }

        /// <summary>
        /// The expected count must match the number of properties in testSchema.json; adding or
        /// removing a field there means changing 19.
        /// </summary>
        [TestMethod]
        public void FillSchemaWithColumnCount()
        {
            // Arrange
            var table = new DataTable();
            
            // Act
            ModelUtility.FillSchema(table, GetTestSchema());

            // Assert
            Assert.AreEqual(19, table.Columns.Count);
        }

        /// <summary>
        /// The ID field is marked read-only in the resource; AssertField below checks that every
        /// other field it visits stays writable.
        /// </summary>
        [TestMethod]
        public void FillSchemaWithReadOnlyField()
        {
            // Arrange
            var table = new DataTable();

            // Act
            ModelUtility.FillSchema(table, GetTestSchema());

            // Assert
            Assert.IsTrue(table.Columns["ID"].ReadOnly);
        }

        /// <summary>
        /// Each AssertField test fills a new table and checks one column's .NET type by its
        /// property name in the resource.
        /// </summary>
        [TestMethod]
        public void FillSchemaWithStringField()
        {
            // Assert
            AssertField<string>("stringField");
        }

        [TestMethod]
        public void FillSchemaWithBooleanField()
        {
            // Writes the test assembly's path to the test output; the assertion on the next line
            // does not use it.
            Console.WriteLine(Assembly.GetExecutingAssembly().Location);
            AssertField<bool>("booleanField");
        }

        [TestMethod]
        public void FillSchemaWithDateTimeField()
        {
            // Assert
            AssertField<DateTime>("dateTimeField");
        }

        [TestMethod]
        public void FillSchemaWithIntField()
        {
            // Assert
            AssertField<int>("intField");
        }

        [TestMethod]
        public void FillSchemaWithByteField()
        {
            // Assert
            AssertField<byte>("byteField");
        }

        [TestMethod]
        public void FillSchemaWithSignedByteField()
        {
            // Assert
            AssertField<sbyte>("signedByteField");
        }

        [TestMethod]
        public void FillSchemaWithLongField()
        {
            // Assert
            AssertField<long>("longField");
        }

        [TestMethod]
        public void FillSchemaWithUnsignedIntField()
        {
            // Assert
            AssertField<uint>("unsignedIntField");
        }

        [TestMethod]
        public void FillSchemaWithFloatField()
        {
            // Assert
            AssertField<float>("floatField");
        }

        [TestMethod]
        public void FillSchemaWithDecimalField()
        {
            // Assert
            AssertField<decimal>("decimalField");
        }

        [TestMethod]
        public void FillSchemaWithCharField()
        {
            // Assert
            AssertField<char>("charField");
        }

        [TestMethod]
        public void FillSchemaWithDoubleField()
        {
            // Assert
            AssertField<double>("doubleField");
        }

        [TestMethod]
        public void FillSchemaWithByteArrayField()
        {
            // Assert
            AssertField<byte[]>("byteArrayField");
        }

        [TestMethod]
        public void FillSchemaWithObjectField()
        {
            // Assert
            AssertField<object>("objectField");
        }

        /// <summary>
        /// A type name that does not resolve falls back to object, and the name from the schema is
        /// kept in the column's ExtendedProperties under "OriginalTypeName".
        /// </summary>
        [TestMethod]
        public void FillSchemaWithUnknownNetTypeField()
        {
            // Assert
            AssertField<object>("unknownNetTypeField", "System.Data.UnknownType");
        }

        /// <summary>
        /// A .NET type name that does resolve, here System.EventArgs, gives a column of that exact
        /// type rather than object.
        /// </summary>
        [TestMethod]
        public void FillSchemaWithKnownNetTypeField()
        {
            // Assert
            AssertField<EventArgs>("knownNetTypeField");
        }

        [TestMethod]
        public void FillSchemaWithShortField()
        {
            // Assert
            AssertField<Int16>("shortField");
        }

        [TestMethod]
        public void FillSchemaWithUnsignedShortField()
        {
            // Assert
            AssertField<UInt16>("unsignedShortField");
        }
        #endregion
        #region Generating schema tests
        /// <summary>
        /// A named table becomes the schema's "title" value.
        /// </summary>
        [TestMethod]
        public void SchemaTitleContainsTableName()
        {
            // Arrange
            var table = new DataTable("myTable");

            // Act
            string schema = ModelUtility.GetSchema(table);

            // Assert
            JObject obj = JObject.Parse(schema);
            Assert.AreEqual("myTable", obj["title"].Value<string>());
        }

        [TestMethod]
        public void SchemaContainsSchemaVersion()
        {
            // Arrange
            var table = new DataTable();

            // Act
            string schema = ModelUtility.GetSchema(table);

            // Assert
            JObject obj = JObject.Parse(schema);
            // Every generated schema states draft-04 in "$schema", even for a table without
            // columns.
            Assert.AreEqual("http://json-schema.org/draft-04/schema", obj["$schema"].Value<string>());
        }

        /// <summary>
        /// An empty table name gives no "title" property at all, rather than a title holding an
        /// empty string.
        /// </summary>
        [TestMethod]
        public void IfTableNameIsEmpty_SchemaContainsNoTitleProperty()
        {
            // Arrange
            var table = new DataTable(String.Empty);

            // Act
            string schema = ModelUtility.GetSchema(table);

            // Assert
            JObject obj = JObject.Parse(schema);
            Assert.IsNull(obj.Property("title"));
        }

        /// <summary>
        /// A DataTable built without a name is checked the same way: the parsed object has no
        /// "title" property.
        /// </summary>
        [TestMethod]
        public void IfTableNameIsNull_SchemaContainsNoTitleProperty()
        {
            // Arrange
            var table = new DataTable();

            // Act
            string schema = ModelUtility.GetSchema(table);

            // Assert
            JObject obj = JObject.Parse(schema);
            Assert.IsNull(obj.Property("title"));
        }

        [TestMethod]
        public void SchemaTypeContainsObject()
        {
            // Arrange
            var table = new DataTable();

            // Act
            string schema = ModelUtility.GetSchema(table);
            
            // Assert
            JObject obj = JObject.Parse(schema);
            // The root of the schema describes one row, so its "type" is "object", with columns
            // under "properties".
            Assert.AreEqual("object", obj["type"].Value<string>());
        }

        [TestMethod]
        public void SchemaWithThreeFields()
        {
            // Arrange
            var table = new DataTable();
            table.Columns.Add("Field1", typeof(String));
            table.Columns.Add("Field2", typeof(String));
            table.Columns.Add("Field3", typeof(String));

            // Act
            string schema = ModelUtility.GetSchema(table);

            // Assert
            var obj = JObject.Parse(schema);
            // Each pair is a property name and its expected JSON type. AssertProperties also
            // checks that the schema has exactly three properties.
            AssertProperties(obj, new[] {
                 new[] {"Field1", "string" },
                 new[] {"Field2", "string" },
                 new[] {"Field3", "string" }
            });
        }

        [TestMethod]
        public void SchemaWithSingleRequiredField()
        {
            // Arrange
            var table = new DataTable();
            // Setting AllowDBNull to false is what puts a column into the "required" array; Field1
            // keeps the default of true and must be left out.
            DataColumn column = table.Columns.Add("ID", typeof(String));
            column.AllowDBNull = false;
            table.Columns.Add("Field1", typeof(String));

            // Act
            string schema = ModelUtility.GetSchema(table);

            // Assert
            var obj = JObject.Parse(schema);
            // Reads the "required" array as strings; only the count and membership are checked,
            // not the order.
            string[] required = obj["required"].Values<string>().ToArray();

            Assert.AreEqual(1, required.Length);
            Assert.IsTrue(required.Contains("ID"));
        }

        [TestMethod]
        public void SchemaWithThreeRequiredFields()
        {
            // Arrange
            var table = new DataTable();
            DataColumn idCol = table.Columns.Add("ID", typeof(String));
            idCol.AllowDBNull = false;

            // Required columns of different types are all listed, so an Int32 column appears
            // alongside the string ones.
            DataColumn customerNoCol = table.Columns.Add("CustomerNo", typeof(Int32));
            customerNoCol.AllowDBNull = false;

            DataColumn iscCol = table.Columns.Add("ISC", typeof(String));
            iscCol.AllowDBNull = false;

            // Act
            string schema = ModelUtility.GetSchema(table);

            // Assert
            var obj = JObject.Parse(schema);
            string[] required = obj["required"].Values<string>().ToArray();

            Assert.AreEqual(3, required.Length);
            CollectionAssert.Contains(required, "ID");
            CollectionAssert.Contains(required, "CustomerNo");
            CollectionAssert.Contains(required, "ISC");
        }

        [TestMethod]
        public void SchemaWithReadOnlyField()
        {
            // Arrange
            var table = new DataTable();
            // A read-only column gets "readOnly": true in its schema entry.
            DataColumn column = table.Columns.Add("Unwritable", typeof(String));
            column.ReadOnly = true;
            table.Columns.Add("Field1", typeof(String));

            // Act
            string schema = ModelUtility.GetSchema(table);

            // Assert
            var obj = JObject.Parse(schema);
            JProperty property = GetProperty(obj, "Unwritable");
            Assert.IsTrue(((JValue)property.Value["readOnly"]).Value<bool>());

            property = GetProperty(obj, "Field1");
            // A writable column has no "readOnly" key at all, rather than "readOnly": false.
            Assert.IsNull(property.Value["readOnly"]);
        }

        [TestMethod]
        public void SchemaWithIntField()
        {
            // Int32 and Int64 are described by "format" ("int32" or "int64"), while the smaller
            // and unsigned integers below get "minimum" and "maximum" instead.
            AssertProperty(typeof(int), "integer", "int32");
        }

        [TestMethod]
        public void SchemaWithByteField()
        {
            // For byte the schema gives the full range 0 to 255; the helper compares these limits
            // as strings.
            AssertProperty(typeof(byte), "integer", null, "0", "255");
        }

        [TestMethod]
        public void SchemaWithSByteField()
        {
            AssertProperty(typeof(sbyte), "integer", null, "-128", "127");
        }

        [TestMethod]
        public void SchemaWithLongField()
        {
            AssertProperty(typeof(long), "integer", "int64");
        }

        [TestMethod]
        public void SchemaWithUIntField()
        {
            // Unsigned 32-bit values reach 4294967295, so the maximum is written out as a number
            // rather than being given a format.
            AssertProperty(typeof(uint), "integer", null, "0", "4294967295");
        }

        [TestMethod]
        public void SchemaWithULongField()
        {
            // UInt64's maximum, 18446744073709551615, is above the Int64 range; the expected value
            // is compared as the exact text.
            AssertProperty(typeof(ulong), "integer", null, "0", "18446744073709551615");
        }

        [TestMethod]
        public void SchemaWithFloatField()
        {
            AssertProperty(typeof(float), "number", "float");
        }

        [TestMethod]
        public void SchemaWithDecimalField()
        {
            AssertProperty(typeof(decimal), "number", "decimal");
        }

        [TestMethod]
        public void SchemaWithCharField()
        {
            // A char becomes a string limited to one character through "maxLength": "1", with no
            // format.
            AssertProperty(typeof(char), "string", null, null, null, "1");
        }

        [TestMethod]
        public void SchemaWithDoubleField()
        {
            AssertProperty(typeof (double), "number", "double");
        }

        [TestMethod]
        public void SchemaWithByteArrayField()
        {
            // A byte array is described as a string with format "byte".
            AssertProperty(typeof(byte[]), "string", "byte");
        }

        [TestMethod]
        public void SchemaWithEnumField()
        {
            // Arrange
            var table = new DataTable();
            // DayOfWeek is used because its members are known, which lets the test check the exact
            // enum list.
            table.Columns.Add("EnumField", typeof(DayOfWeek));

            // Act
            string schema = ModelUtility.GetSchema(table);

            // Assert
            var obj = JObject.Parse(schema);
            var property = GetProperty(obj, "EnumField");

            // Enum columns become strings whose allowed values are listed under "enum" by member
            // name.
            Assert.AreEqual("string", property.Value["type"].Value<string>());

            string[] enumValues = property.Value["enum"].Values<string>().ToArray();
            // DayOfWeek has seven members, so seven names are expected, one per day.
            Assert.AreEqual(7, enumValues.Length);
            CollectionAssert.Contains(enumValues, "Monday");
            CollectionAssert.Contains(enumValues, "Tuesday");
            CollectionAssert.Contains(enumValues, "Wednesday");
            CollectionAssert.Contains(enumValues, "Thursday");
            CollectionAssert.Contains(enumValues, "Friday");
            CollectionAssert.Contains(enumValues, "Saturday");
            CollectionAssert.Contains(enumValues, "Sunday");
        }

        [TestMethod]
        public void SchemaWithObjectField()
        {
            // A column typed as object is described by the JSON type "object".
            AssertProperty(typeof(object), "object");
        }

        [TestMethod]
        public void SchemaWithCustomClassField()
        {
            // A class with no special mapping becomes a string with format "dotNetType", and its
            // full type name, namespace included, goes into "netTypeName".
            AssertProperty(typeof(CustomClass), "string", "dotNetType", null, null, null,
                "Syrilix.Data.Synchronization.Api.Common.Test.CustomClass");
        }

        [TestMethod]
        public void SchemaWithEventArgsField()
        {
            // Framework types follow the same rule, so System.EventArgs is described by its full
            // name.
            AssertProperty(typeof(EventArgs), "string", "dotNetType", null, null, null,
                "System.EventArgs");
        }

        [TestMethod]
        public void SchemaWithShortField()
        {
            // Assert
            AssertProperty(typeof(short), "integer", null, "-32768", "32767");
        }

        [TestMethod]
        public void SchemaWithUShortField()
        {
            // Assert
            AssertProperty(typeof(UInt16), "integer", null, "0", "65535");
        }

        [TestMethod]
        public void SchemaWithBooleanField()
        {
            AssertProperty(typeof(bool), "boolean");
        }

        [TestMethod]
        public void SchemaWithDateTimeField()
        {
            AssertProperty(typeof(DateTime), "string", "date-time");
        }

        /// <summary>
        /// Builds a one-column table named Field1 of the given type, generates its schema and hands
        /// the parsed result to the JObject overload; null expectations are not checked.
        /// </summary>
        private static void AssertProperty(
            Type type,
            string expectedType,
            string expectedFormat = null,
            string expectedMinimum = null,
            string expectedMaximum = null,
            string maxLength = null,
            string netTypeName = null
            )
        {
            // Arrange
            var table = new DataTable();
            table.Columns.Add("Field1", type);

            // Act
            string schema = ModelUtility.GetSchema(table);

            // Assert
            var obj = JObject.Parse(schema);
            AssertProperty(obj, "Field1", expectedType, expectedFormat, expectedMinimum, expectedMaximum, maxLength,
                netTypeName);
        }

        private static void AssertProperties(JObject schema, params string[][] fields)
        {
            // The count check comes first so that extra properties in the schema fail the test,
            // not only missing ones.
            Assert.AreEqual(fields.Length, schema["properties"].Children<JProperty>().Count());
            foreach (var field in fields)
            {
                AssertProperty(schema, field[0], field[1]);
            }
        }

        /// <summary>
        /// Only "type" is always compared; each optional argument is checked only when it is
        /// non-empty, so null means "not checked", not "must be absent".
        /// </summary>
        private static void AssertProperty(
            JObject schema,
            string propertyName,
            string type,
            string format = null,
            string minimum = null,
            string maximum = null,
            string maxLength = null,
            string netTypeName = null)
        {
            // Arrange
            var property = GetProperty(schema, propertyName);

            // Assert
            Assert.AreEqual(type, property.Value["type"].Value<string>());

            // Every value is read with Value<string>, so numeric limits such as 255 are compared
            // as the text "255".
            if (!String.IsNullOrEmpty(format))
            {
                Assert.AreEqual(format, property.Value["format"].Value<string>());
            }

            if (!String.IsNullOrEmpty(minimum))
            {
                Assert.AreEqual(minimum, property.Value["minimum"].Value<string>());
            }

            if (!String.IsNullOrEmpty(maximum))
            {
                Assert.AreEqual(maximum, property.Value["maximum"].Value<string>());
            }

            if (!String.IsNullOrEmpty(maxLength))
            {
                Assert.AreEqual(maxLength, property.Value["maxLength"].Value<string>());
            }

            if (!String.IsNullOrEmpty(netTypeName))
            {
                Assert.AreEqual(netTypeName, property.Value["netTypeName"].Value<string>());
            }
        }

        /// <summary>
        /// Finds the property by an exact, case-sensitive name match. If the name is missing, it
        /// fails the assertion with the name, so callers can use the result without a null check.
        /// </summary>
        private static JProperty GetProperty(JObject schema, string propertyName)
        {
            JProperty property =
                schema["properties"].Children<JProperty>().FirstOrDefault(x => x.Name.Equals(propertyName));
            Assert.IsNotNull(property, String.Format("Property '{0}' not found!", propertyName));
            return property;
        }
        #endregion
        /// <summary>
        /// Gets the test schema.
        /// Cache schema so it is only read once.
        /// </summary>
        private static string GetTestSchema()
        {
            // The cache is tested by emptiness, so a resource that reads as empty is read again on
            // every call.
            if (String.IsNullOrEmpty(_testSchema))
            {
                _testSchema = AssemblyExtender.ReadEmbeddedStringResource(Assembly.GetExecutingAssembly(), "testSchema.json");
            }
            return _testSchema;
        }

        /// <summary>
        /// This overload passes null, which skips the OriginalTypeName check in the overload below.
        /// </summary>
        private static void AssertField<T>(string fieldName)
        {
            AssertField<T>(fieldName, null);
        }

        /// <summary>
        /// Each call fills a new table from the shared schema text, so a test cannot see columns
        /// left by another test.
        /// </summary>
        private static void AssertField<T>(string fieldName, string fullTypeName)
        {
            // Arrange
            var table = new DataTable();
            ModelUtility.FillSchema(table, GetTestSchema());
            // If fieldName is not in the resource, field is null and the DataType line throws
            // instead of asserting.
            DataColumn field = table.Columns[fieldName];

            // Assert
            Assert.AreEqual(typeof(T), field.DataType);
            // Every field visited this way is expected to be writable; only ID is checked as
            // read-only, in its own test above.
            Assert.IsFalse(field.ReadOnly);
            if (!String.IsNullOrEmpty(fullTypeName))
            {
                // The extended property is compared with the exact schema type name, for example
                // "System.Data.UnknownType".
                Assert.AreEqual(fullTypeName, field.ExtendedProperties["OriginalTypeName"]);
            }
        }
    }

    /// <summary>
    /// An empty class that GetSchema has no mapping for, used to show how it falls back to
    /// "dotNetType" with a full type name.
    /// </summary>
    class CustomClass
    {
    }
}
