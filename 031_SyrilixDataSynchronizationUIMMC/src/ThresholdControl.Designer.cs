namespace Syrilix.Data.Synchronization.UI.MMC
{
    partial class ThresholdControl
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
            this.panel1 = new global::System.Windows.Forms.Panel();
            this.nUpDownThreshold = new global::System.Windows.Forms.NumericUpDown();
            this.label1 = new global::System.Windows.Forms.Label();
            this.rbEnabled = new global::System.Windows.Forms.RadioButton();
            this.rbDisabled = new global::System.Windows.Forms.RadioButton();
            this.panel1.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.nUpDownThreshold)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.nUpDownThreshold);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.rbEnabled);
            this.panel1.Controls.Add(this.rbDisabled);
            this.panel1.Location = new global::System.Drawing.Point(3, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new global::System.Drawing.Size(310, 41);
            this.panel1.TabIndex = 0;
            // 
            // nUpDownThreshold
            // 
            this.nUpDownThreshold.Location = new global::System.Drawing.Point(78, 21);
            this.nUpDownThreshold.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nUpDownThreshold.Name = "nUpDownThreshold";
            this.nUpDownThreshold.Size = new global::System.Drawing.Size(50, 20);
            this.nUpDownThreshold.TabIndex = 4;
            this.nUpDownThreshold.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Right;
            this.nUpDownThreshold.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new global::System.Drawing.Point(127, 27);
            this.label1.Name = "label1";
            this.label1.Size = new global::System.Drawing.Size(110, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "consecutive errors.";
            // 
            // rbEnabled
            // 
            this.rbEnabled.AutoSize = true;
            this.rbEnabled.Checked = true;
            this.rbEnabled.Location = new global::System.Drawing.Point(3, 25);
            this.rbEnabled.Name = "rbEnabled";
            this.rbEnabled.Size = new global::System.Drawing.Size(74, 17);
            this.rbEnabled.TabIndex = 1;
            this.rbEnabled.TabStop = true;
            this.rbEnabled.Text = "Abort after";
            this.rbEnabled.UseVisualStyleBackColor = true;
            // 
            // rbDisabled
            // 
            this.rbDisabled.AutoSize = true;
            this.rbDisabled.Location = new global::System.Drawing.Point(3, 3);
            this.rbDisabled.Name = "rbDisabled";
            this.rbDisabled.Size = new global::System.Drawing.Size(85, 17);
            this.rbDisabled.TabIndex = 0;
            this.rbDisabled.Text = "Do not Abort";
            this.rbDisabled.UseVisualStyleBackColor = true;
            // 
            // ThresholdControl
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "ThresholdControl";
            this.Size = new global::System.Drawing.Size(318, 51);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.nUpDownThreshold)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private global::System.Windows.Forms.Panel panel1;
        private global::System.Windows.Forms.Label label1;
        private global::System.Windows.Forms.RadioButton rbEnabled;
        private global::System.Windows.Forms.RadioButton rbDisabled;
        private global::System.Windows.Forms.NumericUpDown nUpDownThreshold;
    }
}
