using System.Drawing;
using System.Windows.Forms;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    partial class LinkButtonControl
    {
        private global::System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private TextBox txtLinkButtonText;
        private LinkLabel lnkAction;

        private void InitializeComponent()
        {
            tableLayoutPanel1 = new TableLayoutPanel();
            lnkAction = new LinkLabel();
            txtLinkButtonText = new TextBox();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(lnkAction, 0, 0);
            tableLayoutPanel1.Controls.Add(txtLinkButtonText, 0, 1);
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Margin = new Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 2F));
            tableLayoutPanel1.Size = new Size(300, 51);
            tableLayoutPanel1.TabIndex = 2;
            // 
            // lnkAction
            // 
            lnkAction.AutoSize = true;
            lnkAction.Location = new Point(0, 0);
            lnkAction.Margin = new Padding(0, 0, 3, 0);
            lnkAction.Name = "lnkAction";
            lnkAction.Padding = new Padding(0, 3, 0, 0);
            lnkAction.Size = new Size(33, 16);
            lnkAction.TabIndex = 2;
            lnkAction.TabStop = true;
            lnkAction.Text = "Action";
            // 
            // txtLinkButtonText
            // 
            txtLinkButtonText.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            txtLinkButtonText.AutoSize = true;
            txtLinkButtonText.Multiline = true;
            txtLinkButtonText.BorderStyle = BorderStyle.None;
            txtLinkButtonText.ReadOnly = true;
            txtLinkButtonText.TextChanged += TxtLinkButtonTextOnTextChanged;
            txtLinkButtonText.BackColor = SystemColors.Window;
            txtLinkButtonText.Location = new Point(0, 26);
            txtLinkButtonText.Margin = new Padding(0, 10, 0, 10);
            txtLinkButtonText.MaximumSize = new Size(300, 1000);
            txtLinkButtonText.MinimumSize = new Size(300, 13);
            txtLinkButtonText.Name = "txtLinkButtonText";
            txtLinkButtonText.Size = new Size(300, 13);
            txtLinkButtonText.TabIndex = 3;
            // 
            // LinkButtonControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(tableLayoutPanel1);
            Margin = new Padding(0);
            Name = "LinkButtonControl";
            Size = new Size(300, 51);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
