using System.Drawing;
using System.Windows.Forms;

namespace Syrilix.Data.Synchronization.UI.MMC
{
	partial class MetadataPopupControl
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
			panel2 = new System.Windows.Forms.Panel();
			lnkButton = new System.Windows.Forms.LinkLabel();
			picProgress = new System.Windows.Forms.PictureBox();
			panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(picProgress)).BeginInit();
			SuspendLayout();
			// 
			// panel2
			// 
			panel2.Controls.Add(picProgress);
			panel2.Controls.Add(lnkButton);
			panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			panel2.Location = new System.Drawing.Point(0, 0);
			panel2.Name = "panel2";
			panel2.Size = new System.Drawing.Size(367, 53);
			panel2.TabIndex = 38;
			// 
			// lnkButton
			// 
			lnkButton.AutoSize = true;
			lnkButton.Location = new System.Drawing.Point(-2, 21);
			lnkButton.Name = "lnkButton";
			lnkButton.Size = new System.Drawing.Size(55, 13);
			lnkButton.TabIndex = 0;
			lnkButton.TabStop = true;
			lnkButton.Text = "linkLabel1";
			lnkButton.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(lnkButton_LinkClicked);
			// 
			// picProgress
			// 
			picProgress.Image = Properties.Resources.progress5;
			picProgress.Location = new System.Drawing.Point(77, 11);
			picProgress.Name = "picProgress";
			picProgress.Size = new System.Drawing.Size(32, 32);
			picProgress.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			picProgress.TabIndex = 38;
			picProgress.TabStop = false;
			picProgress.Visible = false;
			// 
			// MetadataPopupControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = System.Drawing.SystemColors.Window;
			Controls.Add(panel2);
			Margin = new System.Windows.Forms.Padding(0);
			Name = "MetadataPopupControl";
			Size = new System.Drawing.Size(367, 53);
			panel2.ResumeLayout(false);
			panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(picProgress)).EndInit();
			ResumeLayout(false);

		}

		#endregion

		private Panel panel2;
		private LinkLabel lnkButton;
		private PictureBox picProgress;
	}
}
