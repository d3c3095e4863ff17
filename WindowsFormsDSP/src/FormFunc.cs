/*
 * Lets the user switch five display options that live in shared PublicVar flags, and tells any
 * subscriber of MessageEvent about each switch. On load, the check boxes are first set from the
 * current flags and only then attached to one shared handler. Because of that order, the initial
 * assignments raise no change messages. The handler picks the flag by the box's TabIndex (0 to 4
 * as set in the designer), stores the new state and then sends an Option message carrying that
 * index.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WindowsFormsDSP;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    public partial class FormFunc : Form, IBaseMsg
    {
        /// <summary>
        /// Each toggle is reported here; when no one subscribes, a toggle only updates PublicVar.
        /// </summary>
        public UserMessage.UserBaseMsgEvent MessageEvent;
        private string textMult = "";
        private delegate void SetTextCallback(string text);

        public FormFunc()
        {
            InitializeComponent();
        }

        private void FormLog_Load(object sender, EventArgs e)
        {
            this.Icon = PublicVar.Icon_Big;
            this.Text = Resource.Option;

            checkBoxDevice.Checked = PublicVar.EnDevInfo;
            checkBoxMcuHex.Checked = PublicVar.EnMcu_Hex;
            checkBoxConsole.Checked = PublicVar.EnConsole;
            checkBoxCommLog.Checked = PublicVar.EnCommLog;
            checkBoxDspMult.Checked = PublicVar.EnDspMult;

            checkBoxDevice.CheckedChanged += CheckBox_CheckedChanged;
            checkBoxMcuHex.CheckedChanged += CheckBox_CheckedChanged;
            checkBoxConsole.CheckedChanged += CheckBox_CheckedChanged;
            checkBoxCommLog.CheckedChanged += CheckBox_CheckedChanged;
            checkBoxDspMult.CheckedChanged += CheckBox_CheckedChanged;
        }
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            // Changing a box's tab order in the designer changes which flag it writes. An index
            // outside 0 to 4 updates no flag but still sends the message below.
            switch (cb.TabIndex)
            {
                case 0:
                    PublicVar.EnDevInfo = cb.Checked;
                    break;
                case 1:
                    PublicVar.EnMcu_Hex = cb.Checked;
                    break;
                case 2:
                    PublicVar.EnConsole = cb.Checked;
                    break;
                case 3:
                    PublicVar.EnCommLog = cb.Checked;
                    break;
                case 4:
                    PublicVar.EnDspMult = cb.Checked;
                    break;
                default:
                    break;
            }

            P2P p2p = new P2P(MsgSource.Option);
            // Only the index travels with the message, so receivers must read the new state from
            // PublicVar.
            OneValueMessage<int> omsg = new OneValueMessage<int>(cb.TabIndex);
            MessageEvent?.Invoke(p2p, MSG_TYPE.Option, omsg);
        }

        /// <summary>
        /// Incoming messages have no effect on this form; the result is always 0.
        /// </summary>
        public int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            return 0;
        }
    }
}
