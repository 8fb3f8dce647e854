/*
 * Backs an editor for one dynamic column by holding editable copies of its name and expression,
 * validating them after every change and writing them back to the column only when SaveChanges is
 * called. Setters raise PropertyChanged so a bound view follows, and IsValid and IsDirty also
 * raise CanSave, which is derived from both. The field list comes from the loader's table: it is
 * read and cached on first access, or, while no table exists, a load is requested and an empty
 * list returned. Verify and ReloadFields set a busy description and IsBusy before handing work
 * off, and ClipboardInfo renders the current state as a plain-text report.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.UI
{
    public partial class DynamicColumnEditorViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Connection, side, owning entity, edited column and loader are fixed for the lifetime of
        /// the editor; the loader supplies both the field list and the names used in uniqueness
        /// checks.
        /// </summary>
        private readonly IConnectionDefinition _connection;
        private readonly EntitySide _entitySide;
        private readonly IDataEntityDefinition _dataEntity;
        private readonly IDynamicColumnDefinition _column;
        private readonly IEntityDataLoader _loader;

        private string _name;
        private string _expression;
        private string _expressionValidationText;
        private IEnumerable<IDynamicColumnValidation> _verificationResults;
        private string _nameValidationText;
        private bool _isValid;
        private bool _isDirty;
        private bool _isBusy;
        private string _busyDescription;
        private IList<FieldDefinition> _availableFields;
        private bool _availableFieldsReloading;

        public event PropertyChangedEventHandler PropertyChanged;

        public DynamicColumnEditorViewModel(IConnectionDefinition connection,
                                            IDataEntityDefinition dataEntity,
                                            EntitySide entitySide,
                                            IDynamicColumnDefinition column,
                                            IEntityDataLoader loader)
        {
            _connection = connection;
            _entitySide = entitySide;
            _dataEntity = dataEntity;
            _column = column;
            _loader = loader;

            // Edits go to these copies, so the column itself is untouched until SaveChanges.
            _name = _column.Name;
            _expression = _column.Expression;

            _loader.LoadCompleted += LoadCompleted;

            // Runs once so IsValid and both validation texts match the starting values; IsDirty
            // stays false, so CanSave starts false.
            Validate();
        }

        /// <summary>
        /// Keeps only columns whose data type is serializable and whose original type is not
        /// Binary, caches the list and notifies the view of the new AvailableFields.
        /// </summary>
        private void ReadTable()
        {
            _availableFields = (
                    from DataColumn x in _loader.Table.Columns
                    where x.DataType.IsSerializable && !OriginalDataTypeIsBinary(x)
                    select FieldDefinition.Create(x)
                    ).ToList();

            OnPropertyChanged("AvailableFields");
        }

        /// <summary>
        /// Returns false when the column has no OriginalTypeName extended property; otherwise it
        /// compares that value with "Binary", ignoring case.
        /// </summary>
        private static bool OriginalDataTypeIsBinary(DataColumn column)
        {
            return column.ExtendedProperties.ContainsKey("OriginalTypeName") &&
                    column.ExtendedProperties["OriginalTypeName"].ToString().EqualsIgnoreCase("Binary");
        }

        /// <summary>
        /// Three paths: return the cache, build it from a loaded table, or request a load and
        /// return an empty list for now.
        /// </summary>
        public IEnumerable<FieldDefinition> AvailableFields
        {
            get
            {
                if (_availableFields != null)
                {
                    return _availableFields;
                }

                if (_loader.Table != null)
                {
                    ReadTable();
                    return _availableFields;
                }

                // The _availableFieldsReloading flag is passed by reference together with
                // ReloadFields, and the caller gets an empty list in the meantime.
                FlowControl.NoRecursion(ref _availableFieldsReloading, ReloadFields);

                return new List<FieldDefinition>();
            }
        }

        public bool IsBusy
        {
            get { return _isBusy;  }
            private set { _isBusy = value; OnPropertyChanged("IsBusy"); }
        }

        public string NameValidationText
        {
            get { return _nameValidationText; }
            set { _nameValidationText = value; OnPropertyChanged("NameValidationText"); }
        }

        public string ExpressionValidationText
        {
            get { return _expressionValidationText; }
            set { _expressionValidationText = value; OnPropertyChanged("ExpressionValidationText"); }
        }

        /// <summary>
        /// Marks the editor dirty even when the value is unchanged, and validates before announcing
        /// Name, so the validation state is already current when listeners react.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                IsDirty = true;
                Validate();
                OnPropertyChanged("Name");
            }
        }

        public string Expression
        {
            get { return _expression; }
            set
            {
                _expression = value;
                IsDirty = true;
                Validate();
                OnPropertyChanged("Expression");
            }
        }

        /// <summary>
        /// CanSave is also raised here because it is computed from IsValid and has no setter of its
        /// own.
        /// </summary>
        public bool IsValid
        {
            get { return _isValid; }
            private set { _isValid = value; OnPropertyChanged("IsValid"); OnPropertyChanged("CanSave"); }
        }

        public string BusyDescription
        {
            get { return _busyDescription; }
            private set { _busyDescription = value; OnPropertyChanged("BusyDescription"); }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            private set { _isDirty = value; OnPropertyChanged("IsDirty"); OnPropertyChanged("CanSave"); }
        }

        /// <summary>
        /// True only after at least one edit and while both name and expression pass validation.
        /// </summary>
        public bool CanSave
        {
            get { return IsDirty && IsValid; }
        }

        public IEnumerable<IDynamicColumnValidation> VerificationResults
        {
            get { return _verificationResults; }
            private set { _verificationResults = value; OnPropertyChanged("VerificationResults"); }
        }

        /// <summary>
        /// Reads the cached _availableFields rather than AvailableFields, so building the report
        /// never starts a load.
        /// </summary>
        public string ClipboardInfo
        {
            get
            {
                var stringBuilder = new StringBuilder();

                AddName(stringBuilder);
                AddExpression(stringBuilder);
                AddFields(stringBuilder);
                AddVerificationResults(stringBuilder);

                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Returns early when there is nothing to clear, so no change notification is raised;
        /// otherwise it replaces the results with an empty array.
        /// </summary>
        public void ClearVerificationResults()
        {
            if (VerificationResults == null || !VerificationResults.Any())
            {
                return;
            }

            VerificationResults = new IDynamicColumnValidation[0];
        }

        private void AddName(StringBuilder stringBuilder)
        {
            stringBuilder.AppendLine("- Field Name -----------");

            stringBuilder.AppendLine(string.IsNullOrEmpty(_name) ? "<no field name>" : _name);
            stringBuilder.AppendLine();
        }

        private void AddExpression(StringBuilder stringBuilder)
        {
            stringBuilder.AppendLine("- Expression -----------");

            stringBuilder.AppendLine(string.IsNullOrEmpty(_expression)
                ? "<no expression>"
                : _expression);

            stringBuilder.AppendLine();
        }

        private void AddFields(StringBuilder stringBuilder)
        {
            stringBuilder.AppendLine("- Fields ---------------");

            // An uncached and an empty field list both print the same placeholder.
            if (_availableFields == null || _availableFields.Count == 0)
            {
                stringBuilder.AppendLine("<no fields>");
                stringBuilder.AppendLine();
                return;
            }

            foreach (var field in _availableFields)
            {
                stringBuilder.AppendLine(field.ToString());
            }

            stringBuilder.AppendLine();
        }

        /// <summary>
        /// Uses Append rather than AppendLine, so the report ends without a trailing newline.
        /// </summary>
        private void AddVerificationResults(StringBuilder stringBuilder)
        {
            stringBuilder.AppendLine("- Verification ---------");

            if (_verificationResults == null || !_verificationResults.Any())
            {
                stringBuilder.Append("<no verification results>");
                return;
            }

            var validations = _verificationResults.ToArray();

            for (var index = 0; index < validations.Length; index++)
            {
                var validation = validations[index];
                var lineNoText = validation.Line > 0
                    ? $"({validation.Line}, {validation.Character}) : "
                    : string.Empty;

                stringBuilder.Append($"[");
                stringBuilder.Append(validation.Severity);
                stringBuilder.Append($"]: ");
                stringBuilder.Append(lineNoText);
                stringBuilder.Append(validation.Message);

                // A line break is written between entries but not after the last one.
                if (index < validations.Length - 1)
                {
                    stringBuilder.AppendLine();
                }
            }
        }

        /// <summary>
        /// Returns at once; IsBusy is set before queuing so the view shows progress while
        /// VerifyAsync runs on a thread-pool thread.
        /// </summary>
        public void Verify()
        {
            BusyDescription = "Verifying dynamic column...";
            IsBusy = true;

            ThreadPool.QueueUserWorkItem(VerifyAsync);
        }

        /// <summary>
        /// Texts are cleared and IsValid is set true first, so each call starts from a clean state;
        /// any failing check below then turns IsValid false.
        /// </summary>
        private void Validate()
        {
            ExpressionValidationText = string.Empty;
            NameValidationText = string.Empty;

            IsValid = true;

            if (string.IsNullOrEmpty(_name))
            {
                NameValidationText = "Name cannot be empty!";
                IsValid = false;
            }
            else if (_name.All(char.IsWhiteSpace))
            {
                NameValidationText = "Name cannot consist of only whitespace!";
                IsValid = false;
            }

            if (string.IsNullOrEmpty(_expression))
            {
                ExpressionValidationText = "Expression cannot be empty!";
                IsValid = false;
            }
            else if (_expression.All(char.IsWhiteSpace))
            {
                ExpressionValidationText = "Expression cannot consist of only whitespace!";
                IsValid = false;
            }

            // Runs after the emptiness checks, so a duplicate-name message replaces any earlier
            // name message.
            if (!IsUnique(_name))
            {
                NameValidationText = "A column with the name '" + _name + "' already exists!";
                IsValid = false;
            }
        }

        /// <summary>
        /// Compares against the entity's other dynamic columns, with the edited column excluded by
        /// Equals, and, once a table is loaded, its column names, ignoring case; "Total" clashes
        /// with an existing "total".
        /// </summary>
        private bool IsUnique(string name)
        {
            var otherColumns = _dataEntity.DynamicColumns
                                    .Where(x => !x.Equals(_column))
                                    .Select(x => x.Name)
                                    .ToList();

            if (_loader.Table != null)
            {
                otherColumns.AddRange(from DataColumn x in _loader.Table.Columns
                    select x.ColumnName);
            }

            return !otherColumns.Any(x => x.EqualsIgnoreCase(name));
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Copies the edited values back without checking CanSave and without clearing IsDirty.
        /// </summary>
        public void SaveChanges()
        {
            _column.Name = _name;
            _column.Expression = _expression;
        }

        /// <summary>
        /// The loader is aborted only when active, but IsBusy is cleared in every case.
        /// </summary>
        public void Abort()
        {
            if (_loader.IsActive)
            {
                _loader.AbortLoader();
            }

            IsBusy = false;
        }

        /// <summary>
        /// Does nothing while the loader is active, so a second load is never started on top of a
        /// running one; otherwise it marks the editor busy and asks the loader for a single record.
        /// </summary>
        public void ReloadFields()
        {
            if (_loader.IsActive)
            {
                return;
            }

            BusyDescription = "Loading fields...";
            IsBusy = true;

            _loader.BeginLoadRecords(1, false);
        }
    }
}
