/*
 * An expanded field with its selected property names, kept in a private copy made by the
 * constructor so later edits do not touch the caller's sequence. Removal drops only the first
 * matching name.
 */
using System.Collections.Generic;

namespace Syrilix.OData
{
	internal class ODataExpandedField : ODataField
	{
		private readonly IList<string> _selectedProperties;

		public IEnumerable<string> SelectedProperties => _selectedProperties;

		public ODataExpandedField(string name, IEnumerable<string> selectedProperties) : base(name)
		{
			_selectedProperties = new List<string>(selectedProperties);
		}

		public void RemoveSelectedProperty(string selectedProperty)
		{
			_selectedProperties.Remove(selectedProperty);
		}

		public void AddSelectedProperty(string selectedProperty)
		{
			_selectedProperties.Add(selectedProperty);
		}
	}
}
