using System;
using System.Windows.Forms;

namespace Syrilix.Data.Synchronization.UI.MMC
{
	/// <summary>
	/// The <see cref="ConnectionTypeControl"/> displays names for left and right side of the entity
	/// mapping and allows for selection of the direction of the sync.
	/// </summary>
	public partial class ConnectionTypeControl : UserControl
	{
		private ConnectionTypeDescription _connectionTypeDescription;

		/// <summary>
		/// Constructor method for <see cref="ConnectionTypeControl"/>.
		/// </summary>
		public ConnectionTypeControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Represents the <see cref="ConnectionTypeDescription"/> property whose properties are bound to by the class.
		/// </summary>
		public ConnectionTypeDescription ConnectionTypeDescription
		{
			get => _connectionTypeDescription;
			// Value must not be null because its members are read immediately.
			set
			{
				_connectionTypeDescription = value;
				lblRight.Text = _connectionTypeDescription.RightEntityName;
				lblLeft.Text = _connectionTypeDescription.LeftEntityName;
				// Handlers are detached while the radio state is set, so this programmatic
				// selection does not write back into the description.
				rbLeft2Right.CheckedChanged -= rb_CheckedChanged;
				rbRight2Left.CheckedChanged -= rb_CheckedChanged;
				rbBi.CheckedChanged -= rb_CheckedChanged;
				// A ConnectionType outside these three cases leaves the previous radio selection
				// in place.
				switch (_connectionTypeDescription.ConnectionType)
				{
					case ConnectionTypeEnum.LeftToRight:
						rbLeft2Right.Checked = true;
						break;
					case ConnectionTypeEnum.RightToLeft:
						rbRight2Left.Checked = true;
						break;
					case ConnectionTypeEnum.BiDirectional:
						rbBi.Checked = true;
						break;
				}
				rbLeft2Right.CheckedChanged += rb_CheckedChanged;
				rbRight2Left.CheckedChanged += rb_CheckedChanged;
				rbBi.CheckedChanged += rb_CheckedChanged;
			}
		}

		/// <summary>
		/// Represents the LeftEntityName property that is bound to the display control for the left entity.
		/// </summary>
		public string LeftEntityName
		{
			// Changes only the label, not ConnectionTypeDescription.
			get => lblLeft.Text;
			set => lblLeft.Text = value;
		}

		/// <summary>
		/// Represents the RightEntityName property that is bound to the display control for the right entity.
		/// </summary>
		public string RightEntityName
		{
			get => lblRight.Text;
			set => lblRight.Text = value;
		}

		/// <summary>
		/// Fires for both the unchecked and the newly checked button. The current state is read
		/// each time, so the result is the same whichever event comes.
		/// </summary>
		private void rb_CheckedChanged(object sender, EventArgs e)
		{
			if (rbLeft2Right.Checked)
			{
				ConnectionTypeDescription.ConnectionType = ConnectionTypeEnum.LeftToRight;
				return;
			}

			if (rbRight2Left.Checked)
			{
				ConnectionTypeDescription.ConnectionType = ConnectionTypeEnum.RightToLeft;
				return;
			}

			if (rbBi.Checked)
			{
				ConnectionTypeDescription.ConnectionType = ConnectionTypeEnum.BiDirectional;
			}
		}
	}
}
