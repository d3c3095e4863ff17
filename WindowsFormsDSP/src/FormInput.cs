/*
 * Builds an input-compensation window from a Calibration object. It shows one GroupButtonUion per
 * channel that has entries, with up to two numeric panels each, for level and delay. Digital
 * channels go in a left column and analog channels in a right column. Each panel reports edits
 * through ChangeVaule with an index "no", where no/2 is the channel and no%2 picks level (0) or
 * delay (1). VistVaule resolves that index, and the change is pushed to the product through
 * UpdataCali.
 */
using SyveTro;
using DPAM_SDK;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WindowsFormsDSP
{
    /// <summary>
    /// 输入补偿 校准功能窗口
    /// </summary>
    public class FormInput : UserMessage.FormBase
    {
        //产品管理
        private ProductDspBase product;
        /// <summary>
        /// Shared with the product's mode parameters when the ref constructor is used, so panel
        /// edits write straight into the product's calibration data.
        /// </summary>
        private Calibration calibration;
        private System.ComponentModel.IContainer components = null;
        private GroupButtonUion class11;

        private delegate void ModifyPara();

        public FormInput()
        {
            InitializeComponent();
            // Without a product, a standalone 4 digital / 4 analog calibration is used.
            calibration = new Calibration(4, 4);
            ParaUpdata();

        }

        public FormInput(ref ProductDspBase prod)
        {
            InitializeComponent();
            product = prod;
            calibration = product.ParaArea.modePara.calibration;
            ParaUpdata();
        }
        /// <summary>
        /// 参数画面数据更新
        /// </summary>
        public void ParaUpdata()
        {
            // Marshals the rebuild onto the UI thread when called from another thread.
            if (this.InvokeRequired == true)
            {
                ModifyPara a = new ModifyPara(ParaUpdata);
                this.Invoke(a);
            }
            else
            {
                BuildingForm();
                this.Text = Resource.IntputSignal;
                Activated += new EventHandler(_actived);
            }
        }
        private void _actived(object sender, EventArgs e)
        {
            // Moves focus off the input panels when at least one group is in listUion.
            if (listUion.Count == 0)
            {
                return;
            }
            listUion[0].label[0].Focus();
        }
        /// <summary>
        /// Holds only the groups actually built, so an index here can differ from a channel index
        /// when empty channels are skipped.
        /// </summary>
        List<GroupButtonUion> listUion = new List<GroupButtonUion>();

        /// <summary>
        /// 画面控件生成
        /// </summary>
        private void BuildingForm()
        {
            int countDigital = calibration.CountDigital;
            int countAnalog = calibration.CountAnalog;

            // Drops the designer placeholder group before the real groups are added.
            Controls.Remove(class11);
            for (int i = 0; i < countDigital + countAnalog; i++)
            {
                // Stops building if the channel array does not match the digital plus analog
                // total; groups added so far stay on the form.
                if(calibration.calichan.Length!=(countDigital + countAnalog))
                {
                    MessageBox.Show("输入补偿发现错误");
                    return;
                }
                if (calibration.calichan[i].Count == 0)
                {
                    continue;
                }
                GroupButtonUion ncc = new GroupButtonUion(calibration.calichan[i].Count);
                int x = i < countDigital ? 100 : 400;
                // Rows step by a fifth of the form height in each column, e.g. with height 600 the
                // second digital channel (i=1) sits at y=170 and the first analog one at y=50.
                int y = i < countDigital ? (50 + (Size.Height * (i)) / 5) :
                (50 + (Size.Height * (i - countDigital)) / 5);

                // The number restarts per kind, e.g. with 4 digital channels i=5 is labelled as
                // analog 2.
                string lable = $"{(i < countDigital ? Resource.DigitalSignal : Resource.AnalogSignal)} {(i < countDigital ? (i + 1) : (i - countDigital + 1))}";
                ncc.Location = new System.Drawing.Point(x, y);
                ncc.SetText(Resource.IntputAlign, lable);
                ncc.Event(new EventHandler(FormInput_Click), ChangeVaule);
                ncc.TabIndex = 100 + i;
                int kk = 0;
                CaliValue PVa = calibration.calichan[i].caliLevel;
                if (PVa != null)
                {
                    ncc.label[kk].Text = PVa.GetLable();
                    // The second argument is the callback index: i*2 for level, matching
                    // VistVaule's decoding.
                    ncc.panel[kk].SetTabIndex(i, i * 2, PVa.GetFormat, PVa.GetUnit);
                    ncc.panel[kk].SetMaxMin(24f, 0f, 0.1f);
                    ncc.panel[kk].Value = PVa.value;
                    kk++;

                }
                PVa = calibration.calichan[i].caliDelay;
                if (PVa != null)
                {
                    ncc.label[kk].Text = PVa.GetLable();
                    ncc.panel[kk].SetTabIndex(i, i * 2 + 1, PVa.GetFormat, PVa.GetUnit);
                    // The upper limit for delay comes from the product's router delay limit for
                    // this channel.
                    ncc.panel[kk].SetMaxMin(product.GetDelayMax(DestGrop.Router, 0, i), 0f, 0.00001f);
                    ncc.panel[kk].Av = 1000;
                    ncc.panel[kk].Value = PVa.value;
                    kk++;
                }

                listUion.Add(ncc);
                Controls.Add(ncc);

            }

        }
        /// <summary>
        /// 获取设置延时最大值
        /// </summary>
        /// <param name="no">输出通道号码</param>
        private float GetDelayMax(int no)
        {
            // Queries the router limit with the channel number shifted up by one.
            return product.GetDelayMax(DestGrop.Router, 0, no + 1);
        }
        /// <summary>
        /// 语言切换
        /// </summary>
        private void ChangeLanguage()
        {

            int countDigital = calibration.CountDigital;
            int countAnalog = calibration.CountAnalog;
            // Relabels each group from its position in listUion, using the same numbering as
            // BuildingForm.
            for (int i = 0; i < listUion.Count; i++)
            {
                GroupButtonUion ncc = listUion[i];
                string lable = $"{(i < countDigital ? Resource.DigitalSignal : Resource.AnalogSignal)} {(i < countDigital ? (i + 1) : (i - countDigital + 1))}";
                ncc.SetText(Resource.IntputAlign, lable);
            }



        }
        public override int MessageProcess(UserMessage.P2P p,
                                UserMessage.MSG_TYPE cmd,
                                UserMessage.BaseMessage msg)
        {
            // Only language-change messages are handled, and the result is always 0.
            if (cmd == UserMessage.MSG_TYPE.Language)
            {
                ChangeLanguage();
            }
            return 0;
        }

        private float VistVaule(int no, float val, bool write)
        {
            // Indices past the last channel's delay slot read as 0 and write nothing, e.g. with 8
            // channels any no of 16 or more.
            if (no >= (calibration.calichan.Length * 2))
            {
                return 0;
            }
            // For example, no=5 gives channel 2, type 1, which is that channel's delay value.
            int chNo = no / 2;
            int type = no % 2;
            CaliValue cali = null;
            if (type == 0)
            {
                cali = calibration.calichan[chNo].caliLevel;
            }
            if (type == 1)
            {
                cali = calibration.calichan[chNo].caliDelay;
            }
            if (write == true)
            {
                cali.value = val;
            }
            return cali.value;
        }

        private delegate void CallBackChangeVaule(int no, Change op);
        /// <summary>
        /// 数值输入控件数字变更时调用此回调
        /// </summary>
        /// <param name="no">控件号码</param>
        /// <param name="temp">输入数值</param>
        private void ChangeVaule(int no, float temp)
        {

            // An exact float comparison skips the write and the product update when the value is
            // unchanged.
            if (VistVaule(no, 0, false) == temp)
            {
                return;
            }
            VistVaule(no, temp, true);
            // The product receives the same combined index, so it can tell level from delay.
            product.UpdataCali(0, no);
        }
        /// <summary>
        /// 空白区域点击事件消化处理
        /// </summary>
        private void FormInput_Click(object sender, EventArgs e)
        {
            if (listUion.Count == 0)
            {
                return;
            }
            // With no groups built, the click is ignored.
            listUion[0].label[0].Focus();
        }

        private void FormInput_Load(object sender, EventArgs e)
        {
            // Sets the large shared icon when the form loads.
            Icon = PublicVar.Icon_Big;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the placeholder group that BuildingForm later removes, sets the fixed 800x578
        /// dark client area, and wires the Load and Click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.class11 = new GroupButtonUion();
            this.SuspendLayout();
            // 
            // class11
            // 
            this.class11.BorderColor = System.Drawing.Color.Gray;
            this.class11.Font = new System.Drawing.Font("黑体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.class11.ForeColor = System.Drawing.Color.LightGray;
            this.class11.Location = new System.Drawing.Point(30, 30);
            this.class11.Name = "class11";
            this.class11.Size = new System.Drawing.Size(215, 145);
            this.class11.TabIndex = 0;
            this.class11.TabStop = false;
            this.class11.Text = "class11";
            // 
            // FormInput
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(27)))), ((int)(((byte)(23)))));
            this.ClientSize = new System.Drawing.Size(800, 578);
            this.Controls.Add(this.class11);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormInput";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "FormInput";
            this.Load += new System.EventHandler(this.FormInput_Load);
            this.Click += new System.EventHandler(this.FormInput_Click);
            this.ResumeLayout(false);
        }
    }
}
