namespace WindowsFormsDSP
{
    partial class FormOption
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panelBorder = new System.Windows.Forms.Panel();
            this.panelBorder.BackColor = System.Drawing.Color.White;
            this.panelBorder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelBorder.Location = new System.Drawing.Point(9, 11);
            this.panelBorder.Size = new System.Drawing.Size(762, 300);
            this.panelBorder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.DevName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Addres = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Status = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Start = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Stop = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnFresh = new System.Windows.Forms.Button();
            this.btn_YES = new System.Windows.Forms.Button();
            this.btnMsg = new System.Windows.Forms.Button();
            this.label = new System.Windows.Forms.Label();
            this.checkBoxPreset = new System.Windows.Forms.CheckBox();
            this.btnDebug = new SyveTro.ButtonCheck();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.comboBoxCheckUpdate = new System.Windows.Forms.ComboBox();
            this.comboBoxLanguage = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.BackgroundColor = System.Drawing.Color.FromArgb(28, 27, 23);
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            dataGridViewCellStyle1.Font = new System.Drawing.Font("微软雅黑", 10F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.LightGray;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.LightGray;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.ColumnHeadersHeight = 30;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DevName,
            this.Addres,
            this.Status,
            this.Start,
            this.Stop});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            dataGridViewCellStyle2.Font = new System.Drawing.Font("微软雅黑", 10F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.LightGray;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.EnableHeadersVisualStyles = false;
            this.dataGridView1.Location = new System.Drawing.Point(1, 1);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            dataGridViewCellStyle3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.LightGray;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.LightGray;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            this.dataGridView1.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("微软雅黑", 10F);
            this.dataGridView1.RowTemplate.DefaultCellStyle.ForeColor = System.Drawing.Color.LightGray;
            this.dataGridView1.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            this.dataGridView1.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.LightGray;
            this.dataGridView1.RowTemplate.Height = 30;
            this.dataGridView1.Size = new System.Drawing.Size(760, 298);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            this.dataGridView1.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridView1_CellPainting);
            // 
            // DevName
            // 
            this.DevName.HeaderText = Resource.DeviceName;
            this.DevName.Name = "DevName";
            this.DevName.ReadOnly = true;
            this.DevName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.DevName.Width = 365;
            // 
            // Addres
            // 
            this.Addres.HeaderText = Resource.Addr;
            this.Addres.Name = "Addres";
            this.Addres.ReadOnly = true;
            this.Addres.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Addres.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Addres.Width = 150;
            // 
            // Status
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Status.DefaultCellStyle = dataGridViewCellStyle4;
            this.Status.HeaderText = Resource.Status;
            this.Status.Name = "Status";
            this.Status.ReadOnly = true;
            this.Status.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Status.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Start
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Start.DefaultCellStyle = dataGridViewCellStyle5;
            this.Start.HeaderText = Resource.Start;
            this.Start.Name = "Start";
            this.Start.ReadOnly = true;
            this.Start.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Start.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Start.Width = 60;
            // 
            // Stop
            // 
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Stop.DefaultCellStyle = dataGridViewCellStyle6;
            this.Stop.HeaderText = Resource.Stop;
            this.Stop.Name = "Stop";
            this.Stop.ReadOnly = true;
            this.Stop.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Stop.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Stop.Width = 60;
            // 
            // panelBorder
            //
            this.panelBorder.Controls.Add(this.dataGridView1);
            // 
            // btnFresh
            // 
            this.btnFresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFresh.BackColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btnFresh.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btnFresh.FlatAppearance.BorderSize = 0;
            this.btnFresh.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btnFresh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFresh.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            this.btnFresh.ForeColor = System.Drawing.Color.LightGray;
            this.btnFresh.Location = new System.Drawing.Point(597, 327);
            this.btnFresh.Name = "btnFresh";
            this.btnFresh.Size = new System.Drawing.Size(75, 30);
            this.btnFresh.TabIndex = 1;
            this.btnFresh.Text = Resource.Fresh;
            this.btnFresh.UseVisualStyleBackColor = false;
            this.btnFresh.Click += new System.EventHandler(this.BtnFresh_Click);
            //
            // btn_YES
            //
            this.btn_YES.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_YES.BackColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btn_YES.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btn_YES.FlatAppearance.BorderSize = 0;
            this.btn_YES.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btn_YES.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_YES.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            this.btn_YES.ForeColor = System.Drawing.Color.LightGray;
            this.btn_YES.Location = new System.Drawing.Point(697, 327);
            this.btn_YES.Name = "btn_YES";
            this.btn_YES.Size = new System.Drawing.Size(75, 30);
            this.btn_YES.TabIndex = 3;
            this.btn_YES.Text = Resource.OK;
            this.btn_YES.UseVisualStyleBackColor = false;
            this.btn_YES.Click += new System.EventHandler(this.BtnYES_Click);
            //
            // btnMsg
            //
            this.btnMsg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMsg.BackColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btnMsg.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btnMsg.FlatAppearance.BorderSize = 0;
            this.btnMsg.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btnMsg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMsg.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            this.btnMsg.ForeColor = System.Drawing.Color.LightGray;
            this.btnMsg.Location = new System.Drawing.Point(397, 327);
            this.btnMsg.Name = "btnMsg";
            this.btnMsg.Size = new System.Drawing.Size(75, 30);
            this.btnMsg.TabIndex = 4;
            this.btnMsg.Text = "消息";
            this.btnMsg.UseVisualStyleBackColor = false;
            this.btnMsg.Visible = false;
            this.btnMsg.Click += new System.EventHandler(this.BtnMsg_Click);
            // 
            // label
            // 
            this.label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label.AutoSize = true;
            this.label.Font = new System.Drawing.Font("微软雅黑", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label.Location = new System.Drawing.Point(139, 332);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(18, 25);
            this.label.TabIndex = 6;
            this.label.Text = " ";
            // 
            // checkBoxPreset
            // 
            this.checkBoxPreset.AutoSize = true;
            this.checkBoxPreset.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            this.checkBoxPreset.ForeColor = System.Drawing.Color.LightGray;
            this.checkBoxPreset.Location = new System.Drawing.Point(166, 330);
            this.checkBoxPreset.Name = "checkBoxPreset";
            this.checkBoxPreset.Size = new System.Drawing.Size(112, 24);
            this.checkBoxPreset.TabIndex = 8;
            this.checkBoxPreset.Text = "重新载入预设";
            this.toolTip.SetToolTip(this.checkBoxPreset, "在设备的预设页面，正在使用的\r\n预设为源预设，将要储存的位置\r\n为目标预设，勾选此选项时，储\r\n存预设将会重新载入目标预设。");
            this.checkBoxPreset.UseVisualStyleBackColor = true;
            this.checkBoxPreset.CheckedChanged += new System.EventHandler(this.CheckBoxPreset_CheckedChanged);
            // 
            // btnDebug
            //
            this.btnDebug.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnDebug.BackColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btnDebug.Checked = false;
            this.btnDebug.CheckedColor = System.Drawing.Color.FromArgb(0, 127, 0);
            this.btnDebug.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btnDebug.FlatAppearance.BorderSize = 0;
            this.btnDebug.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btnDebug.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btnDebug.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btnDebug.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDebug.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnDebug.ForeColor = System.Drawing.Color.LightGray;
            this.btnDebug.Location = new System.Drawing.Point(497, 327);
            this.btnDebug.Margin = new System.Windows.Forms.Padding(10);
            this.btnDebug.Name = "btnDebug";
            this.btnDebug.Size = new System.Drawing.Size(80, 30);
            this.btnDebug.TabIndex = 7;
            this.btnDebug.Text = Resource.Debug;
            this.btnDebug.UnCheckColor = System.Drawing.Color.FromArgb(76, 83, 90);
            this.btnDebug.UseVisualStyleBackColor = false;
            this.btnDebug.Click += new System.EventHandler(this.BtnDebug_Click);
            // 
            // comboBoxCheckUpdate
            // 
            this.comboBoxCheckUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom
            | System.Windows.Forms.AnchorStyles.Left)));
            this.comboBoxCheckUpdate.BackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            this.comboBoxCheckUpdate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCheckUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBoxCheckUpdate.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.comboBoxCheckUpdate.ForeColor = System.Drawing.Color.White;
            this.comboBoxCheckUpdate.FormattingEnabled = true;
            this.comboBoxCheckUpdate.Location = new System.Drawing.Point(39, 329);
            this.comboBoxCheckUpdate.Name = "comboBoxCheckUpdate";
            this.comboBoxCheckUpdate.Size = new System.Drawing.Size(121, 27);
            this.comboBoxCheckUpdate.TabIndex = 9;
            // 
            // comboBoxLanguage
            // 
            this.comboBoxLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom
            | System.Windows.Forms.AnchorStyles.Left)));
            this.comboBoxLanguage.BackColor = System.Drawing.Color.FromArgb(28, 27, 23);
            this.comboBoxLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLanguage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBoxLanguage.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.comboBoxLanguage.ForeColor = System.Drawing.Color.White;
            this.comboBoxLanguage.Location = new System.Drawing.Point(290, 329);
            this.comboBoxLanguage.Name = "comboBoxLanguage";
            this.comboBoxLanguage.Size = new System.Drawing.Size(100, 27);
            this.comboBoxLanguage.TabIndex = 10;
            // 
            // FormOptionDef
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(35, 47, 53);
            this.panelBorder.BackColor = System.Drawing.Color.FromArgb(35, 47, 53);
            this.ClientSize = new System.Drawing.Size(784, 362);
            this.Controls.Add(this.comboBoxCheckUpdate);
            this.Controls.Add(this.comboBoxLanguage);
            this.Controls.Add(this.checkBoxPreset);
            this.Controls.Add(this.btnDebug);
            this.Controls.Add(this.label);
            this.Controls.Add(this.btnMsg);
            this.Controls.Add(this.btn_YES);
            this.Controls.Add(this.btnFresh);
            this.Controls.Add(this.panelBorder);
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormOptionDef";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "FormOption";
            this.TopMost = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_FormClosed);
            this.Load += new System.EventHandler(this.FormOptionDef_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormOption_KeyPress);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Button btnFresh;
        private System.Windows.Forms.Button btn_YES;
        private System.Windows.Forms.Button btnMsg;
        private System.Windows.Forms.ComboBox comboBoxLanguage;
        private System.Windows.Forms.Label label;
        private System.Windows.Forms.DataGridViewTextBoxColumn DevName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Addres;
        private System.Windows.Forms.DataGridViewTextBoxColumn Status;
        private System.Windows.Forms.DataGridViewTextBoxColumn Start;
        private System.Windows.Forms.DataGridViewTextBoxColumn Stop;
        private System.Windows.Forms.Panel panelBorder;
        private SyveTro.ButtonCheck btnDebug;
        private System.Windows.Forms.CheckBox checkBoxPreset;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ComboBox comboBoxCheckUpdate;
        #endregion
    }
}
