using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syrilix.Data.Synchronization.UI.MMC
{
	partial class CollapsiblePanel
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private global::System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			headerButton = new global::System.Windows.Forms.Button();
			contentPanel = new global::System.Windows.Forms.TableLayoutPanel();
			SuspendLayout();
			// 
			// headerButton
			// 
			headerButton.AutoSize = true;
			headerButton.BackColor = global::System.Drawing.Color.LightGray;
			headerButton.Dock = global::System.Windows.Forms.DockStyle.Top;
			headerButton.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
			headerButton.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			headerButton.ForeColor = global::System.Drawing.SystemColors.ControlText;
			headerButton.Image = Properties.Resources.ArrowDown;
			headerButton.ImageAlign = global::System.Drawing.ContentAlignment.TopLeft;
			headerButton.Location = new global::System.Drawing.Point(0, 0);
			headerButton.Margin = new global::System.Windows.Forms.Padding(3, 3, 3, 0);
			headerButton.Name = "headerButton";
			headerButton.Size = new global::System.Drawing.Size(150, 25);
			headerButton.TabIndex = 0;
			headerButton.Text = "This is the title.";
			headerButton.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
			headerButton.TextImageRelation = global::System.Windows.Forms.TextImageRelation.ImageBeforeText;
			headerButton.UseVisualStyleBackColor = false;
			headerButton.Click += new global::System.EventHandler(headerButton_Click);
			// 
			// contentPanel
			// 
			contentPanel.BackColor = global::System.Drawing.Color.Transparent;
			contentPanel.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
			contentPanel.ColumnCount = 1;
			contentPanel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
			contentPanel.Dock = global::System.Windows.Forms.DockStyle.Fill;
			contentPanel.Location = new global::System.Drawing.Point(0, 25);
			contentPanel.Margin = new global::System.Windows.Forms.Padding(0);
			contentPanel.Name = "contentPanel";
			contentPanel.RowCount = 4;
			contentPanel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
			contentPanel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
			contentPanel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
			contentPanel.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 20F));
			contentPanel.Size = new global::System.Drawing.Size(150, 125);
			contentPanel.TabIndex = 1;
			// 
			// CollapsiblePanel
			// 
			BackColor = global::System.Drawing.Color.Transparent;
			Controls.Add(contentPanel);
			Controls.Add(headerButton);
			Margin = new global::System.Windows.Forms.Padding(0);
			Name = "CollapsiblePanel";
			Load += new global::System.EventHandler(CollapsablePanel_Load);
			ResumeLayout(false);
			PerformLayout();

		}

		#endregion

		private Button headerButton;
		private TableLayoutPanel contentPanel;
	}
}
