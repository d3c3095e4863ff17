using System.Collections.Generic;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP.Communication
{
    /// <summary>
    /// One preset or environment operation on a device, run on a worker thread: Init sets what to
    /// do, PresetOpearAll (one device) or PresetManage (batch, reporting through para) does it.
    /// Step methods return true to stop the chain.
    /// </summary>
    public abstract class PresetOpearBase
    {
        public ProductDspBase pd_dest;
        public ProductDspBase pd_sour;
        public int parano;
        public int envrno;
        public ParaOpCode opear;
        public string error;
        public string FileName;
        public bool suc;
        public VoidFuncVoidEvent end;
        public PresetManagePara para;
        /// <summary>
        /// Bits 0 to 3: the presets a batch write sends.
        /// </summary>
        public int WriteParaFlag;

        /// <summary>
        /// tag, when a PresetManagePara, is the batch that reports progress; a null tag keeps the
        /// batch of an operation that re-initialises itself.
        /// </summary>
        public void Init(ProductDspBase prod, int preset, ParaOpCode op, string file, object tag)
        {
            pd_dest = prod;
            parano = preset;
            opear = op;
            FileName = file;
            error = null;
            suc = false;
            if (tag is PresetManagePara)
            {
                para = (PresetManagePara)tag;
                pd_sour = para.pd_sour;
            }
        }

        public void Init(ProductDspBase prod, int preset, int envr, ParaOpCode op)
        {
            Init(prod, preset, op, null, null);
            envrno = envr;
        }

        /// <summary>
        /// Waits, without a timeout, until every pack has its answer or error (the queues end each
        /// pack). True when a pack could not be queued.
        /// </summary>
        public bool Wait(List<Pack> pks)
        {
            return Wait(pks, 0, null);
        }

        /// <summary>
        /// Wait that reports the share of packs done through para.delegateProgress.
        /// </summary>
        public bool Wait(List<Pack> pks, int sid, string text)
        {
            if (pks == null || pks.Count == 0 || pks.Contains(null))
            {
                error += Resource.Interrupted + "\n";
                return true;
            }
            for (int i = 0; i < pks.Count; i++)
            {
                pks[i].ManualEvent.WaitOne();
                if (text != null)
                {
                    para?.delegateProgress?.Invoke(sid, string.Format("{0} {1}%", text, (i + 1) * 100 / pks.Count));
                }
            }
            return false;
        }

        /// <summary>
        /// Asks the user before the operation; true cancels it. Nothing to ask here.
        /// </summary>
        public virtual bool ParaDialog()
        {
            return false;
        }

        /// <summary>
        /// Loads a preset file into the device's data; true ends the import. This base holds no
        /// preset format.
        /// </summary>
        public virtual bool ParaImport()
        {
            return true;
        }

        /// <summary>
        /// Loads an environment file; true ends the import. This base holds no environment area.
        /// </summary>
        public virtual bool EnvrImport()
        {
            return true;
        }

        public abstract void PresetOpearAll();

        public abstract void PresetManage();
    }
}
