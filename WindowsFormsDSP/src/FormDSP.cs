/*
 * Hosts the editing interface for one DSP product as a borderless child form that fills its
 * parent, with each function on a tab held by a FuncPageGroup. ParaUpdata reads the product's
 * parameter area and mode description, then rebuilds every group's page and per-channel forms,
 * adding or removing tabs and channel pages to match the channel counts. Child forms report edits
 * back through MessageProcess. It moves to the UI thread and forwards each change to the channels
 * that product.Link groups with the source channel, and to the related general, gain and delay
 * pages. Preset and environment operations run on a background thread through a PresetOpearBase,
 * and IsBusy refuses to start a new one while the last thread has not stopped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;
using WindowsFormsDSP.SQLite.Dspd;
using WindowsFormsDSP.Communication;
using System.Threading;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Each FuncPageGroup pairs a top-level tab page with either one form (form) or a nested tab
    /// control whose channel pages (listPage) and channel forms (listForm) are kept index for
    /// index, so listForm[i] lives on listPage[i].
    /// </summary>
    public class FormDSP : FormBase
    {
        /// <summary>
        /// The product whose data every page edits; the product constructor sets it, and
        /// ParaUpdata, the preset handlers and the link routing in MessageProcess all read it.
        /// </summary>
        ProductDspBase product;//需要管理的产品实体
        /// <summary>
        /// Cached from product.ParaArea on each ParaUpdata; UpLock reads its locked flags from
        /// here, and a null value makes modepara null as well.
        /// </summary>
        ParaAreaBass paraArea;
        /// <summary>
        /// Mode description with the channel counts and mixer type; when it is null, UpIndex
        /// disables every group that depends on it, and UpGain, UpDelay and UpSchme remove their
        /// tabs.
        /// </summary>
        ModePara modepara;
        //选项卡
        FuncPageGroup groupInfo__;
        /// <summary>
        /// All groups are created once in the constructor and reused afterwards; their tab
        /// positions come from the order of the SetEnable calls in UpIndex, not from the order of
        /// these fields.
        /// </summary>
        FuncPageGroup groupGenerl;
        FuncPageGroup groupSchme_;
        FuncPageGroup groupGain__;
        FuncPageGroup groupDelay_;
        FuncPageGroup groupIntEnv;
        FuncPageGroup groupLock;
        FuncPageGroup groupIntMid;
        FuncPageGroup groupIntPst;
        
        /// <summary>
        /// Holds a FormMixerNM only while modepara.mixer is set and is not a MixerAB; otherwise
        /// UpMixer disposes the form and sets it to null, which UpLock checks before touching it.
        /// </summary>
        FuncPageGroup groupMixer_;

        FuncPageGroup groupOutPre;
        FuncPageGroup groupOutMrp;
        FuncPageGroup groupOutPEQ;
        FuncPageGroup groupOutDEQ;
        FuncPageGroup groupLimit_;
        FuncPageGroup groupPreset;

        /// <summary>
        /// Tracks whether the busy overlay is up, so repeated BusyShow or BusyHide calls only act
        /// when the state actually changes.
        /// </summary>
        bool Busy;
        /// <summary>
        /// Overlay created on the first BusyShow and reused after that; BusyHide only hides it and
        /// does not dispose it.
        /// </summary>
        TransparentPanel transparent;
        /// <summary>
        /// The most recent background worker; IsBusy checks its ThreadState before any preset or
        /// environment operation starts a new one.
        /// </summary>
        Thread thread;
        /// <summary>
        /// Chosen from the product's DspClass in the product constructor; each preset and
        /// environment handler calls Init on it before starting its PresetOpearAll thread.
        /// </summary>
        PresetOpearBase opearBase;

        private System.ComponentModel.IContainer components = null;
        private SyveTro.TabControlEx1 tabControlProd;

        /// <summary>
        /// Shows a "Device Busy" overlay over the whole form and hides the tabs, so nothing can be
        /// edited while the product reports pending work.
        /// </summary>
        public void BusyShow()
        {
            // Called from a worker thread, the method re-enters itself through Invoke, so the
            // overlay and tab control are only touched on the thread that owns them.
            if (this.InvokeRequired) { ; VoidFuncVoid voidFunc = new VoidFuncVoid(BusyShow); this.Invoke(voidFunc); } else
            {
                if (!Busy)
                {
                    // The flag is set before the overlay is built, so a nested call during the
                    // Refresh below returns at once.
                    Busy = true;
                    if (null == transparent)
                    {
                        // Built lazily and added to this form's Controls once; later calls only
                        // bring it forward and make it visible again.
                        transparent = new TransparentPanel();
                        transparent.Opacity = 225;
                        transparent.Text = "Device Busy";
                        transparent.Font = new Font("Utsaah", 100, FontStyle.Bold);
                        // Sized from the form's outer size; for example a 1051 by 630 form gives a
                        // 1041 by 592 overlay placed at the top-left corner.
                        transparent.Size = new Size(this.Width - 10, this.Height - 30 - 8);
                        transparent.Location = new Point(0, 0);
                        this.Controls.Add(transparent);
                    }
                    // BringToFront puts the overlay above tabControlProd in z-order, and the tab
                    // control is also hidden on the next lines.
                    transparent.BringToFront();
                    transparent.Visible = true;

                    tabControlProd.Visible = false;
                    // Refresh repaints at once, so the overlay appears even when the caller goes
                    // on to block the UI thread.
                    this.Refresh();
                }
            }
        }
        /// <summary>
        /// Reverses BusyShow: it hides the overlay and shows the tabs again, going through Invoke
        /// when called off the UI thread, and does nothing when the form is not busy.
        /// </summary>
        public void BusyHide()
        {
            if (this.InvokeRequired) { ; VoidFuncVoid voidFunc = new VoidFuncVoid(BusyHide); this.Invoke(voidFunc); } else
            {
                if (Busy)
                {
                    Busy = false;
                    if (null != transparent) 
                    {
                        // The overlay is kept for the next BusyShow rather than removed or
                        // disposed.
                        transparent.Visible = false;
                    }
                    tabControlProd.Visible = true;
                }
            }
        }

        /// <summary>
        /// 样式界面实例
        /// </summary>
        public FormDSP()
        {
            // Builds the tab groups without a product: product and opearBase stay null and
            // ParaUpdata is not run, so no page forms or channel pages are created.
            InitializeComponent();
            // TopLevel false lets the form sit inside another control rather than open as its own
            // window.
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.None;
            this.Dock = DockStyle.Fill;
            // The tab control is made 8 by 6 pixels larger than the client area; together with the
            // (-4,-2) location from InitializeComponent, its outer edges fall just outside the
            // visible region.
            tabControlProd.Size = this.ClientSize + new Size(8, 6);
            groupInfo__ = new FuncPageGroup(tabControlProd, Resource.DeviceInfo, 0);
            groupGenerl = new FuncPageGroup(tabControlProd, Resource.General, 0);
            groupSchme_ = new FuncPageGroup(tabControlProd, Resource.Schme, 0);
            groupDelay_ = new FuncPageGroup(tabControlProd, Resource.Delay, 0);
            groupGain__ = new FuncPageGroup(tabControlProd, Resource.Gain, 0);
            groupSchme_.page.DoubleClick += new EventHandler(PageScheme_DoubleClick);
            groupIntEnv = new FuncPageGroup(tabControlProd, Resource.OutputEqualizerPre, 1);
            groupIntMid = new FuncPageGroup(tabControlProd, Resource.OutputEqualizerPre, 1);
            groupIntPst = new FuncPageGroup(tabControlProd, Resource.OutputEqualizerPre, 1);
            groupMixer_ = new FuncPageGroup(tabControlProd, Resource.Router, 0);
            groupOutPre = new FuncPageGroup(tabControlProd, Resource.OutputEqualizerPre, 1);
            groupOutMrp = new FuncPageGroup(tabControlProd, Resource.Morphing, 1);
            groupOutPEQ = new FuncPageGroup(tabControlProd, Resource.OutputEqualizer, 1);
            groupOutDEQ = new FuncPageGroup(tabControlProd, Resource.DEQ, 1);
            groupLimit_ = new FuncPageGroup(tabControlProd, Resource.Limiter, 1);
            groupPreset = new FuncPageGroup(tabControlProd, Resource.Delay, 0);
        }

        /// <summary>
        /// 创建产品 样式 界面实例
        /// </summary>
        /// <param name="prod"></param>
        public FormDSP(ref ProductDspBase prod, Control parent)
        {
            // Places the form inside parent before any sizing, so the ClientSize copy below can
            // take the parent's size; the product is then loaded through ParaUpdata.
            InitializeComponent();
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.None;
            this.Parent = parent;
            this.Parent.Controls.Add(this);
            this.Dock = DockStyle.Fill;
            // The client size copied from parent drives the tab control size on the next line;
            // later resizes go through FormDSP_SizeChanged.
            this.ClientSize = parent.Size;
            tabControlProd.Size = this.ClientSize + new Size(8, 6);
            //选项卡
            groupInfo__ = new FuncPageGroup(tabControlProd, Resource.DeviceInfo, 0);
            // Creation order fixes the order of the group objects only; the tab order comes later
            // from UpIndex and TabPages.Insert.
            groupGenerl = new FuncPageGroup(tabControlProd, Resource.General, 0);
            groupSchme_ = new FuncPageGroup(tabControlProd, Resource.Schme, 0);
            groupDelay_ = new FuncPageGroup(tabControlProd, Resource.Delay, 0);
            groupGain__ = new FuncPageGroup(tabControlProd, Resource.Gain, 0);
            groupSchme_.page.DoubleClick += new EventHandler(PageScheme_DoubleClick);
            groupIntEnv = new FuncPageGroup(tabControlProd, Resource.IntputEqualizerUse, 1);
            groupIntMid = new FuncPageGroup(tabControlProd, Resource.IntputEqualizer, 1);
            groupIntPst = new FuncPageGroup(tabControlProd, Resource.OutputEqualizerPre, 1);
            groupMixer_ = new FuncPageGroup(tabControlProd, Resource.Router, 0);
            groupOutPre = new FuncPageGroup(tabControlProd, Resource.OutputEqualizerPre, 1);
            groupOutMrp = new FuncPageGroup(tabControlProd, Resource.Morphing, 1);
            groupOutPEQ = new FuncPageGroup(tabControlProd, Resource.OutputEqualizer, 1);
            groupOutDEQ = new FuncPageGroup(tabControlProd, Resource.DEQ, 1);
            groupLimit_ = new FuncPageGroup(tabControlProd, Resource.Limiter, 1);
            groupPreset = new FuncPageGroup(tabControlProd, Resource.Preset, 0);

            // The product must be stored before ParaUpdata, since it reads product and
            // product.ParaArea.
            this.product = prod;
            // Only the DSPD class gets a preset operator; any other class throws here, after the
            // form has been added to parent.Controls and before ParaUpdata has built any page.
            if (prod.DspClass == DspClass.DSPD)
            {
                opearBase = new PresetOpearDspd();
            }
            else
            {
                throw new Exception(string.Format("未能处理的DSP型号:{0}", prod.DspClass));
            }
            // ParaUpdata builds every page first, so the tab index set next refers to pages that
            // already exist.
            ParaUpdata();
            // Selects the second tab rather than the first once all pages are in place.
            tabControlProd.SelectedIndex = 1;
        }

        //显示产品参数
        private void GetList(MsgSource s, ref List<FormBase> list, ref DestGrop dest)
        {
            // Maps the message source to the link-group kind used by product.Link.GetGroup and to
            // the channel forms of that kind; an unknown source gives Router with a null list, so
            // callers must check listForm for null.
            switch (s)
            {
                // Messages from the General page resolve to the output stage, so a mute from
                // General reaches the output PEQ forms through the OutMid link group.
                case MsgSource.General:
                    dest = DestGrop.OutMid;
                    list = groupOutPEQ.listForm;
                    break;
                case MsgSource.IntEnvPEQ:
                    dest = DestGrop.IntEnv;
                    list = groupIntEnv.listForm;
                    break;
                case MsgSource.IntPrePEQ:
                    dest = DestGrop.IntPre;
                    list = groupIntEnv.listForm;
                    break;
                case MsgSource.IntMidPEQ:
                    dest = DestGrop.IntMid;
                    list = groupIntMid.listForm;
                    break;
                case MsgSource.IntPstPEQ:
                    dest = DestGrop.IntPst;
                    list = groupIntPst.listForm;
                    break;
                case MsgSource.OutPrePEQ:
                    dest = DestGrop.OutPre;
                    list = groupOutPre.listForm;
                    break;
                // Morphing shares the output-pre link grouping but resolves to its own list of
                // morphing forms.
                case MsgSource.OutPreMRP:
                    dest = DestGrop.OutPre;
                    list = groupOutMrp.listForm;
                    break;
                case MsgSource.OutPutPEQ:
                    dest = DestGrop.OutMid;
                    list = groupOutPEQ.listForm;
                    break;
                // DEQ and limiter messages use the OutMid link grouping, so they follow the same
                // channel links as the output PEQ while reaching their own forms.
                case MsgSource.OutPutDEQ:
                    dest = DestGrop.OutMid;
                    list = groupOutDEQ.listForm;
                    break;
                case MsgSource.Limit:
                    dest = DestGrop.OutMid;
                    list = groupLimit_.listForm;
                    break;
                // Router and the other sources get no channel list; callers such as PEQ_WAVE and
                // PAST_PEQ skip forwarding when listForm is null.
                default:
                    dest = DestGrop.Router;
                    list = null;
                    break;
            }
        }
        /// <summary>
        /// Reverse lookup used for four-value messages that carry the group kind directly; OutMid
        /// resolves only to the output PEQ forms, not the DEQ or limiter forms, and unknown kinds
        /// give null.
        /// </summary>
        private void GetList(DestGrop dest, ref List<FormBase> list)
        {
            switch (dest)
            {
                case DestGrop.IntEnv:
                    list = groupIntEnv.listForm;
                    break;
                case DestGrop.IntPre:
                    list = groupIntEnv.listForm;
                    break;
                case DestGrop.IntMid:
                    list = groupIntMid.listForm;
                    break;
                case DestGrop.IntPst:
                    list = groupIntPst.listForm;
                    break;
                case DestGrop.OutPre:
                    list = groupOutPre.listForm;
                    break;
                case DestGrop.OutMid:
                    list = groupOutPEQ.listForm;
                    break;
                default:
                    list = null;
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the whole interface from product. Steps: set the title, cache paraArea and
        /// modepara, recreate the Info and General forms, run UpIndex to set each group's enable
        /// flag, run the per-group Up methods that read those flags, then UpLock, which reads forms
        /// the earlier steps created.
        /// </summary>
        public void ParaUpdata()
        {
            // Goes through Invoke off the UI thread, because every step below adds, removes or
            // disposes controls.
            if (this.InvokeRequired) { ; VoidFuncVoid voidFunc = new VoidFuncVoid(ParaUpdata); this.Invoke(voidFunc); } else
            {
                ProductDspBase prod = product;
                string text;
                // For a remote product the title is the alias when it is non-empty and equals
                // AmpMode; for an AMPP product it is AmpMode and sn joined by a space (AmpMode A
                // and sn 7 give "A 7"); otherwise it is sn alone.
                if (prod.EntityState == EntityState.Remote)
                {
                    if (!string.IsNullOrEmpty(product.Alias) && product.Alias == product.AmpMode)
                    {
                        text = product.Alias;
                    }
                    else if (prod.DspClass == DspClass.AMPP)
                    {
                        text = string.Format("{0} {1}", product.AmpMode, product.sn);
                    }
                    else
                    {
                        text = string.Format("{0}", product.sn);
                    }
                }
                else
                {
                    // Products that are not remote use the combined name from NameDspAmpSn.
                    text = prod.NameDspAmpSn;
                }
                this.Text = text;
                paraArea = product.ParaArea;
                // A null parameter area leaves modepara null, which disables the channel groups in
                // UpIndex below.
                modepara = paraArea == null ? null : paraArea.modePara;
                // The Info form is rebuilt on every call: removed from its page, disposed if still
                // alive, then replaced by a new FormInfo for prod.
                groupInfo__.page.Controls.Remove(groupInfo__.form);
                if (null != groupInfo__.form && !groupInfo__.form.IsDisposed)
                {
                    groupInfo__.form.Dispose();
                }
                groupInfo__.form = new FormInfo(ref prod);
                groupInfo__.page.Controls.Add(groupInfo__.form);
                groupGenerl.page.Controls.Remove(groupGenerl.form);
                if (null != groupGenerl.form && !groupGenerl.form.IsDisposed)
                {
                    groupGenerl.form.Dispose();
                }
                // The General form is also recreated each time; assigning MessageEvent routes its
                // edits back into this form's MessageProcess for link forwarding.
                groupGenerl.form = new FormGeneral(ref prod);
                groupGenerl.form.Parent = groupGenerl.page;
                groupGenerl.form.MessageEvent = MessageProcess;
                groupGenerl.page.Controls.Add(groupGenerl.form);
                // UpIndex must come before the per-group updates, because several of them check
                // Enable or use the Index it sets up.
                UpIndex();
                UpGain();
                UpDelay();
                UpSchme();
                UpIntEnvEQ();
                UpIntMidEQ();
                UpIntPstEQ();
                UpMixer();
                UpOutPreEQ();
                UpMorphing();
                UpOutPutEQ();
                UpOutPutDEQ();
                UpLimit();
                UpPara();
                UpOutMode();
                // Runs after every page is rebuilt, because it sets visibility on the forms the
                // calls above have just created.
                UpLock();
                // When the product still reports pending operations, the overlay goes up at the
                // end of the refresh; this method itself never hides it.
                if (prod.BusyCount != 0)
                {
                    BusyShow();
                }
            }
        }
        //似有成员刷新 界面索引
        private void UpIndex()
        {
            // All groups share one index counter passed by ref, so the call order here fixes the
            // tab order that the later TabPages.Insert calls restore.
            int index = 0;
            // Device info, general, scheme, gain and delay are always enabled, whatever the mode.
            groupInfo__.SetEnable(ref index, true);
            groupGenerl.SetEnable(ref index, true);
            groupSchme_.SetEnable(ref index, true);
            groupGain__.SetEnable(ref index, true);
            groupDelay_.SetEnable(ref index, true);
            // Input groups are enabled only when modepara exists and reports at least one channel
            // of that kind.
            groupIntEnv.SetEnable(ref index, modepara != null && modepara.CountIntEnv != 0);
            groupIntMid.SetEnable(ref index, modepara != null && modepara.CountIntMid != 0);
            // The post-input group is always disabled, and UpIntPstEQ always removes its page.
            groupIntPst.SetEnable(ref index, false );
            // The router tab is offered only for the MixerNM and MixerRoute mixer types.
            groupMixer_.SetEnable(ref index, modepara != null && ((modepara.mixer is MixerNM) || (modepara.mixer is MixerRoute)));
            groupOutPre.SetEnable(ref index, modepara != null && modepara.CountOutPre != 0);
            // The && chain short-circuits, so OutPrePart is only indexed when modepara exists and
            // has output-pre channels; morphing also needs a non-zero CountFM on channel 0.
            groupOutMrp.SetEnable(ref index, modepara != null && modepara.CountOutPre != 0 && modepara.OutPrePart[0].CountFM != 0);
            groupOutPEQ.SetEnable(ref index, modepara != null && modepara.CountOutPut != 0);
            groupOutDEQ.SetEnable(ref index, modepara != null && modepara.OutPutPart[0].CountFtDEQ != 0);
            // Limiter and preset tabs only need a mode description, not a non-zero channel count.
            groupLimit_.SetEnable(ref index, modepara != null);
            groupPreset.SetEnable(ref index, modepara != null);
        }
        /// <summary>
        /// Keeps a single gain form across refreshes: it creates one only when none exists or the
        /// old one was disposed, and otherwise asks the existing form to reload through its own
        /// ParaUpdata.
        /// </summary>
        private void UpGain()
        {
            // Without a mode description the Gain tab is taken out of the tab control and the form
            // is left as it is.
            if (null == modepara)
            {
                tabControlProd.Controls.Remove(groupGain__.page);
                return;
            }
            ProductDspBase prod = product;
            // The form is taken off the page before it is updated and then added back, so it ends
            // up attached exactly once.
            groupGain__.page.Controls.Remove(groupGain__.form);
            if (null != modepara)
            {
                if (null == groupGain__.form || groupGain__.form.IsDisposed)
                {
                    groupGain__.form = new FormFaderGain(ref prod);
                    // Only newly created forms get MessageEvent; a reused form keeps the handler
                    // it was given at creation.
                    groupGain__.form.MessageEvent = MessageProcess;
                }
                else
                {
                    ((FormFaderGain)groupGain__.form).ParaUpdata();
                }
                groupGain__.form.Parent = groupGain__.page;
                groupGain__.page.Controls.Add(groupGain__.form);
            }
        }
        private void UpLoack()
        {

        }
        /// <summary>
        /// Same reuse pattern as UpGain for the delay form: create it when missing or disposed,
        /// otherwise call its ParaUpdata, then attach it to its page again.
        /// </summary>
        private void UpDelay()
        {
            if (null == modepara)
            {
                tabControlProd.Controls.Remove(groupDelay_.page);
                return;
            }
            ProductDspBase prod = product;
            groupDelay_.page.Controls.Remove(groupDelay_.form);
            if (null != modepara)
            {
                if (null == groupDelay_.form || groupDelay_.form.IsDisposed)
                {
                    groupDelay_.form = new FormFaderDely(ref prod);
                    groupDelay_.form.MessageEvent = MessageProcess;
                }
                else
                {
                    ((FormFaderDely)groupDelay_.form).ParaUpdata();
                }
                groupDelay_.form.Parent = groupDelay_.page;
                groupDelay_.page.Controls.Add(groupDelay_.form);
            }
        }
        /// <summary>
        /// Same reuse pattern for the scheme form; jumpPage is assigned on every call so the scheme
        /// buttons can switch to other tabs through JumpPage.
        /// </summary>
        private void UpSchme()
        {
            if (null == modepara)
            {
                tabControlProd.Controls.Remove(groupSchme_.page);
                return;
            }
            ProductDspBase prod = product;
            groupSchme_.page.Controls.Remove(groupSchme_.form);
            if (null != modepara)
            {
                if (null == groupSchme_.form || groupSchme_.form.IsDisposed)
                {
                    groupSchme_.form = new FormSchme(ref prod);
                    groupSchme_.form.MessageEvent = MessageProcess;
                }
                else
                {
                    ((FormSchme)groupSchme_.form).ParaUpdata();
                }
                groupSchme_.form.Parent = groupSchme_.page;
                ((FormSchme)groupSchme_.form).jumpPage = this.JumpPage;
                groupSchme_.page.Controls.Add(groupSchme_.form);
            }
        }

        /// <summary>
        /// Makes the input channel pages match CountIntEnv. led is the larger of the wanted count
        /// and the current form count. Slots below the wanted count get a new form, and slots above
        /// it are removed.
        /// </summary>
        private void UpIntEnvEQ()
        {
            // Enable was set by UpIndex from modepara and CountIntEnv, so a disabled group only
            // loses its top-level tab here.
            if (!groupIntEnv.Enable)
            {
                tabControlProd.Controls.Remove(groupIntEnv.page);
                return;
            }
            ProductDspBase prod = product;
            int num = modepara == null ? 0 : modepara.CountIntEnv;
            // With 4 existing forms and a wanted count of 2, led is 4: channels 0 and 1 are
            // rebuilt, then the shrink branch removes the surplus.
            int led = num > groupIntEnv.listForm.Count ? num : groupIntEnv.listForm.Count;
            groupIntEnv.page.Controls.Add(groupIntEnv.tabControl);
            for (int i = 0; i < led; i++)
            {
                if (i < num)
                {
                    // Existing channels are not refreshed in place: the old form is removed and
                    // disposed, and a new FormPEQIntEnv for channel i takes its slot.
                    if (i < groupIntEnv.listForm.Count)
                    {
                        groupIntEnv.listPage[i].Controls.Remove(groupIntEnv.listForm[i]);
                        groupIntEnv.listForm[i].Dispose();
                        groupIntEnv.listForm[i] = new FormPEQIntEnv(ref prod, i);
                        groupIntEnv.listForm[i].Parent = groupIntEnv.listPage[i];
                        groupIntEnv.listForm[i].Dock = DockStyle.Fill;
                        groupIntEnv.listForm[i].MessageEvent = MessageProcess;
                        groupIntEnv.listPage[i].Controls.Add(groupIntEnv.listForm[i]);
                    }
                    else
                    {
                        // A channel page can already exist without a form, so a new TabPageChEQ is
                        // made only when listPage is too short; the page is then labelled CH1, CH2
                        // and so on from the channel index.
                        if (i >= groupIntEnv.listPage.Count)
                        {
                            TabPage page = new TabPageChEQ();
                            groupIntEnv.listPage.Add(page);
                            groupIntEnv.tabControl.Controls.Add(groupIntEnv.listPage[i]);
                        }
                        groupIntEnv.listPage[i].Text = "CH" + (i + 1).ToString();
                        groupIntEnv.listForm.Add(new FormPEQIntEnv(ref prod, i));
                        groupIntEnv.listForm[i].Parent = groupIntEnv.listPage[i];
                        groupIntEnv.listForm[i].Dock = DockStyle.Fill;
                        groupIntEnv.listForm[i].MessageEvent = MessageProcess;
                        groupIntEnv.listPage[i].Controls.Add(groupIntEnv.listForm[i]);
                    }
                }
                else
                {
                    // Removing entry i shifts the later entries down, so led is reset to the new
                    // count and i is stepped back to look at the same slot again; with 4 forms and
                    // 2 wanted, slot 2 is removed twice and the loop ends at a count of 2.
                    groupIntMid.tabControl.Controls.Remove(groupIntEnv.listPage[i]);
                    groupIntEnv.listPage[i].Dispose();
                    groupIntEnv.listPage.RemoveAt(i);
                    groupIntEnv.listForm[i].Dispose();
                    groupIntEnv.listForm.RemoveAt(i);
                    led = groupIntEnv.listForm.Count;
                    --i;
                }
            }
            // Each channel's own waveform is sent as PEQ_WAVE to every other channel's form, so
            // each graph can also draw the others; 4 channels give 12 messages.
            for (int i = 0; i < led; i++)
            {
                ThreeValueMessage<int, int, WaveChan> values = new ThreeValueMessage<int, int, WaveChan>(i, 0, ((FormPEQ)groupIntEnv.listForm[i]).sumWave.WaveCh[i]);
                for (int j = 0; j < led; j++)
                {
                    if (i != j)
                    {
                        groupIntEnv.listForm[j].MessageProcess(new P2P(MsgSource.Null), MSG_TYPE.PEQ_WAVE, values);
                    }
                }
            }
            // A tab removed on an earlier refresh is inserted back at the group's stored Index,
            // not added at the end.
            if (!tabControlProd.Controls.Contains(groupIntEnv.page)) 
            {
                tabControlProd.TabPages.Insert(groupIntEnv.Index, groupIntEnv.page);
            }
        }
        private void UpIntPreEQ()
        {
            tabControlProd.Controls.Remove(groupOutPre.page);
        }
        /// <summary>
        /// Same reconciliation as UpIntEnvEQ for the input PEQ channels, but it is gated on
        /// CountIntMid directly rather than on the Enable flag, and it builds FormPEQIntPut forms.
        /// </summary>
        private void UpIntMidEQ()
        {
            int num = modepara == null ? 0 : modepara.CountIntMid;
            if (num == 0)
            {
                tabControlProd.Controls.Remove(groupIntMid.page);
                return;
            }
            ProductDspBase prod = product;
            // led is the larger of CountIntMid and the current form count; e.g. 2 forms and 6
            // wanted channels rebuild slots 0 and 1 and append pages CH3 to CH6.
            int led = num > groupIntMid.listForm.Count ? num : groupIntMid.listForm.Count;
            groupIntMid.page.Controls.Add(groupIntMid.tabControl);
            for (int i = 0; i < led; i++)
            {
                if (i < modepara.CountIntMid)
                {
                    if (i < groupIntMid.listForm.Count)
                    {
                        groupIntMid.listPage[i].Controls.Remove(groupIntMid.listForm[i]);
                        groupIntMid.listForm[i].Dispose();
                        groupIntMid.listForm[i] = new FormPEQIntPut(ref prod, i);
                        groupIntMid.listForm[i].Parent = groupIntMid.listPage[i];
                        groupIntMid.listForm[i].Dock = DockStyle.Fill;
                        groupIntMid.listForm[i].MessageEvent = MessageProcess;
                        groupIntMid.listPage[i].Controls.Add(groupIntMid.listForm[i]);
                    }
                    else
                    {
                        if (i >= groupIntMid.listPage.Count)
                        {
                            TabPage page = new TabPageChEQ();
                            groupIntMid.listPage.Add(page);
                            groupIntMid.tabControl.Controls.Add(groupIntMid.listPage[i]);
                        }
                        groupIntMid.listPage[i].Text = "CH" + (i + 1).ToString();
                        groupIntMid.listForm.Add(new FormPEQIntPut(ref prod, i));
                        groupIntMid.listForm[i].Parent = groupIntMid.listPage[i];
                        groupIntMid.listForm[i].Dock = DockStyle.Fill;
                        groupIntMid.listForm[i].MessageEvent = MessageProcess;
                        groupIntMid.listPage[i].Controls.Add(groupIntMid.listForm[i]);
                    }
                }
                else
                {
                    // Shrinking removes slot i from the tab control and both lists, then re-reads
                    // the count and steps i back, because RemoveAt shifts the later entries down.
                    groupIntMid.tabControl.Controls.Remove(groupIntMid.listPage[i]);
                    groupIntMid.listPage[i].Dispose();
                    groupIntMid.listPage.RemoveAt(i);
                    groupIntMid.listForm[i].Dispose();
                    groupIntMid.listForm.RemoveAt(i);
                    led = groupIntMid.listForm.Count;
                    --i;
                }
            }
            // Cross-feeds waveforms between channels the same way as the input-env group, one
            // PEQ_WAVE message per ordered pair of channels.
            for (int i = 0; i < led; i++)
            {
                ThreeValueMessage<int, int, WaveChan> values = new ThreeValueMessage<int, int, WaveChan>(i, 0, ((FormPEQ)groupIntMid.listForm[i]).sumWave.WaveCh[i]);
                for (int j = 0; j < led; j++)
                {
                    if (i != j)
                    {
                        groupIntMid.listForm[j].MessageProcess(new P2P(MsgSource.Null), MSG_TYPE.PEQ_WAVE, values);
                    }
                }
            }
            if (!tabControlProd.Controls.Contains(groupIntMid.page))
            {
                tabControlProd.TabPages.Insert(groupIntMid.Index,groupIntMid.page);
            }
        }
        private void UpIntPstEQ()
        {
            // The post-input group is never shown; this keeps its tab out of the tab control on
            // every refresh.
            tabControlProd.Controls.Remove(groupIntPst.page);
        }
        /// <summary>
        /// Rebuilds or removes the router tab from the mixer type in modepara; the old mixer form
        /// is always disposed, even when the type has not changed.
        /// </summary>
        private void UpMixer()
        {
            ProductDspBase prod = product;
            // No mode, a null mixer or a MixerAB means no router tab; the form is disposed and set
            // to null so that UpLock and later refreshes see it as absent.
            if (null == modepara || modepara.mixer is MixerAB || null == modepara.mixer)
            {
                tabControlProd.Controls.Remove(groupMixer_.page);
                groupMixer_.page.Controls.Remove(groupMixer_.form);
                if (null != groupMixer_.form && !groupMixer_.form.IsDisposed)
                {
                    groupMixer_.form.Dispose();
                }
                groupMixer_.form = null;
            }
            else
            { 
                groupMixer_.page.Controls.Remove(groupMixer_.form);
                if (null != groupMixer_.form && !groupMixer_.form.IsDisposed)
                {
                    groupMixer_.form.Dispose();
                }
                groupMixer_.form = null;
                // One FormMixerNM is created for both the MixerNM and MixerRoute types.
                groupMixer_.form = new FormMixerNM(ref prod);
#pragma warning disable CS0618 // 类型或成员已过时
                // Dock is marked obsolete on this form type, so the warning is suppressed just for
                // this assignment.
                groupMixer_.form.Dock = DockStyle.Fill;
#pragma warning restore CS0618 // 类型或成员已过时
                ((FormMixerNM)groupMixer_.form).jumpPage = this.JumpPage;
                groupMixer_.page.Controls.Add(groupMixer_.form);
                if (!tabControlProd.Controls.Contains(groupMixer_.page))
                {
                    tabControlProd.TabPages.Insert(groupMixer_.Index,groupMixer_.page);
                }
            }
        }
        /// <summary>
        /// Makes the output-pre channel pages match CountOutPre with the same grow, rebuild and
        /// shrink loop as the input groups, and sets each new form borderless.
        /// </summary>
        private void UpOutPreEQ()
        {
            // A missing mode or zero output-pre channels removes the tab and leaves the existing
            // channel forms in place.
            if (null == modepara || modepara.CountOutPre == 0)
            {
                tabControlProd.Controls.Remove(groupOutPre.page);
                return;
            }
            ProductDspBase prod = product;
            int num = modepara.CountOutPre;
            int led = num > groupOutPre.listForm.Count ? num : groupOutPre.listForm.Count;
            groupOutPre.page.Controls.Add(groupOutPre.tabControl);
            for (int i = 0; i < led; i++)
            {
                if (i < modepara.CountOutPre)
                {
                    if (i < groupOutPre.listForm.Count)
                    {
                        groupOutPre.listPage[i].Controls.Remove(groupOutPre.listForm[i]);
                        groupOutPre.listForm[i].Dispose();
                        groupOutPre.listForm[i] = new FormPEQOutPre(ref prod, i);
                        // Border style is set before the form is parented and docked into its
                        // channel page.
                        groupOutPre.listForm[i].FormBorderStyle = FormBorderStyle.None;
                        groupOutPre.listForm[i].Parent = groupOutPre.listPage[i];
                        groupOutPre.listForm[i].Dock = DockStyle.Fill;
                        groupOutPre.listForm[i].MessageEvent = MessageProcess;
                        groupOutPre.listPage[i].Controls.Add(groupOutPre.listForm[i]);
                    }
                    else
                    {
                        if (i >= groupOutPre.listPage.Count)
                        {
                            TabPage page = new TabPageChEQ();
                            groupOutPre.listPage.Add(page);
                            groupOutPre.tabControl.Controls.Add(groupOutPre.listPage[i]);
                        }
                        groupOutPre.listPage[i].Text = "CH" + (i + 1).ToString();
                        groupOutPre.listForm.Add(new FormPEQOutPre(ref prod, i));
                        groupOutPre.listForm[i].FormBorderStyle = FormBorderStyle.None;
                        groupOutPre.listForm[i].Parent = groupOutPre.listPage[i];
                        groupOutPre.listForm[i].Dock = DockStyle.Fill;
                        groupOutPre.listForm[i].MessageEvent = MessageProcess;
                        groupOutPre.listPage[i].Controls.Add(groupOutPre.listForm[i]);
                    }
                }
                else
                {
                    // Shrink step: slot i goes from the nested tab control and both lists, led
                    // becomes the new count and i is stepped back.
                    groupOutPre.tabControl.Controls.Remove(groupOutPre.listPage[i]);
                    groupOutPre.listPage[i].Dispose();
                    groupOutPre.listPage.RemoveAt(i);
                    groupOutPre.listForm[i].Dispose();
                    groupOutPre.listForm.RemoveAt(i);
                    led = groupOutPre.listForm.Count;
                    --i;
                }
            }
            // After the rebuild, each output-pre channel's waveform is shared with all other
            // output-pre channel forms.
            for (int i = 0; i < led; i++)
            {
                ThreeValueMessage<int, int, WaveChan> values = new ThreeValueMessage<int, int, WaveChan>(i, 0, ((FormPEQ)groupOutPre.listForm[i]).sumWave.WaveCh[i]);
                for (int j = 0; j < led; j++)
                {
                    if (i != j)
                    {
                        groupOutPre.listForm[j].MessageProcess(new P2P(MsgSource.Null), MSG_TYPE.PEQ_WAVE, values);
                    }
                }
            }
            if (!tabControlProd.Controls.Contains(groupOutPre.page))
            {
                tabControlProd.TabPages.Insert(groupOutPre.Index,groupOutPre.page);
            }
        }
        /// <summary>
        /// Rebuilds the morphing pages, one per output-pre channel, with FormArrayMorphing forms;
        /// unlike the PEQ groups it sends no waveform cross-feed.
        /// </summary>
        private void UpMorphing()
        {
            // Enable comes from UpIndex, where it needs modepara, output-pre channels and a
            // non-zero CountFM on channel 0, so the modepara reads below rely on it.
            if (groupOutMrp.Enable == false)
            {
                tabControlProd.TabPages.Remove(groupOutMrp.page);
                return;
            }
            ProductDspBase prod = product;
            int num = modepara.CountOutPre;
            int led = num > groupOutMrp.listForm.Count ? num : groupOutMrp.listForm.Count;
            // The nested tab control is added to the page only when it is not already there.
            if (!groupOutMrp.page.Controls.Contains(groupOutMrp.tabControl))
            {
                groupOutMrp.page.Controls.Add(groupOutMrp.tabControl);
            }
            for (int i = 0; i < led; i++)
            {
                if (i < modepara.CountOutPre)
                {
                    if (i < groupOutMrp.listForm.Count)
                    {
                        groupOutMrp.listPage[i].Controls.Remove(groupOutMrp.listForm[i]);
                        groupOutMrp.listForm[i].Dispose();
                        // The new form is fully set up and attached to its page before it replaces
                        // the old entry in listForm.
                        FormArrayMorphing newForm = new FormArrayMorphing(ref prod, i);
                        newForm.FormBorderStyle = FormBorderStyle.None;
                        newForm.Parent = groupOutMrp.listPage[i];
                        newForm.Dock = DockStyle.Fill;
                        newForm.MessageEvent = MessageProcess;
                        groupOutMrp.listPage[i].Controls.Add(newForm);
                        groupOutMrp.listForm[i] = newForm;
                    }
                    else
                    {
                        if (i >= groupOutMrp.listPage.Count)
                        {
                            TabPage page = new TabPageChEQ();
                            groupOutMrp.listPage.Add(page);
                            groupOutMrp.tabControl.Controls.Add(groupOutMrp.listPage[i]);
                        }
                        groupOutMrp.listPage[i].Text = "CH" + (i + 1).ToString();
                        FormArrayMorphing newForm = new FormArrayMorphing(ref prod, i);
                        newForm.FormBorderStyle = FormBorderStyle.None;
                        newForm.Parent = groupOutMrp.listPage[i];
                        newForm.Dock = DockStyle.Fill;
                        newForm.MessageEvent = MessageProcess;
                        groupOutMrp.listPage[i].Controls.Add(newForm);
                        groupOutMrp.listForm.Add(newForm);
                    }
                }
                else
                {
                    // Shrink step, identical to the other groups: remove slot i, reset led to the
                    // new count, step i back.
                    groupOutMrp.tabControl.Controls.Remove(groupOutMrp.listPage[i]);
                    groupOutMrp.listPage[i].Dispose();
                    groupOutMrp.listPage.RemoveAt(i);
                    groupOutMrp.listForm[i].Dispose();
                    groupOutMrp.listForm.RemoveAt(i);
                    led = groupOutMrp.listForm.Count;
                    --i;
                }
            }
            if (!tabControlProd.Controls.Contains(groupOutMrp.page))
            {
                tabControlProd.TabPages.Insert(groupOutMrp.Index,groupOutMrp.page);
            }
        }
        /// <summary>
        /// Rebuilds the output PEQ channel pages to match CountOutPut, then cross-feeds waveforms
        /// between them.
        /// </summary>
        private void UpOutPutEQ()
        {
            // UpIndex set Enable only when modepara exists and has output channels, which the
            // modepara reads below rely on.
            if (groupOutPEQ.Enable == false)
            {
                tabControlProd.Controls.Remove(groupOutPEQ.page);
                return;
            }
            ProductDspBase prod = product;
            
            // led is the larger of the wanted output count and the current form count; e.g. 8
            // forms and 4 outputs rebuild 0 to 3 and then remove slots 4 to 7.
            int led = modepara.CountOutPut > groupOutPEQ.listForm.Count
                ? modepara.CountOutPut
                : groupOutPEQ.listForm.Count;
            for (int i = 0; i < led; i++)
            {
                if (i < modepara.CountOutPut)
                {
                    if (i < groupOutPEQ.listForm.Count)
                    {
                        groupOutPEQ.listPage[i].Controls.Remove(groupOutPEQ.listForm[i]);
                        groupOutPEQ.listForm[i].Dispose();
                        // Each kept channel gets a new FormPEQOutPut in place of the disposed one,
                        // so per-channel state lives in the product, not in the form.
                        groupOutPEQ.listForm[i] = new FormPEQOutPut(ref prod, i);
                        groupOutPEQ.listForm[i].Parent = groupOutPEQ.listPage[i];
                        groupOutPEQ.listForm[i].Dock = DockStyle.Fill;
                        groupOutPEQ.listForm[i].MessageEvent = MessageProcess;
                        groupOutPEQ.listPage[i].Controls.Add(groupOutPEQ.listForm[i]);
                    }
                    else
                    {
                        if (i >= groupOutPEQ.listPage.Count)
                        {
                            TabPage page = new TabPageChEQ();
                            groupOutPEQ.listPage.Add(page);
                            groupOutPEQ.tabControl.Controls.Add(groupOutPEQ.listPage[i]);
                        }
                        groupOutPEQ.listPage[i].Text = "CH" + (i + 1).ToString();
                        groupOutPEQ.listForm.Add(new FormPEQOutPut(ref prod, i));
                        groupOutPEQ.listForm[i].Parent = groupOutPEQ.listPage[i];
                        groupOutPEQ.listForm[i].Dock = DockStyle.Fill;
                        groupOutPEQ.listForm[i].MessageEvent = MessageProcess;
                        groupOutPEQ.listPage[i].Controls.Add(groupOutPEQ.listForm[i]);
                    }
                }
                else
                {
                    // Shrink step: slot i is dropped from both lists and the nested tabs, and i is
                    // stepped back because RemoveAt shifts the later entries.
                    groupOutPEQ.tabControl.Controls.Remove(groupOutPEQ.listPage[i]);
                    groupOutPEQ.listPage[i].Dispose();
                    groupOutPEQ.listPage.RemoveAt(i);
                    groupOutPEQ.listForm[i].Dispose();
                    groupOutPEQ.listForm.RemoveAt(i);
                    led = groupOutPEQ.listForm.Count;
                    --i;
                }
            }
            
            // The waveform broadcast uses the final led, so it covers exactly the channels that
            // remain after any shrink.
            for (int i = 0; i < led; i++)
            {
                ThreeValueMessage<int, int, WaveChan> values = new ThreeValueMessage<int, int, WaveChan>(i, 0, ((FormPEQ)groupOutPEQ.listForm[i]).sumWave.WaveCh[i]);
                for (int j = 0; j < led; j++)
                {
                    if (i != j)
                    {
                        groupOutPEQ.listForm[j].MessageProcess(new P2P(MsgSource.Null), MSG_TYPE.PEQ_WAVE, values);
                    }
                }
            }
            if (!tabControlProd.Controls.Contains(groupOutPEQ.page))
            {
                tabControlProd.TabPages.Insert(groupOutPEQ.Index,groupOutPEQ.page);
            }
        }
        /// <summary>
        /// Rebuilds the DEQ channel pages, one per output channel, with FormDEQ forms; the grow and
        /// shrink steps match the other groups, without a waveform cross-feed.
        /// </summary>
        private void UpOutPutDEQ()
        {
            if (groupOutDEQ.Enable == false)
            {
                tabControlProd.Controls.Remove(groupOutDEQ.page);
                return;
            }
            ProductDspBase prod = product;
            // The DEQ group follows the output channel count, so DEQ channel i pairs with output
            // PEQ channel i, which UPDATAUI relies on when it sends OutMid updates to both.
            int num = modepara.CountOutPut;
            int led = num > groupOutDEQ.listForm.Count
                ? num
                : groupOutDEQ.listForm.Count;
            for (int i = 0; i < led; i++)
            {
                if (i < modepara.CountOutPut)
                {
                    if (i < groupOutDEQ.listForm.Count)
                    {
                        groupOutDEQ.listPage[i].Controls.Remove(groupOutDEQ.listForm[i]);
                        groupOutDEQ.listForm[i].Dispose();
                        groupOutDEQ.listForm[i] = new FormDEQ(ref prod, i);
                        groupOutDEQ.listForm[i].Parent = groupOutDEQ.listPage[i];
                        groupOutDEQ.listForm[i].Dock = DockStyle.Fill;
                        groupOutDEQ.listForm[i].MessageEvent = MessageProcess;
                        groupOutDEQ.listPage[i].Controls.Add(groupOutDEQ.listForm[i]);
                    }
                    else
                    {
                        if (i >= groupOutDEQ.listPage.Count)
                        {
                            TabPage page = new TabPageChEQ();
                            groupOutDEQ.listPage.Add(page);
                            groupOutDEQ.tabControl.Controls.Add(groupOutDEQ.listPage[i]);
                        }
                        groupOutDEQ.listPage[i].Text = "CH" + (i + 1).ToString();
                        FormDEQ newForm = new FormDEQ(ref prod, i);
                        newForm.Parent = groupOutDEQ.listPage[i];
                        newForm.Dock = DockStyle.Fill;
                        newForm.MessageEvent = MessageProcess;
                        groupOutDEQ.listPage[i].Controls.Add(newForm);
                        groupOutDEQ.listForm.Add(newForm);
                    }
                }
                else
                {
                    groupOutDEQ.tabControl.Controls.Remove(groupOutDEQ.listPage[i]);
                    groupOutDEQ.listPage[i].Dispose();
                    groupOutDEQ.listPage.RemoveAt(i);
                    groupOutDEQ.listForm[i].Dispose();
                    groupOutDEQ.listForm.RemoveAt(i);
                    led = groupOutDEQ.listForm.Count;
                    --i;
                }
            }
            if (!tabControlProd.Controls.Contains(groupOutDEQ.page)) {
                tabControlProd.TabPages.Insert(groupOutDEQ.Index,groupOutDEQ.page);
            }
        }
        /// <summary>
        /// Rebuilds one FormLimit per output channel with the same grow and shrink loop; limiter
        /// forms are not docked, so each one is pinned to the top-left corner of its page.
        /// </summary>
        private void UpLimit()
        {
            if (groupLimit_.Enable == false)
            {
                tabControlProd.Controls.Remove(groupLimit_.page);
                return;
            }
            ProductDspBase prod = product;
            int num = modepara.CountOutPut;
            int led = num > groupLimit_.listForm.Count
                ? num
                : groupLimit_.listForm.Count;
            for (int i = 0; i < led; i++)
            {
                if (i < modepara.CountOutPut)
                {
                    if (i < groupLimit_.listForm.Count)
                    {
                        groupLimit_.listPage[i].Controls.Remove(groupLimit_.listForm[i]);
                        groupLimit_.listForm[i].Dispose();
                        FormLimit newForm = new FormLimit(ref prod, i);
                        newForm.Parent = groupLimit_.listPage[i];
                        newForm.MessageEvent = MessageProcess;
                        groupLimit_.listPage[i].Controls.Add(newForm);
                        groupLimit_.listForm[i] = newForm;
                    }
                    else
                    {
                        if (i >= groupLimit_.listPage.Count)
                        {
                            TabPage page = new TabPageChEQ();
                            groupLimit_.listPage.Add(page);
                            groupLimit_.tabControl.Controls.Add(groupLimit_.listPage[i]);
                        }
                        groupLimit_.listPage[i].Text = "CH" + (i + 1).ToString();
                        FormLimit newForm = new FormLimit(ref prod, i);
                        newForm.Parent = groupLimit_.listPage[i];
                        newForm.MessageEvent = MessageProcess;
                        groupLimit_.listPage[i].Controls.Add(newForm);
                        groupLimit_.listForm.Add(newForm);
                    }
                    // Runs for both kept and new channels, so every remaining limiter form starts
                    // at the page origin.
                    groupLimit_.listForm[i].Location = new Point(0, 0);
                }
                else
                {
                    groupLimit_.tabControl.Controls.Remove(groupLimit_.listPage[i]);
                    groupLimit_.listPage[i].Dispose();
                    groupLimit_.listPage.RemoveAt(i);
                    groupLimit_.listForm[i].Dispose();
                    groupLimit_.listForm.RemoveAt(i);
                    led = groupLimit_.listForm.Count;
                    --i;
                }
            }
        }

        /// <summary>
        /// Creates the preset form once, on the first refresh where the preset group is enabled;
        /// later refreshes keep the same form and its callbacks.
        /// </summary>
        private void UpPara()
        {
            if (groupPreset.Enable == false)
            {
                tabControlProd.Controls.Remove(groupPreset.page);
                return;
            }
            if (null == groupPreset.form)
            {
                FormPreset formPreset = new FormPreset(ref product);
                // The preset form's refresh button is routed to BtnRef_Click, which reads from the
                // device on a worker thread.
                formPreset.Btn_Click(BtnRef_Click);
                // Hands the preset form the five preset actions (call, save, import, export and
                // call default) as delegates, so each button runs the matching handler in this
                // class.
                formPreset.ParaDelete(new FuncInt(CallPara), new FuncInt(SavePara), new FuncInt(ImptPara), new FuncInt(ExptPara), new FuncStr(CallParaDefault)) ;
                // The environment actions are wired the same way, with four delegates for call,
                // save, import and export.
                formPreset.EnvrDelete(new FuncInt(CallEnvr), new FuncInt(SaveEnvr), new FuncInt(ImptEnvr), new FuncInt(ExptEnvr));
                groupPreset.form = formPreset;
                groupPreset.page.Controls.Add(formPreset);
            }
        }

        private void UpOutMode()
        {
        }

        /// <summary>
        /// Applies the product's lock flags by hiding the locked channel forms; with no parameter
        /// area or no lock data it returns without changing anything.
        /// </summary>
        public void UpLock()
        {
            Locked locked = paraArea == null ? null : paraArea.locked;
            if (null == locked)
            {
                return;
            }
            // The router form exists only when UpMixer created one, so it is checked for null
            // before its visibility is set from the route lock.
            if (null != groupMixer_.form) 
            {
                groupMixer_.form.Visible = !locked.Route;
            }
            // Per-channel visibility is the inverse of the lock bit for that channel index; a
            // locked channel keeps its tab page but shows an empty page.
            for (int i = 0; i < groupIntMid.listForm.Count; i++)
            {
                groupIntMid.listForm[i].Visible = !locked.GetIntEQ(i);
            }
            for (int i = 0; i < groupOutPre.listForm.Count; i++)
            {
                groupOutPre.listForm[i].Visible = !locked.GetIntEQ(i);
            }
            for (int i = 0; i < groupOutPEQ.listForm.Count; i++)
            {
                groupOutPEQ.listForm[i].Visible = !locked.GetOutEQ(i);
            }
            for (int i = 0; i < groupOutDEQ.listForm.Count; i++)
            {
                groupOutDEQ.listForm[i].Visible = !locked.GetOutEQ(i);
            }
            // Limiter forms apply their own lock state through their UpLock instead of being
            // hidden.
            for (int i = 0; i < groupLimit_.listForm.Count; i++)
            {
                ((FormLimit)groupLimit_.listForm[i]).UpLock();
            }
            ((FormPreset)groupPreset.form).UpParaPage();
        }
        //更新状态
        public void UpStatus()
        {
            ((FormInfo)groupInfo__.form).ParaUpdata();
            ((FormGeneral)groupGenerl.form).RefreshAV();

            // Public refresh of live values: the info form reloads, the General form refreshes,
            // and every input, input PEQ, output PEQ and DEQ channel form runs RefreshAV; each
            // list entry must be of the type cast to.
            foreach (FormBase form in groupIntEnv.listForm)
            {
                ((FormPEQ)form).RefreshAV();
            }
            foreach (FormBase form in groupIntMid.listForm)
            {
                ((FormPEQ)form).RefreshAV();
            }
            foreach (FormBase form in groupOutPEQ.listForm)
            {
                ((FormPEQ)form).RefreshAV();
            }
            foreach (FormBase form in groupOutDEQ.listForm)
            {
                ((FormDEQ)form).RefreshAV();
            }
        }


        /// <summary>
        /// Re-reads every tab title from Resource, then sends a Language message with null
        /// arguments to each single form and channel form so they relabel themselves.
        /// </summary>
        private void ChangeLanguage()
        { 
            groupInfo__.page.Text = Resource.DeviceInfo;
            groupGenerl.page.Text = Resource.General;
            groupGain__.page.Text = Resource.Gain;
            groupDelay_.page.Text = Resource.Delay;
            groupSchme_.page.Text = Resource.Schme;
            groupIntEnv.page.Text = Resource.IntputEqualizerUse;
            groupIntMid.page.Text = Resource.IntputEqualizer;
            groupIntPst.page.Text = Resource.IntputEqualizerPst;
            groupMixer_.page.Text = Resource.Router;
            groupOutPre.page.Text = Resource.OutputEqualizerPre;
            groupOutPEQ.page.Text = Resource.OutputEqualizer;
            groupOutDEQ.page.Text = Resource.DEQ;
            groupLimit_.page.Text = Resource.Limiter;
            groupPreset.page.Text = Resource.Presets;
            FormBase form;
            // Single-form groups may not have a form yet, so each is checked for null before the
            // message is sent.
            form = groupPreset.form; if (null != form) { form.MessageProcess(null, MSG_TYPE.Language, null); }
            form = groupInfo__.form; if (null != form) { form.MessageProcess(null, MSG_TYPE.Language, null); }
            form = groupGenerl.form; if (null != form) { form.MessageProcess(null, MSG_TYPE.Language, null); }
            form = groupGain__.form; if (null != form) { form.MessageProcess(null, MSG_TYPE.Language, null); }
            form = groupDelay_.form; if (null != form) { form.MessageProcess(null, MSG_TYPE.Language, null); }
            form = groupSchme_.form; if (null != form) { form.MessageProcess(null, MSG_TYPE.Language, null); }
            foreach (FormBase f in groupIntEnv.listForm) { f.MessageProcess(null, MSG_TYPE.Language, null); }
            foreach (FormBase f in groupIntMid.listForm) { f.MessageProcess(null, MSG_TYPE.Language, null); }
            foreach (FormBase f in groupOutPre.listForm) { f.MessageProcess(null, MSG_TYPE.Language, null); }
            foreach (FormBase f in groupOutPEQ.listForm) { f.MessageProcess(null, MSG_TYPE.Language, null); }
            foreach (FormBase f in groupOutDEQ.listForm) { f.MessageProcess(null, MSG_TYPE.Language, null); }
            foreach (FormBase f in groupLimit_.listForm) { f.MessageProcess(null, MSG_TYPE.Language, null); }
        }

        /// <summary>
        /// Central router for messages from the child forms and the parent. Single-form and parent
        /// messages are handled directly, while per-channel edits are forwarded to every channel
        /// that product.Link groups with the sending channel. The result stays 0 on every path.
        /// </summary>
        public override int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            // The pages post their changes from pool threads; a page whose handle is not created
            // yet (a channel tab not shown) would draw there under Mono, so routing runs on the UI thread.
            if (InvokeRequired) { return (int)Invoke(new UserBaseMsgEvent(MessageProcess), p, cmd, msg); }
            // dg and listForm are defaults that GetList overwrites from the message source; Router
            // with a null list means no channel list applies.
            DestGrop dg = DestGrop.Router;
            List<FormBase> listForm = null;
            int result = 0;
            switch (cmd)
            {
                #region ParentMsgProcess
                case MSG_TYPE.Language:
                    {
                        ChangeLanguage();
                        break;
                    }
                // These commands need nothing from this form and fall through to the 0 result.
                case MSG_TYPE.FIND:
                case MSG_TYPE.MCUEN:
                case MSG_TYPE.PAST_PEQPAGE:
                case MSG_TYPE.EXPORT:
                case MSG_TYPE.LOAD:
                case MSG_TYPE.STORE:
                case MSG_TYPE.Option:
                case MSG_TYPE.OptionOpen:
                case MSG_TYPE.SOCKET_STOP:
                case MSG_TYPE.SCAN_START:
                case MSG_TYPE.M_PACK:
                case MSG_TYPE.M_PACK_STRING:
                case MSG_TYPE.M_DEBUG_STRING:
                case MSG_TYPE.M_PRODUCT_ADD:
                case MSG_TYPE.M_PRODUCT_DEL:
                case MSG_TYPE.M_PRODUCT_SHOW:
                case MSG_TYPE.M_PRODUCT_SELECT:
                case MSG_TYPE.M_WORK_ADD:
                case MSG_TYPE.M_SCAN_DELING:
                case MSG_TYPE.M_SCAN_DELTED:
                case MSG_TYPE.M_SCAN_SETTING:
                case MSG_TYPE.M_SCAN_CONSOLE:
                case MSG_TYPE.M_SCAN_ENDS:
                case MSG_TYPE.PAGE_JUMP:
                case MSG_TYPE.PEQ_GAIN:
                case MSG_TYPE.M_PM:
                case MSG_TYPE.M_ERROR:
                case MSG_TYPE.PROD_NEW:
                case MSG_TYPE.PROD_INIT:
                case MSG_TYPE.PROD_LINE:
                case MSG_TYPE.PROD_PRESET:
                    break;
                #endregion
                #region  
                // Refreshes one page after a data change. Two payload shapes are tried in turn
                // with as, and a payload of a different type matches neither.
                case MSG_TYPE.UPDATAUI:
                    {
                        #region 界面界面更新数据
                        ThreeValueMessage<DestGrop, int, int> tvmDI = msg as ThreeValueMessage<DestGrop, int, int>;
                        if (null != tvmDI)
                        {
                            dg = tvmDI.value1;
                            // In the first shape value1 picks the group and value3 the channel;
                            // each branch checks that the channel index is inside that group's
                            // list before forwarding.
                            if (dg == DestGrop.IntEnv && groupIntEnv.listForm.Count > tvmDI.value3)
                            {
                                groupIntEnv.listForm[tvmDI.value3].MessageProcess(p, cmd, msg);
                            }
                            if (dg == DestGrop.IntMid && groupIntMid.listForm.Count > tvmDI.value3)
                            {
                                groupIntMid.listForm[tvmDI.value3].MessageProcess(p, cmd, msg);
                            }
                            if (dg == DestGrop.IntPst && groupIntPst.listForm.Count > tvmDI.value3)
                            {
                                groupIntPst.listForm[tvmDI.value3].MessageProcess(p, cmd, msg);
                            }
                            // An OutMid update goes to both the output PEQ and the DEQ form of the
                            // same channel, since both groups follow the output channel count.
                            if (dg == DestGrop.OutMid && groupOutPEQ.listForm.Count > tvmDI.value3)
                            {
                                groupOutPEQ.listForm[tvmDI.value3].MessageProcess(p, cmd, msg);
                            }
                            if (dg == DestGrop.OutMid && groupOutDEQ.listForm.Count > tvmDI.value3)
                            {
                                groupOutDEQ.listForm[tvmDI.value3].MessageProcess(p, cmd, msg);
                            }
                            if (dg == DestGrop.Limitr && groupLimit_.listForm.Count > tvmDI.value3)
                            {
                                groupLimit_.listForm[tvmDI.value3].MessageProcess(p, cmd, msg);
                            }
                        }
                        {
                            // The second shape is checked independently of the first; only the
                            // Router and OutPre kinds are handled.
                            ThreeValueMessage<DestGrop, DestFunc, int> tfvmDI = msg as ThreeValueMessage<DestGrop, DestFunc, int>;
                            if (null != tfvmDI)
                            {
                                if (tfvmDI.value1 == DestGrop.Router)
                                {
                                    groupMixer_.form.MessageProcess(p, cmd, msg);
                                }
                                // An output-pre update also refreshes the gain and delay pages, as
                                // well as the output-pre form at channel value3.
                                if (tfvmDI.value1 == DestGrop.OutPre)
                                {
                                    groupGain__.form.MessageProcess(p, cmd, msg);
                                    groupDelay_.form.MessageProcess(p, cmd, msg);
                                    groupOutPre.listForm[tfvmDI.value3].MessageProcess(p, cmd, msg);
                                }
                            }
                        }
                        #endregion
                        break;
                    }
                case MSG_TYPE.COPY:
                    {
                        #region 拷贝粘贴功能
                        // A copy started by the parent (source Main) goes to every input PEQ,
                        // output-pre, output PEQ and DEQ form; a copy from a child page goes up to
                        // the parent through MessageEvent instead.
                        if (p.source == MsgSource.Main)
                        {
                            foreach (FormBase form in groupIntMid.listForm)
                            {
                                form.MessageProcess(p, cmd, msg);
                            }
                            foreach (FormBase form in groupOutPre.listForm)
                            {
                                form.MessageProcess(p, cmd, msg);
                            }
                            foreach (FormBase form in groupOutPEQ.listForm)
                            {
                                form.MessageProcess(p, cmd, msg);
                            }
                            foreach (FormBase form in groupOutDEQ.listForm)
                            {
                                form.MessageProcess(p, cmd, msg);
                            }
                        }
                        else if (MessageEvent != null)
                        {
                            MessageEvent(p, cmd, msg);
                        }
                        #endregion
                        break;
                    }
                case MSG_TYPE.IMPORT: 
                    {
                        #region 拷贝粘贴功能
                        // Imports a channel's parameters into every channel linked with it; other
                        // sources are ignored.
                        switch (p.source) 
                        {
                            case MsgSource.IntMidPEQ:
                            case MsgSource.OutPutPEQ:
                                {
                                    try
                                    {
                                        // The payload must be a channel index with its ChanPara;
                                        // the parameters are rewrapped as a one-value object
                                        // message and pasted with PAST, including into the source
                                        // channel itself.
                                        TwoValueMessage<int, ChanPara> tvmd = (TwoValueMessage<int, ChanPara>)msg;
                                        OneValueMessage<object> ovmd = new OneValueMessage<object>( tvmd.value2);
                                        int ch = tvmd.value1;
                                        GetList(p.source, ref listForm, ref dg);
                                        foreach (int d in product.Link.GetGroup(dg, ch))
                                        {
                                            if (d < listForm.Count)
                                            {
                                                listForm[d].MessageProcess( p, MSG_TYPE.PAST, ovmd);
                                            }
                                        }
                                    }
                                    catch { }
                                    break;
                                }
                            // A scheme import pastes into the output PEQ and the limiter of the
                            // given channel only, without link expansion.
                            case MsgSource.Schme:
                                {
                                    try
                                    {
                                        TwoValueMessage<int, object> tvmd = (TwoValueMessage<int, object>)msg;
                                        OneValueMessage<object> ovmd = new OneValueMessage<object>(tvmd.value2);
                                        int ch = tvmd.value1;
                                        groupOutPEQ.listForm[ch].MessageProcess( p, MSG_TYPE.PAST, ovmd);
                                        groupLimit_.listForm[ch].MessageProcess( p, MSG_TYPE.PAST, ovmd);
                                    }
                                    catch { }
                                    break;
                                }
                        }
                        #endregion
                        break;
                    }
                case MSG_TYPE.REMOTE_Standby:
                    {
                        groupInfo__.form.MessageProcess(p, cmd, msg);
                        break;
                    }
                case MSG_TYPE.VIEW_SET_PARA:
                    {
                        #region 切换界面风格/材质
                        // Only a ViewSetPara payload is handled, and only when it is addressed to
                        // Main; it then goes to the input, input PEQ and output PEQ forms with a
                        // new P2P whose source is Main.
                        if (msg is OneValueMessage<ViewSetPara>)
                        {
                            if (p.dest == MsgSource.Main)
                            {
                                P2P p1 = new P2P(MsgSource.Main);
                                foreach (FormBase form in groupIntEnv.listForm)
                                {
                                    form.MessageProcess(p1, cmd, msg);
                                }
                                foreach (FormBase form in groupIntMid.listForm)
                                {
                                    form.MessageProcess(p1, cmd, msg);
                                }
                                foreach (FormBase form in groupOutPEQ.listForm)
                                {
                                    form.MessageProcess(p1, cmd, msg);
                                }
                            }
                            // A matching payload returns here whether or not it was addressed to
                            // Main; any other payload falls through to the break.
                            return result;
                        }
                        break;
                        #endregion
                    }
                case MSG_TYPE.M_PRODUCT_IDENT:
                    {
                        // The title becomes sn when the alias equals AmpMode, and the alias
                        // otherwise; the cast on the next line requires this form's parent to be a
                        // TabPage.
                        string name = product.Alias == product.AmpMode
                            ? string.Format("{0}", product.sn)
                            : product.Alias;
                        this.Text = name;
                        ((TabPage)this.Parent).Text = name;
                        groupInfo__.form.MessageProcess(p, cmd, msg);
                        break;
                    }
                case MSG_TYPE.SCH_MODE:
                    {
                        UpOutMode();
                        return result;
                    }
                #endregion
                #region PEQ相关
                // Shared channel-strip commands (reset, AV, mute, polarity, delay, pass,
                // independent). A two-value payload (channel, value) comes from a channel page,
                // and a four-value payload comes from the gain or delay pages.
                case MSG_TYPE.PEQ_REST:
                case MSG_TYPE.PEQ_AV__:
                case MSG_TYPE.PEQ_MUTE:
                case MSG_TYPE.PEQ_POLA:
                case MSG_TYPE.PEQ_DELY:
                case MSG_TYPE.PEQ_PASS:
                case MSG_TYPE.PEQ_INDE:
                    {
                        TwoValueMessage<int, float> tvmF = msg as TwoValueMessage<int, float>;
                        if (null != tvmF)
                        {
                            GetList(p.source, ref listForm, ref dg);
                            // Only AV, mute and polarity map to an operator; the other commands
                            // keep None and reach the gain page only when they are a reset.
                            PEQOPerator oper = PEQOPerator.None;
                            if (cmd == MSG_TYPE.PEQ_AV__) { oper = PEQOPerator.Av__; }
                            if (cmd == MSG_TYPE.PEQ_MUTE) { oper = PEQOPerator.Mute; }
                            if (cmd == MSG_TYPE.PEQ_POLA) { oper = PEQOPerator.Pola; }
                            switch (p.source)
                            { 
                                // From the General page only mute is linked: each linked output
                                // channel gets the message, the other linked channels echo it to
                                // General with their own index, and the gain page receives (dg,
                                // channel, operator, value).
                                case MsgSource.General:
                                    if (cmd == MSG_TYPE.PEQ_MUTE && null != product.Link)
                                    {
                                        listForm = groupOutPEQ.listForm;
                                        foreach (int n in product.Link.GetGroup(DestGrop.OutMid, tvmF.value1))
                                        {
                                            if (n < listForm.Count)
                                            {
                                                listForm[n].MessageProcess(p, cmd, msg);
                                                //联动从机通道
                                                if (n != tvmF.value1)
                                                {
                                                    TwoValueMessage<int, float> msg1 = new TwoValueMessage<int, float>(n, tvmF.value2);
                                                    groupGenerl.form.MessageProcess(p, cmd, msg1);
                                                }
                                                {
                                                    FourValueMessage<int, int, int, float> msg1 = new FourValueMessage<int, int, int, float>((int)dg, n, (int)oper, tvmF.value2);
                                                    groupGain__.form.MessageProcess(p, cmd, msg1);
                                                }
                                            }
                                        }
                                    }
                                    break;
                                // Edits from these sources are not copied to linked channels.
                                case MsgSource.Schme:
                                case MsgSource.GainDelay:
                                case MsgSource.Array:
                                case MsgSource.Filtr:
                                case MsgSource.OnlyGain:
                                case MsgSource.OnlyDelay: 
                                case MsgSource.IntEnvPEQ:
                                    break;
                                // Input edits go to linked channels other than the sender;
                                // gain-related ones update the gain page, and delay or reset
                                // updates the delay page with 302 placed in the operator slot.
                                case MsgSource.IntPrePEQ:
                                case MsgSource.IntMidPEQ:
                                case MsgSource.IntPstPEQ:
                                    foreach (int n in product.Link.GetGroup(dg, tvmF.value1))
                                    {
                                        if (n < listForm.Count)
                                        {
                                            if (n != tvmF.value1) { listForm[n].MessageProcess(p, cmd, msg); }
                                            if (oper != PEQOPerator.None || cmd == MSG_TYPE.PEQ_REST )
                                            {
                                                FourValueMessage<int, int, int, float> msg1 = new FourValueMessage<int, int, int, float>((int)dg, n, (int)oper, tvmF.value2);
                                                groupGain__.form.MessageProcess(p, cmd, msg1);
                                            }
                                            if (cmd == MSG_TYPE.PEQ_DELY || cmd == MSG_TYPE.PEQ_REST)
                                            {
                                                FourValueMessage<int, int, int, float> msg1 = new FourValueMessage<int, int, int, float>((int)dg, n, 302, tvmF.value2);
                                                groupDelay_.form.MessageProcess(p, cmd, msg1);
                                            }
                                        }
                                    }
                                    break;
                                case MsgSource.OutPrePEQ:
                                case MsgSource.OutPreMRP:
                                case MsgSource.OutPutPEQ:
                                    foreach (int n in product.Link.GetGroup(dg, tvmF.value1))
                                    {
                                        // A pass edit is mirrored between the output-pre PEQ form
                                        // and the morphing form of the same channel, and only when
                                        // the other group is enabled.
                                        if (cmd == MSG_TYPE.PEQ_PASS) 
                                        {
                                            if (p.source == MsgSource.OutPreMRP && groupOutPre.Enable)
                                            {
                                                groupOutPre.listForm[n].MessageProcess(p, cmd, msg);
                                            }
                                            if (p.source == MsgSource.OutPrePEQ && groupOutMrp.Enable)
                                            {
                                                groupOutMrp.listForm[n].MessageProcess(p, cmd, msg);
                                            }
                                        }
                                        // The sender already holds the new value, so only the
                                        // other linked channels get the original message.
                                        if (n != tvmF.value1 && null != listForm && n < listForm.Count)
                                        {
                                            listForm[n].MessageProcess(p, cmd, msg);
                                        }
                                        // Mute and reset both update General's mute for the linked
                                        // channel; a reset sends 0 as the mute value, so a reset
                                        // channel also shows as unmuted there.
                                        if (cmd == MSG_TYPE.PEQ_MUTE || cmd == MSG_TYPE.PEQ_REST)
                                        {
                                            //从机通道联动 主机 实际通道
                                            float mute = cmd == MSG_TYPE.PEQ_MUTE ? tvmF.value2 : 0;
                                            TwoValueMessage<int, float> msg1 = new TwoValueMessage<int, float>(n, mute);
                                            groupGenerl.form.MessageProcess(p, MSG_TYPE.PEQ_MUTE, msg1);
                                        }
                                        if (oper != PEQOPerator.None || cmd == MSG_TYPE.PEQ_REST)
                                        {
                                            FourValueMessage<int, int, int, float> msg1 = new FourValueMessage<int, int, int, float>((int)dg, n, (int)oper, tvmF.value2);
                                            groupGain__.form.MessageProcess(p, cmd, msg1);
                                        }
                                        if (cmd == MSG_TYPE.PEQ_DELY || cmd == MSG_TYPE.PEQ_REST)
                                        {
                                            FourValueMessage<int, int, int, float> msg1 = new FourValueMessage<int, int, int, float>((int)dg, n, 302, tvmF.value2);
                                            groupDelay_.form.MessageProcess(p, cmd, msg1);
                                        }
                                    }
                                    break;
                                // DEQ edits only reach the other linked DEQ forms; the gain and
                                // delay pages are not updated.
                                case MsgSource.OutPutDEQ:
                                    {
                                        int[] ns = product.Link.GetGroup(dg, tvmF.value1);
                                        List<FormBase> lst = groupOutDEQ.listForm;
                                        foreach (int n in ns)
                                        {
                                            if (n < lst.Count && n != tvmF.value1)
                                            {
                                                lst[n].MessageProcess(p, cmd, msg);
                                            }
                                        }
                                        break;
                                    }
                                // Limiter edits use the Limitr link grouping, which can differ
                                // from the OutMid grouping used for LMT_PARA.
                                case MsgSource.Limit:
                                    foreach (int n in product.Link.GetGroup(DestGrop.Limitr, tvmF.value1))
                                    {
                                        if (n != tvmF.value1 && n < groupLimit_.listForm.Count)
                                        {
                                            groupLimit_.listForm[n].MessageProcess(p, cmd, msg);
                                        }
                                    }
                                    break;
                            }
                            return result;
                        }
                        else 
                        {
                            // From the gain or delay pages: value1 is the group, value2 the
                            // channel, value3 the operator and value4 the value; the channel forms
                            // get a two-value (channel, value) message built from these.
                            FourValueMessage<int, int, int, float> tvmFA = msg as FourValueMessage<int, int, int, float>;
                            if (null != tvmFA)
                            {
                                dg = (DestGrop)tvmFA.value1;
                                GetList(dg, ref listForm);
                                TwoValueMessage<int, float> tvmF1 = new TwoValueMessage<int, float>(tvmFA.value2, tvmFA.value4);
                                foreach (int n in product.Link.GetGroup(dg, tvmFA.value2))
                                {
                                    if (n < listForm.Count)
                                    {
                                        listForm[n].MessageProcess(p, cmd, tvmF1);
                                        // A mute on an output channel also goes to General so its
                                        // mute display stays in step.
                                        if (cmd == MSG_TYPE.PEQ_MUTE && dg == DestGrop.OutMid) { groupGenerl.form.MessageProcess(p, cmd, tvmF1); }
                                        // Linked channels other than the source get the fader
                                        // change on the page that sent it, so OnlyGain moves
                                        // linked gain faders and OnlyDelay moves linked delay
                                        // faders.
                                        if (n != tvmFA.value2)
                                        { 
                                            FourValueMessage<int, int, int, float> fvf = new FourValueMessage<int, int, int, float>((int)dg, n, tvmFA.value3, tvmFA.value4);
                                            if (p.source == MsgSource.OnlyGain ) { groupGain__.form.MessageProcess(p, cmd, fvf); }
                                            if (p.source == MsgSource.OnlyDelay) { groupDelay_.form.MessageProcess(p, cmd, fvf); }
                                        }
                                    }
                                }
                            }
                            return result;
                        }
                    }
                case MSG_TYPE.PEQ_LATE:
                    // The payload is a channel index; both the morphing form and the output-pre
                    // form of that channel are told.
                    OneValueMessage<int> fdm = msg as OneValueMessage<int>;
                    if (null != fdm)
                    {
                        groupOutMrp.listForm[fdm.value].MessageProcess(p, cmd, msg);
                        groupOutPre.listForm[fdm.value].MessageProcess(p, cmd, msg);
                    }
                    break;
                #endregion
                case MSG_TYPE.PEQ_FTEN:
                case MSG_TYPE.PEQ_FTCO:
                case MSG_TYPE.PEQ_FTF0:
                case MSG_TYPE.PEQ_FTQS:
                case MSG_TYPE.PEQ_FTGA:
                    {
                        // Filter edits carry (channel, band, value); the type check lets any other
                        // payload fall through without forwarding.
                        if (!(msg is ThreeValueMessage<int, int, float>)) { break; }
                        ThreeValueMessage<int, int, float> tvmDISE = msg as ThreeValueMessage<int, int, float>;
                        GetList(p.source, ref listForm, ref dg);
                        List<FormBase> listLimit = null;
                        List<FormBase> listDeq = null;
                        // Limiter and DEQ sources also get their own lists, so their linked forms
                        // are updated alongside whatever GetList resolved.
                        if (p.source == MsgSource.Limit) { listLimit = groupLimit_.listForm; }
                        if (p.source == MsgSource.OutPutDEQ) { listDeq = groupOutDEQ.listForm; }
                        if (null != listForm || null != listLimit || null != listDeq)
                        {
                            // Each linked channel except the source itself gets the edit, and
                            // every list index is checked against that list's count first.
                            foreach (int n in product.Link.GetGroup(dg, tvmDISE.value1))
                            {
                                if (n != tvmDISE.value1)
                                {
                                    if (null != listDeq && n < listDeq.Count)
                                    {
                                        listDeq[n].MessageProcess(p, cmd, msg);
                                    }
                                    if (null != listForm && n < listForm.Count)
                                    {
                                        ((FormBase)listForm[n]).MessageProcess(p, cmd, msg);
                                    }
                                    if (null != listLimit && n < listLimit.Count)
                                    {
                                        listLimit[n].MessageProcess(p, cmd, msg);
                                    }
                                }
                            }
                        }
                        break;
                    }
                //辅助EQ频响曲线刷新
                case MSG_TYPE.PEQ_FTRC:
                    {
                        // A response curve is only shared among output PEQ channels, through the
                        // OutMid link grouping, skipping the sender.
                        ThreeValueMessage<int, int, double[]> tvmDAHN = msg as ThreeValueMessage<int, int, double[]>;
                        if (null != tvmDAHN)
                        {
                            listForm = groupOutPEQ.listForm;
                            foreach (int n in product.Link.GetGroup(DestGrop.OutMid, tvmDAHN.value1))
                            {
                                if (n < listForm.Count && n != tvmDAHN.value1)
                                {
                                    listForm[n].MessageProcess(p, cmd, msg);
                                }
                            }
                        }
                        break;
                    }
                case MSG_TYPE.PEQ_MORP:
                    {
                        #region 变形曲线组值变动
                        // Morph group changes are accepted only from the morphing pages and go to
                        // the output-pre form of the same channel after a bounds check.
                        if (p.source != MsgSource.OutPreMRP)
                        {
                            break;
                        }
                        OneValueMessage<int> ovm = msg as OneValueMessage<int>;
                        if (null != ovm && ovm.value < groupOutPre.listForm.Count)
                        {
                            groupOutPre.listForm[ovm.value].MessageProcess(p, cmd, msg);
                        }
                        break; 
                        #endregion
                    }
                case MSG_TYPE.PEQ_WAVE:
                    {
                        #region 低音炮测试信号波形图显示
                        // Waveforms go to every other channel in the source's list regardless of
                        // links, skipping the sender's own index in value1.
                        if (!(msg is ThreeValueMessage<int, int, WaveChan>)) { break; }
                        ThreeValueMessage<int, int, WaveChan> tvmDISE = (ThreeValueMessage<int, int, WaveChan>)msg;
                        GetList(p.source, ref listForm, ref dg);
                        if (null != listForm)
                        {
                            for (int i = 0; i < listForm.Count; i++)
                            {
                                if (i != tvmDISE.value1)
                                {
                                    listForm[i].MessageProcess(p, cmd, msg);
                                }
                            }
                        }
                        break; 
                        #endregion
                    }
                case MSG_TYPE.DEQ_ATCK:
                case MSG_TYPE.DEQ_RELS:
                case MSG_TYPE.DEQ_THRS:
                case MSG_TYPE.DEQ_RATO:
                    {
                        #region DEQ
                        // DEQ dynamics edits are linked only when they come from the DEQ pages;
                        // value1 is the sending channel and is skipped.
                        if (!(msg is ThreeValueMessage<int, int, float>)) { break; }
                        ThreeValueMessage<int, int, float> tvmDDE = msg as ThreeValueMessage<int, int, float>;
                        GetList(p.source, ref listForm, ref dg);
                        if (p.source == MsgSource.OutPutDEQ)
                        {
                            foreach (int n in product.Link.GetGroup(dg, tvmDDE.value1))
                            {
                                if (n != tvmDDE.value1)
                                {
                                    groupOutDEQ.listForm[n].MessageProcess(p, cmd, msg);
                                }
                            }
                        } 
                        #endregion
                        break;
                    }
                case MSG_TYPE.LMT_PARA:
                    {
                        // Limiter parameter edits reach the other limiter channels in the OutMid
                        // link group that are within the list's range.
                        if (msg is ThreeValueMessage<int, int, float>)
                        {
                            ThreeValueMessage<int, int, float> tvmFLT = msg as ThreeValueMessage<int, int, float>;
                            foreach (int n in product.Link.GetGroup(DestGrop.OutMid, tvmFLT.value1))
                            {
                                if (n != tvmFLT.value1 && n < groupLimit_.listForm.Count)
                                {
                                    groupLimit_.listForm[n].MessageProcess(p, cmd, msg);
                                }
                            }
                        }
                        break;
                    }
                // FIR display requests are handled by the parent, so they are only passed up.
                case MSG_TYPE.SHOW_FIR_HN:
                    {
                        if (null != MessageEvent)
                        {
                            MessageEvent(p, cmd, msg);
                        }
                        break;
                    }
                case MSG_TYPE.REMOTE_Sleep:
                    {
                        groupInfo__.form.MessageProcess(p, cmd, msg);
                        break;
                    }
                case MSG_TYPE.PAST:
                    {
                        #region Paste粘贴功能
                        // Paste first asks the parent for clipboard data through MessageEvent,
                        // passing an empty one-value message; that same instance is what the
                        // linked forms receive afterwards.
                        try 
                        {
                            OneValueMessage<object> ovmd = new OneValueMessage<object>(null);
                            if (MessageEvent != null) { MessageEvent(p, MSG_TYPE.PAST, ovmd); }
                            // The incoming payload must carry the target channel; if the cast
                            // fails, the catch below ends the paste quietly.
                            int ch = ((OneValueMessage<int>)msg).value;
                            switch (p.source)
                            {
                                // Input PEQ paste uses the Router link grouping: every linked
                                // channel first gets the original message and then, in a second
                                // pass, the clipboard data.
                                case MsgSource.IntMidPEQ:
                                    listForm = groupIntMid.listForm;
                                    foreach (int n in product.Link.GetGroup(DestGrop.Router, ch))
                                    {
                                        if (n < listForm.Count)
                                        {
                                            listForm[n].MessageProcess(p, cmd, msg);
                                        }
                                    }
                                    foreach (int n in product.Link.GetGroup(DestGrop.Router, ch))
                                    {
                                        if (n < listForm.Count)
                                        {
                                            listForm[n].MessageProcess(p, cmd, ovmd);
                                        }
                                    }
                                    break;
                                case MsgSource.OutPrePEQ:
                                     {
                                        List<FormBase> lst = groupOutPre.listForm;
                                        foreach (int n in product.Link.GetGroup(DestGrop.OutPre, ch))
                                        {
                                            if (n < lst.Count)
                                            {
                                                lst[n].MessageProcess(p, cmd, ovmd);
                                            }
                                        }
                                        break;
                                     }
                                case MsgSource.OutPutPEQ:
                                    listForm = groupOutPEQ.listForm;
                                    foreach (int n in product.Link.GetGroup(DestGrop.OutMid, ch))
                                    {
                                        if (n < listForm.Count)
                                        {
                                            listForm[n].MessageProcess(p, cmd, ovmd);
                                        }
                                    }
                                    break;
                                case MsgSource.OutPutDEQ:
                                    {
                                        List<FormBase> lst = groupOutDEQ.listForm;
                                        foreach (int n in product.Link.GetGroup(DestGrop.OutMid, ch))
                                        {
                                            if (n < lst.Count)
                                            {
                                                lst[n].MessageProcess(p, cmd, ovmd);
                                            }
                                        }
                                        break;
                                    }
                                // A scheme paste fills the output PEQ, DEQ and limiter forms of
                                // that one channel, without link expansion.
                                case MsgSource.Schme:
                                     groupOutPEQ.listForm[ch].MessageProcess(p, cmd, ovmd);
                                    groupOutDEQ.listForm[ch].MessageProcess(p, cmd, ovmd);
                                    groupLimit_.listForm[ch].MessageProcess(p, cmd, ovmd);
                                    break;
                                case MsgSource.IntPstPEQ:
                            case MsgSource.OutPreMRP:
                                   break;
                            }
                        }
                        catch { }
                        break;
                        #endregion
                    }
                case MSG_TYPE.PAST_PEQ:
                    {
                        #region PEQPaste粘贴功能
                        // Paste into the PEQ section only; the parent is asked for the data as
                        // with PAST, then each linked channel of the resolved list receives it.
                        try
                        {
                            OneValueMessage<object> ovmd = new OneValueMessage<object>(null);
                            if (MessageEvent != null) { MessageEvent(p, MSG_TYPE.PAST, ovmd); }
                            int ch = ((OneValueMessage<int>)msg).value;
                            // DEQ pages use the OutMid link grouping; the break inside the try
                            // leaves the switch, so the generic path below is skipped.
                            if (p.source == MsgSource.OutPutDEQ)
                            {
                                {
                                    List<FormBase> lst = groupOutDEQ.listForm;
                                    foreach (int n in product.Link.GetGroup(DestGrop.OutMid, ch))
                                    {
                                        if (n < lst.Count)
                                        {
                                            lst[n].MessageProcess(p, cmd, ovmd);
                                        }
                                    }
                                    break;
                                }
                            }
                            GetList(p.source, ref listForm, ref dg);
                            int[] ns = product.Link.GetGroup(dg, ch);
                            if (null != listForm)
                            {
                                foreach (int n in ns)
                                {
                                    if (n < listForm.Count)
                                    {
                                        listForm[n].MessageProcess(p, cmd, ovmd);
                                    }
                                }
                            }
                        }
                        catch { }
                        break;
                        #endregion
                    }
                // A copy request from a page is passed up to the parent, relabelled as PAST with
                // the original payload.
                case MSG_TYPE.PAST_REQUEST:
                    {
                        #region 复制请求
                        if (MessageEvent != null)
                        {
                            MessageEvent(p, MSG_TYPE.PAST, msg);
                        }
                        break;
                        #endregion
                    }
                case MSG_TYPE.LINK_GROUP:
                    {
                        #region 编队操作
                        // Link changes go to every form of the source's list, which must be a
                        // FormPEQ; with a null list nothing is forwarded.
                        GetList(p.source, ref listForm, ref dg);
                        if (listForm != null)
                        {
                            foreach (FormBase form in listForm) { ((FormPEQ)form).MessageProcess(p, cmd, msg); }
                            // Inside the non-null list check, a Link-source message with a
                            // byte-array payload also loads value3 into the product's link table
                            // through ArryToData.
                            if (p.source == MsgSource.Link && msg is ThreeValueMessage<int, int, byte[]>)
                            {
                                ThreeValueMessage<int, int, byte[]> tvmInt = msg as ThreeValueMessage<int, int, byte[]>;
                                product.Link.ArryToData(tvmInt.value3);
                            }
                        }
                        break; 
                        #endregion
                    }
            }
            return result;
        }

        /// <summary>
        /// On resize, nested tab controls inside the top-level pages are resized; tabControlProd
        /// itself follows the form through its Anchor.
        /// </summary>
        private void FormDSP_SizeChanged(object sender, EventArgs e)
        {
            Control_SizeChanged(tabControlProd);
        }

        /// <summary>
        /// Recursive: each TabControl placed directly on a page is set to the page size plus 4 by 8
        /// pixels, and its own pages are then handled the same way.
        /// </summary>
        private void Control_SizeChanged(TabControl tab)
        {
            foreach (TabPage page in tab.TabPages) 
            { 
                foreach (Control control in page.Controls)
                {
                    TabControl tb;
                    if ((tb = control as TabControl) != null)
                    {
                        tb.Size = page.Size + new Size(4, 8);
                        Control_SizeChanged(tb);
                    }
                }
            }
        }

        private void PageScheme_DoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handler given to the scheme and mixer forms as jumpPage: MixNM selects the router tab,
        /// and the channel codes ask the matching group to select channel page ch.
        /// </summary>
        private void JumpPage(PageClass page)
        {
            switch (page.name)
            {
                case ButtonFuncCode.MixNM: { tabControlProd.SelectedTab = groupMixer_.page; }; break;
                case ButtonFuncCode.IntEnv: { groupIntEnv.SelectIndex(page.ch); }; break;
                case ButtonFuncCode.IntMid: { groupIntMid.SelectIndex(page.ch); }; break;
                case ButtonFuncCode.IntPst: { groupIntPst.SelectIndex(page.ch); }; break;
                case ButtonFuncCode.OutPre: { groupOutPre.SelectIndex(page.ch); }; break;
                case ButtonFuncCode.OutPut: { groupOutPEQ.SelectIndex(page.ch); }; break;
                case ButtonFuncCode.Limiter: { groupLimit_.SelectIndex(page.ch); }; break;
            }
        }

        /// <summary>
        /// Refresh button: does nothing while a worker is still running or for a virtual product;
        /// otherwise runs the PaName operation for preset 0 on a new thread.
        /// </summary>
        private void BtnRef_Click(object sender, EventArgs e)
        {
            if (IsBusy()) { return; }
            if (product.EntityState == EntityState.Virtual) { return; }
            opearBase.Init(product, 0, ParaOpCode.PaName, null, null);
            thread = new Thread(opearBase.PresetOpearAll);
            // IsBusy shows the thread name in its message, so each operation names its thread.
            thread.Name = "刷新";
            thread.Start();
        }

        private void ImportSchme()
        {
        }

        private void ExportSchme()
        {
        }

        //读取方案
        private void CallPara(int pa)
        {
            if (IsBusy()) { return; }
            if (product.EntityState != EntityState.Remote) 
            { 
                return; 
            }
            opearBase.Init(product, pa, ParaOpCode.CallPreset, null, null);
            thread = new Thread(opearBase.PresetOpearAll);
            thread.Name = Resource.LoadPreset;
            thread.Start();
        }

        //存储方案
        private void SavePara(int pa)
        {
            if (IsBusy()) { return; }

            if (product.EntityState != EntityState.Remote)
            {
                return;
            }
            opearBase.Init(product, pa, (PublicVar.LoadPreset ? ParaOpCode.CallPreset : ParaOpCode.SavePreset), null, null);
            thread = new Thread(opearBase.PresetOpearAll);
            thread.Name = Resource.SavePreset;
            thread.Start();
        }

        //加载
        private void ImptPara(int pa)
        {
            if (IsBusy()) { return; }
            opearBase.Init(product, pa, ParaOpCode.ImptPreset, null, null);
            if (opearBase.ParaImport()) { return; }
            if (product.EntityState != EntityState.Remote)
            {
                return;
            }
            thread = new Thread(opearBase.PresetOpearAll);
            thread.Name = Resource.ImportPreset;
            thread.Start();
        }

        /// <summary>
        /// Export: an empty file name, such as after a cancelled dialog, stops before anything
        /// starts; the chosen path is stored on the operator before the thread is created.
        /// </summary>
        private void ExptPara(int pa)
        {
            if (IsBusy()) { return; }
            SaveFileDialog sfd = new SaveFileDialog() { Filter = Resource.PresetFile };
            sfd.ShowDialog();
            string file = sfd.FileName;
            if (null == file || file == "") {  return;  }

            opearBase.Init(product, pa, ParaOpCode.PaExpt, null, null);
            opearBase.FileName = file;
            thread = new Thread(opearBase.PresetOpearAll);
            thread.Name = Resource.ExportPreset;
            thread.Start();
        }

        /// <summary>
        /// 调高内部 预设内容
        /// </summary>
        /// <param name="msg"></param>
        private void CallParaDefault(string msg)
        {
            PresetRecordDspd prd = PresetFilesDspd.GetPresetData("FileName", msg + ".preset");
            if (null == prd) { return; }
            byte[] arry = prd.FileContent;
            // The stored content must be exactly DspdParaArea.Size bytes; any other length is
            // ignored.
            if (null == arry || arry.Length != DspdParaArea.Size) { return; }
            ProductDspd prod = product as ProductDspd;
            if (null == prod) { return; }
            // The bytes are first parsed into a scratch area; a non-empty string from ArryToData
            // stops the load, so the product's live area is only overwritten with data that
            // parsed.
            DspdParaArea pa = new DspdParaArea();
            Buffer.BlockCopy(arry, 0, pa.arry, 0, DspdParaArea.Size);
            if (!string.IsNullOrEmpty(pa.ArryToData())) { return; }
            Buffer.BlockCopy(arry, 0, prod.paraArea.arry, 0, DspdParaArea.Size);
            prod.paraArea.ArryToData();
            prod.SchmeMode = prd.SchmeMode;
            // Two fixed text fragments are stripped from the preset name; for example "IC 1_Main
            // Lim" becomes "Main".
            prod.paraArea.name3 = prod.paraArea.name3.Replace("IC 1_", "").Replace(" Lim", "");
            // A virtual product has no device to write to, so the name goes into slot 0 and the
            // pages are rebuilt and the preset tab is shown at once.
            if (prod.EntityState == EntityState.Virtual)
            {
                prod.paraName[0] = prod.paraArea.name3;
                ParaUpdata();
                tabControlProd.SelectedTab = groupPreset.page;
                return;
            }
            // For any other product the name goes into the currently selected preset slot, and
            // SaCaPreset runs on a worker thread with msg passed to Init.
            prod.paraName[(int)prod.state.preset] = prod.paraArea.name3;
            opearBase.Init(product, (int)prod.state.preset, ParaOpCode.SaCaPreset, msg, null);
            thread = new Thread(opearBase.PresetOpearAll);
            thread.Name = Resource.ImportPreset;
            thread.Start();
        }

        /// <summary>
        /// Loads environment pa in the background, for remote products only; the environment Init
        /// overload puts pa third, after a fixed 0.
        /// </summary>
        private void CallEnvr(int pa)
        {
            if (IsBusy()) { return; }
            if (product.EntityState != EntityState.Remote)
            {
                return;
            }
            opearBase.Init(product, 0, pa, ParaOpCode.CallEnvr);
            thread = new Thread(opearBase.PresetOpearAll);
            thread.Name = Resource.LoadEnvr;
            thread.Start();
        }

        /// <summary>
        /// Stores the device environment into slot pa in the background, for remote products only.
        /// </summary>
        private void SaveEnvr(int pa)
        {
            if (IsBusy()) { return; }
            if (product.EntityState != EntityState.Remote)
            {
                return;
            }
            opearBase.Init(product, 0, pa, ParaOpCode.SaveEnvr);
            thread = new Thread(opearBase.PresetOpearAll);
            thread.Name = Resource.SaveEnvr;
            thread.Start();
        }

        /// <summary>
        /// Environment import mirrors ImptPara: EnvrImport runs first, and only when it returns
        /// false does a remote product continue on a worker thread.
        /// </summary>
        private void ImptEnvr(int pa)
        {
            if (IsBusy()) { return; }
            opearBase.Init(product, 0, pa, ParaOpCode.ImptEnvr);
            if (opearBase.EnvrImport()) { return; }
            if (product.EntityState != EntityState.Remote)
            {
                return;
            }
            thread = new Thread(opearBase.PresetOpearAll);
            thread.Name = Resource.ImportEnvr;
            thread.Start();
        }

        /// <summary>
        /// Environment export asks for a target file, returns on an empty name, then runs EvExpt
        /// for slot pa on a new thread.
        /// </summary>
        private void ExptEnvr(int pa)
        {
            if (IsBusy()) { return; }
            SaveFileDialog sfd = new SaveFileDialog() { Filter = Resource.EnvrFile };
            sfd.ShowDialog();
            string file = sfd.FileName;
            if (null == file || file == "") { return; }
            opearBase.Init(product, 0, pa, ParaOpCode.EvExpt);
            opearBase.FileName = file;
            thread = new Thread(opearBase.PresetOpearAll);
            thread.Name = Resource.ExportPreset;
            thread.Start();
        }

        /// <summary>
        /// Treats any thread not in the Stopped state as busy and tells the user which operation is
        /// still running; with no thread started yet it returns false.
        /// </summary>
        private bool IsBusy()
        {
            if (null != thread && thread.ThreadState != ThreadState.Stopped)
            {
                MessageBoxEx.Show(string.Format("{0}[{1}]{2}", Resource.Operation, thread.Name, Resource.WaitCompletion));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Disposes the designer container; the page forms are child controls, so base.Dispose
        /// takes them down with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a tab control anchored on all four sides and placed at (-4,-2), so it
        /// hangs slightly past the 1051 by 630 client area; SizeChanged is hooked here for the
        /// nested tab resizing.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControlProd = new SyveTro.TabControlEx1();
            this.tabControlProd.SuspendLayout();
            this.SuspendLayout();
            this.tabControlProd.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tabControlProd.BorderColor = Color.FromArgb(100, 100, 100);
            this.tabControlProd.HeaderBackColor = Color.FromArgb(28, 27, 23);
            this.tabControlProd.HeadSelectedBackColor = Color.Green;
            this.tabControlProd.HeadSelectedBorderColor = Color.DarkGray;
            this.tabControlProd.ItemSize = new Size(48, 25);
            this.tabControlProd.Location = new Point(0, 0);
            this.tabControlProd.Name = "tabControlProd";
            this.tabControlProd.SelectedIndex = 0;
            this.tabControlProd.Location = new Point(-4, -2);
            this.tabControlProd.Size = new Size(1052, 631);
            this.tabControlProd.TabIndex = 0;
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(28, 27, 23);
            this.ClientSize = new Size(1051, 630);
            this.Controls.Add(this.tabControlProd);
            this.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDSP";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Form1";
            this.SizeChanged += new EventHandler(this.FormDSP_SizeChanged);
            this.tabControlProd.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Signature used by BusyShow, BusyHide and ParaUpdata to call themselves again through
        /// Invoke.
        /// </summary>
        private delegate void VoidFuncVoid();
    }
}
