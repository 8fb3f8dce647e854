using System;
using System.Linq;
using System.Xml.Serialization;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Persistence
{
    /// <summary>
    /// One side of a connection. Empty optional strings are turned into null so that XmlSerializer
    /// leaves their attributes out.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = Const.NamespaceCloudConnections)]
    public class DataEntity : IDataEntityDefinition
    {
        // default value for DeletionProtectionThreshold (30 = actual 30%)
        private const Int32 DEFAULT_DELETION_PROTECTION_THRESHOLD = 30;

        // specifies whether a entity/field operation shall be skipped when it is disabled
        private String _disabledOperations;

        // primary key of the entity separated by semicolon, comma or pipe
        private String _primaryKeyString;

        // field that may contain an indication that the connector was the last to write the data for synchronisation loop detection
        private String _replicationKey;

        // custom select statement
        private String _selectStatement;

        // field to parse for change detection as whole or to look for timestamps inside
        private String _changeDetectionField;

        // field that contains conflict role (0 = NORMAL, 1 = PRIMARY)
        private String _conflictRoleField;

        /// <summary>
        /// Raw value behind DeletionProtectionThresholdSerialization. It only counts when
        /// DeletionProtectionThresholdSerializationSpecified is true.
        /// </summary>
        private Int32 _internalDeletionProtectionThreshold;

        public DataEntity()
        {
            PrimaryKeyString = String.Empty;
            Name = String.Empty;
            ProviderInvariantName = String.Empty;
            ConnectionString = String.Empty;
            SelectStatement = String.Empty;
            DisabledOperationsString = String.Empty;
            ChangeDetectionField = String.Empty;
            ConflictRoleField = String.Empty;
            // Assigning false sets WriteOnlySerialization to null, so the attribute is absent by
            // default.
            WriteOnly = false;
        }

        #region legacy

        /// <summary>Gets or sets the type. Can be Left, Right or Both.</summary>
        /// <value>The type. Can be Left, Right or Both.</value>
        [XmlAttribute("type")]
        public String TypeSerialization { get; set; }

        [XmlAttribute("disabledOperations")]
        public String DisabledOperationsString
        {
            get { return _disabledOperations; }
            set
            {
                // An empty string becomes null so that the attribute is not written. The getter
                // therefore returns null, never an empty string.
                if (value == String.Empty)
                {
                    value = null;
                }

                _disabledOperations = value;
            }
        }

        /// <summary>
        /// Gets the primary key.
        /// </summary>
        /// <value>
        /// The primary key.
        /// </value>
        [XmlAttribute("primaryKey")]
        public String PrimaryKeyString
        {
            get { return _primaryKeyString; }
            set
            {
                if (value == String.Empty)
                {
                    value = null;
                }

                _primaryKeyString = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the encrypted connection string is serialized as <code>true</code> or as <code>false</code>.
        /// </summary>
        /// <value></value>
        [XmlAttribute("isConnectionStringEncrypted")]
        public String IsConnectionStringEncryptedSerialization { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the encrypted select statement is serialized as <code>true</code> or as <code>false</code>.
        /// </summary>
        /// <value></value>
        [XmlAttribute("isSelectStatementEncrypted")]
        public String IsSelectStatementEncryptedSerialization { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the encrypted primary key is serialized as <code>true</code> or as <code>false</code>.
        /// </summary>
        /// <value></value>
        [XmlAttribute("isPrimaryKeyEncrypted")]
        public String IsPrimaryKeyEncryptedSerialization { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the encrypted replication key is serialized as <code>true</code> or as <code>false</code>.
        /// </summary>
        /// <value></value>
        [XmlAttribute("isReplicationKeyEncrypted")]
        public String IsReplicationKeyEncryptedSerialization { get; set; }

        #endregion

        /// <summary>Gets or sets the name.</summary>
        /// <value>The name.</value>
        [XmlAttribute("name")]
        public String Name { get; set; }

        /// <summary>Gets or sets the change detection field.</summary>
        /// <value>The change detection field.</value>
        [XmlAttribute("changeDetectionField")]
        public String ChangeDetectionField
        {
            get { return _changeDetectionField; }
            set
            {
                if (value == String.Empty)
                {
                    value = null;
                }

                _changeDetectionField = value;
            }
        }

        /// <summary>Gets or sets the conflict role field.</summary>
        /// <value>The conflict role field.</value>
        [XmlAttribute("conflictRoleField")]
        public String ConflictRoleField
        {
            get { return _conflictRoleField; }
            set
            {
                if (value == String.Empty)
                {
                    value = null;
                }

                _conflictRoleField = value;
            }
        }

        /// <summary>Gets or sets the dynamic columns.</summary>
        /// <value>The dynamic columns.</value>
        [XmlArray("dynamicColumns")]
        [XmlArrayItem("dynamicColumn", IsNullable = false)]
        public DynamicColumn[] DynamicColumnsSerialization { get; set; }

        /// <summary>Gets or sets the dynamic columns.</summary>
        /// <value>The dynamic columns.</value>
        [XmlIgnore]
        public IDynamicColumnDefinition[] DynamicColumns
        {
            get
            {
                // Always returns a new array, an empty one when there are no columns, so callers
                // never receive null.
                if (DynamicColumnsSerialization == null || DynamicColumnsSerialization.Length == 0)
                {
                    return new IDynamicColumnDefinition[0];
                }

                // The result holds new objects, so changing them has no effect on
                // DynamicColumnsSerialization. To change the columns, assign a new array through
                // the setter.
                return (from column in DynamicColumnsSerialization select new DynamicColumnDefinition { Name = column.Name, Expression = column.Expression }).Cast<IDynamicColumnDefinition>().ToArray();
            }
            set
            {
                // An empty array is stored as null so that the "dynamicColumns" element does not
                // appear.
                if (value == null || value.Length == 0)
                {
                    DynamicColumnsSerialization = null;
                    return;
                }

                DynamicColumnsSerialization = (from column in value select new DynamicColumn { Name = column.Name, Expression = column.Expression }).ToArray();
            }
        }

        /// <summary>Gets or sets the deletion protection threshold.</summary>
        /// <value>The deletion protection threshold.</value>
        [XmlAttribute("deletionProtectionThreshold")]
        public Int32 DeletionProtectionThresholdSerialization
        {
            get { return _internalDeletionProtectionThreshold; }
            set { _internalDeletionProtectionThreshold = value; }
        }

        /// <summary>Flag that determines whether property 'DeletionProtectionThresholdSerialization' is specified and should be serialized.</summary>
        [XmlIgnore]
        public Boolean DeletionProtectionThresholdSerializationSpecified { get; set; }

        /// <summary>Gets or sets the deletion protection threshold.</summary>
        /// <value>The deletion protection threshold.</value>
        [XmlIgnore]
        public Int32 DeletionProtectionThreshold
        {
            get
            {
                if (!DeletionProtectionThresholdSerializationSpecified)
                {
                    // Defaults to 30, read as 30 percent, when the attribute is absent or was set
                    // to the default.
                    return DEFAULT_DELETION_PROTECTION_THRESHOLD;
                }

                return DeletionProtectionThresholdSerialization;
            }
            set
            {
                DeletionProtectionThresholdSerialization = value;
                // As with MaximumConsecutiveErrors, assigning the default value removes the
                // attribute from the file.
                DeletionProtectionThresholdSerializationSpecified = value != DEFAULT_DELETION_PROTECTION_THRESHOLD;
            }
        }

        /// <summary>Gets or sets the type.</summary>
        /// <value>The type.</value>
        [XmlIgnore]
        public EntityDirection Type
        {
            get
            {
                if (String.IsNullOrEmpty(TypeSerialization))
                {
                    // A missing type means the entity is used in both directions. Setting Both
                    // removes the attribute again.
                    return EntityDirection.Bidirectional;
                }

                // The parse ignores case, so "left" and "Left" both work. An unknown name throws
                // ArgumentException.
                return (EntityDirection)Enum.Parse(typeof(EntityDirection), TypeSerialization, true);
            }
            set
            {
                if (value == EntityDirection.Bidirectional)
                {
                    TypeSerialization = null;
                    return;
                }

                String text = value.ToString();
                // The first letter is lowercased to match the attribute style, for example Left
                // becomes "left".
                TypeSerialization = text.Substring(0, 1).ToLower() + text.Substring(1);
            }
        }

        [XmlAttribute("provider")]
        public String ProviderInvariantName { get; set; }

        [XmlAttribute("connectionString")]
        public String ConnectionString { get; set; }

        [XmlAttribute("selectStatement")]
        public String SelectStatement
        {
            // An absent selectStatement reads back as an empty string, never null.
            get { return _selectStatement ?? String.Empty; }
            set { _selectStatement = value; }
        }

        [XmlIgnore]
        public String[] DisabledOperations
        {
            get
            {
                if (String.IsNullOrEmpty(DisabledOperationsString))
                {
                    return new String[0];
                }

                // Accepts ';' or ',' as separators, trims each entry and drops empty ones. For
                // example, "insert; ,update" gives ["insert","update"].
                return DisabledOperationsString.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
            }
            set
            {
                if (value == null)
                {
                    DisabledOperationsString = null;
                    return;
                }

                // The setter always joins with ','. An empty array gives an empty string, which
                // DisabledOperationsString stores as null.
                DisabledOperationsString = String.Join(",", value);
            }
        }

        /// <summary>
        /// Gets the primary key.
        /// </summary>
        /// <value>
        /// The primary key.
        /// </value>
        [XmlIgnore]
        public String[] PrimaryKey
        {
            get
            {
                if (PrimaryKeyString == null)
                {
                    return new String[0];
                }

                // Unlike disabled operations, the key also accepts '|'. For example, "Id|Region
                // ;Code" gives ["Id","Region","Code"].
                return PrimaryKeyString.Split(new[] { ';', ',', '|' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
            }
            set
            {
                if (value == null)
                {
                    PrimaryKeyString = null;
                    return;
                }

                // Keys are rewritten with ',' whatever separator they were read with. A key name
                // that itself contains ',', ';' or '|' would be split apart on the next read.
                PrimaryKeyString = String.Join(",", value);
            }
        }

        /// <summary>Gets or sets the replication key.</summary>
        /// <value>The replication key.</value>
        /// <remarks>
        /// 	[Persistence][optional]
        /// </remarks>
        [XmlAttribute("replicationKey")]
        public String ReplicationKey
        {
            get { return _replicationKey; }
            set
            {
                if (value == String.Empty)
                {
                    value = null;
                }

                _replicationKey = value;
            }
        }

        /// <summary>Gets or sets a value indicating whether this <see cref="DataEntity" /> is writeonly.</summary>
        /// <value><c>true</c> if writeonly; otherwise, <c>false</c>.</value>
        [XmlAttribute("writeOnly")]
        public String WriteOnlySerialization { get; set; }

        [XmlIgnore]
        public Boolean WriteOnly
        {
            get
            {
                if (String.IsNullOrEmpty(WriteOnlySerialization))
                {
                    return false;
                }

                // Boolean.Parse accepts only "true" or "false", in any case and with surrounding
                // spaces. Any other text throws FormatException.
                return Boolean.Parse(WriteOnlySerialization);
            }
            set
            {
                // true is written as "true". false is stored as null so that the attribute is left
                // out.
                WriteOnlySerialization = value.ToString().ToLower();
                if (! value)
                {
                    WriteOnlySerialization = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the encrypted connection string is serialized as <code>true</code> or as <code>false</code>.
        /// </summary>
        /// <value></value>
        [XmlIgnore]
        public Boolean IsConnectionStringEncrypted
        {
            get
            {
                if (String.IsNullOrEmpty(IsConnectionStringEncryptedSerialization))
                {
                    return false;
                }

                return Boolean.Parse(IsConnectionStringEncryptedSerialization);
            }
            set
            {
                // This flag and the three encryption flags below follow the same rule: "true" when
                // set, absent when false.
                IsConnectionStringEncryptedSerialization = value.ToString().ToLower();
                if (! value)
                {
                    IsConnectionStringEncryptedSerialization = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the encrypted select statement is serialized as <code>true</code> or as <code>false</code>.
        /// </summary>
        /// <value></value>
        [XmlIgnore]
        public Boolean IsSelectStatementEncrypted
        {
            get
            {
                if (String.IsNullOrEmpty(IsSelectStatementEncryptedSerialization))
                {
                    return false;
                }

                return Boolean.Parse(IsSelectStatementEncryptedSerialization);
            }
            set
            {
                IsSelectStatementEncryptedSerialization = value.ToString().ToLower();
                if (! value)
                {
                    IsSelectStatementEncryptedSerialization = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the encrypted primary key is serialized as <code>true</code> or as <code>false</code>.
        /// </summary>
        /// <value></value>
        [XmlIgnore]
        public Boolean IsPrimaryKeyEncrypted
        {
            get
            {
                if (String.IsNullOrEmpty(IsPrimaryKeyEncryptedSerialization))
                {
                    return false;
                }

                return Boolean.Parse(IsPrimaryKeyEncryptedSerialization);
            }
            set
            {
                IsPrimaryKeyEncryptedSerialization = value.ToString().ToLower();
                if (! value)
                {
                    IsPrimaryKeyEncryptedSerialization = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the encrypted replication key is serialized as <code>true</code> or as <code>false</code>.
        /// </summary>
        /// <value></value>
        [XmlIgnore]
        public Boolean IsReplicationKeyEncrypted
        {
            get
            {
                if (String.IsNullOrEmpty(IsReplicationKeyEncryptedSerialization))
                {
                    return false;
                }

                return Boolean.Parse(IsReplicationKeyEncryptedSerialization);
            }
            set
            {
                IsReplicationKeyEncryptedSerialization = value.ToString().ToLower();
                if (! value)
                {
                    IsReplicationKeyEncryptedSerialization = null;
                }
            }
        }
    }
}
