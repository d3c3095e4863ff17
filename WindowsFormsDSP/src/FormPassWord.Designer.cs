namespace WindowsFormsDSP
{
    partial class FormPassWord
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelOld;
        internal System.Windows.Forms.TextBox textBoxOld;
        private System.Windows.Forms.Label labelNew;
        internal System.Windows.Forms.TextBox textBoxNew;
        private System.Windows.Forms.Label labelAgain;
        internal System.Windows.Forms.TextBox textBoxAgain;
        private System.Windows.Forms.Label labelError;
        internal System.Windows.Forms.Button btnOK;
        internal System.Windows.Forms.Button btnCancel;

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
            this.labelOld = new System.Windows.Forms.Label();
            this.textBoxOld = new System.Windows.Forms.TextBox();
            this.labelNew = new System.Windows.Forms.Label();
            this.textBoxNew = new System.Windows.Forms.TextBox();
            this.labelAgain = new System.Windows.Forms.Label();
            this.textBoxAgain = new System.Windows.Forms.TextBox();
            this.labelError = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelOld
            // 
            this.labelOld.AutoSize = true;
            this.labelOld.Font = new System.Drawing.Font("黑体", 12F);
            this.labelOld.ForeColor = System.Drawing.Color.LightGray;
            this.labelOld.Location = new System.Drawing.Point(20, 20);
            this.labelOld.Name = "labelOld";
            this.labelOld.TabIndex = 0;
            this.labelOld.Text = "原密码";
            // 
            // textBoxOld
            // 
            this.textBoxOld.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(95)))));
            this.textBoxOld.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxOld.ForeColor = System.Drawing.Color.LightGray;
            this.textBoxOld.Location = new System.Drawing.Point(120, 18);
            this.textBoxOld.Name = "textBoxOld";
            this.textBoxOld.PasswordChar = '*';
            this.textBoxOld.Size = new System.Drawing.Size(200, 21);
            this.textBoxOld.TabIndex = 1;
            // 
            // labelNew
            // 
            this.labelNew.AutoSize = true;
            this.labelNew.Font = new System.Drawing.Font("黑体", 12F);
            this.labelNew.ForeColor = System.Drawing.Color.LightGray;
            this.labelNew.Location = new System.Drawing.Point(20, 50);
            this.labelNew.Name = "labelNew";
            this.labelNew.TabIndex = 2;
            this.labelNew.Text = "新密码";
            // 
            // textBoxNew
            // 
            this.textBoxNew.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(95)))));
            this.textBoxNew.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxNew.ForeColor = System.Drawing.Color.LightGray;
            this.textBoxNew.Location = new System.Drawing.Point(120, 48);
            this.textBoxNew.Name = "textBoxNew";
            this.textBoxNew.PasswordChar = '*';
            this.textBoxNew.Size = new System.Drawing.Size(200, 21);
            this.textBoxNew.TabIndex = 3;
            // 
            // labelAgain
            // 
            this.labelAgain.AutoSize = true;
            this.labelAgain.Font = new System.Drawing.Font("黑体", 12F);
            this.labelAgain.ForeColor = System.Drawing.Color.LightGray;
            this.labelAgain.Location = new System.Drawing.Point(20, 80);
            this.labelAgain.Name = "labelAgain";
            this.labelAgain.TabIndex = 4;
            this.labelAgain.Text = "确认密码";
            // 
            // textBoxAgain
            // 
            this.textBoxAgain.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(95)))));
            this.textBoxAgain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxAgain.ForeColor = System.Drawing.Color.LightGray;
            this.textBoxAgain.Location = new System.Drawing.Point(120, 78);
            this.textBoxAgain.Name = "textBoxAgain";
            this.textBoxAgain.PasswordChar = '*';
            this.textBoxAgain.Size = new System.Drawing.Size(200, 21);
            this.textBoxAgain.TabIndex = 5;
            // 
            // labelError
            // 
            this.labelError.AutoSize = true;
            this.labelError.Font = new System.Drawing.Font("黑体", 11F);
            this.labelError.ForeColor = System.Drawing.Color.Red;
            this.labelError.Location = new System.Drawing.Point(120, 110);
            this.labelError.Name = "labelError";
            this.labelError.TabIndex = 6;
            this.labelError.Text = "请重试";
            this.labelError.Visible = false;
            // 
            // btnOK
            // 
            this.btnOK.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(95)))));
            this.btnOK.FlatAppearance.BorderSize = 0;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOK.ForeColor = System.Drawing.Color.LightGray;
            this.btnOK.Location = new System.Drawing.Point(100, 140);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 25);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.BtnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(95)))));
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.ForeColor = System.Drawing.Color.LightGray;
            this.btnCancel.Location = new System.Drawing.Point(220, 140);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 25);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // FormPassWord
            // 
            this.AcceptButton = this.btnOK;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(27)))), ((int)(((byte)(23)))));
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(340, 180);
            this.Controls.Add(this.labelOld);
            this.Controls.Add(this.textBoxOld);
            this.Controls.Add(this.labelNew);
            this.Controls.Add(this.textBoxNew);
            this.Controls.Add(this.labelAgain);
            this.Controls.Add(this.textBoxAgain);
            this.Controls.Add(this.labelError);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormPassWord";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "设置密码";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
