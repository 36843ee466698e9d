namespace SyteVex
{
    partial class CSForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.CmbDMR = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.CmbCSLine = new System.Windows.Forms.ComboBox();
            this.CmbIdInt = new System.Windows.Forms.ComboBox();
            this.txtYesChBox = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.TxbOutPath = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.CmbIntersec = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.BtnCSTopo = new System.Windows.Forms.Button();
            this.TxbOutLShp = new System.Windows.Forms.TextBox();
            this.TxbExagg = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // CmbDMR
            // 
            this.CmbDMR.FormattingEnabled = true;
            this.CmbDMR.Location = new System.Drawing.Point(7, 176);
            this.CmbDMR.Name = "CmbDMR";
            this.CmbDMR.Size = new System.Drawing.Size(279, 21);
            this.CmbDMR.TabIndex = 32;
            this.CmbDMR.SelectedIndexChanged += new System.EventHandler(this.CmbDMR_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.SystemColors.Highlight;
            this.label2.Location = new System.Drawing.Point(4, 159);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(308, 13);
            this.label2.TabIndex = 31;
            this.label2.Text = "2) Select DEM (tip: clip to smaller extent to safe processing time)";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 30);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(150, 13);
            this.label3.TabIndex = 30;
            this.label3.Text = "Stop Editing first if it is running.";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(252, 13);
            this.label1.TabIndex = 29;
            this.label1.Text = "Data Frame must be in Projected coordinate system.";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.SystemColors.Highlight;
            this.label5.Location = new System.Drawing.Point(7, 60);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(277, 13);
            this.label5.TabIndex = 28;
            this.label5.Text = "1) Select layer with profile line. One line must be selected.";
            // 
            // CmbCSLine
            // 
            this.CmbCSLine.FormattingEnabled = true;
            this.CmbCSLine.Location = new System.Drawing.Point(7, 80);
            this.CmbCSLine.Name = "CmbCSLine";
            this.CmbCSLine.Size = new System.Drawing.Size(279, 21);
            this.CmbCSLine.TabIndex = 27;
            this.CmbCSLine.SelectedIndexChanged += new System.EventHandler(this.CmbCSLine_SelectedIndexChanged);
            // 
            // CmbIdInt
            // 
            this.CmbIdInt.FormattingEnabled = true;
            this.CmbIdInt.Location = new System.Drawing.Point(192, 327);
            this.CmbIdInt.Margin = new System.Windows.Forms.Padding(2);
            this.CmbIdInt.Name = "CmbIdInt";
            this.CmbIdInt.Size = new System.Drawing.Size(120, 21);
            this.CmbIdInt.TabIndex = 47;
            // 
            // txtYesChBox
            // 
            this.txtYesChBox.AutoSize = true;
            this.txtYesChBox.Location = new System.Drawing.Point(6, 360);
            this.txtYesChBox.Name = "txtYesChBox";
            this.txtYesChBox.Size = new System.Drawing.Size(287, 17);
            this.txtYesChBox.TabIndex = 46;
            this.txtYesChBox.Text = "Create txt file with xyz of Map, Profile and Beziers points";
            this.txtYesChBox.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(88, 228);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(188, 13);
            this.label11.TabIndex = 44;
            this.label11.Text = "1 = none, 2 = two times exaggerated...";
            // 
            // TxbOutPath
            // 
            this.TxbOutPath.BackColor = System.Drawing.SystemColors.ControlLight;
            this.TxbOutPath.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.TxbOutPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.TxbOutPath.ForeColor = System.Drawing.SystemColors.AppWorkspace;
            this.TxbOutPath.Location = new System.Drawing.Point(9, 121);
            this.TxbOutPath.Multiline = true;
            this.TxbOutPath.Name = "TxbOutPath";
            this.TxbOutPath.ReadOnly = true;
            this.TxbOutPath.ShortcutsEnabled = false;
            this.TxbOutPath.Size = new System.Drawing.Size(304, 27);
            this.TxbOutPath.TabIndex = 43;
            this.TxbOutPath.WordWrap = false;
            // 
            // label10
            // 
            this.label10.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label10.Location = new System.Drawing.Point(7, 100);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(225, 18);
            this.label10.TabIndex = 42;
            this.label10.Text = "Workspace (output is saved here)";
            // 
            // CmbIntersec
            // 
            this.CmbIntersec.FormattingEnabled = true;
            this.CmbIntersec.Location = new System.Drawing.Point(9, 288);
            this.CmbIntersec.Name = "CmbIntersec";
            this.CmbIntersec.Size = new System.Drawing.Size(280, 21);
            this.CmbIntersec.TabIndex = 40;
            this.CmbIntersec.SelectedIndexChanged += new System.EventHandler(this.CmbIntersec_SelectedIndexChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.ForeColor = System.Drawing.SystemColors.Highlight;
            this.label7.Location = new System.Drawing.Point(6, 393);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(82, 13);
            this.label7.TabIndex = 39;
            this.label7.Text = "5) Output Name";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.SystemColors.Highlight;
            this.label6.Location = new System.Drawing.Point(7, 206);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(121, 13);
            this.label6.TabIndex = 38;
            this.label6.Text = "3) Vertical exaggeration:";
            // 
            // BtnCSTopo
            // 
            this.BtnCSTopo.Location = new System.Drawing.Point(6, 436);
            this.BtnCSTopo.Name = "BtnCSTopo";
            this.BtnCSTopo.Size = new System.Drawing.Size(99, 23);
            this.BtnCSTopo.TabIndex = 37;
            this.BtnCSTopo.Text = "Create Profile";
            this.BtnCSTopo.UseVisualStyleBackColor = true;
            this.BtnCSTopo.Click += new System.EventHandler(this.BtnCSTopo_Click);
            // 
            // TxbOutLShp
            // 
            this.TxbOutLShp.Location = new System.Drawing.Point(7, 411);
            this.TxbOutLShp.Name = "TxbOutLShp";
            this.TxbOutLShp.Size = new System.Drawing.Size(282, 20);
            this.TxbOutLShp.TabIndex = 36;
            // 
            // TxbExagg
            // 
            this.TxbExagg.Location = new System.Drawing.Point(9, 225);
            this.TxbExagg.Name = "TxbExagg";
            this.TxbExagg.Size = new System.Drawing.Size(74, 20);
            this.TxbExagg.TabIndex = 35;
            this.TxbExagg.Text = "1";
            this.TxbExagg.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label9
            // 
            this.label9.ForeColor = System.Drawing.SystemColors.Highlight;
            this.label9.Location = new System.Drawing.Point(10, 253);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(301, 32);
            this.label9.TabIndex = 49;
            this.label9.Text = "4) Intersections /point shp> with water lines, faults and/or other significant points on the profile line, tolerance 1m";
            this.label9.Click += new System.EventHandler(this.label9_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 310);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(220, 13);
            this.label4.TabIndex = 50;
            this.label4.Text = "Intersections id field (will be in the output shp)";
            // 
            // CSForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(326, 470);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.CmbIdInt);
            this.Controls.Add(this.txtYesChBox);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.TxbOutPath);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.CmbIntersec);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.BtnCSTopo);
            this.Controls.Add(this.TxbOutLShp);
            this.Controls.Add(this.TxbExagg);
            this.Controls.Add(this.CmbDMR);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.CmbCSLine);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "CSForm";
            this.Text = "Profile Line from DEM";
            this.Load += new System.EventHandler(this.CSForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ComboBox CmbDMR;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox CmbCSLine;
        private System.Windows.Forms.ComboBox CmbIdInt;
        private System.Windows.Forms.CheckBox txtYesChBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox TxbOutPath;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox CmbIntersec;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button BtnCSTopo;
        private System.Windows.Forms.TextBox TxbOutLShp;
        private System.Windows.Forms.TextBox TxbExagg;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label4;
    }
}
