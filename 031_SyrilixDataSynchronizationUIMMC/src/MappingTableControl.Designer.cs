namespace Syrilix.Data.Synchronization.UI.MMC
{
    partial class MappingTableControl
    {
        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private global::System.ComponentModel.IContainer components = null;
        #region Composants Windows Form
        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new global::System.Windows.Forms.TableLayoutPanel();
            this.lblLeftEntityName = new global::System.Windows.Forms.Label();
            this.lblRightEntityName = new global::System.Windows.Forms.Label();
            this.imgAddMapping = new global::System.Windows.Forms.PictureBox();
            this.pnlMappingList = new global::System.Windows.Forms.Panel();
            this.notificationControl1 = new Syrilix.Data.Synchronization.UI.MMC.NotificationControl();
            this.tableLayoutPanel1.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.imgAddMapping)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.Controls.Add(this.notificationControl1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblLeftEntityName, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblRightEntityName, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.imgAddMapping, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this.pnlMappingList, 0, 3);
            this.tableLayoutPanel1.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new global::System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new global::System.Drawing.Size(500, 229);
            this.tableLayoutPanel1.TabIndex = 7;
            // 
            // lblLeftEntityName
            // 
            this.lblLeftEntityName.AutoSize = true;
            this.lblLeftEntityName.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.lblLeftEntityName.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 10F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLeftEntityName.Location = new global::System.Drawing.Point(26, 29);
            this.lblLeftEntityName.Margin = new global::System.Windows.Forms.Padding(0, 3, 3, 3);
            this.lblLeftEntityName.Name = "lblLeftEntityName";
            this.lblLeftEntityName.Size = new global::System.Drawing.Size(221, 17);
            this.lblLeftEntityName.TabIndex = 5;
            this.lblLeftEntityName.Text = "label1";
            this.lblLeftEntityName.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblRightEntityName
            // 
            this.lblRightEntityName.AutoSize = true;
            this.lblRightEntityName.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.lblRightEntityName.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 10F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRightEntityName.Location = new global::System.Drawing.Point(250, 29);
            this.lblRightEntityName.Margin = new global::System.Windows.Forms.Padding(0, 3, 3, 3);
            this.lblRightEntityName.Name = "lblRightEntityName";
            this.lblRightEntityName.Size = new global::System.Drawing.Size(221, 17);
            this.lblRightEntityName.TabIndex = 5;
            this.lblRightEntityName.Text = "label2";
            this.lblRightEntityName.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // imgAddMapping
            // 
            this.imgAddMapping.Anchor = global::System.Windows.Forms.AnchorStyles.None;
            this.imgAddMapping.Image = global::Syrilix.Data.Synchronization.UI.MMC.Properties.Resources.Plus_Green_48x48_72;
            this.imgAddMapping.Location = new global::System.Drawing.Point(477, 28);
            this.imgAddMapping.Margin = new global::System.Windows.Forms.Padding(0);
            this.imgAddMapping.Name = "imgAddMapping";
            this.imgAddMapping.Size = new global::System.Drawing.Size(20, 18);
            this.imgAddMapping.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgAddMapping.TabIndex = 3;
            this.imgAddMapping.TabStop = false;
            // 
            // pnlMappingList
            // 
            this.pnlMappingList.AutoSize = true;
            this.pnlMappingList.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlMappingList.BackColor = global::System.Drawing.SystemColors.Window;
            this.tableLayoutPanel1.SetColumnSpan(this.pnlMappingList, 4);
            this.pnlMappingList.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.pnlMappingList.Location = new global::System.Drawing.Point(0, 49);
            this.pnlMappingList.Margin = new global::System.Windows.Forms.Padding(0);
            this.pnlMappingList.MinimumSize = new global::System.Drawing.Size(500, 180);
            this.pnlMappingList.Name = "pnlMappingList";
            this.pnlMappingList.Size = new global::System.Drawing.Size(500, 180);
            this.pnlMappingList.TabIndex = 0;
            // 
            // notificationControl1
            // 
            this.notificationControl1.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.notificationControl1.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.notificationControl1.BackColor = global::System.Drawing.SystemColors.Window;
            this.tableLayoutPanel1.SetColumnSpan(this.notificationControl1, 4);
            this.notificationControl1.Location = new global::System.Drawing.Point(26, 3);
            this.notificationControl1.Margin = new global::System.Windows.Forms.Padding(26, 3, 3, 3);
            this.notificationControl1.MinimumSize = new global::System.Drawing.Size(0, 20);
            this.notificationControl1.Name = "notificationControl1";
            this.notificationControl1.ShowLink = true;
            this.notificationControl1.Size = new global::System.Drawing.Size(471, 20);
            this.notificationControl1.TabIndex = 6;
            // 
            // MappingTableControl
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = global::System.Drawing.SystemColors.Window;
            this.Controls.Add(this.tableLayoutPanel1);
            this.DoubleBuffered = true;
            this.MaximumSize = new global::System.Drawing.Size(800, 0);
            this.MinimumSize = new global::System.Drawing.Size(500, 280);
            this.Name = "MappingTableControl";
            this.Size = new global::System.Drawing.Size(500, 280);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.imgAddMapping)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        private global::System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private global::System.Windows.Forms.Label lblLeftEntityName;
        private global::System.Windows.Forms.Label lblRightEntityName;
        private global::System.Windows.Forms.PictureBox imgAddMapping;
        private global::System.Windows.Forms.Panel pnlMappingList;
        private NotificationControl notificationControl1;
    }
}
