/*
 * A Windows Forms view for a MappingViewModel that stacks three property editors, a hint label,
 * Reload and Verify links and a panel holding the mapping table in one scrolling column.
 * InitializeComponent runs in the constructor, so every field exists before BindInternal reads it.
 */
using Syrilix.Data.Synchronization.Common;
using Syrilix.UI.Common;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syrilix.Data.Synchronization.UI.MMC
{
	public class FieldMappingForm : BaseForm<MappingViewModel>
    {

		public FieldMappingForm()
		{
			this.InitializeComponent();
		}

		private void tblMain_Paint(object sender, PaintEventArgs e)
		{
		}

		/// <summary>
		/// Called on each bind. The mapping table is replaced each time, but the command bindings are
		/// guarded so a second bind does not wire the links twice.
		/// </summary>
		protected override void BindInternal()
		{
			var viewTable = new MappingTableControl(Model) {AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Dock = DockStyle.Top};
			// Disposing a child removes it from the panel's Controls, so this loop ends once the
			// panel is empty, leaving only the new table after the Add.
			while (this.pnlMapping.Controls.Count > 0)
			{
				this.pnlMapping.Controls[0].Dispose();
			}
			this.pnlMapping.Controls.Add(viewTable);

			// Unlike the two links, these three editors are bound again on every call with no
			// guard.
			propertyEnableAutoMapping.Bind(Model.IsAutoMappingEnabled);
			propertyConflictResolution.Bind(Model.ConflictResolutionMode);
			propertyFocusedEntity.Bind(Model.FocusedEntity);
			if (btnReloadMapping.DataBindings.Count <= 0)
			{
				BindingHelper.Bind(this.btnReloadMapping, this.Model.ReloadMappingCommand);
			}
			if (this.btnVerifyMapping.DataBindings.Count <= 0)
			{
				BindingHelper.Bind(this.btnVerifyMapping, this.Model.VerifyMappingCommand);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// panel1 fills the form and scrolls; tblMain has one full-width column with seven
		/// auto-sized rows, and FixedSize growth keeps it at seven.
		/// </summary>
		private void InitializeComponent()
		{
			this.tblMain = new TableLayoutPanel();
			this.panel2 = new Panel();
			this.btnVerifyMapping = new LinkLabel();
			this.propertyEnableAutoMapping = new PropertyControl();
			this.propertyConflictResolution = new PropertyControl();
			this.propertyFocusedEntity = new PropertyControl();
			this.pnlMapping = new Panel();
			this.panel3 = new Panel();
			this.lblRunNowHint = new Label();
			this.btnReloadMapping = new LinkLabel();
			this.panel1 = new Panel();
			this.tblMain.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel1.SuspendLayout();
			base.SuspendLayout();
			this.tblMain.AutoSize = true;
			this.tblMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblMain.BackColor = SystemColors.Window;
			this.tblMain.ColumnCount = 1;
			this.tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.tblMain.Controls.Add(this.propertyEnableAutoMapping, 0, 0);
			this.tblMain.Controls.Add(this.propertyConflictResolution, 0, 1);
			this.tblMain.Controls.Add(this.propertyFocusedEntity, 0, 2);
			this.tblMain.Controls.Add(this.lblRunNowHint, 0, 3);
			this.tblMain.Controls.Add(this.panel3, 0, 4);
			this.tblMain.Controls.Add(this.panel2, 0, 5);
			this.tblMain.Controls.Add(this.pnlMapping, 0, 6);
			this.tblMain.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
			this.tblMain.Location = new global::System.Drawing.Point(2, 2);
			this.tblMain.MinimumSize = new global::System.Drawing.Size(580, 464);
			this.tblMain.Name = "tblMain";
			this.tblMain.RowCount = 7;
			this.tblMain.RowStyles.Add(new RowStyle());
			this.tblMain.RowStyles.Add(new RowStyle());
			this.tblMain.RowStyles.Add(new RowStyle());
			this.tblMain.RowStyles.Add(new RowStyle());
			this.tblMain.RowStyles.Add(new RowStyle());
			this.tblMain.RowStyles.Add(new RowStyle());
			this.tblMain.RowStyles.Add(new RowStyle());
			this.tblMain.Size = new global::System.Drawing.Size(1020, 600);
			this.tblMain.TabIndex = 2;
			this.tblMain.Paint += this.tblMain_Paint;
			this.panel2.Controls.Add(this.btnVerifyMapping);
			this.panel2.Dock = DockStyle.Top;
			this.panel2.Location = new global::System.Drawing.Point(0, 180);
			this.panel2.Margin = new Padding(0);
			this.panel2.MaximumSize = new global::System.Drawing.Size(800, 0);
			this.panel2.MinimumSize = new global::System.Drawing.Size(0, 20);
			this.panel2.Name = "panel2";
			this.panel2.Size = new global::System.Drawing.Size(800, 20);
			this.panel2.TabIndex = 25;
			this.btnVerifyMapping.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnVerifyMapping.AutoSize = true;
			this.btnVerifyMapping.Location = new global::System.Drawing.Point(720, 0);
			this.btnVerifyMapping.Name = "btnVerifyMapping";
			this.btnVerifyMapping.Size = new global::System.Drawing.Size(77, 13);
			this.btnVerifyMapping.TabIndex = 25;
			this.btnVerifyMapping.TabStop = true;
			this.btnVerifyMapping.Text = "Verify Mapping";
			this.propertyEnableAutoMapping.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.propertyEnableAutoMapping.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.propertyEnableAutoMapping.BackColor = SystemColors.Window;
			this.propertyEnableAutoMapping.Location = new global::System.Drawing.Point(0, 0);
			this.propertyEnableAutoMapping.Margin = new Padding(0);
			this.propertyEnableAutoMapping.MinimumSize = new global::System.Drawing.Size(500, 50);
			this.propertyEnableAutoMapping.Name = "propertyEnableAutoMapping";
			this.propertyEnableAutoMapping.Size = new global::System.Drawing.Size(1020, 50);
			this.propertyEnableAutoMapping.TabIndex = 13;
			this.lblRunNowHint.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblRunNowHint.BackColor = SystemColors.Window;
			this.lblRunNowHint.Margin = new Padding(3, 20, 3, 10);
			this.lblRunNowHint.MinimumSize = new global::System.Drawing.Size(580, 40);
			this.lblRunNowHint.MaximumSize = new global::System.Drawing.Size(800, 40);
			this.lblRunNowHint.BackColor = SystemColors.Window;
			this.lblRunNowHint.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.5f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, 0);
			this.lblRunNowHint.Name = "lblRunNowHint";
			this.lblRunNowHint.ForeColor = SystemColors.ControlDarkDark;
			this.lblRunNowHint.Size = new global::System.Drawing.Size(580, 40);
			this.lblRunNowHint.TabIndex = 5;
			this.lblRunNowHint.Text = "Once you configured your mapping, go back to your connection settings and follow the final steps. Then you can run the connection by clicking on 'Run now'";
			this.propertyConflictResolution.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.propertyConflictResolution.BackColor = SystemColors.Window;
			this.propertyConflictResolution.Dock = DockStyle.Fill;
			this.propertyConflictResolution.Location = new global::System.Drawing.Point(0, 50);
			this.propertyConflictResolution.Margin = new Padding(0);
			this.propertyConflictResolution.MinimumSize = new global::System.Drawing.Size(500, 50);
			this.propertyConflictResolution.Name = "propertyConflictResolution";
			this.propertyConflictResolution.Size = new global::System.Drawing.Size(1020, 50);
			this.propertyConflictResolution.TabIndex = 22;
			this.propertyFocusedEntity.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.propertyFocusedEntity.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.propertyFocusedEntity.BackColor = SystemColors.Window;
			this.propertyFocusedEntity.Location = new global::System.Drawing.Point(0, 100);
			this.propertyFocusedEntity.Margin = new Padding(0);
			this.propertyFocusedEntity.MinimumSize = new global::System.Drawing.Size(500, 50);
			this.propertyFocusedEntity.Name = "propertyFocusedEntity";
			this.propertyFocusedEntity.Size = new global::System.Drawing.Size(1020, 50);
			this.propertyFocusedEntity.TabIndex = 23;
			this.pnlMapping.AutoSize = true;
			this.pnlMapping.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.pnlMapping.BackColor = SystemColors.Window;
			this.pnlMapping.Dock = DockStyle.Top;
			this.pnlMapping.Location = new global::System.Drawing.Point(0, 200);
			this.pnlMapping.Margin = new Padding(0);
			this.pnlMapping.MaximumSize = new global::System.Drawing.Size(800, 0);
			this.pnlMapping.MinimumSize = new global::System.Drawing.Size(500, 300);
			this.pnlMapping.Name = "pnlMapping";
			this.pnlMapping.Size = new global::System.Drawing.Size(800, 300);
			this.pnlMapping.TabIndex = 20;
			this.panel3.Controls.Add(this.btnReloadMapping);
			this.panel3.Dock = DockStyle.Top;
			this.panel3.Location = new global::System.Drawing.Point(0, 150);
			this.panel3.Margin = new Padding(0);
			this.panel3.MaximumSize = new global::System.Drawing.Size(800, 0);
			this.panel3.MinimumSize = new global::System.Drawing.Size(0, 30);
			this.panel3.Name = "panel3";
			this.panel3.Padding = new Padding(0, 10, 0, 0);
			this.panel3.Size = new global::System.Drawing.Size(800, 30);
			this.panel3.TabIndex = 26;
			this.btnReloadMapping.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnReloadMapping.AutoSize = true;
			this.btnReloadMapping.Location = new global::System.Drawing.Point(712, 10);
			this.btnReloadMapping.Name = "btnReloadMapping";
			this.btnReloadMapping.Size = new global::System.Drawing.Size(85, 13);
			this.btnReloadMapping.TabIndex = 22;
			this.btnReloadMapping.TabStop = true;
			this.btnReloadMapping.Text = "Reload Mapping";
			this.panel1.AutoScroll = true;
			this.panel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.panel1.BackColor = SystemColors.Window;
			this.panel1.Controls.Add(this.tblMain);
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new global::System.Drawing.Point(0, 0);
			this.panel1.Margin = new Padding(0);
			this.panel1.Name = "panel1";
			this.panel1.Padding = new Padding(2);
			this.panel1.Size = new global::System.Drawing.Size(1052, 588);
			this.panel1.TabIndex = 3;
			base.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			base.Controls.Add(this.panel1);
			base.Margin = new Padding(0);
			base.Name = "FieldMappingForm";
			base.Size = new global::System.Drawing.Size(1052, 588);
			this.tblMain.ResumeLayout(false);
			this.tblMain.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			base.ResumeLayout(false);
		}

		private IContainer components;

		private TableLayoutPanel tblMain;

		private PropertyControl propertyEnableAutoMapping;

		private Panel panel1;

		private Panel pnlMapping;

		private PropertyControl propertyConflictResolution;

		private PropertyControl propertyFocusedEntity;

		private Panel panel2;

		private LinkLabel btnVerifyMapping;

		private Panel panel3;

		private LinkLabel btnReloadMapping;

		private Label lblRunNowHint;
    }
}
