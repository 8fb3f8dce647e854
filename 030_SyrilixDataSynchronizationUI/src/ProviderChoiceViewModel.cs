/*
 * Presents one provider definition as a selectable choice. Most properties read through to the
 * definition on each access. Description and HintToShow are computed once in the constructor from
 * the product edition and a configuration setting, so later changes to either are not reflected.
 */
using System.Collections.Generic;
using Syrilix.CloudConnector.Common;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.UI
{
    public class ProviderChoiceViewModel
	{
		private readonly IProviderDefinition _providerDefinition;

		public bool IsExplicitlyDocumented {
			get { return _providerDefinition.IsExplicitlyDocumented; }
		}

		public bool IsSelectStatementSupported {
			get { return _providerDefinition.IsSelectStatementSupported; }
		}

		public string Description { get; private set; }

		public string HintToShow { get; private set; }

		public string HelpLink {
			get { return _providerDefinition.HelpLink; }
		}

		public string FaqLink {
			get { return _providerDefinition.FaqLink; }
		}

		public string InvariantName {
			get { return _providerDefinition.InvariantName; }
		}

		public string[] Tags {
			get { return _providerDefinition.Tags; }
		}

		public IEnumerable<string> ProvidedExtendedMetadata {
			get { return _providerDefinition.ProvidedExtendedMetadata; }
		}

		public ProviderChoiceViewModel(IProviderDefinition providerDefinition) {
			_providerDefinition = providerDefinition;
			SetDescriptionAndHint();
		}

		private void SetDescriptionAndHint() {
			// Read before the branch, although only the non-Enterprise, Enterprise-only case uses
			// it.
			var showEnterpriseFeatures = ConfigurationUtility.GetConfigurationSetting("CloudConnector", "ShowEnterpriseFeatures", true);
			// In the Enterprise edition, or for providers not marked Enterprise-only, the plain
			// description is shown with no hint.
			if (Model.Current.GetProductEdition() == "Enterprise" || !_providerDefinition.IsEnterpriseOnly) {
				Description = _providerDefinition.Description;
				HintToShow = string.Empty;
			}
			else {
				// Otherwise, when showEnterpriseFeatures is on, the description "X" becomes "X*",
				// and the asterisk points to the hint text; when it is off, neither the marker nor
				// the hint is shown.
				Description = showEnterpriseFeatures ? _providerDefinition.Description + "*" : _providerDefinition.Description;
				HintToShow = showEnterpriseFeatures ? "*Limited to 25 items in a non Enterprise Edition." : string.Empty;
			}
		}
	}
}
