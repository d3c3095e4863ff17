namespace WindowsFormsDSP
{
    partial class FormPreset
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.ComboBox comboDefault;
        private System.Windows.Forms.Button btnDefault;
        private SyveTro.GroupBoxEx groupBoxPara;
        private SyveTro.GroupBoxEx groupBoxEnvr;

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
            this.btnRefresh = new System.Windows.Forms.Button();
            this.comboDefault = new System.Windows.Forms.ComboBox();
            this.btnDefault = new System.Windows.Forms.Button();
            this.groupBoxPara = new SyveTro.GroupBoxEx();
            this.groupBoxEnvr = new SyveTro.GroupBoxEx();
            this.SuspendLayout();
            // 
            // btnRefresh
            // 
            this.btnRefresh.BackColor = System.Drawing.Color.FromArgb(76, 83, 95);
            this.btnRefresh.FlatAppearance.BorderSize = 0;
            this.btnRefresh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRefresh.ForeColor = System.Drawing.Color.LightGray;
            this.btnRefresh.Location = new System.Drawing.Point(20, 15);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(110, 35);
            this.btnRefresh.TabIndex = 1;
            this.btnRefresh.UseVisualStyleBackColor = false;
            // 
            // comboDefault
            // 
            this.comboDefault.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDefault.Location = new System.Drawing.Point(160, 21);
            this.comboDefault.Name = "comboDefault";
            this.comboDefault.Size = new System.Drawing.Size(360, 25);
            this.comboDefault.TabIndex = 2;
            // 
            // btnDefault
            // 
            this.btnDefault.BackColor = System.Drawing.Color.FromArgb(76, 83, 95);
            this.btnDefault.FlatAppearance.BorderSize = 0;
            this.btnDefault.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDefault.ForeColor = System.Drawing.Color.LightGray;
            this.btnDefault.Location = new System.Drawing.Point(530, 15);
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.Size = new System.Drawing.Size(130, 35);
            this.btnDefault.TabIndex = 3;
            this.btnDefault.UseVisualStyleBackColor = false;
            this.btnDefault.Click += new System.EventHandler(this.BtnDefault_Click);
            // 
            // groupBoxPara
            // 
            this.groupBoxPara.BorderColor = System.Drawing.Color.Gray;
            this.groupBoxPara.ForeColor = System.Drawing.Color.LightGray;
            this.groupBoxPara.Location = new System.Drawing.Point(20, 65);
            this.groupBoxPara.Name = "groupBoxPara";
            this.groupBoxPara.Size = new System.Drawing.Size(690, 215);
            this.groupBoxPara.TabIndex = 4;
            this.groupBoxPara.TabStop = false;
            // 
            // groupBoxEnvr
            // 
            this.groupBoxEnvr.BorderColor = System.Drawing.Color.Gray;
            this.groupBoxEnvr.ForeColor = System.Drawing.Color.LightGray;
            this.groupBoxEnvr.Location = new System.Drawing.Point(20, 295);
            this.groupBoxEnvr.Name = "groupBoxEnvr";
            this.groupBoxEnvr.Size = new System.Drawing.Size(460, 215);
            this.groupBoxEnvr.TabIndex = 5;
            this.groupBoxEnvr.TabStop = false;
            // 
            // FormPreset
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            this.ClientSize = new System.Drawing.Size(814, 602);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.comboDefault);
            this.Controls.Add(this.btnDefault);
            this.Controls.Add(this.groupBoxPara);
            this.Controls.Add(this.groupBoxEnvr);
            this.Font = new System.Drawing.Font("宋体", 10.5F);
            this.ForeColor = System.Drawing.Color.LightGray;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormPreset";
            this.Text = "FormPreset";
            this.ResumeLayout(false);
        }
    }
}
