/*
 * Shows a settings dialog that lists the connected devices and lets the user start or stop them,
 * and that edits shared settings in PublicVar: preset reloading, update-check cycle and language.
 * The grid's first row is a synthetic "All Devices" row, and each later row maps to a device
 * through the address in column 1. Columns 3 and 4 act as start and stop buttons: a click calls
 * into the device and repaints the row, and dataGridView1_CellPainting draws those cells itself.
 * Other parts of the program learn of changes through MessageEvent, and this form reacts to
 * Language messages through MessageProcess.
 */
using WindowsFormsDSP.UserMessage;
using SyveTro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsFormsDSP
{
    public partial class FormOption : Form,IBaseMsg
    {
        /// <summary>
        /// Handlers that receive this form's outgoing messages; it is also passed on to FormFunc
        /// when that form is opened from here.
        /// </summary>
        public UserBaseMsgEvent MessageEvent;
        /// <summary>
        /// Buffer of typed characters for the key-sequence check in FormOption_KeyPress; cleared on
        /// Enter.
        /// </summary>
        private string cmd;
        /// <summary>
        /// Glyph texts shown in the start (column 3) and stop (column 4) cells of each row.
        /// </summary>
        string StarString = "▶";
        string StopString = "█";

        public FormOption()
        {            
            InitializeComponent();
            // The handler is detached while the box takes its initial value from PublicVar, so
            // loading the setting does not write it straight back.
            checkBoxPreset.CheckedChanged -= CheckBoxPreset_CheckedChanged;              
            checkBoxPreset.Checked = PublicVar.LoadPreset;
            checkBoxPreset.CheckedChanged += CheckBoxPreset_CheckedChanged;
            Paint += FormOption_Paint;
            // A device list is loaded only when none exists yet, so opening the form keeps an
            // already-known list.
            if (PublicVar.devices.list == null || PublicVar.devices.list.Count == 0)
            {
                PublicVar.devices.Refresh();
            }
            // The debug button is hidden on every open, whatever the designer set.
            btnDebug.Visible = false;
            // The languages in LanguageArry's order; the handler goes on after the current one is shown.
            comboBoxLanguage.Items.AddRange(PublicVar.LanguageArry);
            comboBoxLanguage.SelectedIndex = Array.IndexOf(PublicVar.LanguageArry, PublicVar.Language);
            // The handler is attached after SelectedIndex is set, so opening the form sends no
            // Language message.
            comboBoxLanguage.SelectedIndexChanged += CbLanguage_SelectedIndexChanged;
            ChangeLanguage();
            // Lets the form see key presses before the focused control does; FormOption_KeyPress
            // depends on this.
            KeyPreview = true;
        }

        private void FormOption_Paint(object sender, PaintEventArgs e)
        {
            using (Pen p = new Pen(Color.White, 2))
            {  
                // Inset by one pixel so the 2-pixel white border stays inside the client area.
                e.Graphics.DrawRectangle(p, 0, 0, ClientSize.Width-1, ClientSize.Height-1);     
            }
        }  

        /// <summary>
        /// Rebuilds the grid: row 0 is the "All Devices" row with an empty address, then one row
        /// per device, with status text and a green or gray fore color taken from IsOpened().
        /// </summary>
        private void FreshGrid()
        {
            dataGridView1.Rows.Clear();
            int lineNum = dataGridView1.Rows.Add();
            dataGridView1.Rows[lineNum].Cells[0].Value = "All Devices";
            dataGridView1.Rows[lineNum].Cells[1].Value = "";
            dataGridView1.Rows[lineNum].Cells[2].Value = Resource.Enabled;
            dataGridView1.Rows[lineNum].Cells[3].Value = StarString;
            dataGridView1.Rows[lineNum].Cells[4].Value = StopString;

            if (PublicVar.devices.list == null || PublicVar.devices.list.Count == 0)
            {
                PublicVar.devices.Refresh();
            }
            foreach (Communication.HelperBase device in PublicVar.devices.list)
            {              
                lineNum = dataGridView1.Rows.Add();
                dataGridView1.Rows[lineNum].Cells[0].Value = device.Description;
                dataGridView1.Rows[lineNum].Cells[1].Value = device.Address;
                dataGridView1.Rows[lineNum].Cells[2].Value = device.IsOpened() ? Resource.Enabled : Resource.Stopped;
                dataGridView1.Rows[lineNum].Cells[3].Value = StarString;
                dataGridView1.Rows[lineNum].Cells[4].Value = StopString;
                dataGridView1.Rows[lineNum].DefaultCellStyle.ForeColor = device.IsOpened() ?  Color.LawnGreen : Color.LightGray;
            }         
        }
        /// <summary>
        /// Unlike FreshGrid, which refreshes only an empty list, this always reloads the device
        /// list before redrawing.
        /// </summary>
        private void BtnFresh_Click(object sender, EventArgs e)
        {
            PublicVar.devices.Refresh();
           
            FreshGrid();
        }

        private void BtnDebug_Click(object sender, EventArgs e)
        {
            // ButtonCheck does not flip itself here, so each click toggles Checked by hand.
            ButtonCheck bt = (ButtonCheck)sender;
            bt.Checked = !bt.Checked;
        }

        private void BtnYES_Click(object sender, EventArgs e)
        {
            Close();
        } 

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Sends false under OptionOpen with no source, so listeners can tell the dialog has
            // closed.
            OneValueMessage<bool> msg = new OneValueMessage<bool>(false);
            MessageEvent?.Invoke(null, MSG_TYPE.OptionOpen, msg);//通知菜单打开
        }

        /// <summary>
        /// Sends a fixed debug string; the button is hidden in the designer, so this runs only if
        /// it is made visible.
        /// </summary>
        private void BtnMsg_Click(object sender, EventArgs e)
        {
            string str = "点击了按扭";
            P2P p2p = new P2P(MsgSource.Null);
            OneValueMessage< string> msg = new OneValueMessage<string>(str);
            MessageEvent?.Invoke(p2p, MSG_TYPE.M_DEBUG_STRING, msg);
        }

        private void CheckBoxPreset_CheckedChanged(object sender, EventArgs e)
        {
            PublicVar.LoadPreset=((CheckBox)sender).Checked ;
        } 
        
        private void FormOptionDef_Load(object sender, EventArgs e)
        {
            Icon = PublicVar.Icon_Big;            
        }

        /// <summary>
        /// SelectedIndex 0 to 3 follows the order of the items added in ChangeLanguage: none, day,
        /// week, month.
        /// </summary>
        private void ComboBoxCheckUpdate_SelectedIndexChanged(object sender, EventArgs e)
        {
            PublicVar.CheckUpdateCycle = comboBoxCheckUpdate.SelectedIndex;
        }

        #region 语言切换
        //语言切换
        private void CbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            label.Focus();//取消下拉列表的选中状态
            // The index matches LanguageArry because the items were added in that order.
            PublicVar.Language = PublicVar.LanguageArry[comboBoxLanguage.SelectedIndex];
            FilterName.Language = PublicVar.LanguageArry[comboBoxLanguage.SelectedIndex];   //设置一次滤波器名称语言
                      
            // The text here is not relabeled directly; MessageProcess calls ChangeLanguage when a
            // Language message reaches this form.
            P2P p2p = new P2P(MsgSource.Null);
            OneValueMessage<string> st = new OneValueMessage<string>(null);
            MessageEvent?.Invoke(p2p, MSG_TYPE.Language, st);      
        }   
        /// <summary>修改语言并更新文本</summary>
        private void ChangeLanguage()
        {
            Text = Resource.Option;
            DevName.HeaderText = Resource.DeviceName;
            Addres.HeaderText = Resource.Addr;
            Status.HeaderText = Resource.Status;
            Start.HeaderText = Resource.Start;
            Stop.HeaderText = Resource.Stop;         
            btnDebug.Text = Resource.Debug;
            btnFresh.Text = Resource.Fresh;
            btn_YES.Text = Resource.OK;
            checkBoxPreset.Text = Resource.PresetReload;
           
            if(dataGridView1.Columns.Count == 0)
            {
                InitializeComponent();
            }
            dataGridView1.Rows.Clear();
            FreshGrid();

            // The handler is off while the items are cleared and refilled, so the brief empty
            // selection is not written back to CheckUpdateCycle.
            comboBoxCheckUpdate.SelectedIndexChanged -= ComboBoxCheckUpdate_SelectedIndexChanged;
            comboBoxCheckUpdate.Items.Clear();
            comboBoxCheckUpdate.Items.AddRange(new object[] { Resource.CycleNone, Resource.CycleDate, Resource.CycleWeek, Resource.CycleMonth });
            // Expects CheckUpdateCycle to be a valid index 0 to 3 into the four items just added.
            comboBoxCheckUpdate.SelectedIndex = PublicVar.CheckUpdateCycle;
            comboBoxCheckUpdate.SelectedIndexChanged += ComboBoxCheckUpdate_SelectedIndexChanged;
        }
        #endregion

        /// <summary>
        /// Only Language messages are acted on; every message returns 0.
        /// </summary>
        public int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            if (cmd == MSG_TYPE.Language)//修改语言
            {
                ChangeLanguage();
            }
            return 0;
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {            
            if (e.RowIndex < 0)
            {
                return;
            }
            // Only the start (3) and stop (4) columns react; header clicks (row -1) and the text
            // columns are ignored.
            if (e.ColumnIndex < 3 || e.ColumnIndex > 4)
            {
                return;
            }
			bool start=false;
            bool stop = false;
            if(e.ColumnIndex==3)
            {
                start = true;
            }             
            if (e.ColumnIndex == 4)
            {
                stop = true;
            }
            // Row 0 applies the action to every device row, found by the address in column 1, and
            // its own status follows the clicked column rather than the devices' state.
            if (e.RowIndex == 0)
            {
                dataGridView1.Rows[0].Cells[2].Value = start ? Resource.Enabled : Resource.Stopped;
                for ( int i= 1;i< dataGridView1.RowCount;i++)
                {
                   Communication.HelperBase device = PublicVar.devices.Find(dataGridView1.Rows[i].Cells[1].Value.ToString());
                    if (device != null)
                    {
                        if (start && !device.IsOpened()) { device.Start(); }
                        if (stop &&  device.IsOpened()) { device.Stop(); }
                        dataGridView1.Rows[i].Cells[2].Value = device.IsOpened() ? Resource.Enabled : Resource.Stopped;                       
                        dataGridView1.Rows[i].DefaultCellStyle.ForeColor = device.IsOpened() ? Color.LawnGreen : Color.LightGray;
                        // A device left stopped after the click, whether it was just stopped or
                        // failed to start, is reported with its address as SOCKET_STOP.
                        if (!device.IsOpened())
                        {
                            P2P p2P1 = new P2P(MsgSource.Option);
                            OneValueMessage<string> value = new OneValueMessage<string>(device.Address);
                            MessageEvent?.Invoke(p2P1, MSG_TYPE.SOCKET_STOP, value);
                        }
                    }
                }           
                return;
            }
            int row = e.RowIndex;
            DataGridViewRow row1 = dataGridView1.Rows[row];
            // Rows whose address no longer matches a device are marked unknown in white instead of
            // being acted on.
            Communication.HelperBase device1 = PublicVar.devices.Find(row1.Cells[1].Value.ToString());
            if (device1 != null)
            {
                if (start && !device1.IsOpened()) { device1.Start(); }
                if (stop && device1.IsOpened()) { device1.Stop(); }
                row1.Cells[2].Value = device1.IsOpened() ? Resource.Enabled : Resource.Stopped;             
                row1.DefaultCellStyle.ForeColor = device1.IsOpened() ? Color.LawnGreen : Color.LightGray;
                if (!device1.IsOpened())
                {
                    P2P p2P1 = new P2P(MsgSource.Option);
                    OneValueMessage<string> value = new OneValueMessage<string>(device1.Address);
                    MessageEvent?.Invoke(p2P1, MSG_TYPE.SOCKET_STOP, value);
                }
            }
            else
            {
                dataGridView1.Rows[row].Cells[2].Value = "未知";
                row1.DefaultCellStyle.ForeColor = Color.White;
            }
        }

        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;
            int column = e.ColumnIndex;
            int row = e.RowIndex;
            if (row < 0)
            {
                return;
            }

            if (column < 3 || column > 4)
            {
                return;
            }

            DataGridViewCellStyle cellStyle = dataGridView.Rows[row].DefaultCellStyle;
            // One pixel narrower and shorter than the cell. Example: a 60x30 cell gives a 59x29
            // box, and a 20-pixel-wide glyph starts at X + (59-20)*0.5 = X + 19.5, centered.
            Rectangle rectangle = new Rectangle(e.CellBounds.X, e.CellBounds.Y, e.CellBounds.Width - 1, e.CellBounds.Height - 1);

            Pen pen = new Pen(dataGridView.GridColor, 1);
            Brush brush = new SolidBrush(cellStyle.BackColor); 
            e.Graphics.FillRectangle(brush, rectangle);
            SolidBrush sb = new SolidBrush(dataGridView.GridColor);
            System.Drawing.Drawing2D.GraphicsPath path = DrawRoundRect(rectangle, 10);
            e.Graphics.DrawPath(pen, path);
            // The bottom and right grid lines are redrawn because default painting is skipped for
            // these cells.
            e.Graphics.DrawLine(pen, e.CellBounds.Left, e.CellBounds.Bottom - 1, e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
            e.Graphics.DrawLine(pen, e.CellBounds.Right - 1, e.CellBounds.Top, e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
            if (e.Value != null)
            {
                sb.Color = cellStyle.ForeColor;
                SizeF size = e.Graphics.MeasureString(e.Value.ToString(), cellStyle.Font);
                PointF point = new PointF(rectangle.X + (rectangle.Width - size.Width) * .5f, rectangle.Y + (rectangle.Height - size.Height) * .5f);
                e.Graphics.DrawString(e.Value.ToString(), cellStyle.Font, sb, point);
            }
            sb.Dispose();
            pen.Dispose();
            // Marks the cell as fully painted so the grid does not draw over the custom look.
            e.Handled = true;
        }

        /// <summary>
        /// Builds a rounded outline from four corner arcs, each in a radius-by-radius box, inset
        /// one pixel from rect. Example: rect 0,0,59,29 with radius 10 gives xr=1, yr=1, wr=47,
        /// hr=17, so the corner boxes span x 1..11 and 47..57, y 1..11 and 17..27; CloseAllFigures
        /// joins them with straight edges.
        /// </summary>
        public static System.Drawing.Drawing2D.GraphicsPath DrawRoundRect(Rectangle rect, int radius)
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();//GraphicsPath 类提供相连直线和曲线的序列。 首先简单介绍一下Graphics类和GraphicsPath类的关系，GraphicsPath类提供绘制形状的路径，而绘制路径的时候需要用到一只画笔(Graphics类)，所以两个类之间存在一定的联系。
            int xr = rect.Left + 1;
            int yr = rect.Top + 1;
            int wr = rect.Right - radius - 2;
            int hr = rect.Bottom - radius - 2;
            path.AddArc(xr, yr, radius, radius, 180, 90);
            path.AddArc(wr, yr, radius, radius, 270, 90);
            path.AddArc(wr, hr, radius, radius, 0, 90);
            path.AddArc(xr, hr, radius, radius, 90, 90);
            path.CloseAllFigures();
            return path;
        }
       
       
        #region 进入调试系统

        private void FormOption_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Characters accumulate until Enter; a wrong key is not dropped, so the whole buffer
            // must match the fixed digits followed by Enter.
            cmd += e.KeyChar.ToString();
            if (string.Equals(cmd, 270156.ToString() + "\r"))
            {             
                FormFunc fm = new FormFunc();
                // Centers FormFunc over this form: subtraction binds tighter than >>, so a width
                // of 800 and 400 gives X + 200.
                int x = this.Location.X + (Width - fm.Width >> 1);
                int y = this.Location.Y + (Height - fm.Height >> 1);
                fm.Location = new System.Drawing.Point(x, y);
                // FormFunc gets this form's subscribers, then this form closes, which also raises
                // the OptionOpen message.
                fm.MessageEvent += MessageEvent;         
                fm.Show();
                Close();
            }
            // Cleared after the check above, so the Enter that completes the sequence is still
            // compared.
            if (e.KeyChar == '\r' || e.KeyChar == '\n')
            {
                cmd = null;
            }
        }
        #endregion
    }
}
