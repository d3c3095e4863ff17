/*
 * Drives the lock and group features through their real forms. Password checks go through
 * FormPassWordVerify and FormPassWord, the lock choice through FormLocked, locked-preset export
 * through PresetOpearDspd, and grouping through drags on the workspace canvas. Calls that block on
 * a dialog run while a WinForms Timer polls Application.OpenForms every 50 ms. The timer stops as
 * soon as it finds the dialog and then answers it. Private handlers and fields are reached with
 * Rig.Call and Rig.Field. A password is held as the CRC16 (polynomial 0x1021, seed 0) of its UTF-8
 * bytes, which is the value the lock keeps in pwcrc.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WindowsFormsDSP;
using WindowsFormsDSP.Communication;
using WindowsFormsDSP.UserMessage;
using Xunit;

namespace Tests
{
    public class LockAndGroupTests
    {
        /// <summary>
        /// The value the verify dialog is built with and that the lock is expected to store. With
        /// seed 0 this is the same function that gives 0x31C3 for "123456789".
        /// </summary>
        static ushort Crc(string password)
        {
            byte[] b = Encoding.UTF8.GetBytes(password);
            return CRC.CRC16_1021(0, b, 0, b.Length);
        }

        /// <summary>
        /// Types each password into the dialog and presses OK, then Cancel if it is still open.
        /// </summary>
        static void Answer(FormPassWordVerify f, params string[] passwords)
        {
            foreach (string pw in passwords)
            {
                // Once a right password closes or hides the dialog, the remaining passwords are
                // not typed.
                if (f.IsDisposed || !f.Visible) return;
                f.textBoxPassWord.Text = pw;
                f.btnOK.PerformClick();
            }
            // If every password failed, Cancel closes the dialog so the blocking call that opened
            // it can return.
            if (!f.IsDisposed && f.Visible) f.btnCancel.PerformClick();
        }

        [Fact]
        public void PasswordVerifyAcceptsOnlyTheRightPassword()
        {
            foreach (string pw in new[] { "wrong", "", "secret" })
            {
                // A new dialog is made for each attempt, so no earlier attempt affects the result.
                using (FormPassWordVerify f = new FormPassWordVerify("?", Crc("secret")))
                {
                    // Shown without blocking, so the clicks below run on this thread.
                    f.Show();
                    f.textBoxPassWord.Text = pw;
                    f.btnOK.PerformClick();
                    Assert.Equal(pw == "secret", f.DialogResult == DialogResult.OK);
                    // A wrong or empty password leaves the dialog open; only "secret" gives OK and
                    // hides it.
                    Assert.Equal(pw != "secret", f.Visible);
                }
            }
        }

        [Fact]
        public void LockWithAPasswordHidesTheLockedPage()
        {
            using (Rig r = new Rig())
            using (FormLocked f = new FormLocked())
            {
                f.Set(r.Dev);
                f.Show();
                using (Timer t = new Timer { Interval = 50 })
                {
                    t.Tick += (s, e) =>
                    {
                        FormPassWord p = Application.OpenForms.OfType<FormPassWord>().FirstOrDefault();
                        if (p == null) return;
                        // The timer is stopped before the dialog is answered, so a later tick
                        // cannot answer it a second time.
                        t.Stop();
                        // Trace: on the first pass the new entry is "wrong" and the repeat is
                        // "other", a mismatch. On the second pass both are "secret", and that
                        // password is taken.
                        foreach (string again in new[] { "other", "secret" })
                        {
                            p.textBoxNew.Text = again == "other" ? "wrong" : "secret";
                            p.textBoxAgain.Text = again;
                            p.btnOK.PerformClick();
                        }
                    };
                    t.Start();
                    // Blocks until the password dialog closes; the timer tick above answers it.
                    Rig.Call(f, "BtnSetPassword_Click", null, EventArgs.Empty);
                }
                Rig.Field<System.Collections.Generic.List<CheckBox>>(f, "listCb")[2].Checked = true;
                Rig.Field<System.Collections.Generic.List<CheckBox>>(f, "listCb")[1].Checked = true;
                // Applies the ticked boxes, with index 2 then index 1 set. The checks that follow
                // show input EQ 0 and output EQ 0 locked and both EQ 1 pages left open.
                Rig.Call(f, "BtnOk_Click", null, EventArgs.Empty);
                Assert.True(r.Dev.paraArea.locked.Key);
                Assert.Equal(new[] { true, false }, new[] { r.Dev.paraArea.locked.GetIntEQ(0), r.Dev.paraArea.locked.GetIntEQ(1) });
                Assert.Equal(Crc("secret"), r.Dev.paraArea.locked.pwcrc);
                Assert.Equal(new[] { true, false }, new[] { r.Dev.paraArea.locked.GetOutEQ(0), r.Dev.paraArea.locked.GetOutEQ(1) });
                FuncPageGroup eq = r.Group("groupOutPEQ");
                // The unlocked page 1 can be shown, while selecting the locked page 0 leaves it
                // hidden.
                eq.SelectIndex(1);
                Assert.True(eq.listForm[1].Visible);
                eq.SelectIndex(0);
                Assert.False(eq.listForm[0].Visible);
            }
        }

        /// <summary>
        /// Exports the loaded preset of an online device whose preset is locked, answering the
        /// password dialog with the given passwords; true when the file was written.
        /// </summary>
        static bool ExportLocked(params string[] passwords)
        {
            using (Rig r = new Rig())
            {
                r.Dev.paraArea.locked.Key = true;
                r.Dev.paraArea.locked.pwcrc = Crc("secret");
                string file = Path.GetTempFileName();
                // Only a free temporary name is kept, so File.Exists afterwards shows whether the
                // export wrote the file.
                File.Delete(file);
                PresetOpearDspd op = new PresetOpearDspd();
                // Exports the preset the device has loaded, which makes the locked preset ask for
                // the password.
                op.Init(r.Dev, r.Dev.state.preset, ParaOpCode.PaExpt, file, null);
                using (Timer t = new Timer { Interval = 50 })
                {
                    t.Tick += (s, e) =>
                    {
                        FormPassWordVerify f = Application.OpenForms.OfType<FormPassWordVerify>().FirstOrDefault();
                        if (f == null) return;
                        t.Stop();
                        Answer(f, passwords);
                    };
                    t.Start();
                    op.PresetOpearAll();
                }
                bool written = File.Exists(file);
                // A written file must hold the parameter image byte for byte.
                if (written) Assert.Equal(r.Dev.paraArea.arry, File.ReadAllBytes(file));
                File.Delete(file);
                return written;
            }
        }

        [Fact]
        public void LockedPresetExportNeedsThePassword()
        {
            // With no passwords the dialog is cancelled at once. "wrong" and the empty string are
            // both refused. In the last call "secret" is accepted on the second attempt.
            Assert.False(ExportLocked());
            Assert.False(ExportLocked("wrong", ""));
            Assert.True(ExportLocked("wrong", "secret"));
        }

        /// <summary>
        /// Drags the tile of a onto the tile of b on the workspace canvas.
        /// </summary>
        static void Drop(PictureBoxWork box, object a, object b)
        {
            // The point is 5 pixels inside the tile's corner, so the press lands on the tile.
            System.Drawing.Point from = box.ListBtn.Find(x => x.Target == a).Rect.Location + new System.Drawing.Size(5, 5);
            System.Drawing.Point to = box.ListBtn.Find(x => x.Target == b).Rect.Location + new System.Drawing.Size(5, 5);
            // Down, move and up are sent in order as one drag, ending over b's tile.
            Rig.Call(box, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
            Rig.Call(box, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
            Rig.Call(box, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
        }

        [Fact]
        public void DevicesDroppedOnAGroupTakeItsEqUntilTheBindingIsCleared()
        {
            // Device c is built with 10 filters on its first output, while a and b keep the
            // default.
            using (Rig a = new Rig())
            using (Rig b = new Rig())
            using (Rig c = new Rig(m => m.OutPutPart[0].CountFt = 10))
            using (Form host = new Form { Size = new System.Drawing.Size(1400, 900) })
            {
                GroupBase g = new GroupBase { Type = GroupBase.GroupType.Output, Ident = "G" };
                g.CreatDefaultPara();
                TabControl tabs = new TabControl { Dock = DockStyle.Fill };
                TabPageWork work = new TabPageWork();
                TabPage tab = new TabPage("G");
                tabs.TabPages.Add(work);
                tabs.TabPages.Add(tab);
                host.Controls.Add(tabs);
                host.Show();
                // Each device and then the group is placed on the canvas through the same add
                // message.
                work.MessageProcess(null, MSG_TYPE.M_WORK_ADD, new OneValueMessage<ProductDspBase>(a.Dev));
                work.MessageProcess(null, MSG_TYPE.M_WORK_ADD, new OneValueMessage<ProductDspBase>(b.Dev));
                work.MessageProcess(null, MSG_TYPE.M_WORK_ADD, new OneValueMessage<ProductDspBase>(c.Dev));
                work.MessageProcess(null, MSG_TYPE.M_WORK_ADD, new OneValueMessage<GroupBase>(g));
                PictureBoxWork box = Rig.Field<PictureBoxWork>(work, "WorkBox");
                Drop(box, a.Dev, g);
                Drop(box, b.Dev, g);
                // Dropping b a second time adds no second link: two entries remain after this.
                Drop(box, b.Dev, g);
                using (Timer t = new Timer { Interval = 50 })
                {
                    // Closes the message box raised by dropping c, so that Drop can return; c is
                    // left out of g.link afterwards.
                    t.Tick += (o, e) => Application.OpenForms.OfType<MessageBoxEx>().FirstOrDefault()?.Close();
                    t.Start();
                    Drop(box, c.Dev, g);
                }
                // Both links, for a and b, carry the same flag value 7.
                Assert.Equal(new[] { 7u, 7u }, g.link.Select(l => l.chanFlag));
                Assert.Null(g.pre);
                // The group keeps 8 filters even though c has 10, since c was not linked.
                Assert.Equal(8, g.put.CountFt);
                Assert.Equal(a.Dev.GetDelayMax(DestGrop.OutMid, 0, 0), g.DelayMax);

                FormGroup page = new FormGroup(ref g, tab);
                g.form = page;
                page.Show();
                // Opens the group's output PEQ page, then selects band 7 on it.
                FormBase eq = (FormBase)Rig.Call(page, "PageForm", MsgSource.OutPutPEQ);
                Rig.Call(eq, "ButtonFilter_Click", 7);
                // Sends the frequency code 200 with 3150 Hz, as the page's entry panel would.
                Rig.Field<SyveTro.PanelBtnUion>(eq, "panelFreq").ValueChange(200, 3150f);
                OutPutPara[] all = a.Dev.paraArea.modePara.OutPutPart.Concat(b.Dev.paraArea.modePara.OutPutPart).ToArray();
                // Every output channel of both linked devices takes the new frequency of band 7.
                Assert.All(all, o => Assert.Equal(3150f, o.FtArryIIR[7].f0));
                a.Frame("CH1.OutputPEQ[7]");
                b.Frame("CH3.OutputPEQ[7]");

                // A right press on the group's tile, followed by the Clear Binding menu item,
                // unlinks a and b.
                Rig.Call(work, "BtnDevice_MouseDown", box.ListBtn.Find(x => x.Target == g), new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
                Rig.Call(work, "Menu_Click", new ToolStripMenuItem(Resource.ClearBinding), EventArgs.Empty);
                Rig.Field<SyveTro.PanelBtnUion>(eq, "panelFreq").ValueChange(200, 1000f);
                // Once the binding is cleared, changing the group's frequency to 1000 leaves the
                // devices at 3150.
                Assert.All(all, o => Assert.Equal(3150f, o.FtArryIIR[7].f0));
            }
        }
    }
}
