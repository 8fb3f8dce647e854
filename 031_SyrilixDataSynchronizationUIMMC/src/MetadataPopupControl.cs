/*
 * Shows a "Show" link that opens a modal popup with text read from a metadata table's extended
 * properties, keyed by the bound description's name. A click shows already-read text at once;
 * otherwise it starts a load on the description's entity loader, shows a progress image, and on
 * completion re-reads the text and opens the popup.
 */
using System;
using System.Windows.Forms;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
	/// <summary>
	/// Represents the <see cref="MetadataPopupControl"/> that is bound to a specific
	/// <see cref="IProperty{T}"/> object.
	/// </summary>
	public partial class MetadataPopupControl : UserControl
	{
		private readonly IProperty<PopupDescription> _property;

		private IEntityDataLoader _entityLoader;
		private string _popupText;
		private bool _textRetrieved;

		/// <summary>
		/// The constructor method.
		/// </summary>
		/// <param name="property"></param>
		public MetadataPopupControl(IProperty<PopupDescription> property)
		{
			InitializeComponent();
			lnkButton.Text = "Show";
			_property = property;
			property.PropertyChanged += (sender, args) =>
			{
				// Only changes to Value refresh the text; other property names are ignored.
				if (args.PropertyName != "Value")
				{
					return;
				}

				RefreshButton();
			};

			RefreshButton();
		}

		private void RefreshButton()
		{
			// Cleared first, so a null description or a table without the key sends the next click
			// through a load.
			_textRetrieved = false;
			var popUpDesc = _property.Value;
			if (popUpDesc == null)
			{
				return;
			}

			var metadataTable = popUpDesc.EntityLoader.Table;
			if (metadataTable != null &&
			    metadataTable.ExtendedProperties.ContainsKey(popUpDesc.Name))
			{
				var text = metadataTable.ExtendedProperties[popUpDesc.Name];
				if (text != null)
				{
					_popupText = text.ToString();
				}
				else
				{
					_popupText = string.Empty;
				}
				_textRetrieved = true;
			}
		}

		private void lnkButton_LinkClicked(object sender,
			LinkLabelLinkClickedEventArgs e)
		{
			if (_textRetrieved)
			{
				ShowPopup();
				return;
			}

			var popUpDesc = _property.Value;
			if (popUpDesc == null)
			{
				return;
			}

			if (_entityLoader != null)
			{
				// Unhooks the previous loader so its later completion cannot open a second popup.
				_entityLoader.LoadCompleted -= EntityLoaderOnLoadCompleted;
			}

			_entityLoader = popUpDesc.EntityLoader;
			picProgress.Visible = true;
			_entityLoader.LoadCompleted += EntityLoaderOnLoadCompleted;
			_entityLoader.BeginLoadRecords(1, false);
		}

		private void EntityLoaderOnLoadCompleted(object sender, EventArgs eventArgs)
		{
			picProgress.Visible = false;
			// Re-reads the table now that loading has finished.
			RefreshButton();
			ShowPopup();
		}

		private void ShowPopup()
		{
			var textPopupForm = new TextPopupForm
			{
				PopupText = _popupText
			};

			textPopupForm.ShowDialog();
		}
	}
}
