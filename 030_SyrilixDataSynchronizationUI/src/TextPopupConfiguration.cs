/*
 * Holds a fixed lookup of text-popup settings keyed by property name. Get scans it for the first
 * key found among the supplied names and otherwise returns one shared blank configuration.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Data.Synchronization.UI
{
	internal class TextPopupConfiguration
	{
		public static TextPopupConfiguration Get(IEnumerable<string> propertyNames)
		{
			// Only keys in _configurations are tested, so extra names are ignored: names {"Id",
			// "JsonSchema"} return the JsonSchema entry, while {"Id"} returns Empty.
			var result = _configurations
				.Where(x => propertyNames.Contains(x.Key))
				.Select(x => x.Value)
				.FirstOrDefault();

			return result ?? Empty;
		}

		public static TextPopupConfiguration Empty
		{
			get { return _emptyConfiguration; }
		}

		private TextPopupConfiguration(string name, string caption, string description)
		{
			Name = name;
			Caption = caption;
			Description = description;
		}

		private static readonly IDictionary<string, TextPopupConfiguration> _configurations =
			new Dictionary<string, TextPopupConfiguration> {
				{
					"JsonSchema",
					new TextPopupConfiguration(
						name: "JsonSchema",
						caption: "Json Schema",
						description: "Displays a JSON schema of your select statement for copy/paste into the Azure Logic App to define fields and data types.")
				}
			};

		/// <summary>
		/// Every miss returns this same instance, whose Name, Caption and Description are all empty
		/// strings.
		/// </summary>
		private static readonly TextPopupConfiguration _emptyConfiguration = new TextPopupConfiguration(string.Empty, string.Empty, string.Empty);

		public string Caption { get; private set; }
		public string Description { get; private set; }
		public string Name { get; private set; }
	}
}
