using System.Threading;
using System.Windows.Forms;
using WindowsFormsDSP.Communication;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP
{
    public abstract partial class ProductDspBase : ProductInterface
    {
        /// <summary>
        /// True once the parameters have been read from the device (PresetOpearDspd.ParaUpData).
        /// </summary>
        public bool IsInited;

        /// <summary>
        /// The device operation started from a message; one runs at a time.
        /// </summary>
        private Thread thread;

        #region ProductInterface
        public abstract float GetDelayMax(DestGrop dest, int mod_id, int chan);
        public abstract void UpdataGain(DestGrop dest, int mod_id, int chan, GainOp op);
        public abstract void UpdataFilter(DestGrop dest, int mod_id, int chan, int FtIndex);
        public abstract void UpdataFir(DestGrop dest, int mod_id, int chan, int op);
        public abstract void UpdataRmsl(int mod_id, int chan);
        public abstract void UpdataPeak(int mod_id, int chan);
        public abstract void UpdataDamp(int mod_id, int chan);
        public abstract void UpdataMixer(int mod_id, int no);
        public abstract void UpdataCali(int mod_id, int no);
        public abstract void UpdataSleep();
        public abstract void UpdataStandby();
        public abstract void UpdataEnvIdent();
        public abstract void RemoteToVirtual();
        public abstract void Identify();
        public abstract bool ImportMcu();
        #endregion

        /// <summary>
        /// Only DSPD devices have a device page (FormDSP) and a preset operator.
        /// </summary>
        public virtual bool CheckSuport(out string err)
        {
            err = null;
            if (DspClass == DspClass.DSPD)
            {
                return true;
            }
            err = string.Format("未能处理的DSP型号:{0}", DspClass);
            return false;
        }

        /// <summary>
        /// Starts a preset operation on a worker thread, as the device page does. end runs when it
        /// is over, or at once when it cannot start.
        /// </summary>
        protected bool StartOpear(int preset, ParaOpCode op, string file, VoidFuncVoidEvent end, string name)
        {
            if (DspClass != DspClass.DSPD || (thread != null && thread.ThreadState != ThreadState.Stopped))
            {
                end?.Invoke();
                return false;
            }
            PresetOpearBase opear = new PresetOpearDspd();
            opear.Init(this, preset, op, null, null);
            opear.FileName = file;
            opear.end = end;
            if (op == ParaOpCode.ImptPreset && opear.ParaImport())
            {
                end?.Invoke();
                return false;
            }
            // Export also runs offline, as on the device page.
            if (op != ParaOpCode.PaExpt && EntityState != EntityState.Remote)
            {
                end?.Invoke();
                return false;
            }
            thread = new Thread(opear.PresetOpearAll);
            thread.Name = name;
            thread.Start();
            return true;
        }

        public override int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
        {
            switch (cmd)
            {
                case MSG_TYPE.PROD_INIT:
                    // Added to the workspace: read the device's parameters.
                    StartOpear(0, ParaOpCode.InitDevice, null, null, "Init");
                    break;
                case MSG_TYPE.M_PACK:
                    {
                        // A finished pack tells whether the device answers.
                        Pack pack = (msg as OneValueMessage<Pack>)?.value;
                        if (pack == null)
                        {
                            break;
                        }
                        bool leave = pack.Error == PackError.ErrorNoRes || pack.Error == PackError.ErrorTimeOver;
                        if (pack.Error != PackError.None && !leave)
                        {
                            break;
                        }
                        if (Leave != leave)
                        {
                            Leave = leave;
                            LineChanged();
                        }
                        break;
                    }
                case MSG_TYPE.IMPORT:
                    {
                        int preset = PresetOf(msg, out VoidFuncVoidEvent end);
                        StartOpear(preset, ParaOpCode.ImptPreset, null, end, Resource.ImportPreset);
                        break;
                    }
                case MSG_TYPE.EXPORT:
                    {
                        int preset = PresetOf(msg, out VoidFuncVoidEvent end);
                        SaveFileDialog sfd = new SaveFileDialog() { Filter = Resource.PresetFile };
                        sfd.ShowDialog();
                        string file = sfd.FileName;
                        if (string.IsNullOrEmpty(file))
                        {
                            end?.Invoke();
                            break;
                        }
                        StartOpear(preset, ParaOpCode.PaExpt, file, end, Resource.ExportPreset);
                        break;
                    }
                case MSG_TYPE.STORE:
                    {
                        int preset = PresetOf(msg, out VoidFuncVoidEvent end);
                        StartOpear(preset, ParaOpCode.SavePreset, null, end, Resource.SavePreset);
                        break;
                    }
                case MSG_TYPE.LOAD:
                    {
                        int preset = PresetOf(msg, out VoidFuncVoidEvent end);
                        StartOpear(preset, ParaOpCode.CallPreset, null, end, Resource.LoadPreset);
                        break;
                    }
                case MSG_TYPE.PAST:
                    {
                        // Workspace paste: the value is the copied parameter area.
                        ParaAreaBass source = (msg as OneValueMessage<object>)?.value as ParaAreaBass;
                        if (source == null || ParaArea == null || source.GetType() != ParaArea.GetType())
                        {
                            break;
                        }
                        ParaArea.Set(source, out string tips, out string errr);
                        if (!string.IsNullOrEmpty(tips + errr))
                        {
                            MessageBoxEx.Show(tips + errr);
                        }
                        if (!string.IsNullOrEmpty(errr))
                        {
                            break;
                        }
                        ParaPasted();
                        break;
                    }
                case MSG_TYPE.PAST_PEQPAGE:
                    {
                        // A newly linked channel takes a copy of the source channel: the pages of
                        // its link group paste it, as for an imported channel.
                        var fv = msg as FourValueMessage<DestGrop, int, int, object>;
                        ChanPara para = fv?.value4 as ChanPara;
                        if (para == null)
                        {
                            break;
                        }
                        (form as FormBase)?.MessageProcess(p, MSG_TYPE.IMPORT, new TwoValueMessage<int, ChanPara>(fv.value3, para));
                        break;
                    }
            }
            return 0;
        }

        /// <summary>
        /// Tells the views that the online or busy state changed.
        /// </summary>
        protected void LineChanged()
        {
            MessageEvent?.Invoke(new P2P(MsgSource.Product), MSG_TYPE.PROD_LINE, new OneValueMessage<ProductBase>(this));
        }

        /// <summary>
        /// Sends a pasted parameter area on, and shows it.
        /// </summary>
        protected virtual void ParaPasted()
        {
        }

        /// <summary>
        /// Preset number of a workspace or group message: OneValueMessage&lt;int&gt; or
        /// TwoValueMessage&lt;int, VoidFuncVoidEvent&gt; carrying what to call at the end.
        /// </summary>
        private static int PresetOf(BaseMessage msg, out VoidFuncVoidEvent end)
        {
            end = null;
            if (msg is TwoValueMessage<int, VoidFuncVoidEvent> two)
            {
                end = two.value2;
                return two.value1;
            }
            OneValueMessage<int> one = msg as OneValueMessage<int>;
            return one == null ? 0 : one.value;
        }
    }
}
