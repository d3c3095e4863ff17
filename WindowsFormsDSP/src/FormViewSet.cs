/*
 * Dialog for the display ranges of gain, phase and frequency, each with a maximum control and a
 * minimum control. An incoming VIEW_SET_PARA loads the current values into the six controls. Yes
 * and Apply read them back, truncate them to whole numbers and raise VIEW_SET_PARA addressed to
 * Main through MessageEvent. Yes and Cancel then close and dispose the dialog, while Apply leaves
 * it open. A Language message relabels every text.
 */
using System;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;
using SyveTro;

namespace WindowsFormsDSP
{
	public class FormViewSet : Form
	{
		//声明消息传递Event
		public UserBaseMsgEvent MessageEvent;

		private System.ComponentModel.IContainer components = null;
		private Label labelPhase;
		private Label labelGain_;
		private Label labelFrequ;
		private PanelBtnUion panelGain_Max;
		private PanelBtnUion panelGain_Min;
		private PanelBtnUion panelPhaseMax;
		private PanelBtnUion panelPhaseMin;
		private PanelBtnUion panelFrequMax;
		private PanelBtnUion panelFrequMin;
		private Button btnNo;
		private Button btnYes;
		private Button btnApply;
/// <summary>
/// 构造函数
/// </summary>
		public FormViewSet()
		{
			//初始化窗体组件
			InitializeComponent();
            // Texts are set before the ranges. ChangeLanguage also centres the labels on the Max
            // panels, which already hold their designer positions at this point.
            ChangeLanguage();
            this.panelGain_Max.SetTabIndex(100, 202, "{0}{1}");
            this.panelGain_Min.SetTabIndex(101, 202, "{0}{1}");

            this.panelPhaseMax.SetTabIndex(200, 302, "{0}{1}");
            this.panelPhaseMin.SetTabIndex(201, 302, "{0}{1}");

            this.panelFrequMax.SetTabIndex(300, 200, "{0}{1}");
            this.panelFrequMin.SetTabIndex(301, 200, "{0}{1}");

            // Reading the first two arguments as upper then lower bound, each Max and Min pair
            // meets at one value: 0 for gain and phase, 1000 for frequency.
            this.panelGain_Max.SetMaxMin(30, 0, 1);
            this.panelGain_Min.SetMaxMin(0, -72, 1);

            this.panelPhaseMax.SetMaxMin(360, 0, 45);
            this.panelPhaseMin.SetMaxMin(0, -360, 45);

            this.panelFrequMax.SetMaxMin(25000, 1000, 1);
            this.panelFrequMin.SetMaxMin(1000, 10, 1);

        }
/// <summary>
/// 用户消息响应函数
/// </summary>
/// <param name="p"> 消息发送者和接收者</param>
/// <param name="cmd">消息命令码</param>
/// <param name="msg">消息数据</param>
/// <returns></returns>
		public int MessageProcess( P2P p, MSG_TYPE cmd, BaseMessage msg )
		{
			// Always returns 0; other commands are ignored.
			switch (cmd)
			{
				case MSG_TYPE.Language:
					this.ChangeLanguage();
                    break;
                case MSG_TYPE.VIEW_SET_PARA:
                    OneValueMessage<ViewSetPara> valuePara = msg as OneValueMessage<ViewSetPara>;
                    // Other message shapes are ignored and leave the panels as they were.
                    if (valuePara != null)
                    {
                        ViewSetPara pare = valuePara.value;
                        this.panelGain_Max.Value = pare.Gain_Max;
                        this.panelGain_Min.Value = pare.Gain_Min;

                        this.panelPhaseMax.Value = pare.PhaseMax;
                        this.panelPhaseMin.Value = pare.PhaseMin;

                        this.panelFrequMax.Value = pare.FrequMax;
                        this.panelFrequMin.Value = pare.FrequMin;
                    }
                    break;
				default:
					break;
			}
			return 0;
		}
        // 改变当前语言
        private void ChangeLanguage( )
		{
            // 修改语言字符串常量
            this.Text = Resource.ViewSet;

            // The labels are AutoSize, so their Width matches the new text only after this
            // assignment. The centring below must therefore come after it.
            this.labelGain_.Text = Resource.Magnitude + "(dB)"; ;
            this.labelPhase.Text = Resource.Phase + "(°)";
            this.labelFrequ.Text = Resource.Frequency + "(Hz)";

            // Centres each label over its Max panel, halving by a right shift. For gain with a
            // 65-wide label: 50 + 56 - 32 = 74.
            this.labelGain_.Left = this.panelGain_Max.Left + (this.panelGain_Max.Width >> 1) - (this.labelGain_.Width >>1);
            this.labelPhase.Left = this.panelPhaseMax.Left + (this.panelPhaseMax.Width >> 1) - (this.labelPhase.Width >> 1);
            this.labelFrequ.Left = this.panelFrequMax.Left + (this.panelFrequMax.Width >> 1) - (this.labelFrequ.Width >> 1);

            this.btnYes.Text = Resource.Yes;
            this.btnNo.Text = Resource.Cancel;
            this.btnApply.Text = Resource.Apply;

        }

        private void btnYes_Click(object sender, EventArgs e)
        {
            ViewSetPara setPara = new ViewSetPara();
            // The cast drops any fraction, so a panel value of 12.7 is sent as 12 and -12.7 as
            // -12.
            setPara.Gain_Max = (int)this.panelGain_Max.Value;
            setPara.Gain_Min = (int)this.panelGain_Min.Value;

            setPara.PhaseMax = (int)this.panelPhaseMax.Value;
            setPara.PhaseMin = (int)this.panelPhaseMin.Value;

            setPara.FrequMax = (int)this.panelFrequMax.Value;
            setPara.FrequMin = (int)this.panelFrequMin.Value;

            P2P p = new P2P(MsgSource.ViewSet);
            p.dest = MsgSource.Main;

            OneValueMessage<ViewSetPara> vMsg = new OneValueMessage<ViewSetPara>(setPara);

            // Copying the delegate first means the null check and the call see the same handlers.
            UserBaseMsgEvent myevent = this.MessageEvent;
            if (myevent != null)
            {
                myevent(p, MSG_TYPE.VIEW_SET_PARA, vMsg);
            }

            // Close followed by Dispose frees the form, so showing the dialog again needs a new
            // instance.
            this.Close();
            this.Dispose();
        }

        /// <summary>
        /// Sends nothing. Values already sent with Apply are not taken back here.
        /// </summary>
        private void btnNo_Click(object sender, EventArgs e)
        {
            this.Close();
            this.Dispose();
        }

        /// <summary>
        /// Builds and sends the same message as Yes, but keeps the dialog open for further changes.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            ViewSetPara setPara = new ViewSetPara();
            setPara.Gain_Max = (int)this.panelGain_Max.Value;
            setPara.Gain_Min = (int)this.panelGain_Min.Value;

            setPara.PhaseMax = (int)this.panelPhaseMax.Value;
            setPara.PhaseMin = (int)this.panelPhaseMin.Value;

            setPara.FrequMax = (int)this.panelFrequMax.Value;
            setPara.FrequMin = (int)this.panelFrequMin.Value;

            P2P p = new P2P(MsgSource.ViewSet);
            p.dest = MsgSource.Main;

            OneValueMessage<ViewSetPara> vMsg = new OneValueMessage<ViewSetPara>(setPara);

            UserBaseMsgEvent myevent = this.MessageEvent;
            if (myevent != null)
            {
                myevent(p, MSG_TYPE.VIEW_SET_PARA, vMsg);
            }
        }

        /// <summary>
        /// Releases the designer container when one exists, then the form itself.
        /// </summary>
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
            this.labelPhase = new System.Windows.Forms.Label();
            this.labelGain_ = new System.Windows.Forms.Label();
            this.labelFrequ = new System.Windows.Forms.Label();
            this.panelGain_Max = new SyveTro.PanelBtnUion();
            this.panelGain_Min = new SyveTro.PanelBtnUion();
            this.panelPhaseMax = new SyveTro.PanelBtnUion();
            this.panelPhaseMin = new SyveTro.PanelBtnUion();
            this.panelFrequMax = new SyveTro.PanelBtnUion();
            this.panelFrequMin = new SyveTro.PanelBtnUion();
            this.btnNo = new System.Windows.Forms.Button();
            this.btnYes = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelPhase
            // 
            this.labelPhase.AutoSize = true;
            this.labelPhase.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelPhase.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.labelPhase.Location = new System.Drawing.Point(208, 65);
            this.labelPhase.Name = "labelPhase";
            this.labelPhase.Size = new System.Drawing.Size(53, 20);
            this.labelPhase.TabIndex = 57;
            this.labelPhase.Text = "相位(°)";
            // 
            // labelGain_
            // 
            this.labelGain_.AutoSize = true;
            this.labelGain_.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelGain_.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.labelGain_.Location = new System.Drawing.Point(80, 65);
            this.labelGain_.Name = "labelGain_";
            this.labelGain_.Size = new System.Drawing.Size(65, 20);
            this.labelGain_.TabIndex = 56;
            this.labelGain_.Text = "量级(dB)";
            // 
            // labelFrequ
            // 
            this.labelFrequ.AutoSize = true;
            this.labelFrequ.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelFrequ.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.labelFrequ.Location = new System.Drawing.Point(333, 65);
            this.labelFrequ.Name = "labelFrequ";
            this.labelFrequ.Size = new System.Drawing.Size(65, 20);
            this.labelFrequ.TabIndex = 58;
            this.labelFrequ.Text = "频率(Hz)";
            // 
            // panelGain_Max
            // 
            this.panelGain_Max.Av = 1F;
            this.panelGain_Max.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
            this.panelGain_Max.Code = 0;
            this.panelGain_Max.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.panelGain_Max.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelGain_Max.Location = new System.Drawing.Point(50, 100);
            this.panelGain_Max.Margin = new System.Windows.Forms.Padding(0);
            this.panelGain_Max.Name = "panelGain_Max";
            this.panelGain_Max.Size = new System.Drawing.Size(113, 35);
            this.panelGain_Max.StepType = 0;
            this.panelGain_Max.TabIndex = 101;
            this.panelGain_Max.TabStop = false;
            this.panelGain_Max.Value = 15F;
            // 
            // panelGain_Min
            // 
            this.panelGain_Min.Av = 1F;
            this.panelGain_Min.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
            this.panelGain_Min.Code = 0;
            this.panelGain_Min.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.panelGain_Min.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelGain_Min.Location = new System.Drawing.Point(50, 160);
            this.panelGain_Min.Margin = new System.Windows.Forms.Padding(0);
            this.panelGain_Min.Name = "panelGain_Min";
            this.panelGain_Min.Size = new System.Drawing.Size(113, 35);
            this.panelGain_Min.StepType = 0;
            this.panelGain_Min.TabIndex = 102;
            this.panelGain_Min.TabStop = false;
            this.panelGain_Min.Value = -15F;
            // 
            // panelPhaseMax
            // 
            this.panelPhaseMax.Av = 1F;
            this.panelPhaseMax.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
            this.panelPhaseMax.Code = 0;
            this.panelPhaseMax.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.panelPhaseMax.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelPhaseMax.Location = new System.Drawing.Point(180, 100);
            this.panelPhaseMax.Margin = new System.Windows.Forms.Padding(0);
            this.panelPhaseMax.Name = "panelPhaseMax";
            this.panelPhaseMax.Size = new System.Drawing.Size(113, 35);
            this.panelPhaseMax.StepType = 0;
            this.panelPhaseMax.TabIndex = 103;
            this.panelPhaseMax.TabStop = false;
            this.panelPhaseMax.Value = 180F;
            // 
            // panelPhaseMin
            // 
            this.panelPhaseMin.Av = 1F;
            this.panelPhaseMin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
            this.panelPhaseMin.Code = 0;
            this.panelPhaseMin.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.panelPhaseMin.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelPhaseMin.Location = new System.Drawing.Point(180, 160);
            this.panelPhaseMin.Margin = new System.Windows.Forms.Padding(0);
            this.panelPhaseMin.Name = "panelPhaseMin";
            this.panelPhaseMin.Size = new System.Drawing.Size(113, 35);
            this.panelPhaseMin.StepType = 0;
            this.panelPhaseMin.TabIndex = 104;
            this.panelPhaseMin.TabStop = false;
            this.panelPhaseMin.Value = -180F;
            // 
            // panelFrequMax
            // 
            this.panelFrequMax.Av = 1F;
            this.panelFrequMax.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
            this.panelFrequMax.Code = 0;
            this.panelFrequMax.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.panelFrequMax.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelFrequMax.Location = new System.Drawing.Point(310, 100);
            this.panelFrequMax.Margin = new System.Windows.Forms.Padding(0);
            this.panelFrequMax.Name = "panelFrequMax";
            this.panelFrequMax.Size = new System.Drawing.Size(113, 35);
            this.panelFrequMax.StepType = 0;
            this.panelFrequMax.TabIndex = 105;
            this.panelFrequMax.TabStop = false;
            this.panelFrequMax.Value = 25000F;
            // 
            // panelFrequMin
            // 
            this.panelFrequMin.Av = 1F;
            this.panelFrequMin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(85)))));
            this.panelFrequMin.Code = 0;
            this.panelFrequMin.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.panelFrequMin.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelFrequMin.Location = new System.Drawing.Point(310, 159);
            this.panelFrequMin.Margin = new System.Windows.Forms.Padding(0);
            this.panelFrequMin.Name = "panelFrequMin";
            this.panelFrequMin.Size = new System.Drawing.Size(113, 35);
            this.panelFrequMin.StepType = 0;
            this.panelFrequMin.TabIndex = 106;
            this.panelFrequMin.TabStop = false;
            this.panelFrequMin.Value = 10F;
            // 
            // btnNo
            // 
            this.btnNo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(90)))));
            this.btnNo.FlatAppearance.BorderSize = 0;
            this.btnNo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNo.ForeColor = System.Drawing.Color.LightGray;
            this.btnNo.Location = new System.Drawing.Point(200, 225);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(75, 25);
            this.btnNo.TabIndex = 108;
            this.btnNo.Text = "取消";
            this.btnNo.UseVisualStyleBackColor = false;
            this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
            // 
            // btnYes
            // 
            this.btnYes.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(90)))));
            this.btnYes.FlatAppearance.BorderSize = 0;
            this.btnYes.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnYes.ForeColor = System.Drawing.Color.LightGray;
            this.btnYes.Location = new System.Drawing.Point(50, 225);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(75, 25);
            this.btnYes.TabIndex = 107;
            this.btnYes.Text = "确定";
            this.btnYes.UseVisualStyleBackColor = false;
            this.btnYes.Click += new System.EventHandler(this.btnYes_Click);
            // 
            // btnApply
            // 
            this.btnApply.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(83)))), ((int)(((byte)(90)))));
            this.btnApply.FlatAppearance.BorderSize = 0;
            this.btnApply.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnApply.ForeColor = System.Drawing.Color.LightGray;
            this.btnApply.Location = new System.Drawing.Point(348, 225);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 25);
            this.btnApply.TabIndex = 109;
            this.btnApply.Text = "应用";
            this.btnApply.UseVisualStyleBackColor = false;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // FormViewSet
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(27)))), ((int)(((byte)(23)))));
            this.ClientSize = new System.Drawing.Size(484, 262);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.panelFrequMin);
            this.Controls.Add(this.panelFrequMax);
            this.Controls.Add(this.panelPhaseMin);
            this.Controls.Add(this.panelPhaseMax);
            this.Controls.Add(this.panelGain_Min);
            this.Controls.Add(this.panelGain_Max);
            this.Controls.Add(this.labelFrequ);
            this.Controls.Add(this.labelPhase);
            this.Controls.Add(this.labelGain_);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormViewSet";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "视图设置";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
