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
                if (f.IsDisposed || !f.Visible) return;
                f.textBoxPassWord.Text = pw;
                f.btnOK.PerformClick();
            }
            if (!f.IsDisposed && f.Visible) f.btnCancel.PerformClick();
        }

        [Fact]
        public void PasswordVerifyAcceptsOnlyTheRightPassword()
        {
            foreach (string pw in new[] { "wrong", "", "secret" })
            {
                using (FormPassWordVerify f = new FormPassWordVerify("?", Crc("secret")))
                {
                    f.Show();
                    f.textBoxPassWord.Text = pw;
                    f.btnOK.PerformClick();
                    Assert.Equal(pw == "secret", f.DialogResult == DialogResult.OK);
                    Assert.Equal(pw != "secret", f.Visible);
                }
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
                File.Delete(file);
                PresetOpearDspd op = new PresetOpearDspd();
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
                if (written) Assert.Equal(r.Dev.paraArea.arry, File.ReadAllBytes(file));
                File.Delete(file);
                return written;
            }
        }

        [Fact]
        public void LockedPresetExportNeedsThePassword()
        {
            Assert.False(ExportLocked());
            Assert.False(ExportLocked("wrong", ""));
            Assert.True(ExportLocked("wrong", "secret"));
        }

        [Fact]
        public void GroupEqChangeReachesEveryLinkedChannel()
        {
            using (Rig a = new Rig())
            using (Rig b = new Rig())
            using (Form host = new Form { Size = new System.Drawing.Size(1400, 900) })
            {
                GroupBase g = new GroupBase { Type = GroupBase.GroupType.Output, Ident = "G" };
                g.CreatDefaultPara();
                g.link.Add(new LinkDevice { prod = a.Dev, chanFlag = 0x3 });
                g.link.Add(new LinkDevice { prod = b.Dev, chanFlag = 0x4 });
                TabControl tabs = new TabControl { Dock = DockStyle.Fill };
                TabPage tab = new TabPage("G");
                tabs.TabPages.Add(tab);
                host.Controls.Add(tabs);
                host.Show();
                FormGroup page = new FormGroup(ref g, tab);
                g.form = page;
                page.Show();
                FormBase eq = (FormBase)Rig.Call(page, "PageForm", MsgSource.OutPutPEQ);
                Rig.Call(eq, "ButtonFilter_Click", 2);
                Rig.Field<SyveTro.PanelBtnUion>(eq, "panelFreq").ValueChange(200, 3150f);
                OutPutPara[] oa = a.Dev.paraArea.modePara.OutPutPart, ob = b.Dev.paraArea.modePara.OutPutPart;
                Assert.Equal(new[] { 3150f, 3150f, 3150f }, new[] { oa[0].FtArryIIR[2].f0, oa[1].FtArryIIR[2].f0, ob[2].FtArryIIR[2].f0 });
                Assert.NotEqual(3150f, oa[2].FtArryIIR[2].f0);
                Assert.NotEqual(3150f, ob[0].FtArryIIR[2].f0);
                a.Frame("CH1.OutputPEQ[2]");
                a.Frame("CH2.OutputPEQ[2]");
                b.Frame("CH3.OutputPEQ[2]");
            }
        }
    }
}
