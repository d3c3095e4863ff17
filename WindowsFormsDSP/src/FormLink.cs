/*
 * Shows a grid of checkboxes for the input and output channels, filled from the byte array of an
 * incoming LINK_GROUP message. In each row at most one box stays checked. MessageProcess passes
 * that message to SetChan, which builds both grids with SetCount. Each checkbox's TabIndex records
 * its side, row and column, so CheckBox_CheckedChanged can find the rest of the row in listCb1 or
 * listCb2. BtnYes_Click reads the grids back through GetChecked and sends them as a new LINK_GROUP
 * message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SyveTro;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    public partial class FormLink : FormBase
    {
        /// <summary>
        /// Row and column count of each grid. SetCount reads CountInt to find where the output rows
        /// start in the value array, and the checkbox handler divides by these counts.
        /// </summary>
        private int CountInt = 0;
        private int CountOut = 0;

        public FormLink()
        {
            InitializeComponent();
            ChangeLanguage();
        }

        /// <summary>
        /// Checkboxes in row-major order, so row r, column c is at index count * r + c.
        /// </summary>
        private List<CheckBox> listCb1 = new List<CheckBox>();
        private List<CheckBox> listCb2 = new List<CheckBox>();

        private delegate void CallBackSetChan(int countInt, int countOut, byte[] val);

        /// <summary>
        /// Runs the grid build on the UI thread, because MessageProcess may be called from another
        /// thread. CountInt must be set before the second SetCount call, which reads it.
        /// </summary>
        private void SetChan(int countInt, int countOut, byte[] val)
        {
            if (InvokeRequired)
            {
                CallBackSetChan cb = new CallBackSetChan(SetChan);
                this.Invoke(cb, new object[] { countInt, countOut, val });
                return;
            }
            this.CountInt = countInt;
            this.CountOut = countOut;
            SetCount(0, countInt, val);
            SetCount(1, countOut, val);
        }

        /// <summary>
        /// TabIndex encoding inside section (1000 input, 2000 output): +i for column headers,
        /// +100+i for row headers, +200+count*i+j for checkboxes. Decoding stays unambiguous only
        /// while count*count is at most 800.
        /// </summary>
        private void SetCount(int dest, int count, byte[] val)
        {
            List<CheckBox> listCb = (dest == 0) ? listCb1 : listCb2;
            GroupBoxEx groupBox = (dest == 0) ? groupBoxEx1 : groupBoxEx2;
            int section = (dest == 0) ? 1000 : 2000;
            for (int i = 0; i < count; i++)
            {
                Label lb = new Label();
                lb.AutoSize = true;
                lb.Font = new Font("黑体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                lb.ForeColor = Color.LightGray;
                // Column header: one character whose code starts at 0x41 and rises by one per
                // column.
                lb.Text = string.Format("{0}", Encoding.UTF8.GetString(new byte[] { (byte)(0x41 + i) }));
                lb.TabIndex = section + i;
                lb.Location = new Point(100 + 50 * i, 50);
                lb.Visible = true;
                groupBox.Controls.Add(lb);

                lb = new Label();
                lb.AutoSize = true;
                lb.Font = new Font("黑体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                lb.ForeColor = Color.LightGray;
                lb.Text = Encoding.UTF8.GetString(new byte[] { 0x43, 0x48, (byte)(0x31 + i) });
                lb.TabIndex = section + 100 + i;
                lb.Location = new Point(25, 80 + 35 * i);
                lb.Visible = true;
                groupBox.Controls.Add(lb);

                for (int j = 0; j < count; j++)
                {
                    CheckBox cb = new CheckBox();
                    cb.AutoSize = true;
                    cb.Name = "";
                    // The value of tabindex is (section + 200 + count * i + j)
                    cb.TabIndex = section + 200 + count * i + j;
                    cb.Location = new Point(100 + 50 * j, 80 + 35 * i);
                    // val holds one byte per row, input rows first, then output rows. Each byte is
                    // the checked column, so a value outside 0..count-1 leaves the row empty.
                    cb.Checked = val[((dest == 0) ? 0 : CountInt) + i] == j;
                    cb.CheckedChanged += CheckBox_CheckedChanged;
                    groupBox.Controls.Add(cb);
                    listCb.Add(cb);
                }
            }
        }

        /// <summary>
        /// Unchecking returns early, so the unchecks made below do not run this loop again.
        /// Example: count 4, output tag 2209 gives 209 - 200 = 9, so row 9 / 4 = 2 and column 9 % 4
        /// = 1. The other boxes of row 2 are unchecked.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            int tag = (sender as CheckBox).TabIndex;
            if ((sender as CheckBox).Checked == false)
                return;
            int dest = (tag >= 2000) ? 1 : 0;
            int count = (dest == 0) ? CountInt : CountOut;
            int srcIdx = (tag % 1000 - 200) / count;
            int dstIdx = (tag % 1000 - 200) % count;
            List<CheckBox> listCb = (dest == 0) ? listCb1 : listCb2;
            for (int i = 0; i < count; i++)
                if (i != dstIdx)
                    listCb[count * srcIdx + i].Checked = false;
        }

        /// <summary>
        /// Builds the same layout as SetChan's val: CountInt input bytes, then CountOut output
        /// bytes. A row with no checked box gives 0xff.
        /// </summary>
        private byte[] GetChecked()
        {
            List<byte> listDest = new List<byte>();
            for (int i = 0; i < CountInt; i++)
            {
                byte outIdx = 0xff;
                for (int j = 0; j < CountInt; j++)
                    if (listCb1[CountInt * i + j].Checked == true)
                        outIdx = (byte)j;
                listDest.Add(outIdx);
            }
            for (int i = 0; i < CountOut; i++)
            {
                byte countIdx = 0xff;
                for (int j = 0; j < CountOut; j++)
                    if (listCb2[CountOut * i + j].Checked == true)
                        countIdx = (byte)j;
                listDest.Add(countIdx);
            }
            return listDest.ToArray();
        }

        /// <summary>
        /// Sends the counts and the current selection to MessageEvent subscribers, then closes and
        /// disposes the form.
        /// </summary>
        private void BtnYes_Click(object sender, EventArgs e)
        {
            UserMessage.ThreeValueMessage<int, int, byte[]> tvmLink = new UserMessage.ThreeValueMessage<int, int, byte[]>(CountInt, CountOut, GetChecked());
            MessageEvent?.Invoke(new P2P(MsgSource.Link), MSG_TYPE.LINK_GROUP, tvmLink);

            Close();
            Dispose();
        }

        private void BtnNo_Click(object sender, EventArgs e)
        {
            Close();
            Dispose();
        }

        private void ChangeLanguage()
        {
            this.Text = Resource.LinkGroup;
            this.labelIntpart.Text = Resource.IntputPart;
            this.labelOutPart.Text = Resource.OutputPart;
            this.btnYes.Text = Resource.Yes;
            this.btnNo.Text = Resource.Cancel;
        }

        /// <summary>
        /// Returns 0 for every message. Message types other than Language and LINK_GROUP are
        /// ignored, and a LINK_GROUP message with a different payload type does nothing.
        /// </summary>
        public override int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            switch (cmd)
            {
                case MSG_TYPE.Language:
                    ChangeLanguage();
                    break;
                case MSG_TYPE.LINK_GROUP:
                    if (msg is ThreeValueMessage<int, int, byte[]>)
                    {
                        ThreeValueMessage<int, int, byte[]> tvmChan = msg as ThreeValueMessage<int, int, byte[]>;
                        SetChan(tvmChan.value1, tvmChan.value2, tvmChan.value3);
                    }
                    break;
                default:
                    break;
            }
            return 0;
        }
    }

}
