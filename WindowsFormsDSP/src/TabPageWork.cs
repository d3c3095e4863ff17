/*
 * A workspace tab that shows devices and groups as DeviceEntity items in a PictureBoxWork and
 * keeps them in step with incoming messages. MessageProcess finds the entity whose Target equals
 * the message's product, updates its text, selection or status, and redraws. Device and group
 * additions are marshalled onto the UI thread. Right-click records the entity in EntityMouse and
 * builds a menu, and Menu_Click then acts on that entity. Double-click and deletion report outward
 * through MessageEvent, and dropping a device onto a group links it to that group.
 */
using SyveTro;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;
namespace WindowsFormsDSP
{
    public class TabPageWork : TabPage
    {
        /// <summary>
        /// The drawing surface that owns the entity list (ListBtn) and forwards right-click,
        /// double-click and drop gestures back to this page.
        /// </summary>
        protected PictureBoxWork WorkBox;
        /// <summary>
        /// Outgoing message sink. Every send uses ?.Invoke, so leaving it unset just drops the
        /// messages.
        /// </summary>
        public UserBaseMsgEvent MessageEvent;

        /// <summary>
        /// The entity most recently right-clicked, or stepped to by a FIND message. Every
        /// Menu_Click action works on it.
        /// </summary>
        private DeviceEntity EntityMouse;
        /// <summary>
        /// A new menu is built on every right-click, so its items always match the clicked entity's
        /// type.
        /// </summary>
        private RightMenu rightmenu;

        public TabPageWork()
        {
            this.AutoScroll = true;
            this.ForeColor = Color.DarkGray;
            this.Padding = new System.Windows.Forms.Padding(0);

            WorkBox = new PictureBoxWork();
            WorkBox.Location = new Point(0,0);
            // Starts 2 px smaller than the page. OnResize keeps this margin afterwards.
            WorkBox.Size = this.Size - new Size(2, 2);                          
            WorkBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
            WorkBox.Margin = new System.Windows.Forms.Padding(0);
            WorkBox.UserRightClick = new PictureBoxWork.MouseHandler(this.BtnDevice_MouseDown);
            WorkBox.UserDoubleClick = new PictureBoxWork.MouseHandler(this.BtnDevice_DoubleClick);
            WorkBox.UserDrop = new PictureBoxWork.DropHandler(this.Device_DropGroup);

            WorkBox.KeyDown += WorkBox_KeyDown;
            this.Controls.Add(WorkBox);
        }

        /// <summary>
        /// 布局工作区排版
        /// </summary>
        private void ChangeBoxLocation()
        {
            int width = this.Width / 4;
        }

        /// <summary>
        /// Sizes WorkBox so that scrollbars appear only along the directions in which its content
        /// outgrows the page.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            // OnResize can run before the constructor has created WorkBox.
            if (WorkBox == null)
                return;

            Size size = this.Size - new Size(2, 2);
            Size sizeMax = WorkBox.SizeMax();
            // If the content fits both ways, the box simply fills the page.
            if (sizeMax.Width <= size.Width && sizeMax.Height <= size.Height)
            {
                WorkBox.Size = size;
            }
            else if (sizeMax.Width > size.Width && sizeMax.Height > size.Height)
            {
                // If the content is too big both ways, the box takes the content size and both
                // scrollbars appear.
                WorkBox.Size = sizeMax;
            }
            else if (sizeMax.Width > size.Width)
            {
                // Only the width overflows, so a horizontal scrollbar appears. The height is
                // stretched to the page height minus 20 px, leaving room for it. Example: a
                // 798x598 area with content 1000x400 gives a box of 1000x578.
                sizeMax.Height = sizeMax.Height > size.Height - 20 ? sizeMax.Height : size.Height - 20;
                WorkBox.Size = sizeMax;
            }
            else if (sizeMax.Height > size.Height)
            {
                // The same rule with the axes swapped, for the vertical scrollbar that appears
                // when only the height overflows.
                sizeMax.Width = sizeMax.Width > size.Width - 20 ? sizeMax.Width : size.Width - 20;
                WorkBox.Size = sizeMax;
            }

        }

        /// <summary>
        /// 功能项切换
        /// </summary>
        /// <param name="p"></param>
        /// <param name="cmd"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            // Every case casts msg to the payload type it expects and does nothing if the cast
            // fails or no entity matches. It always returns 0.
            ProductBase prod = null;
            switch (cmd)
            {
                case MSG_TYPE.M_PRODUCT_IDENT:
                    OneValueMessage<ProductBase> msgIdent = msg as OneValueMessage<ProductBase>;
                    if (msgIdent != null)
                    {
                        // Entities are matched by Target.Equals, so the message must carry the
                        // same product the entity was created with.
                        DeviceEntity devIdent = WorkBox.ListBtn.Find(x => x.Target.Equals(msgIdent.value));
                        if (devIdent != null)
                        {
                            devIdent.Text = msgIdent.value.TextTwo;
                            WorkBox.ReDraw();
                        }
                    }
                    break;
                case MSG_TYPE.M_PRODUCT_SELECT:
                    TwoValueMessage<ProductBase, bool> msgSelect = msg as TwoValueMessage<ProductBase, bool>;
                    if (msgSelect != null)
                    {
                        DeviceEntity devSelect = WorkBox.ListBtn.Find(x => x.Target.Equals(msgSelect.value1));
                        if (devSelect != null)
                        {
                            // value2 gives the selected state. The Delete menu action later reads
                            // it to decide what to remove.
                            devSelect.Select = msgSelect.value2;
                            WorkBox.ReDraw();
                        }
                    }
                    break;
                case MSG_TYPE.M_WORK_ADD:
                    // M_WORK_ADD may carry either a device or a group. Both casts are tried and
                    // whichever succeeds is added.
                    OneValueMessage<ProductDspBase> dspProd = msg as OneValueMessage<ProductDspBase>;
                    if (dspProd != null)
                        Prod_Add_Work(dspProd.value);
                    OneValueMessage<GroupBase> grouProd = msg as OneValueMessage<GroupBase>;
                    if (grouProd != null)
                        Grop_Add_Work(grouProd.value);
                    break;
                case MSG_TYPE.M_SCAN_DELTED:
                    OneValueMessage<ProductBase> removeIdent = msg as OneValueMessage<ProductBase>;
                    if (removeIdent != null)
                    {
                        prod = removeIdent.value;
                        DeviceEntity dev1 = WorkBox.ListBtn.Find(a => a.Target.Equals(prod));
                        // The entity stays in the workspace but is shown as Virtual under the
                        // product's current text.
                        if (dev1 != null)
                        {
                            dev1.Text = prod.TextTwo;
                            dev1.Status = DeviceEntityStatus.Virtual;
                            WorkBox.ReDraw();
                        }
                    }
                    break;
                case MSG_TYPE.PROD_LINE:
                    OneValueMessage<ProductBase> lineIdent = msg as OneValueMessage<ProductBase>;
                    if (lineIdent != null)
                    {
                        prod = lineIdent.value;

                        // Status priority: Virtual first, then Leave, then Busy while BusyCount is
                        // non-zero, otherwise Inited.
                        DeviceEntityStatus deviceStatus;
                        if (prod.EntityState == EntityState.Virtual)
                        {
                            deviceStatus = DeviceEntityStatus.Virtual;
                        }
                        else if (prod.Leave)
                        {
                            deviceStatus = DeviceEntityStatus.Leave;
                        }
                        else if (prod.BusyCount != 0)
                        {
                            deviceStatus = DeviceEntityStatus.Busy;
                        }
                        else
                        {
                            deviceStatus = DeviceEntityStatus.Inited;
                        }

                        DeviceEntity dev = WorkBox.ListBtn.Find(a => a.Target.Equals(prod));
                        if (dev != null)
                        {
                            dev.Status = deviceStatus;
                            WorkBox.ReDraw();
                        }
                    }
                    break;
                case MSG_TYPE.Language:
                    ChangeLanguage();
                    break;
                case MSG_TYPE.FIND:
                    ThreeValueMessage<int, int, object> msgFind = msg as ThreeValueMessage<int, int, object>;
                    if(msgFind != null)
                    {
                        // value1 of 0 steps backward and any other value steps forward, wrapping
                        // at both ends. Example: with three entities, backward from index 0 gives
                        // 2, and forward from 2 gives 0.
                        int count = WorkBox.ListBtn.Count - 1;
                        int index = WorkBox.ListBtn.IndexOf(EntityMouse);
                        if (msgFind.value1 == 0)
                            index = index == 0 ? count : index - 1;
                        else
                            index = index == count ? 0 : index + 1;

                        // The loop body always runs once. It just moves EntityMouse to the
                        // neighbouring entity.
                        while (true)
                        {
                            DeviceEntity entity = WorkBox.ListBtn[index];
                            EntityMouse = entity;
                            break;
                        }
                    }
                    break;
                default:

                    break;
            }

            return 0;
        }

        /// <summary>
        /// Called for the Language message, so the tab caption follows the current resource
        /// language.
        /// </summary>
        private void ChangeLanguage()
        {
            this.Text = Resource.WorkSpace;
        }

        #region 设备处理函数
        private delegate void Delegate_Prod_Add_Work(ProductDspBase prod);
        /// <summary>
        /// 工作区添加设备
        /// </summary>
        private void Prod_Add_Work(ProductDspBase prod)
        {
            // When called from a worker thread, the method re-enters itself on the UI thread
            // through Invoke, which blocks until the add finishes.
            if (this.InvokeRequired)
            {
                Delegate_Prod_Add_Work p = new Delegate_Prod_Add_Work(Prod_Add_Work);
                this.Invoke(p, new object[] { prod });
            }
            else
            {
                DeviceEntity dev = new DeviceEntity();
                dev.Target = prod;
                dev.Text = prod.TextTwo;

                DeviceEntityStatus deviceStatus;
                // Only Remote products get a live status (Leave, then Busy, then Inited). Any
                // other EntityState shows as Virtual.
                if (prod.EntityState == EntityState.Remote)
                {
                    if (prod.Leave)
                    {
                        deviceStatus = DeviceEntityStatus.Leave;
                    }
                    else if (prod.BusyCount != 0)
                    {
                        deviceStatus = DeviceEntityStatus.Busy;
                    }
                    else
                    {
                        deviceStatus = DeviceEntityStatus.Inited;
                    }
                }
                else
                {
                    deviceStatus = DeviceEntityStatus.Virtual;
                }

                dev.Status = deviceStatus;

                // Afterwards the tab brings itself to the front. That cast requires the parent to
                // be a TabControl.
                WorkBox.EntityAdd(dev);
                ((TabControl)this.Parent).SelectedTab = this;
            }
        }

        private delegate void Delegate_Grop_Add_Work(GroupBase group);
        /// <summary>
        /// Adds a group the same way as a device, captioned with its Ident and with status None,
        /// using the same UI-thread marshalling.
        /// </summary>
        private void Grop_Add_Work(GroupBase group)
        {
            if (this.InvokeRequired)
            {
                Delegate_Grop_Add_Work p = new Delegate_Grop_Add_Work(Grop_Add_Work);
                this.Invoke(p, new object[] { group });
            }
            else
            {
                DeviceEntity dev = new DeviceEntity();
                dev.Target = group;
                dev.Text = group.Ident;
                dev.Status = DeviceEntityStatus.None;

                WorkBox.EntityAdd(dev);
                ((TabControl)this.Parent).SelectedTab = this;
            }
        }

        protected void WorkBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                default:
                    break;
            }

        }

        #region 设备外观操作
        /// <summary>
        /// Sender is the clicked DeviceEntity. A device gets the seven preset, clipboard and delete
        /// items. Any other target gets only Clear Binding and Delete, and Clear Binding's handler
        /// casts the target to GroupBase.
        /// </summary>
        private void BtnDevice_MouseDown(object sender, MouseEventArgs e)
        {
            // The items Menu_Click handles; its preset operations act on a device only.
            EntityMouse = (DeviceEntity)sender;
            rightmenu = new RightMenu();
            string[] items = EntityMouse.Target is ProductDspBase
                ? new string[] { Resource.OpImport, Resource.OpExport, Resource.OpStore, Resource.OpLoad, Resource.OpCopy, Resource.OpPaste, Resource.Delete }
                : new string[] { Resource.ClearBinding, Resource.Delete };
            foreach (string text in items)
            {
                rightmenu.Add(text, Menu_Click);
            }
            rightmenu.Show(WorkBox, e.Location);
        }

        private void BtnDevice_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Raises M_PRODUCT_SHOW for the double-clicked entity. A group needs non-null chanParas. A
        /// remote device is skipped until IsInited, and a virtual device is skipped while its
        /// AmpMode is "UnKnown".
        /// </summary>
        private void BtnDevice_DoubleClick(object sender, EventArgs e)
        {
            object target = ((DeviceEntity)sender).Target;
            ProductDspBase product = target as ProductDspBase;
            if (product == null)
            {
                GroupBase group = target as GroupBase;
                if (group != null && group.chanParas != null)
                {
                    OneValueMessage<GroupBase> msg = new OneValueMessage<GroupBase>(group);
                    MessageEvent?.Invoke(new P2P(MsgSource.WORK), MSG_TYPE.M_PRODUCT_SHOW, msg);
                }
            }
            else
            {
                if (product.EntityState == EntityState.Remote && !product.IsInited)
                    return;

                if (product.EntityState == EntityState.Virtual)
                {
                    if (product.AmpMode == "UnKnown")
                    {
                        return;
                    }
                }


                OneValueMessage<ProductDspBase> msg = new OneValueMessage<ProductDspBase>(product);
                MessageEvent?.Invoke(new P2P(MsgSource.WORK), MSG_TYPE.M_PRODUCT_SHOW, msg);
            }
        }


        /// <summary>
        /// Chooses the action by comparing the clicked item's text with Resource strings. This
        /// matches only while the menu and Resource use the same language.
        /// </summary>
        private void Menu_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            if (item.Text == Resource.ClearBinding)
            {
                ((GroupBase)EntityMouse.Target).link.Clear();
            }
            else if (item.Text == Resource.OpImport)
            {
                // preset stays 0 unless the target is a ProductDspd, in which case its current
                // preset number is used.
                int preset = 0;
                ProductDspd prodType0 = EntityMouse.Target as ProductDspd;
                if (prodType0 != null)
                {
                    preset = prodType0.state.preset;
                }

                ProductDspd prodType = EntityMouse.Target as ProductDspd;
                if (prodType != null)
                {
                    preset = prodType.state.preset;
                }

                ((ProductDspBase)EntityMouse.Target).MessageProcess(new P2P(MsgSource.WORK),
                    MSG_TYPE.IMPORT, new OneValueMessage<int>(preset));
            }
            else if (item.Text == Resource.OpExport)
            {
                int preset = 0;
                ProductDspd prodType = EntityMouse.Target as ProductDspd;
                if (prodType != null)
                {
                    preset = prodType.state.preset;
                }

                ((ProductDspBase)EntityMouse.Target).MessageProcess(new P2P(MsgSource.WORK),
                    MSG_TYPE.EXPORT, new OneValueMessage<int>(preset));
            }
            else if (item.Text == Resource.OpStore)
            {
                int preset = 0;
                ProductDspd prodType = EntityMouse.Target as ProductDspd;
                if (prodType != null)
                {
                    preset = prodType.state.preset;
                }

                ((ProductDspBase)EntityMouse.Target).MessageProcess(new P2P(MsgSource.WORK),
                    MSG_TYPE.STORE, new OneValueMessage<int>(preset));
            }
            else if (item.Text == Resource.OpLoad)
            {
                int preset = 0;
                ProductDspd prodType = EntityMouse.Target as ProductDspd;
                if (prodType != null)
                {
                    preset = prodType.state.preset;
                }

                ((ProductDspBase)EntityMouse.Target).MessageProcess(new P2P(MsgSource.WORK),
                    MSG_TYPE.LOAD, new OneValueMessage<int>(preset));
            }
            else if (item.Text == Resource.OpCopy)
            {
                int preset = 0;
                ParaAreaBass para = null;
                ProductDspd prodType = EntityMouse.Target as ProductDspd;
                if (prodType != null)
                {
                    // The copy is cloned, so later edits to the device do not change what goes
                    // onto the clipboard.
                    para = prodType.paraArea.Clone();
                    preset = prodType.state.preset;
                }

                if (para == null)
                    return;
                // A locked parameter area needs its password first. The prompt shows the preset
                // 1-based, so preset 0 appears as 1.
                if (para.locked.Key)
                {
                    // The dialog's resources are loaded for the thread's UI culture, so the
                    // culture is set to the app language before the dialog is built.
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(PublicVar.Language);
                    FormPassWordVerify pw = new FormPassWordVerify(Resource.PasswordProtected + "!\n" + string.Format(Resource.PasswordPresetVerify, preset + 1), para.locked.pwcrc);
                    
                    DialogResult dressult = pw.ShowDialog();
                    // Any result other than OK, including closing the dialog, cancels the copy.
                    if (dressult != DialogResult.OK)
                        return;
                }

                // The clone goes out to MessageEvent listeners as the COPY payload.
                MessageEvent?.Invoke(new P2P(MsgSource.WORK), MSG_TYPE.COPY, new OneValueMessage<object>(para));
            }
            else if (item.Text == Resource.OpPaste)
            {
                P2P p2p = new P2P(MsgSource.WORK);
                BaseMessage baseMessage = new OneValueMessage<object>(null);
                // The same P2P and message instances go to MessageEvent listeners first and then
                // to the device's MessageProcess, in that order.
                MessageEvent?.Invoke(p2p, MSG_TYPE.PAST, baseMessage);

                ((ProductDspBase)EntityMouse.Target).MessageProcess(p2p, MSG_TYPE.PAST, baseMessage);
            }
            else if (item.Text == Resource.Delete)
            {
                // If the right-clicked entity is not selected, only it is deleted. If it is
                // selected, every selected entity is deleted together.
                if (!EntityMouse.Select)
                {
                    List<DeviceEntity> list = new List<DeviceEntity>();

                    list.Add(EntityMouse);
                    DeleteDevice(list);
                }
                else
                {
                    DeleteDevice(WorkBox.ListBtn.FindAll(a => a.Select));
                }
            }
        }

        /// <summary>
        /// 删除设备，同时删除对应界面
        /// </summary>
        /// <param name="list"></param>
        private void DeleteDevice(List<DeviceEntity> list)
        {
            string caption = Resource.RemoveDevice;
            string message = Resource.RemoveDevices + "\n";
            foreach (DeviceEntity entity in list)
            {
                ProductDspBase prod = entity.Target as ProductDspBase;
                if (prod != null)
                {
                    // An alias is shown in parentheses only when it is non-empty and differs from
                    // AmpMode.
                    string alais = (string.Equals(prod.Alias, prod.AmpMode) || string.IsNullOrEmpty(prod.Alias)) ? "" : "(" + prod.Alias + ")";
                    message += string.Format("\n {0} {1}", prod.NameDspAmpSn, alais);
                }
                else
                {
                    GroupBase group = entity.Target as GroupBase;
                    if (group != null)
                    {
                        message += string.Format("\n {0}", group.Ident);
                    }
                }
            }
            message += "\n\n" + Resource.ReallyRemove;

            DialogResult result = MessageBoxEx.Show(message, caption, MessageBoxButtons.YesNo);
            // The dialog offers only Yes and No, so anything other than No goes ahead with the
            // delete.
            if (result == DialogResult.No)
                return;

            // Groups and devices are split so that each kind gets its own teardown before any
            // entity is removed from the list.
            List<DeviceEntity> listG = list.FindAll(a => a.Target is GroupBase);
            List<DeviceEntity> listP = list.FindAll(a => a.Target is ProductDspBase);

            
            foreach (DeviceEntity entity in listG)
            {
                CloseGroupPage(entity.Target as GroupBase);
            }
            foreach (DeviceEntity entity in listP)
            {
                // The main window closes the device's page; the scan list may add it again.
                ProductDspBase prod = (ProductDspBase)entity.Target;
                // Work is cleared on the device before listeners hear of its removal.
                prod.Work = false;
                MessageEvent?.Invoke(new P2P(MsgSource.WORK), MSG_TYPE.M_PRODUCT_DEL, new OneValueMessage<ProductBase>(prod));
            }
            foreach (DeviceEntity entity in list)
            {
                WorkBox.ListBtn.Remove(entity);
            }
            // A single redraw after all the removals.
            WorkBox.ReDraw();
            return;
        }

        /// <summary>
        /// A group's form sits inside a TabPage. Both are disposed, and that tab is removed from
        /// this page's parent. Nothing happens if there is no form or it is already disposed.
        /// </summary>
        private void CloseGroupPage(GroupBase group)
        {
            Form f = group.form;
            if (f != null && !f.IsDisposed)
            {
                TabPage tabP = f.Parent as TabPage;
                f.Dispose();
                this.Parent.Controls.Remove(tabP);
                tabP.Dispose();
            }
        }

        /// <summary>
        /// A device dropped on a group joins it with its channels on the group's side (at most
        /// LinkDevice.chanNums). The first member's channel and delay limit become the group's
        /// template, so the group page is rebuilt; a later member must have as many filters as
        /// the template.
        /// </summary>
        private void Device_DropGroup(DeviceEntity source, DeviceEntity target)
        {
            ProductDspBase prod = source.Target as ProductDspBase;
            GroupBase group = target.Target as GroupBase;
            // Ignores drops whose source is not a device, whose target is not a group, or whose
            // device is already linked.
            if (prod == null || group == null || group.link.Exists(a => a.prod == prod))
                return;
            // An input group takes the device's input channels. Any other group type takes its
            // output channels.
            DestGrop dest = group.Type == GroupBase.GroupType.Intput ? DestGrop.IntMid : DestGrop.OutMid;
            ModePara mode = prod.ParaArea.modePara;
            ChanPara[] part = dest == DestGrop.IntMid ? mode.IntPutPart : mode.OutPutPart;
            if (part == null || part.Length == 0)
                return;
            // The first member sets the template. The open group page is closed first because it
            // was built for the old template.
            if (group.link.Count == 0)
            {
                CloseGroupPage(group);
                group.chanParas.Clear();
                group.chanParas.Add((ChanPara)part[0].Clone());
                group.DelayMax = prod.GetDelayMax(dest, 0, 0);
            }
            else if (group.chanParas[0].CountFt != part[0].CountFt)
            {
                MessageBoxEx.Show(Resource.PresetNotSuitable);
                return;
            }
            int count = Math.Min(part.Length, LinkDevice.chanNums);
            // chanFlag has the low count bits set. Example: 3 channels give (1 << 3) - 1 = 7
            // (binary 111), marking channels 0 to 2.
            group.link.Add(new LinkDevice { prod = prod, chanFlag = (1u << count) - 1 });
        }

        #endregion
        #endregion

        private void CreadOrSetDspx()
        {
            return;

        }
    }
}
