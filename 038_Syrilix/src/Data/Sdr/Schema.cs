/*
 * Describes a record's fields by name, together with key field names and a culture. Fields live in
 * a dictionary keyed by name, AddField rejects duplicates, and the indexer throws for unknown
 * names.
 */
using System.Collections.Generic;
using System.Globalization;
using Syrilix.Common;

namespace Syrilix.Data.Sdr
{
	public class Schema
	{
		public CultureInfo Culture { get; set; }

		public IEnumerable<string> KeyFields { get; set; }

		public IEnumerable<IField> Fields
		{
			get { return _fields.Values; }
		}

		public IField this[string fieldName]
		{
			get
			{
				if (!_fields.ContainsKey(fieldName))
				{
					throw ErrorHandling.CreateException(
						"The field '{0}' does not exist in the schema!",
						fieldName);
				}
				return _fields[fieldName];
			}
		}

		public void AddField(IField field)
		{
			if (_fields.ContainsKey(field.Name))
			{
				throw ErrorHandling.CreateException(
						"The field '{0}' already exists in the schema!",
						field.Name);
			}
			_fields.Add(field.Name, field);
		}

		public void AddFields(IEnumerable<IField> fields)
		{
			foreach (var field in fields)
			{
				// Null entries are skipped, while a duplicate name throws partway through and
				// leaves the earlier fields added.
				if (field != null)
{
   					AddField(field);
  				}
			}
		}

		/// <summary>
		/// The default comparer is used here, so field names in a schema are case-sensitive even
		/// though Record lookups are not.
		/// </summary>
		private readonly IDictionary<string, IField> _fields = new Dictionary<string, IField>();

	}
}
