/*
 * Expanded field holding a mutable list of selected property names. The constructor copies the
 * given sequence into its own list, so later adds and removes change only this instance.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.OData
{
	internal class ODataExpandedField : ODataField
	{
		private readonly IList<string> _selectedProperties;

		public ODataExpandedField(string name, IEnumerable<string> selectedProperties)
			: base(name)
		{
			_selectedProperties = selectedProperties.ToList();
		}

		public IEnumerable<string> SelectedProperties
		{
			get { return _selectedProperties; }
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
