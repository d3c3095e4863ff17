/*
 * Lists the product models as tiles in a flow panel and turns a double-click on a tile into a new
 * work item sent out through MessageEvent. A device tile's text is split into a DSP and amp pair,
 * the first matching preset record is loaded into a fresh ProductDspd, and the result is posted as
 * M_WORK_ADD. Group tiles build a GroupBase instead and post it the same way. The form also
 * follows language changes received through MessageProcess and refuses the system move command.
 */
using SyveTro;
using System;
using System.Windows.Forms;
using WindowsFormsDSP.SQLite.Dspd;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    public class FormType : Form
    {
        /// <summary>
        /// Outgoing channel for created items; CreateDspd and CreateGroup publish through it with a
        /// null-conditional call, so with no subscriber a double-click builds the item and drops
        /// it.
        /// </summary>
        public UserBaseMsgEvent MessageEvent;
        public AddProd addProd;
        /// <summary>
        /// WndProc uses these two: a system command message whose WParam equals SC_MOVE is dropped.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x112;
        public const int SC_MOVE = 0xF012;

        private System.ComponentModel.IContainer components = null;
        private FlowLayoutPanel flowLayoutPanel;

        /// <summary>
        /// Texts of the two group tiles; CreateGroup compares the tile text with entries 0 and 1 to
        /// pick input or output.
        /// </summary>
        readonly string[] Group = { "GroupInput", "GroupOutput" };
        readonly string[] CCnD = { "CC3D" };
        readonly string[] Amp = { "6002" };

        public FormType()
        {            
            // InitializeComponent must run first because AddAllProd adds tiles to flowLayoutPanel,
            // which is created there.
            InitializeComponent();
            AddAllProd();
            ChangeLanguage();
        }
        void ChangeLanguage()
        {
            // The UI culture is switched before Resource.ModeList is read, so the title comes from
            // the resources for PublicVar.Language.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(PublicVar.Language);
            this.Text = Resource.ModeList;

        }
       /// <summary>
       /// 消息处理
       /// </summary>
       /// <param name="p">点对点类型</param>
       /// <param name="cmd">消息类型</param>
       /// <param name="msg">消息体，需要强制转换</param>
       /// <returns></returns>
        public int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            // Only the Language message is acted on; any other command is ignored, and 0 is
            // returned in every case.
            if (MSG_TYPE.Language == cmd)
            {
                ChangeLanguage();
            }
            return 0;
            
        }
        protected override void WndProc(ref Message m)
        {
            if (WM_SYSCOMMAND == m.Msg)
            {
                // Returning without calling base.WndProc swallows the move command, so the window
                // cannot be dragged this way; all other messages go through.
                if ((int)m.WParam == SC_MOVE) return;
            }
            base.WndProc(ref m);
        }
        protected void AddAllProd()
        {
            // TabIndex follows the position in TypeList plus 100, so skipped entries leave gaps,
            // e.g. skipping index 3 gives 100, 101, 102, 104.
            for (int i = 0; i < DspAndDeviceName.TypeList.Length; i++)
            {
                // Models whose name contains "DSPX" are shown only in factory mode.
                if (!PublicVar.FactoryMode && (DspAndDeviceName.TypeList[i].Contains("DSPX"))) continue;
                DeviceType dt = new DeviceType();
                dt.TabIndex = i + 100;
                dt.Text = DspAndDeviceName.TypeList[i];
                dt.DoubleClick += DeviceType_DoubleClick;
                this.flowLayoutPanel.Controls.Add(dt);
            }           
            // Group tiles come after all model tiles and keep the default TabIndex.
            foreach (string name in Group)
            {
                DeviceType dt = new DeviceType();
                dt.Text = name;
                dt.DoubleClick += Group_DoubleClick;
                this.flowLayoutPanel.Controls.Add(dt);
            }
        }
        private void CreateDspd(string dsp, string amp)
        {
            // The scan key built from the DSP and amp parts selects the candidate presets; only
            // the first returned name is used.
            string[] scanKey = DspAndDeviceName.GetScanKey(dsp, amp);
            string[] names = PresetFilesDspd.GetPresetFileNames(scanKey);
            string errorMsg = null;
            if (names == null || names.Length == 0)
            {
                errorMsg = "未找到合适的预设文件！";
            }
            else
            {
                // The record is looked up by its FileName column, so a found name "X" is matched
                // as "X.preset".
                PresetRecordDspd pr = PresetFilesDspd.GetPresetData("FileName", names[0] + ".preset");
                if (pr != null)
                {
                    ProductDspd pb = new ProductDspd();
                    pb.SnSet(0);
                    pb.IdentModify(dsp, amp);
                    pb.Build.build = "1.0.0|14686|56|build.example|gcc version: 4.4.4 (target: avr)|Apr 19 2012 11:48:56|1";
                    // The content must be exactly 11872 bytes before anything is copied; any other
                    // length is reported and nothing is sent.
                    if (pr.FileContent.Length != 11872)
                    {
                        errorMsg = "文件长度错误";
                    }
                    else
                    {
                        // Copies DspdParaArea.Size bytes from the start of the record into the
                        // parameter buffer, then ArryToData parses them; it returns an error text,
                        // and a null or empty result means success.
                        Buffer.BlockCopy(pr.FileContent, 0, pb.paraArea.arry, 0, DspdParaArea.Size);
                        if (string.IsNullOrEmpty(errorMsg = pb.paraArea.ArryToData()))
                        {
                            pb.SchmeMode = pr.SchmeMode;
                            // Strips the "IC 1_" prefix and " Lim" suffix, e.g. "IC 1_Main Lim"
                            // becomes "Main", and uses the result as the first parameter name.
                            pb.paraArea.name3 = pb.paraArea.name3.Replace("IC 1_", "").Replace(" Lim", "");
                            pb.paraName[0] = pb.paraArea.name3;
                            // Marked Virtual and sent as M_WORK_ADD from MsgSource.Type; the early
                            // return skips the message box below.
                            pb.EntityState = EntityState.Virtual;
                            OneValueMessage<ProductDspBase> message = new OneValueMessage<ProductDspBase>(pb);
                            MessageEvent?.Invoke(new P2P(MsgSource.Type), MSG_TYPE.M_WORK_ADD, message);
                            return;
                        }
                    }
                }
            }
            // Reached on each failure path: no preset name, no record, wrong length or a parse
            // error.
            MessageBoxEx.Show(errorMsg);
        }
        private void CreateDspp(string dsp, string amp)
        {
          
        }
        private void CreateDspp25(string dsp, string amp)
        {
           
        }

        private void CreateDspx(string dsp, string amp)
        {
   
        }
        private void CreateDspt(string dsp, string amp)
        {
          
        }
        private void CreateGroup(string name)
        {
            GroupBase pb = new GroupBase();
            // A name matching neither entry leaves Type at its default value.
            if (name == Group[0]) pb.Type = GroupBase.GroupType.Intput;
            if (name == Group[1]) pb.Type = GroupBase.GroupType.Output;
            // The default template holds the output parts only.
            if (pb.Type == GroupBase.GroupType.Output) pb.CreatDefaultPara();
            // e.g. "GroupOutput 3" when GroupBase.Count is 3.
            pb.Ident = name + " " + GroupBase.Count;
            OneValueMessage<GroupBase> message = new OneValueMessage<GroupBase>(pb);
            MessageEvent?.Invoke(new P2P(MsgSource.Type), MSG_TYPE.M_WORK_ADD, message);
        }

        private void CreateCCnD(string name)
        {
          
          
        }

        private void CreateAmp(string name)
        {
           
        }


        private void DeviceType_DoubleClick(object sender, EventArgs e)
        {
            string prod = ((DeviceType)sender).Text;
            // The tile text is split into the DSP and amp parts that CreateDspd uses to find a
            // preset.
            DspAndDeviceName.Distinguish(prod, out string dsp, out string amp);
            CreateDspd(dsp, amp);            
        }
        private void Group_DoubleClick(object sender, EventArgs e)
        {
            string prod = ((DeviceType)sender).Text;            
            CreateGroup(prod);
        }
        private void CCnD_DoubleClick(object sender, EventArgs e)
        {
            string prod = ((DeviceType)sender).Text;
            CreateCCnD(prod);
        }
        private void Amp_DoubleClick(object sender, EventArgs e)
        {
            string prod = ((DeviceType)sender).Text;
            CreateAmp(prod);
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
        /// Builds the scrolling flow panel that AddAllProd fills; it is anchored on all four sides
        /// so it resizes with the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel.AutoScroll = true;
            this.flowLayoutPanel.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            this.flowLayoutPanel.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.flowLayoutPanel.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.flowLayoutPanel.Size = new System.Drawing.Size(184, 562);
            this.flowLayoutPanel.TabIndex = 12;
            // 
            // FormType
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(184, 562);
            this.Controls.Add(this.flowLayoutPanel);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(200, 300);
            this.Name = "FormType";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "型号列表";
            this.ResumeLayout(false);

        }
    }
}
