/*
 * Exercises the DSP-D device page without hardware. Rig builds an online ProductDspd whose packs
 * are kept by a LoopHelper, hosts FormDSP in a tab on a shown Form, and reaches private groups,
 * handlers and fields through reflection. Tests change a control through ValueChange or a click
 * handler and check the model in paraArea.modePara. They Pump the UI while changes passed on by
 * BeginInvoke arrive. Frame then checks that one pack was queued and that its words match the
 * stored parameters. The preset test instead talks UDP to DspdDevice.Program on a loopback
 * address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using SyveTro;
using WindowsFormsDSP;
using WindowsFormsDSP.Communication;
using WindowsFormsDSP.UserMessage;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A communication endpoint that keeps what is queued for it, so a test reads the frames.
    /// </summary>
    class LoopHelper : HelperBase
    {
        /// <summary>
        /// Every pack handed to AddPack, in order. AddPack, FindAll and Rig.Frame all lock it
        /// before touching it.
        /// </summary>
        public readonly List<Pack> Packs = new List<Pack>();
        public LoopHelper(string address) { Address = address; }
        public override int BaudRate { get; set; }
        public override bool Start() { return true; }
        public override void Stop() { }
        public override bool IsOpened() { return true; }
        /// <summary>
        /// The PackAdd operation is ignored, so each pack is kept as a separate entry and none is
        /// sent.
        /// </summary>
        public override Pack AddPack(PackAdd op, Pack p) { lock (Packs) Packs.Add(p); return p; }
        public override void RemovePack(string name) { }
        public override void RemovePack(ProductBase prod) { }
        /// <summary>
        /// The data is dropped; nothing goes out on a wire.
        /// </summary>
        public override int Send(byte[] data, string dest) { return 0; }
        /// <summary>
        /// The match is by product reference, so only the packs queued for that product are
        /// returned.
        /// </summary>
        public override List<Pack> FindAll(object sender) { lock (Packs) return Packs.FindAll(p => p.product == sender); }
    }

    /// <summary>
    /// An online DSP-D (2 inputs with 5 PEQ bands, 3 outputs with 8, an NxM router) whose packs go
    /// to a LoopHelper, and its device page hosted as FormMain hosts it.
    /// </summary>
    class Rig : IDisposable
    {
        /// <summary>
        /// Interlocked numbering gives each rig's helper a distinct address (loop1, loop2, …) in
        /// the shared device list.
        /// </summary>
        static int count;
        public readonly ProductDspd Dev;
        public readonly LoopHelper Loop;
        public readonly FormDSP Page;
        readonly Form host;

        public Rig(Action<ModePara> extra = null) : this(null, extra)
        {
        }

        /// <summary>
        /// Hosts the page of dev, or of a new device on a LoopHelper when dev is null.
        /// </summary>
        public Rig(ProductDspd dev, Action<ModePara> extra = null)
        {
            // This must run first, because Online adds its helper to PublicVar.devices.list.
            Devices();
            // Loop stays null when a device is passed in; Dispose checks for that.
            Dev = dev ?? Online(extra, out Loop);
            host = new Form { Size = new System.Drawing.Size(1400, 900) };
            TabControl tabs = new TabControl { Dock = DockStyle.Fill };
            TabPage tab = new TabPage("D");
            tabs.TabPages.Add(tab);
            host.Controls.Add(tabs);
            host.Show();
            ProductDspBase prod = Dev;
            // FormDSP takes the product by ref as ProductDspBase, so a local of that type is
            // passed.
            Page = new FormDSP(ref prod, tab);
            Dev.form = Page;
            // Page messages are swallowed by default; the paste test swaps in FormMain's handler.
            Page.MessageEvent = (p, c, m) => 0;
            Page.Show();
            // Lets the pending window messages run before a test touches the controls.
            Application.DoEvents();
        }

        public static void Devices()
        {
            // A single CommDevices is made for the whole process and then reused, so later rigs
            // add to the same list.
            if (PublicVar.devices == null)
            {
                PublicVar.devices = new CommDevices();
                PublicVar.devices.MessageEvent = (p, c, m) => 0;
            }
        }

        static ProductDspd Online(Action<ModePara> extra, out LoopHelper loop)
        {
            loop = new LoopHelper("loop" + Interlocked.Increment(ref count));
            PublicVar.devices.list.Add(loop);
            // io is the LoopHelper's address, the same string that is registered in the device
            // list.
            ProductDspd dev = new ProductDspd { id = 1, io = loop.Address, ip = "127.0.0.1" };
            dev.SnSet(30040001);
            dev.IdentModify("DSP-D", "DigiMod3004PFC4");
            DspdParaArea area = dev.paraArea;
            area.SetIdent();
            area.name3 = "DSP-D DM3004PFC4 2IN-3OUTM";
            List<FuncRecord> list = area.funcList.list;
            list.Clear();
            // Input channel i uses gain address i-1, delay i+1 and a PEQ block at 10+25(i-1):
            // input 1 gets 0, 2 and 10, input 2 gets 1, 3 and 35.
            for (int i = 1; i <= 2; i++)
            {
                list.Add(new FuncRecord(FuncName.IntputGain, i, (ushort)(i - 1), 0));
                list.Add(new FuncRecord(FuncName.IntputDelay, i, (ushort)(i + 1), 480));
                list.Add(new FuncRecord(FuncName.IntputPEQ, i, (ushort)(10 + (i - 1) * 25), 5));
            }
            // Output channel i uses gain 59+i, delay 62+i and 8 PEQ bands at 70+40(i-1): output 2
            // gets 61, 65 and 110. The mixer sits at 200.
            for (int i = 1; i <= 3; i++)
            {
                list.Add(new FuncRecord(FuncName.OutputGain, i, (ushort)(59 + i), 0));
                list.Add(new FuncRecord(FuncName.OutputDelay, i, (ushort)(62 + i), 480));
                list.Add(new FuncRecord(FuncName.OutputPEQ, i, (ushort)(70 + (i - 1) * 40), 8));
            }
            list.Add(new FuncRecord(FuncName.MixerNxM, 0, 200, 0));
            // The list must be complete before InitFromAddrList. extra then edits modePara only
            // after the parameters have been set up from it.
            area.InitFromAddrList();
            area.UpDataToParameter(dev);
            extra?.Invoke(area.modePara);
            dev.SchmeMode = "2xSE+1xBTL";
            dev.EntityState = EntityState.Remote;
            return dev;
        }

        public FuncPageGroup Group(string name)
        {
            // This reads a private FormDSP field by its exact name, trailing underscores included.
            // A wrong name makes GetField return null, and GetValue then throws.
            return (FuncPageGroup)typeof(FormDSP).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Page);
        }

        public static object Call(object o, string name, params object[] args)
        {
            // The walk goes up through base types with DeclaredOnly, so private methods declared
            // on a base class are found. The first type declaring the name wins, and args pass as
            // given, such as the two nulls for click handlers.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (m != null) return m.Invoke(o, args);
            }
            throw new MissingMethodException(name);
        }

        public static T Field<T>(object o, string name)
        {
            // Same walk as Call, for fields; the cast to T throws if the field holds another type.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// The pages pass changes on through BeginInvoke; this runs the UI until they arrive.
        /// </summary>
        public static void Pump(Func<bool> done, int ms = 3000)
        {
            // The default of 3000 ms gives up to 300 rounds of 10 ms, ending early once done
            // holds. Pump never fails by itself: the test's following Assert does.
            for (int i = 0; i < ms / 10 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// The one frame queued under this name, after checking that each safe-load word it carries
        /// is the word the product now holds at that address.
        /// </summary>
        public Pack Frame(string name)
        {
            Pack[] found;
            // Packs are matched by name suffix, such as "CH2.OutputGain". Assert.Single fails when
            // the change queued no pack or more than one.
            lock (Loop.Packs) found = Loop.Packs.Where(p => p.name.EndsWith(name)).ToArray();
            Assert.Single(found);
            byte[] data = found[0].sendPart.Orders[0].data;
            // The order data is a run of 6-byte records: a 2-byte address (BitConverter order) and
            // a 4-byte word. The record at i = 6 holds its address in bytes 6–7 and its word in
            // bytes 8–11.
            for (int i = 0; i < data.Length; i += 6)
            {
                int addr = BitConverter.ToUInt16(data, i);
                Assert.Equal(Dev.paraArea.GetParameter(addr, 1), data.Skip(i + 2).Take(4).ToArray());
            }
            return found[0];
        }

        public void Dispose()
        {
            // Only rigs that made their own helper remove it, so the shared list does not grow
            // from test to test.
            if (Loop != null) PublicVar.devices.list.Remove(Loop);
            host.Dispose();
        }
    }

    public class DevicePageTests
    {
        [Fact]
        public void GainFaderSetsTheOutputGainAndSendsItsWord()
        {
            using (Rig r = new Rig())
            {
                FormBase page = r.Group("groupGain__").form;
                // Channel numbers are zero-based: Chan 1 in the OutMid group is output 2.
                PictureBoxFaderGain fader = Rig.Field<List<PictureBoxFaderGain>>(page, "faders").Single(f => f.Group == (int)DestGrop.OutMid && f.Chan == 1);
                fader.ValueChange(fader.Group, fader.Chan, fader.Code, -6f);
                Assert.Equal(-6f, r.Dev.paraArea.modePara.OutPutPart[1].gain.gain);
                int addr = r.Dev.paraArea.funcList.FindAddr(FuncName.OutputGain, 2);
                // The stored parameter is linear: 10^(-6/20) ≈ 0.501, checked to 3 places at
                // output 2's gain address, 61 in Online's list.
                Assert.Equal(Math.Pow(10, -6 / 20.0), r.Dev.paraArea.GetParameter(addr), 3);
                r.Frame("CH2.OutputGain");
            }
        }

        [Fact]
        public void DelayFaderSetsTheInputDelayAndSendsIt()
        {
            using (Rig r = new Rig())
            {
                FormBase page = r.Group("groupDelay_").form;
                // Chan 0 in the IntMid group of the delay page is input 1.
                PictureBoxFaderGain fader = Rig.Field<List<PictureBoxFaderGain>>(page, "faders").Single(f => f.Group == (int)DestGrop.IntMid && f.Chan == 0);
                fader.ValueChange(fader.Group, fader.Chan, fader.Code, 0.002f);
                Assert.Equal(0.002f, r.Dev.paraArea.modePara.IntPutPart[0].gain.delay);
                // The delay fader must leave the gain of the same input at its starting 0.
                Assert.Equal(0f, r.Dev.paraArea.modePara.IntPutPart[0].gain.gain);
                r.Frame("CH1.IntputDelay");
            }
        }

        [Fact]
        public void InputEqBandReachesItsChannelAndTheLinkedOne()
        {
            using (Rig r = new Rig())
            {
                // Inputs 1 and 2 are linked in the IntMid group before the edit.
                r.Dev.paraArea.Link.Change(DestGrop.IntMid, true, 0, 1);
                FormBase eq = r.Group("groupIntMid").listForm[0];
                // Selects band index 2, the third of the five PEQ bands. panelFreq's code 200 then
                // sets that band's frequency.
                Rig.Call(eq, "ButtonFilter_Click", 2);
                Rig.Field<PanelBtnUion>(eq, "panelFreq").ValueChange(200, 2500f);
                ChanPara[] ins = r.Dev.paraArea.modePara.IntPutPart;
                Assert.Equal(2500f, ins[0].FtArryIIR[2].f0);
                // The edited channel changes at once; the linked channel's change arrives later
                // through BeginInvoke.
                Rig.Pump(() => ins[1].FtArryIIR[2].f0 == 2500f);
                Assert.Equal(2500f, ins[1].FtArryIIR[2].f0);
                // Each channel gets its own frame, and each frame's words are checked.
                r.Frame("CH1.IntputPEQ[2]");
                r.Frame("CH2.IntputPEQ[2]");
            }
        }

        [Fact]
        public void PasteOnALinkedInputEqReachesTheLinkedChannel()
        {
            using (Rig r = new Rig())
            using (FormMain main = MainJobsTests.NewMain())
            {
                // Page messages go to a real FormMain here, so copy and paste run through it.
                r.Page.MessageEvent = main.MessageProcess;
                FormBase eq = r.Group("groupIntMid").listForm[0];
                PanelBtnUion freq = Rig.Field<PanelBtnUion>(eq, "panelFreq");
                Rig.Call(eq, "ButtonFilter_Click", 2);
                // Band 2 is set to 2500 and copied, then moved to 800, so only the paste can bring
                // 2500 back.
                freq.ValueChange(200, 2500f);
                Rig.Call(eq, "BtnCopy_Click", null, null);
                freq.ValueChange(200, 800f);
                Application.DoEvents();
                // The link is made after the copy, so only the paste itself can carry the bands to
                // input 2.
                r.Dev.paraArea.Link.Change(DestGrop.IntMid, true, 0, 1);
                Rig.Call(eq, "BtnPast_Click", null, null);
                // A paste sorts the bands (enabled first, then by frequency).
                ChanPara[] ins = r.Dev.paraArea.modePara.IntPutPart;
                // The whole list of frequencies is compared, because the sort can move the 2500
                // band to another index.
                float[] pasted = ins[0].FtArryIIR.Select(f => f.f0).ToArray();
                Assert.Contains(2500f, pasted);
                Rig.Pump(() => ins[1].FtArryIIR.Select(f => f.f0).SequenceEqual(pasted));
                Assert.Equal(pasted, ins[1].FtArryIIR.Select(f => f.f0));
            }
        }

        [Fact]
        public void RouterPointSetsTheMixerGainAndSendsThatPoint()
        {
            using (Rig r = new Rig())
            {
                FormBase router = r.Group("groupMixer_").form;
                // Picks the router point with code 3 among the first control's PanelBtnUion
                // children; its ValueChange sets mixer[3].
                PanelBtnUion point = router.Controls[0].Controls.OfType<PanelBtnUion>().Single(p => p.Code == 3);
                point.ValueChange(3, -12f);
                // The cast holds because Online lists a MixerNxM function.
                MixerNM nm = (MixerNM)r.Dev.paraArea.modePara.mixer;
                Assert.Equal(-12f, nm.mixer[3].gain);
                r.Frame("MixerNxM[3]");
            }
        }

        [Fact]
        public void PresetStoreAndLoadRoundTripWithTheStandIn()
        {
            // The stand-in on its own loopback address, so it meets no other run's port 8002.
            Assert.True(DspdDevice.Program.Start("127.0.0.78", 8002));
            Rig.Devices();
            HelperUdp udp = new HelperUdp(HardwareEnum.Win32_NetworkAdapter, "test", "127.0.0.1", "255.0.0.0");
            udp.MessageEvent = PublicVar.devices.MessageProcess;
            Assert.True(udp.Start());
            PublicVar.devices.list.Add(udp);
            try
            {
                // ip carries the device's port as well as its address.
                ProductDspd d = new ProductDspd { id = 1, io = udp.Address, ip = "127.0.0.78:8002", EntityState = EntityState.Remote };
                // PROD_INIT starts reading the device. The pump allows up to 20 s until it is
                // initialised and has no busy jobs.
                d.MessageProcess(new P2P(MsgSource.Main), MSG_TYPE.PROD_INIT, null);
                Rig.Pump(() => d.IsInited && d.BusyCount == 0, 20000);
                // Three outputs can only come from the preset read over UDP, which has 3 outputs.
                Assert.Equal(3, d.paraArea.modePara.CountOutPut);
                using (Rig r = new Rig(d))
                {
                    // Output 2 is set to -6 dB so that a store and a load can be told apart from
                    // the gain of 0 the other presets hold.
                    PictureBoxFaderGain fader = Rig.Field<List<PictureBoxFaderGain>>(r.Group("groupGain__").form, "faders").Single(f => f.Group == (int)DestGrop.OutMid && f.Chan == 1);
                    fader.ValueChange(fader.Group, fader.Chan, fader.Code, -6f);
                    FuncPageGroup presets = r.Group("groupPreset");
                    ((TabControl)presets.page.Parent).SelectedTab = presets.page;
                    Button[] buttons = Rig.Field<Button[]>(presets.form, "buttons");
                    // Slot s, operation k (load, store, import, export) is button s * 8 + k.
                    Action<int, int> press = (slot, op) =>
                    {
                        // Each click starts a job on the page's thread field. The field is read
                        // after the click so that the wait is on that job.
                        buttons[slot * 8 + op].PerformClick();
                        Thread job = Rig.Field<Thread>(r.Page, "thread");
                        Rig.Pump(() => !job.IsAlive, 20000);
                    };
                    // Stores the -6 dB state in slot 2, loads slot 1 (gain 0), then loads slot 2
                    // again. The asserts show that slot s becomes preset s.
                    press(2, 1);
                    press(1, 0);
                    Assert.Equal(1, d.state.preset);
                    Assert.Equal(0f, d.paraArea.modePara.OutPutPart[1].gain.gain);
                    press(2, 0);
                    Assert.Equal(2, d.state.preset);
                    Assert.Equal(-6f, d.paraArea.modePara.OutPutPart[1].gain.gain);
                    // After the load, slot 2's name label is shown in LimeGreen.
                    Assert.Equal(System.Drawing.Color.LimeGreen, Rig.Field<Label[]>(presets.form, "labelName")[2].ForeColor);
                }
            }
            finally
            {
                PublicVar.devices.list.Remove(udp);
                udp.Stop();
                DspdDevice.Program.Stop();
            }
        }

        [Fact]
        public void InfoPageShowsTheNewAliasOnIdent()
        {
            using (Rig r = new Rig())
            {
                r.Dev.Alias = "Stage left";
                // Sends the ident message the product would send after a change of name.
                r.Page.MessageProcess(new P2P(MsgSource.Product), MSG_TYPE.M_PRODUCT_IDENT, null);
                FormBase info = r.Group("groupInfo__").form;
                Rig.Pump(() => Rig.Field<Label[]>(info, "labelValue")[0].Text == "Stage left");
                Assert.Equal("Stage left", Rig.Field<Label[]>(info, "labelValue")[0].Text);
                // Page.Parent is the hosting TabPage, so its caption must show the alias too.
                Assert.Equal("Stage left", r.Page.Parent.Text);
            }
        }
    
        /// <summary>
        /// The stages a DSP-D preset lacks (environment EQ, output pre-EQ with morphing, DEQ), put in
        /// by hand so FormDSP shows their tabs. ProductDspd sends none of them.
        /// </summary>
        static void Extra(ModePara mp)
        {
            // GroupBase's default parameters give a pre-EQ that each output clones, so no two
            // outputs share one object.
            GroupBase g = new GroupBase();
            g.CreatDefaultPara();
            mp.IntEnvPart = new EnvPara[2];
            for (int i = 0; i < 2; i++)
            {
                EnvPara e = new EnvPara { GainType = GainType.GainBypass, CountFt = 5, FdArry = FirDescribe.Default_x5(), LowCut = new FilterHLC2(0) };
                mp.IntEnvPart[i] = e;
            }
            mp.OutPrePart = new OutPrePara[3];
            for (int i = 0; i < 3; i++)
            {
                mp.OutPrePart[i] = (OutPrePara)g.pre.Clone();
                // Three DEQ bands per output give the DEQ tab bands to show.
                mp.OutPutPart[i].CountFtDEQ = 3;
            }
        }

        [Fact]
        public void EnvironmentEqSetsTheLowCut()
        {
            using (Rig r = new Rig(Extra))
            {
                FormBase eq = r.Group("groupIntEnv").listForm[1];
                EnvPara env = r.Dev.paraArea.modePara.IntEnvPart[1];
                // The index CountFt + CountFD lies just past the band buttons; the assert shows
                // that it selects the low cut.
                Rig.Call(eq, "ButtonFilter_Click", env.CountFt + env.CountFD);
                Rig.Field<PanelBtnUion>(eq, "panelFreq").ValueChange(200, 120f);
                Assert.Equal(120f, env.LowCut.f0);
            }
        }

        [Fact]
        public void OutputPreEqSetsTheBandGain()
        {
            using (Rig r = new Rig(Extra))
            {
                FormBase eq = r.Group("groupOutPre").listForm[0];
                Rig.Call(eq, "ButtonFilter_Click", 1);
                // panelGain's code 202 sets the gain of the selected band, here band 1.
                Rig.Field<PanelBtnUion>(eq, "panelGain").ValueChange(202, 3f);
                Assert.Equal(3f, r.Dev.paraArea.modePara.OutPrePart[0].FtArryIIR[1].gain);
            }
        }

        [Fact]
        public void MorphingStepSetsTheContourAndThePreEqRecalculatesItsFir()
        {
            using (Rig r = new Rig(Extra))
            {
                OutPrePara pre = r.Dev.paraArea.modePara.OutPrePart[2];
                // A copy of the coefficients, taken before the edit, to compare with the ones
                // recalculated afterwards.
                double[] before = (double[])pre.fir.HnDsp.Clone();
                FormBase morph = r.Group("groupOutMrp").listForm[2];
                // Button 0 of output 3's morphing page edits the contour; the FIR is recalculated
                // later, hence the Pump.
                Rig.Call(morph, "ButtonFilter_Click", 0);
                Rig.Field<PanelBtnUion>(morph, "panelGain").ValueChange(202, 4f);
                Assert.Equal(4f, pre.Contour.gain);
                Rig.Pump(() => !pre.fir.HnDsp.SequenceEqual(before));
                Assert.NotEqual(before, pre.fir.HnDsp);
            }
        }

        [Fact]
        public void DeqThresholdReachesItsBandAndTheLinkedChannel()
        {
            using (Rig r = new Rig(Extra))
            {
                r.Dev.paraArea.Link.Change(DestGrop.OutMid, true, 0, 1);
                FormBase deq = r.Group("groupOutDEQ").listForm[0];
                Rig.Call(deq, "ButtonFilter_Click", 1);
                // The first dynamics panel, code 0, sets the threshold of band 1.
                Rig.Field<PanelBtnUion[]>(deq, "panelDyn")[0].ValueChange(0, -20f);
                OutPutPara[] outs = r.Dev.paraArea.modePara.OutPutPart;
                Assert.Equal(-20f, outs[0].FtArryDEQ[1].threshold);
                Rig.Pump(() => outs[1].FtArryDEQ[1].threshold == -20f);
                Assert.Equal(-20f, outs[1].FtArryDEQ[1].threshold);
                // Output 3 is not linked, so its band must keep its old threshold.
                Assert.NotEqual(-20f, outs[2].FtArryDEQ[1].threshold);
            }
        }

        [Fact]
        public void SchemeDoubleClickOpensTheParameterWindowOfAQualifyingPreset()
        {
            using (Rig r = new Rig())
            {
                // These names make the preset qualify for the parameter window; name0 is what its
                // list shows first.
                r.Dev.paraArea.name0 = "AP v1.0.0.3";
                r.Dev.paraArea.name1 = "|LiteMod-SeriesMini|";
                Rig.Call(r.Group("groupSchme_").form, "Form_MouseDoubleClick", null, null);
                // The window opened by the double click is found among the open forms and disposed
                // at the end.
                using (FormParaSet f = Application.OpenForms.OfType<FormParaSet>().Single())
                    Assert.Equal("AP v1.0.0.3", Rig.Field<ListBox>(f, "listBoxPara").Items[0]);
            }
        }
    }
}
