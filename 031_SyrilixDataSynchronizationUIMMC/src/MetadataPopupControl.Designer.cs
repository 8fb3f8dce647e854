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
			panel2 = new global::System.Windows.Forms.Panel();
			lnkButton = new global::System.Windows.Forms.LinkLabel();
			picProgress = new global::System.Windows.Forms.PictureBox();
			panel2.SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)(picProgress)).BeginInit();
			SuspendLayout();
			// 
			// panel2
			// 
			panel2.Controls.Add(picProgress);
			panel2.Controls.Add(lnkButton);
			panel2.Dock = global::System.Windows.Forms.DockStyle.Fill;
			panel2.Location = new global::System.Drawing.Point(0, 0);
			panel2.Name = "panel2";
			panel2.Size = new global::System.Drawing.Size(367, 53);
			panel2.TabIndex = 38;
			// 
			// lnkButton
			// 
			lnkButton.AutoSize = true;
			lnkButton.Location = new global::System.Drawing.Point(-2, 21);
			lnkButton.Name = "lnkButton";
			lnkButton.Size = new global::System.Drawing.Size(55, 13);
			lnkButton.TabIndex = 0;
			lnkButton.TabStop = true;
			lnkButton.Text = "linkLabel1";
			lnkButton.LinkClicked += new global::System.Windows.Forms.LinkLabelLinkClickedEventHandler(lnkButton_LinkClicked);
			// 
			// picProgress
			// 
			picProgress.Image = Properties.Resources.progress5;
			picProgress.Location = new global::System.Drawing.Point(77, 11);
			picProgress.Name = "picProgress";
			picProgress.Size = new global::System.Drawing.Size(32, 32);
			picProgress.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			picProgress.TabIndex = 38;
			picProgress.TabStop = false;
			picProgress.Visible = false;
			// 
			// MetadataPopupControl
			// 
			AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			BackColor = global::System.Drawing.SystemColors.Window;
			Controls.Add(panel2);
			Margin = new global::System.Windows.Forms.Padding(0);
			Name = "MetadataPopupControl";
			Size = new global::System.Drawing.Size(367, 53);
			panel2.ResumeLayout(false);
			panel2.PerformLayout();
			((global::System.ComponentModel.ISupportInitialize)(picProgress)).EndInit();
			ResumeLayout(false);

		}

		#endregion

		private Panel panel2;
		private LinkLabel lnkButton;
		private PictureBox picProgress;
	}
}
