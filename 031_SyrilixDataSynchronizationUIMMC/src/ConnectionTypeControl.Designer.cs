using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syrilix.Data.Synchronization.UI.MMC
{
	partial class ConnectionTypeControl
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
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(ConnectionTypeControl));
			tblDirectionControl = new global::System.Windows.Forms.TableLayoutPanel();
			lblLeft = new global::System.Windows.Forms.Label();
			lblRight = new global::System.Windows.Forms.Label();
			panel1 = new global::System.Windows.Forms.Panel();
			rbLeft2Right = new global::System.Windows.Forms.RadioButton();
			rbRight2Left = new global::System.Windows.Forms.RadioButton();
			rbBi = new global::System.Windows.Forms.RadioButton();
			tblDirectionControl.SuspendLayout();
			panel1.SuspendLayout();
			SuspendLayout();
			// 
			// tblDirectionControl
			// 
			tblDirectionControl.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			tblDirectionControl.ColumnCount = 3;
			tblDirectionControl.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
			tblDirectionControl.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
			tblDirectionControl.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
			tblDirectionControl.Controls.Add(lblLeft, 0, 0);
			tblDirectionControl.Controls.Add(lblRight, 2, 0);
			tblDirectionControl.Controls.Add(panel1, 1, 0);
			tblDirectionControl.Dock = global::System.Windows.Forms.DockStyle.Fill;
			tblDirectionControl.Location = new global::System.Drawing.Point(0, 0);
			tblDirectionControl.Margin = new global::System.Windows.Forms.Padding(0);
			tblDirectionControl.Name = "tblDirectionControl";
			tblDirectionControl.RowCount = 1;
			tblDirectionControl.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
			tblDirectionControl.Size = new global::System.Drawing.Size(380, 70);
			tblDirectionControl.TabIndex = 0;
			// 
			// lblLeft
			// 
			lblLeft.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom)
			| global::System.Windows.Forms.AnchorStyles.Left)
			| global::System.Windows.Forms.AnchorStyles.Right));
			lblLeft.AutoSize = true;
			lblLeft.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			lblLeft.Location = new global::System.Drawing.Point(0, 0);
			lblLeft.Margin = new global::System.Windows.Forms.Padding(0, 0, 2, 0);
			lblLeft.Name = "lblLeft";
			lblLeft.Size = new global::System.Drawing.Size(133, 70);
			lblLeft.TabIndex = 0;
			lblLeft.Text = "SQL Server";
			lblLeft.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblRight
			// 
			lblRight.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom)
			| global::System.Windows.Forms.AnchorStyles.Left)
			| global::System.Windows.Forms.AnchorStyles.Right));
			lblRight.AutoSize = true;
			lblRight.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			lblRight.Location = new global::System.Drawing.Point(247, 0);
			lblRight.Margin = new global::System.Windows.Forms.Padding(2, 0, 1, 0);
			lblRight.Name = "lblRight";
			lblRight.Size = new global::System.Drawing.Size(132, 70);
			lblRight.TabIndex = 0;
			lblRight.Text = "SharePoint List";
			lblRight.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
			// 
			// panel1
			// 
			panel1.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom)
			| global::System.Windows.Forms.AnchorStyles.Left)
			| global::System.Windows.Forms.AnchorStyles.Right));
			panel1.AutoSize = true;
			panel1.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			panel1.Controls.Add(rbLeft2Right);
			panel1.Controls.Add(rbRight2Left);
			panel1.Controls.Add(rbBi);
			panel1.Location = new global::System.Drawing.Point(136, 1);
			panel1.Margin = new global::System.Windows.Forms.Padding(1);
			panel1.Name = "panel1";
			panel1.Size = new global::System.Drawing.Size(108, 68);
			panel1.TabIndex = 3;
			// 
			// rbLeft2Right
			// 
			rbLeft2Right.ForeColor = global::System.Drawing.SystemColors.ControlText;
			rbLeft2Right.Image = ((global::System.Drawing.Image)(resources.GetObject("rbLeft2Right.Image")));
			rbLeft2Right.ImageAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
			rbLeft2Right.Location = new global::System.Drawing.Point(0, 0);
			rbLeft2Right.Margin = new global::System.Windows.Forms.Padding(0);
			rbLeft2Right.Name = "rbLeft2Right";
			rbLeft2Right.Padding = new global::System.Windows.Forms.Padding(0, 1, 0, 1);
			rbLeft2Right.Size = new global::System.Drawing.Size(108, 20);
			rbLeft2Right.TabIndex = 0;
			rbLeft2Right.TabStop = true;
			rbLeft2Right.Text = "Left to Right";
			rbLeft2Right.TextImageRelation = global::System.Windows.Forms.TextImageRelation.ImageBeforeText;
			rbLeft2Right.UseVisualStyleBackColor = true;
			rbLeft2Right.CheckedChanged += new global::System.EventHandler(rb_CheckedChanged);
			// 
			// rbRight2Left
			// 
			rbRight2Left.Image = ((global::System.Drawing.Image)(resources.GetObject("rbRight2Left.Image")));
			rbRight2Left.ImageAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
			rbRight2Left.Location = new global::System.Drawing.Point(0, 20);
			rbRight2Left.Margin = new global::System.Windows.Forms.Padding(0);
			rbRight2Left.Name = "rbRight2Left";
			rbRight2Left.Padding = new global::System.Windows.Forms.Padding(0, 1, 0, 1);
			rbRight2Left.Size = new global::System.Drawing.Size(108, 20);
			rbRight2Left.TabIndex = 1;
			rbRight2Left.TabStop = true;
			rbRight2Left.Text = "Right to Left";
			rbRight2Left.TextImageRelation = global::System.Windows.Forms.TextImageRelation.ImageBeforeText;
			rbRight2Left.UseVisualStyleBackColor = true;
			rbRight2Left.CheckedChanged += new global::System.EventHandler(rb_CheckedChanged);
			// 
			// rbBi
			// 
			rbBi.Image = Properties.Resources.BiDirectional;
			rbBi.ImageAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
			rbBi.Location = new global::System.Drawing.Point(0, 40);
			rbBi.Margin = new global::System.Windows.Forms.Padding(0);
			rbBi.Name = "rbBi";
			rbBi.Padding = new global::System.Windows.Forms.Padding(0, 1, 0, 1);
			rbBi.Size = new global::System.Drawing.Size(108, 23);
			rbBi.TabIndex = 2;
			rbBi.TabStop = true;
			rbBi.Text = "Bi-directional";
			rbBi.TextImageRelation = global::System.Windows.Forms.TextImageRelation.ImageBeforeText;
			rbBi.UseVisualStyleBackColor = true;
			rbBi.CheckedChanged += new global::System.EventHandler(rb_CheckedChanged);
			// 
			// ConnectionTypeControl
			// 
			AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			BackColor = global::System.Drawing.SystemColors.Window;
			Controls.Add(tblDirectionControl);
			Margin = new global::System.Windows.Forms.Padding(0);
			MinimumSize = new global::System.Drawing.Size(200, 0);
			Name = "ConnectionTypeControl";
			Size = new global::System.Drawing.Size(380, 70);
			tblDirectionControl.ResumeLayout(false);
			tblDirectionControl.PerformLayout();
			panel1.ResumeLayout(false);
			ResumeLayout(false);

		}

		#endregion

		private TableLayoutPanel tblDirectionControl;
		private Label lblLeft;
		private Label lblRight;
		private Panel panel1;
		private RadioButton rbBi;
		private RadioButton rbRight2Left;
		private RadioButton rbLeft2Right;
	}
}
