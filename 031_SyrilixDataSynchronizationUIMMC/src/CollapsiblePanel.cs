using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Syrilix.Data.Synchronization.UI.MMC
{
	/// <summary>
	/// Represents the <see cref="CollapsiblePanel"/> class.
	/// </summary>
	internal partial class CollapsiblePanel : UserControl
	{
		/// <summary>
		/// Keyed by control Name, so two sub controls with the same Name share one entry and a Name
		/// change after AddControl breaks the lookups.
		/// </summary>
		private readonly Dictionary<string, int> _subControlHeights = new Dictionary<string, int>();

		private bool _collapsed;
		private int _controlCount;
		private ScrollableControl _containerControl;
		private int _containerControlAutoScrollMinHeight;

		/// <summary>
		/// The <see cref="CollapsiblePanel"/> constructor method.
		/// </summary>
		public CollapsiblePanel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Represents the <see cref="CollapsiblePanel"/> ButtonText property.
		/// </summary>
		public string ButtonText
		{
			get => headerButton.Text;
			set => headerButton.Text = value;
		}

		/// <summary>
		/// Represents the <see cref="CollapsiblePanel"/> ContentPanelHeight property.
		/// </summary>
		public int ContentPanelHeight { get; set; }

		/// <summary>
		/// Holds a reference to the Form that contains the <see cref="CollapsiblePanel"/> control.
		/// </summary>
		/// <param name="containerControl"></param>
		public void SetContainer(ScrollableControl containerControl)
		{
			_containerControl = containerControl;
			// Baseline is the container's scroll height without this panel's content. For example,
			// a minimum of 600 with ContentPanelHeight 200 gives 400.
			_containerControlAutoScrollMinHeight = _containerControl.AutoScrollMinSize.Height - ContentPanelHeight;
		}

		/// <summary>
		/// Adds a sub control to the list of controls.  The sub controls are contained in the
		/// content panel.
		/// </summary>
		/// <param name="control"></param>
		public void AddControl(Control control)
		{
			// A repeated add is ignored, so VisibleChanged is never subscribed twice for one
			// control.
			if (contentPanel.Controls.Contains(control))
			{
				return;
			}

			// Each added control takes the next row in insertion order.
			contentPanel.Controls.Add(control, 0, _controlCount);
			_controlCount++;
			UpdateContentPanelHeight(control);
			control.VisibleChanged += ControlOnVisibleChanged;
		}

		/// <summary>
		/// Updates the content panel height as sub controls are made visible and invisible
		/// and the dimensions of the content control changes on the fly.
		/// </summary>
		/// <param name="control"></param>
		public void UpdateContentPanelHeight(Control control)
		{
			if (_subControlHeights.ContainsKey(control.Name))
			{
				// Hidden controls were never counted in ContentPanelHeight, so only a visible one
				// has its old height taken back out.
				if (control.Visible)
				{
					var oldHeight = _subControlHeights[control.Name];
					ContentPanelHeight -= oldHeight;
				}

				_subControlHeights.Remove(control.Name);
			}

			// Stored height is the height plus vertical padding and margin plus 40. For example,
			// height 100 with margins 3 and 3 gives 146.
			_subControlHeights.Add(control.Name, control.Height +
			                                     control.Padding.Top +
			                                     control.Padding.Bottom +
			                                     control.Margin.Top +
			                                     control.Margin.Bottom +
			                                     40);

			if (control.Visible)
			{
				ContentPanelHeight += _subControlHeights[control.Name];
			}

			UpdateExpandedHeight();
		}

		private void ControlOnVisibleChanged(object sender, EventArgs eventArgs)
		{
			var control = sender as Control;
			if (control == null)
			{
				return;
			}

			if (!control.Visible)
			{
				// Keeps ContentPanelHeight equal to the sum of the visible controls' stored
				// heights.
				ContentPanelHeight -= _subControlHeights[control.Name];
			}
			else
			{
				ContentPanelHeight += _subControlHeights[control.Name];
			}

			// Every visibility change folds the panel. The new height is applied on the next
			// Expand.
			Collapse();
		}

		private void headerButton_Click(object sender, EventArgs e)
		{
			if (_collapsed)
			{
				Expand();
				return;
			}

			Collapse();
		}

		private void Collapse()
		{
			if (_collapsed)
			{
				return;
			}

			MaximumSize = new Size(Width, headerButton.Height);
			Height = headerButton.Height;
			headerButton.Image = Properties.Resources.ArrowDown;
			_collapsed = true;
			if (_containerControl != null)
			{
				_containerControl.AutoScrollMinSize = new Size(_containerControl.AutoScrollMinSize.Width,
					_containerControlAutoScrollMinHeight);
			}
		}

		private void Expand()
		{
			if (!_collapsed)
			{
				return;
			}

			headerButton.Image = Properties.Resources.ArrowUp;
			_collapsed = false;
			UpdateExpandedHeight();
		}

		private void UpdateExpandedHeight()
		{
			if (_collapsed)
			{
				return;
			}

			// MaximumSize is raised before Height because the collapsed cap would otherwise clamp
			// the new height.
			MaximumSize = new Size(Width, headerButton.Height + ContentPanelHeight);
			Height = headerButton.Height + ContentPanelHeight;
			if (_containerControl != null)
			{
				// For example, baseline 400 with header 25 and content 200 gives a scroll minimum
				// of 625.
				var controlAutoScrollMinHeight = _containerControlAutoScrollMinHeight + Height;
				_containerControl.AutoScrollMinSize = new Size(_containerControl.AutoScrollMinSize.Width,
					controlAutoScrollMinHeight);
			}
		}

		/// <summary>
		/// The panel always starts folded, showing only the header button.
		/// </summary>
		private void CollapsablePanel_Load(object sender, EventArgs e)
		{
			Collapse();
		}
	}
}
