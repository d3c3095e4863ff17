namespace WindowsFormsDSP
{
    partial class FormInfo
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableInfo;
        private System.Windows.Forms.Label[] labelName;
        private System.Windows.Forms.Label[] labelValue;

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
            this.tableInfo = new System.Windows.Forms.TableLayoutPanel();
            this.labelName = new System.Windows.Forms.Label[7];
            this.labelValue = new System.Windows.Forms.Label[7];
            this.tableInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableInfo
            // 
            this.tableInfo.ColumnCount = 2;
            this.tableInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.tableInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableInfo.Location = new System.Drawing.Point(40, 40);
            this.tableInfo.Name = "tableInfo";
            this.tableInfo.RowCount = 7;
            this.tableInfo.Size = new System.Drawing.Size(700, 280);
            this.tableInfo.TabIndex = 0;
            for (int i = 0; i < 7; i++)
            {
                this.tableInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
                this.labelName[i] = new System.Windows.Forms.Label();
                this.labelName[i].AutoSize = true;
                this.labelName[i].ForeColor = System.Drawing.Color.DarkGray;
                this.labelName[i].Name = "labelName" + i;
                this.labelValue[i] = new System.Windows.Forms.Label();
                this.labelValue[i].AutoSize = true;
                this.labelValue[i].ForeColor = System.Drawing.Color.LightGray;
                this.labelValue[i].Name = "labelValue" + i;
                this.tableInfo.Controls.Add(this.labelName[i], 0, i);
                this.tableInfo.Controls.Add(this.labelValue[i], 1, i);
            }
            // 
            // FormInfo
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            this.ClientSize = new System.Drawing.Size(814, 602);
            this.Controls.Add(this.tableInfo);
            this.Font = new System.Drawing.Font("宋体", 12F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormInfo";
            this.Text = "FormInfo";
            this.tableInfo.ResumeLayout(false);
            this.tableInfo.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
