/*
 * Wraps one mapping entry, which pairs a left field name with a right field name, for editing
 * against two lists of available fields. The constructor fills empty names with a placeholder and
 * marks the entry as not editable and not valid when a name is missing from a non-empty list.
 * Setting either side writes straight into the entry, calls the change callback and marks the
 * entry valid again. The Delete command's visibility and enabled state follow the IsEnabled
 * property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Syrilix.Data.Synchronization.Common;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI
{
	public class MappingEntryViewModel
	{
		/// <summary>
		/// Used as the field name when a side has no name but fields are on offer; the checks below
		/// skip names equal to it.
		/// </summary>
		private const string EMPTY_MAPPING_TEXT = "<mapping.empty>";

		#region Fields
		private readonly Action<MappingEntryViewModel> _changed;
		private readonly IMappingEntry _entry;
		#endregion

		#region Constructor
		public MappingEntryViewModel(IMappingEntry entry, IEnumerable<FieldDefinition> leftFields
		                             , IEnumerable<FieldDefinition> rightFields, Action<MappingEntryViewModel> deleteCommand
		                             , Action<MappingEntryViewModel> changed)
		{
			IsEditable = true;
			IsValid = true;

			IsEnabled = new Property<bool>(true);
			this._entry = entry;
			this._changed = changed;

			// Each field sequence is turned into an array once, so the checks below and the
			// exposed lists do not run it more than once.
			var local_leftFields = leftFields as FieldDefinition[] ?? leftFields.ToArray();
			var local_rightFields = rightFields as FieldDefinition[] ?? rightFields.ToArray();

			LeftAvailableFields = local_leftFields;
			RightAvailableFields = local_rightFields;

			IsEnabled.PropertyChanged += IsEnabledChanged;

			// This writes the placeholder into the underlying entry itself, not only into this
			// view model.
			if(String.IsNullOrEmpty(entry.LeftFieldName) && local_leftFields.Any()) {
				entry.LeftFieldName = EMPTY_MAPPING_TEXT;
			}

			if(String.IsNullOrEmpty(entry.RightFieldName) && local_rightFields.Any()) {
				entry.RightFieldName = EMPTY_MAPPING_TEXT;
			}

			DeleteCommand = new Command("Delete mapping", "Remove field from current mapping.", () => {
				deleteCommand(this);
			});

			// A name with no match in a non-empty list blocks editing. Example: right name "Title"
			// with right fields {"Id", "Name"} gives a count of 0, so IsEditable and IsValid
			// become false. An empty list skips the check.
			if(entry.RightFieldName != EMPTY_MAPPING_TEXT && local_rightFields.Any()) {
				var count = local_rightFields.Count(field => field.Name == entry.RightFieldName);

				if(count <= 0) {
					IsEditable = false;
					IsValid = false;
				}
			}
            if (entry.LeftFieldName != EMPTY_MAPPING_TEXT && local_leftFields.Any())
            {
                var count = local_leftFields.Count(field => field.Name == entry.LeftFieldName);

                if (count <= 0)
                {
                    IsEditable = false;
                    IsValid = false;
                }
            }
		}
		#endregion

		public ICommand DeleteCommand { get; private set; }

		public IMappingEntry Entry
		{
			get { return this._entry; }
		}


		public bool IsEditable { get; private set; }
		public IProperty<bool> IsEnabled { get; private set; }
		public bool IsValid { get; set; }

		public IEnumerable<FieldDefinition> LeftAvailableFields { get; private set; }

		/// <summary>
		/// Any new value marks the entry valid without being checked against LeftAvailableFields.
		/// IsEditable keeps the value set by the constructor.
		/// </summary>
		public string LeftField
		{
			get { return this._entry.LeftFieldName; }
			set
			{
				this._entry.LeftFieldName = value;
				this._changed(this);
				IsValid = true;
			}
		}

		public IEnumerable<FieldDefinition> RightAvailableFields { get; private set; }

		public string RightField
		{
			get { return this._entry.RightFieldName; }
			set
			{
				this._entry.RightFieldName = value;
				this._changed(this);
				IsValid = true;
			}
		}

		public string ValidationError { get; set; }
		#region Private methods
		private void IsEnabledChanged(object sender, PropertyChangedEventArgs e)
		{
			DeleteCommand.IsVisible = IsEnabled.Value;
			DeleteCommand.IsEnabled = IsEnabled.Value;
		}

		#endregion
	}
}
