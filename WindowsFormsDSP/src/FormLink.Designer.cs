namespace WindowsFormsDSP
{
    partial class FormLink
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelIntpart;
        private System.Windows.Forms.Label labelOutPart;
        private System.Windows.Forms.Button btnYes;
        private System.Windows.Forms.Button btnNo;
        private SyveTro.GroupBoxEx groupBoxEx1;
        private SyveTro.GroupBoxEx groupBoxEx2;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelIntpart = new System.Windows.Forms.Label();
            this.labelOutPart = new System.Windows.Forms.Label();
            this.btnYes = new System.Windows.Forms.Button();
            this.btnNo = new System.Windows.Forms.Button();
            this.groupBoxEx1 = new SyveTro.GroupBoxEx(components);
            this.groupBoxEx2 = new SyveTro.GroupBoxEx(components);
            this.groupBoxEx1.SuspendLayout();
            this.groupBoxEx2.SuspendLayout();
            this.SuspendLayout();

            // 
            // labelIntpart
            // 
            this.labelIntpart.AutoSize = true;
            this.labelIntpart.Font = new System.Drawing.Font("黑体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelIntpart.ForeColor = System.Drawing.Color.LightGray;
            this.labelIntpart.Location = new System.Drawing.Point(114, 17);
            this.labelIntpart.Name = "labelIntpart";
            this.labelIntpart.Size = new System.Drawing.Size(72, 16);
            this.labelIntpart.TabIndex = 29;
            this.labelIntpart.Text = "输入部份";
            // 
            // labelOutPart
            // 
            this.labelOutPart.AutoSize = true;
            this.labelOutPart.Font = new System.Drawing.Font("黑体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOutPart.ForeColor = System.Drawing.Color.LightGray;
            this.labelOutPart.Location = new System.Drawing.Point(112, 17);
            this.labelOutPart.Name = "labelOutPart";
            this.labelOutPart.Size = new System.Drawing.Size(72, 16);
            this.labelOutPart.TabIndex = 34;
            this.labelOutPart.Text = "输出部份";
            // 
            // btnYes
            // 
            this.btnYes.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(90)))));
            this.btnYes.FlatAppearance.BorderSize = 0;
            this.btnYes.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnYes.ForeColor = System.Drawing.Color.LightGray;
            this.btnYes.Location = new System.Drawing.Point(561, 315);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(75, 25);
            this.btnYes.TabIndex = 35;
            this.btnYes.Text = "确定";
            this.btnYes.UseVisualStyleBackColor = false;
            this.btnYes.Click += new System.EventHandler(this.BtnYes_Click);
            // 
            // btnNo
            // 
            this.btnNo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(90)))));
            this.btnNo.FlatAppearance.BorderSize = 0;
            this.btnNo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNo.ForeColor = System.Drawing.Color.LightGray;
            this.btnNo.Location = new System.Drawing.Point(682, 315);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(75, 25);
            this.btnNo.TabIndex = 36;
            this.btnNo.Text = "取消";
            this.btnNo.UseVisualStyleBackColor = false;
            this.btnNo.Click += new System.EventHandler(this.BtnNo_Click);

            // 
            // groupBoxEx1
            // 
            this.groupBoxEx1.BackColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.groupBoxEx1.BorderColor = System.Drawing.Color.Gray;
            this.groupBoxEx1.Controls.Add(this.labelIntpart);
            this.groupBoxEx1.Location = new System.Drawing.Point(37, 29);
            this.groupBoxEx1.Name = "groupBoxEx1";
            this.groupBoxEx1.Size = new System.Drawing.Size(350, 260);
            this.groupBoxEx1.TabIndex = 37;
            this.groupBoxEx1.TabStop = false;
            this.groupBoxEx1.Text = "groupBoxEx1";
            // 
            // groupBoxEx2
            // 
            this.groupBoxEx2.BackColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.groupBoxEx2.BorderColor = System.Drawing.Color.Gray;
            this.groupBoxEx2.Controls.Add(this.labelOutPart);
            this.groupBoxEx2.Location = new System.Drawing.Point(407, 29);
            this.groupBoxEx2.Name = "groupBoxEx2";
            this.groupBoxEx2.Size = new System.Drawing.Size(350, 260);
            this.groupBoxEx2.TabIndex = 38;
            this.groupBoxEx2.TabStop = false;
            this.groupBoxEx2.Text = "groupBoxEx2";

            // 
            // FormLink
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.ClientSize = new System.Drawing.Size(784, 362);
            this.Controls.Add(this.groupBoxEx2);
            this.Controls.Add(this.groupBoxEx1);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnYes);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLink";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "联调设置";
            this.groupBoxEx1.ResumeLayout(false);
            this.groupBoxEx1.PerformLayout();
            this.groupBoxEx2.ResumeLayout(false);
            this.groupBoxEx2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
