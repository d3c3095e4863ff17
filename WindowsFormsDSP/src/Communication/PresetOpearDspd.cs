/*
 * Runs preset operations for a DSP device: per-device steps that save, load, read, export, import
 * and refresh one of its four presets, and a batch job that writes or reads all four presets plus
 * MCU firmware, with progress reported per device. The per-device flow in PresetOpearAll checks
 * its inputs, asks for confirmation and a password, then runs each step in a fixed order. Each
 * step acts only when its bit is set in opear, and returns true to stop the chain or false to let
 * it go on. The steps share the device's paraArea byte array, the preset number parano, the error
 * text and the haveProgram and cache flags, so a later step sees what an earlier one left there.
 * Device writes go to storage slot 4 first and are then saved into the target preset, and each
 * transfer is checked by comparing locally computed CRC-16 values with those the device reports.
 */
using DPAM_SDK;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using WindowsFormsDSP.Communication;
using WindowsFormsDSP.SQLite.Dspd;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP.Communication
{
    /// <summary>
    /// Every step method follows the base class's convention: true means stop and report, false
    /// means continue. Inputs such as pd_dest, parano, opear and FileName are fields set before a
    /// run.
    /// </summary>
    public class PresetOpearDspd : PresetOpearBase
    {
        /// <summary>
        /// Set by ParaImport and ParaRead to whether a stored program record matches the preset's
        /// program CRC; ParaUpData warns when it is false. It starts true, so a run that never
        /// looks it up raises no warning.
        /// </summary>
        private bool haveProgram = true;
        /// <summary>
        /// Returns false when pd_dest is a ProductDspd and parano is 0 to 3, after adjusting opear.
        /// Otherwise it sets error and returns true, which makes PresetOpearAll skip every step and
        /// only show the error.
        /// </summary>
        private bool Check()
        {
            if (pd_dest != null && pd_dest is ProductDspd && parano >= 0 && parano <= 3)
            {
                ProductDspd pd = pd_dest as ProductDspd;
                // An export writes paraArea.arry, so the array must hold the wanted preset. For a
                // virtual device or the active preset the current values are packed into it; for
                // any other preset PaRead is added, so ParaRead fetches that preset from the
                // device first.
                if ((opear & ParaOpCode.PaExpt) != 0)
                {
                    if (pd.EntityState == EntityState.Virtual)
                    {
                        pd.paraArea.UpDataToArry();
                    }
                    else if (pd.state.preset == parano)
                    {
                        pd.paraArea.UpDataToArry();
                    }
                    else
                    {
                        opear |= ParaOpCode.PaRead;
                    }
                }
                // A virtual device has no hardware, so the flags for steps that talk to the device
                // are cleared, including a PaRead added just above; PaExpt is left set.
                if (pd.EntityState == EntityState.Virtual)
                {
                    opear &= ~ParaOpCode.PaSave;
                    opear &= ~ParaOpCode.PaRead;
                    opear &= ~ParaOpCode.First;
                    opear &= ~ParaOpCode.PaCall;
                    opear &= ~ParaOpCode.PaName;
                    opear &= ~ParaOpCode.PCRead;
                    opear &= ~ParaOpCode.ImptPreset;
                }
                return false;
            }
            error = "参数错误";
            return true;
        }

        /// <summary>
        /// Loads a preset file chosen through ImportPreset into the device's working area for
        /// preset parano. Returns true when the import is cancelled or fails, and false once the
        /// data is applied and the form is refreshed.
        /// </summary>
        public override bool ParaImport()
        {
            ProductDspd pd = pd_dest as ProductDspd;
            ImExportBinary ee = new ImExportBinary();
            switch (ee.ImportPreset())
            {
                case ImExResult.Sucessful:
                    {
                        // The bytes are decoded into a scratch DspdParaArea first, so a file with
                        // errors is rejected before the device's paraArea is touched.
                        DspdParaArea PA = new DspdParaArea();
                        Buffer.BlockCopy(ee.tag as byte[], 0, PA.arry, 0, DspdParaArea.Size);
                        string err = PA.ArryToData();
                        if (!string.IsNullOrEmpty(err))
                        {
                            error = error + "检查到以下错误，导入取消。\n" + err;
                            MessageBox.Show(error, "Error", MessageBoxButtons.OK);
                            return true;
                        }
                        // The program CRC is looked up as four upper-case hex digits under the
                        // CRCB key, e.g. 0x1A2B becomes "1A2B". When no record matches, the user
                        // must press OK to go on; any other answer cancels the import.
                        if (PresetFilesDspd.GetPresetData("CRCB", PA.crcProg.ToString("X04")) != null)
                        {
                            haveProgram = true;
                        }
                        else
                        {
                            haveProgram = false; StringBuilder sb = new StringBuilder();
                            sb.Append(Resource.Device + ":" + pd.DspMode + " "+ (string.IsNullOrEmpty(pd.Alias) ? pd.AmpMode : pd.Alias) + " " + pd.Sn + " \n");
                            sb.Append(Resource.PresetNotSuitable + "\n");
                            sb.Append(Resource.PresetCase + "\n");
                            sb.Append(Resource.SoureImport + "\n");
                            if (MessageBoxEx.Show(sb.ToString(), Resource.Tips, MessageBoxButtons.OKCancel) != DialogResult.OK)
                            {
                                return true;
                            }
                        }
                        // Only after validation and confirmation is the buffer copied into the
                        // device's own area and decoded. The preset's name is taken from name3,
                        // and limits are enforced before the form redraws.
                        Buffer.BlockCopy(ee.tag as byte[], 0, pd.paraArea.arry, 0, DspdParaArea.Size);
                        pd.paraArea.ArryToData();
                        pd.paraName[parano] = pd.paraArea.name3.Clone() as string;
                        pd.CheckLimit();
                        if (pd.form != null && !pd.form.IsDisposed)
                        {
                            ((FormDSP)pd.form).ParaUpdata();
                        }
                        return false;
                    }
                case ImExResult.Cancel:
                    return true;
                case ImExResult.Error:
                    MessageBox.Show(ee.message.Clone() as string);
                    return true;
                default: return true;
            }
        }
        /// <summary>
        /// Runs only for exports. When the preset is locked it asks for the password, and returns
        /// true, which stops the chain, unless the user confirms the dialog with OK.
        /// </summary>
        public bool ParaLockedDialog()
        {
            if ((opear & ParaOpCode.PaExpt) == 0)
            {
                return false;
            }
            ProductDspd pd = pd_dest as ProductDspd;
            Locked locked;
            // The active preset's lock data is already in paraArea. For another preset, the look
            // region is read from that preset's storage and parsed; a failed read stops the chain.
            if (parano == pd.state.preset)
            {
                locked = pd.paraArea.locked;
            }
            else
            {
                uint addr = (uint)DspdParaArea.Table.look.addres;
                ushort nums = (ushort)DspdParaArea.Table.look.length;
                List<Pack> pks = PackDspd.NewPackStorageArea(pd, parano, addr, nums, OpCode.Read);
                if (Wait(pks))
                { return true; }
                locked = new DspdLocked();
                (locked as DspdLocked).Set(pks[0].respPart.Orders[0].data, 0);
            }
            if (!locked.Key)
            {
                return false;
            }
            // The UI culture is set before the form is built, so its resources use the chosen
            // language; the preset number shown to the user is parano + 1.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(PublicVar.Language);
            DialogResult result = new FormPassWordVerify(Resource.PasswordProtected + "!\n" + string.Format(Resource.PasswordPresetVerify, parano + 1), locked.pwcrc).ShowDialog();
            return DialogResult.OK != result;
        }
        /// <summary>
        /// When First is set, waits one second, requests status, then points parano at the device's
        /// active preset so the later steps work on that preset.
        /// </summary>
        private bool First()
        {
            if ((opear & ParaOpCode.First) == 0)
            {
                return false;
            }
            ProductDspd pd = pd_dest as ProductDspd;
            Thread.Sleep(1000);
            List<Pack> pks = PackDspd.NewPackStatus(pd);
            if (Wait(pks))
            { return true; }
            parano = pd.state.preset;
            return false;
        }
        /// <summary>
        /// Writes paraArea.arry to preset parano only when the device's CRC for that preset differs
        /// from the local one. A failed write is added to error, but false is still returned, so
        /// the chain goes on.
        /// </summary>
        public bool ParaSave()
        {
            ProductDspd pd = pd_dest as ProductDspd;
            bool wait = true;
            if ((opear & ParaOpCode.PaSave) == 0)
            {
                return false;
            }
            pd.paraArea.UpDataToArry();
            // The CRC covers all Size bytes, including the trailing CRC field, and is compared
            // with the device's RCRC over the same range.
            ushort crc = CRC.CRC16_1021(0, pd.paraArea.arry, 0, DspdParaArea.Size);
            List<Pack> pks = PackDspd.NewPackStorageArea(pd, parano, 0, (ushort)DspdParaArea.Size, OpCode.RCRC);
            if (Wait(pks))
            { return wait; }
            // If the CRC read reports an error, rcrc becomes crc + 1, which cannot equal crc even
            // after the ushort wrap (0xFFFF + 1 gives 0). The data is then treated as different
            // and written.
            ushort rcrc = (ushort)(pks[0].Error == 0 ? BitConverter.ToUInt16(pks[0].respPart.Orders[0].data, 0) : crc + 1);
            if (crc == rcrc)
            {
                return false;
            }
            // Data is staged in slot 4 first: each pass reads slot 4's CRC and writes slot 4 only
            // while it differs. num counts mismatches, so there are at most three checks and two
            // writes. For example, three failed checks leave num at 3 and break with the slot
            // still wrong, which the read-back below then reports.
            int num = 0;
            while (true)
            {
                pks = PackDspd.NewPackStorageArea(pd, 4, 0, (ushort)DspdParaArea.Size, OpCode.RCRC);//预设4用于程序烧写
                if (Wait(pks))
                { return wait; }
                rcrc = (ushort)(pks[0].Error == 0 ? BitConverter.ToUInt16(pks[0].respPart.Orders[0].data, 0) : crc + 1);
                if (crc == rcrc || ++num >= 3)
                {
                    break;
                }
                pks = PackDspd.NewPackStorageArea(pd, 4, 0, (ushort)DspdParaArea.Size, OpCode.Writ);
                if (Wait(pks))
                { return wait; }
            }
            // The save command for parano is sent, and its last pack is polled every 10 ms until
            // it reaches EndResponse.
            pks = PackDspd.NewPackSavePreset(pd, parano, 0);
            while (pks[pks.Count - 1].Status != PackStatus.EndResponse) { Thread.Sleep(10); }
            // The saved preset is read back by CRC, and a mismatch adds a failure message to
            // error.
            pks = PackDspd.NewPackStorageArea(pd, parano, 0, (ushort)DspdParaArea.Size, OpCode.RCRC);
            if (Wait(pks))
            { return wait; }
            rcrc = (ushort)(pks[0].Error == 0 ? BitConverter.ToUInt16(pks[0].respPart.Orders[0].data, 0) : crc + 1);
            if (crc != rcrc)
            {
                error += string.Format("预设【{0}】写入失败\n", parano + 1);
            }
            // A result box is shown only when PaSave is the sole flag; combined operations leave
            // reporting to error.
            if (opear==ParaOpCode.PaSave) 
            {
                MessageBox.Show(string.Format("正在使用的预设【{0}】\n写入预设【{1}】\n", pd.state.preset + 1, parano + 1) + (crc == rcrc ? "写入成功" : "写入失败"));
            }
            return false;
        }
        /// <summary>
        /// Reads the preset names from the device when PaName is set; the result of Wait decides
        /// whether the chain stops.
        /// </summary>
        public bool ParaName()
        {
            if ((opear & ParaOpCode.PaName) == 0)
            {
                return false;
            }
            ProductDspd pd = pd_dest as ProductDspd;
            List<Pack> pks = PackDspd.NewPackStorageAreaNameRead(pd);
            return Wait(pks);
        }
        /// <summary>
        /// Loads preset parano on the device, then reads status and sets parano to the preset the
        /// device reports as active, so ParaRead and later steps use that one. If the first pack of
        /// the load command reports an error, an error is added and the chain stops.
        /// </summary>
        public bool ParaCall()
        {
            ProductDspd pd = pd_dest as ProductDspd;
            if ((opear & ParaOpCode.PaCall) == 0)
            {
                return false;
            }
            List<Pack> pks = PackDspd.NewPackCallPreset(pd, (byte)parano);
            if (Wait(pks))
            { return true; }
            if (pks[0].Error != 0)
            {
                error += string.Format("载入预设【{0}】失败!!!", parano + 1);
                return true;
            }
            pks = PackDspd.NewPackStatus(pd);
            if (Wait(pks))
            { return true; }
            parano = pd.state.preset;
            return false;
        }
        /// <summary>
        /// Brings paraArea.arry in line with preset parano on the device. It uses the stored CRC
        /// field to skip reading when the local copy already matches.
        /// </summary>
        public bool ParaRead()
        {
            if ((opear & ParaOpCode.PaRead) == 0)
            {
                return false;
            }
            ProductDspd pd = pd_dest as ProductDspd;
            // The CRC stored in the local array at the crcs field is compared with the same field
            // read from the device; if they are equal, the local data is taken as current.
            ushort crc = BitConverter.ToUInt16(pd.paraArea.arry, DspdParaArea.Table.crcs.addres);
            List<Pack> pks = PackDspd.NewPackStorageArea(pd, parano, (uint)DspdParaArea.Table.crcs.addres, (ushort)DspdParaArea.Table.crcs.length, OpCode.Read);
            if (Wait(pks))
            { return true; }
            if (pks[0].Error != 0)
            {
                error += string.Format("{0}【{1}】CRCStop {2}", Resource.PresetRead, parano + 1, Resource.Error);
                return true;
            }
            ushort rcrc = BitConverter.ToUInt16(pks[0].respPart.Orders[0].data, 0);
            if (crc == rcrc)
            {
                return false;
            }
            // The device's CRC of the program region selects a stored program file. When one is
            // found, it fills the whole local array, so the program region need not be read.
            TableRecord trd = DspdParaArea.Table.prog;
            pks = PackDspd.NewPackStorageArea(pd, parano, (uint)trd.addres, (ushort)trd.length, OpCode.RCRC);
            if (Wait(pks))
            { return true; }
            if (pks[0].Error != 0)
            {
                error += string.Format("{0}【{1}】Program CRC {2}", Resource.PresetRead, parano + 1, Resource.Error);
                return true;
            }
            ushort crcProg = BitConverter.ToUInt16(pks[0].respPart.Orders[0].data, 0);
            PresetRecordDspd prd = PresetFilesDspd.GetPresetData("CRCB", crcProg.ToString("X04"));
            if (prd == null)
            {
                haveProgram = false;
            }
            else
            {
                Buffer.BlockCopy(prd.FileContent, 0, pd.paraArea.arry, 0, DspdParaArea.Size);
                haveProgram = true;
            }
            // Each pass recomputes the CRC over all but the last two bytes of the local array and
            // compares it with the device's stored CRC. The loop reads at most twice: after a
            // mismatch at num 0 or 1 it reads again, and a mismatch at num 2 ends with an error.
            for (int num = 0; ; num++)
            {
                crc = CRC.CRC16_1021(0, pd.paraArea.arry, 0, DspdParaArea.Size - 2);
                if (crc == rcrc)
                {
                    return false;
                }
                if (num >= 2)
                {
                    break;
                }
                // With a program file, only two ranges are read: the one starting at name0 with a
                // length equal to prog's address, and the one from sram to the end. The program
                // bytes from the file are kept. Without a file, the whole area is read.
                if (haveProgram)
                {
                    pks.Clear();
                    pks.AddRange(PackDspd.NewPackStorageArea(pd, parano, (uint)DspdParaArea.Table.name0.addres, (ushort)DspdParaArea.Table.prog.addres, OpCode.Read));
                    pks.AddRange(PackDspd.NewPackStorageArea(pd, parano, (uint)DspdParaArea.Table.sram.addres, (ushort)(DspdParaArea.Size - DspdParaArea.Table.sram.addres), OpCode.Read));
                }
                else
                {
                    pks = PackDspd.NewPackStorageArea(pd, parano, 0, (ushort)DspdParaArea.Size, OpCode.Read);
                }
                if (Wait(pks))
                { return true; }
            }
            error += string.Format("{0}【{1}】数据{2}", Resource.PresetRead, parano + 1, Resource.Error);
            return true;
        }
        /// <summary>
        /// When PCRead is set, compares the device's cache with the para region of the preset data,
        /// and reads the cache into paraArea.cache until its CRC matches. It sets CacheNew when the
        /// two differ and CacheSuc once the cache is read correctly; ParaUpData uses both.
        /// </summary>
        private bool CacheRead()
        {
            if ((opear & ParaOpCode.PCRead) == 0)
            {
                return false;
            }
            ProductDspd pd = pd_dest as ProductDspd;
            List<Pack> pks = PackDspd.NewPackCache(pd, 0, (ushort)DspdParaArea.Table.para.length, OpCode.RCRC);
            if (Wait(pks))
            { return true; }
            if (pks[0].Error != 0)
            {
                error += "缓存校验读失败";
                return true;
            }
            ushort rcrc = BitConverter.ToUInt16(pks[0].respPart.Orders[0].data, 0);
            // The para region is copied into cache first, so when the device cache already equals
            // the preset, the loop below does no read.
            Buffer.BlockCopy(pd.paraArea.arry, DspdParaArea.Table.para.addres, pd.paraArea.cache, 0, DspdParaArea.Table.para.length);
            if (CRC.CRC16_1021(0, pd.paraArea.cache, 0, DspdParaArea.Table.para.length) != rcrc)
            {
                CacheNew = true;
            }
            int num = 0;
            while (CRC.CRC16_1021(0, pd.paraArea.cache, 0, DspdParaArea.Table.para.length) != rcrc)
            {
                // After three checks and two reads the cache is given up: CacheSuc stays false,
                // so ParaUpData keeps the preset data.
                if (num++ >= 2)
                {
                    MessageBox.Show("缓存数据读失败!\n请重新载入预设");
                    return false;
                }
                pks = PackDspd.NewPackCache(pd, 0, (ushort)DspdParaArea.Table.para.length, OpCode.Read);
                if (Wait(pks))
                { return true; }
            }
            CacheSuc = true;
            return false;
        }
        /// <summary>
        /// Set only by CacheRead; ParaUpData applies the cache to the preset data only when both
        /// are true.
        /// </summary>
        private bool CacheSuc = false, CacheNew = false;
        /// <summary>
        /// Final step: decodes paraArea.arry into settings for the operations that need it, reports
        /// decode errors, sets suc and refreshes the device form. InitDevice, PaName and SavePreset
        /// match only when opear equals them exactly, while PaCall matches as a bit.
        /// </summary>
        public bool ParaUpData()
        {
            ProductDspd pd = pd_dest as ProductDspd;
            string info = null;
            bool flag = false;
            if (opear == ParaOpCode.InitDevice)//初始化
            {
                pd.IsInited = true;
                // When the device cache was read and differs from the preset, the cache replaces
                // the para region. The last two bytes are then rewritten with the CRC of the rest,
                // so the array stays consistent with its own CRC field.
                if (CacheSuc && CacheNew)
                {
                    Buffer.BlockCopy(pd.paraArea.cache, 0, pd.paraArea.arry, DspdParaArea.Table.para.addres, DspdParaArea.Table.para.length);
                    Array.Copy(BitConverter.GetBytes(CRC.CRC16_1021(0, pd.paraArea.arry, 0, DspdParaArea.Size - 2)), 0, pd.paraArea.arry, DspdParaArea.Size - 2, 2);
                    info = pd.paraArea.ArryToData();
                }
                else
                {
                    info = pd.paraArea.ArryToData();
                }
                pd.CheckLimit();
                flag = true;
            }
            if ((opear & ParaOpCode.PaCall) != 0)//装载
            {
                info = pd.paraArea.ArryToData();
                pd.CheckLimit();
                flag = true;
            }
            if (ParaOpCode.PaName == opear)
            {
                flag = true;
            }
            if (ParaOpCode.SavePreset == opear)
            {
                pd.paraName[parano] = pd.paraArea.name3;
                flag = true;
            }
            // Any other operation ends here without setting suc or refreshing the form.
            if (!flag)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(info))
            {
                MessageBox.Show("载入预设错误如下\n" + info);
            }
            suc = true;
            // The program warning is skipped for imports, because ParaImport has already asked the
            // user about a missing program.
            if (opear!=ParaOpCode.ImptPreset && !haveProgram)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(Resource.Device + ":" + pd.DspMode + " " + (string.IsNullOrEmpty(pd.Alias) ? pd.AmpMode : pd.Alias) + " " + pd.Sn + " \n");
                sb.Append(Resource.PresetNotSuitable + "\n");
                sb.Append(Resource.PresetCase + "\n");
                MessageBoxEx.Show(sb.ToString(), Resource.Tips, MessageBoxButtons.OK);
            }
            if (pd.form != null && !pd.form.IsDisposed)
            {
                ((FormDSP)pd.form).ParaUpdata();
            }
            return false;
        }
        /// <summary>
        /// Writes the whole paraArea.arry to FileName, replacing any existing file. Check and
        /// ParaRead have already loaded the chosen preset into the array.
        /// </summary>
        public bool ParaExport()
        {
            if ((opear & ParaOpCode.PaExpt) == 0)
            {
                return false;
            }
            FileStream fs = new FileStream(FileName, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            ProductDspd pd = pd_dest as ProductDspd;
            bw.Write(pd.paraArea.arry);
            bw.Flush();
            bw.Close();
            bw.Dispose();
            fs.Close();
            fs.Dispose();
            return false;
        }
        /// <summary>
        /// Runs the per-device flow on the calling thread. The steps are chained with &amp;&amp;,
        /// so the first one that returns true skips the rest. The order matters: First and ParaCall
        /// set parano before the read, ParaRead fills the array before the export, CacheRead
        /// follows the read, and ParaUpData applies everything last.
        /// </summary>
        public override void PresetOpearAll()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(PublicVar.Language);
            ProductDspd pd = null;
            // tag stays true when Check fails; pd is then still null, so BusyHide is not called
            // below.
            bool tag = true;
            if (!Check())
            {
                tag = false;
                pd = pd_dest as ProductDspd;
                // ParaDialog and ParaLockedDialog run before the busy indicator is shown; either
                // one returning true ends the flow.
                if (!ParaDialog() && !ParaLockedDialog())
                {
                    pd.BusyShow();
                    if (!First()
                        && !ParaSave()
                        && !ParaCall()
                        && !ParaRead()
                        && !ParaExport()
                        && !CacheRead()
                        && !ParaName()
                        && !ParaUpData())
                    {
                        // When every step returns false, the busy indicator is hidden and end is
                        // called without showing error.
                        pd.BusyHide();
                        end?.Invoke();
                        return;
                    }
                }
            }

            // Reached when Check failed, a dialog was declined, or a step stopped the chain.
            if (!string.IsNullOrEmpty(error))
            {
                MessageBox.Show(error);
            }
            if (!tag)
            {
                pd.BusyHide();
            }
            end?.Invoke();
        }
        /// <summary>
        /// Batch job for one device. It either writes the selected presets, and optionally MCU
        /// firmware, from pd_sour to pd_dest, or reads all four presets into a file. Progress and
        /// the end of the job are reported through para's delegates, keyed by the device's SID.
        /// </summary>
        public override void PresetManage()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(PublicVar.Language);
            ProductDspd pd = pd_dest as ProductDspd;
            ProductDspd ps = pd_sour as ProductDspd;
            List<Pack> pks = null;

            // Virtual or departed devices are reported as interrupted without sending anything.
            if (pd.EntityState == EntityState.Virtual)
            {
                para?.delegateProgress?.Invoke(pd.SID, Resource.Interrupted + "," + Resource.Removed);
                para?.delegateOperStop?.Invoke(pd.SID);
                return;
            }
            if (pd.Leave)
            {
                para?.delegateProgress?.Invoke(pd.SID, Resource.Interrupted + "," + Resource.Offline);
                para?.delegateOperStop?.Invoke(pd.SID);
                return;
            }
            bool flagMcu = false;
            bool flagRes = false;
            string strRst = "";
            //读取模块信息
            pks = PackDspd.NewPackReadBuild(pd);
            Wait(pks);
            // Work runs only if the first build-info pack has no error; otherwise the
            // not-responding message at the end is reported. UID and Cnd are copied for SetUID
            // below.
            if (pks[0].Error == 0)
            {
                string UID = pd.Build.UID.Clone() as string;
                string Cnd = pd.Build.Cnd.Clone() as string;
                pd.BusyShow();
                if ((opear & ParaOpCode.EnWrite) != 0)
                {
                    bool resMCU = false;
                    // The loop variable para shadows the para field, so the field is reached as
                    // this.para inside these loops. Bit n of WriteParaFlag selects preset n; e.g.
                    // 0b0101 writes the presets shown to the user as 1 and 3.
                    for (byte para = 0; para < 4; para++)
                    {
                        if ((WriteParaFlag & (1 << para)) != 0)
                        {
                            string strPara = string.Format("{0}{1}", Resource.PresetWrite, para + 1);
                            this.para?.delegateProgress?.Invoke(pd.SID, strPara + "...");
                            Buffer.BlockCopy(ps.paraArry[para].arry, 0, pd.paraArea.arry, 0, DspdParaArea.Size);
                            // Each selected preset is copied into paraArea.arry, and its CRC is
                            // compared with the device's slot; only a preset that differs is
                            // staged.
                            ushort ccrc = CRC.CRC16_1021(0, pd.paraArea.arry, 0, (ushort)DspdParaArea.Size);
                            pks = PackDspd.NewPackStorageArea(pd, para, 0, (ushort)DspdParaArea.Size, OpCode.RCRC);
                            Wait(pks);
                            ushort rcrc = (ushort)(pks[0].Error == 0 ? BitConverter.ToUInt16(pks[0].respPart.Orders[0].data, 0) : ccrc + 1);
                            if (ccrc != rcrc)
                            {
                                // Same staging as in ParaSave: slot 4 is checked and written until
                                // it matches, with at most two writes. If the slot still differs,
                                // the whole job ends.
                                for (int o = 0; ; )
                                {
                                    pks = PackDspd.NewPackStorageArea(pd, 4, 0, (ushort)DspdParaArea.Size, OpCode.RCRC);//预设4用于程序烧写
                                    Wait(pks);
                                    rcrc = (ushort)(pks[0].Error == 0 ? BitConverter.ToUInt16(pks[0].respPart.Orders[0].data, 0) : ccrc + 1);
                                    if (ccrc == rcrc || ++o >= 3) { break; }
                                    pks = PackDspd.NewPackStorageArea(pd, 4, 0, (ushort)DspdParaArea.Size, OpCode.Writ);
                                    Wait(pks, pd.SID, strPara);
                                }
                                if (ccrc != rcrc)
                                {
                                    this.para?.delegateProgress?.Invoke(pd.SID, Resource.Interrupted + "," + strPara + " " + Resource.Error);
                                    this.para?.delegateOperStop?.Invoke(pd.SID);
                                    pd.BusyHide();
                                    return;
                                }
                                // Writing the active preset sets flagRes, so the device reloads
                                // that preset afterwards.
                                if (para == pd.state.preset) { flagRes = true; }
                                pks = PackDspd.NewPackSavePreset(pd, para, 0);
                                Wait(pks);
                                // Later selected presets whose source data has the same CRC are
                                // saved from the same staged data with the two save commands
                                // below, each polled every 10 ms until done. When the outer loop
                                // reaches them, their device CRC already matches, so they are
                                // skipped.
                                for (int n = para + 1; n < 4; n++)
                                {
                                    if ((WriteParaFlag & (1 << n)) != 0 && ps.paraArry[n] != null && CRC.CRC16_1021(0, ps.paraArry[n].arry, 0, DspdParaArea.Size) == ccrc)
                                    {
                                        pks = PackDspd.NewPackSavePreset(pd, para, 1);
                                        while (pks[pks.Count - 1].Status != PackStatus.EndResponse) { Thread.Sleep(10); }

                                        pks = PackDspd.NewPackSavePreset(pd, n, 0);
                                        while (pks[pks.Count - 1].Status != PackStatus.EndResponse) { Thread.Sleep(10); }
                                        if (n == pd.state.preset) { flagRes = true; }
                                    }
                                }
                            }
                        }
                    }
                    // The firmware is cloned from the source, and SetUID is called with the
                    // device's UID and Cnd. Blocks are written, and later verified, only when
                    // SetUID returns false.
                    if ((opear & ParaOpCode.FlagMcu) != 0)
                    {
                        string strMCU = Resource.McuWrite;
                        this.para?.delegateProgress?.Invoke(pd.SID, strMCU + "...");
                        pd.mcu = ps.mcu.Clone() as ProductMcu;
                        resMCU = pd.mcu.SetUID(UID, Cnd);
                        if (!resMCU)
                        {
                            pks = PackDspd.NewPackMcuAreaRCRC(pd, 0, pd.mcu.Size);
                            Wait(pks);
                            List<Order> ord = new List<Order>();
                            foreach (Pack p in pks) { ord.AddRange(p.respPart.Orders); }
                            pks.Clear();
                            // Each response order carries a block address and length. Subtracting
                            // the base address (AddrAvr__ when the image is at most 0x20000 bytes,
                            // otherwise Addr32F__) gives the offset into arry_mcu, and only blocks
                            // whose CRC differs are queued for writing.
                            foreach (var o in ord)
                            {
                                uint addr = o.opAddr - (pd.mcu.Size <= 0x20000 ? PackDspd.AddrAvr__ : PackDspd.Addr32F__);
                                ushort nums = o.nums;
                                ushort ccrc = CRC.CRC16_1021(0, pd.mcu.arry_mcu, (int)addr, nums);
                                ushort rcrc = BitConverter.ToUInt16(o.data, 0);
                                if (ccrc != rcrc)
                                {
                                    pks.AddRange(PackDspd.NewPackMcuArea(pd, addr, nums, OpCode.Writ));
                                }
                            }
                            Wait(pks, pd.SID, strMCU);
                        }
                    }
                    // Verification pass: each selected preset's source CRC is compared again with
                    // the device's, and failures are collected in strRst without stopping.
                    for (byte para = 0; para < 4; para++)
                    {
                        if ((WriteParaFlag & (1 << para)) != 0)
                        {
                            string strPara = string.Format("{0}{1}", Resource.PresetVerify, para + 1);
                            this.para?.delegateProgress?.Invoke(pd.SID, strPara + "...");
                            ushort ccrc = CRC.CRC16_1021(0, ps.paraArry[para].arry, 0, (ushort)DspdParaArea.Size);
                            pks = PackDspd.NewPackStorageArea(pd, para, 0, (ushort)DspdParaArea.Size, OpCode.RCRC);
                            Wait(pks);
                            ushort rcrc = (ushort)(pks[0].Error == 0 ? BitConverter.ToUInt16(pks[0].respPart.Orders[0].data, 0) : ccrc + 1);
                            if (ccrc != rcrc)
                            {
                                strRst += strPara + " " + Resource.Error;
                            }
                        }
                    }
                    // flagMcu starts true and is cleared by any block whose CRC differs. The MCU
                    // error is reported only when no preset error was collected.
                    if ((opear & ParaOpCode.FlagMcu) != 0 && !resMCU)
                    {
                        flagMcu = true;
                        string strMCU = Resource.McuVerify;
                        this.para?.delegateProgress?.Invoke(pd.SID, strMCU + "...");
                        pks = PackDspd.NewPackMcuAreaRCRC(pd, 0, pd.mcu.Size);
                        Wait(pks);
                        List<Order> ord = new List<Order>();
                        foreach (Pack p in pks) { ord.AddRange(p.respPart.Orders); }
                        for (int i = 0; i < ord.Count; i++)
                        {
                            uint addr = ord[i].opAddr - (pd.mcu.Size <= 0x20000 ? PackDspd.AddrAvr__ : PackDspd.Addr32F__);
                            ushort nums = ord[i].nums;
                            ushort ccrc = CRC.CRC16_1021(0, pd.mcu.arry_mcu, (int)addr, nums);
                            ushort rcrc = BitConverter.ToUInt16(ord[i].data, 0);
                            if (ccrc != rcrc)
                            {
                                flagMcu = false;
                            }
                        }
                        pd.mcu = null;
                        if (!flagMcu && string.IsNullOrEmpty(strRst))
                        {
                            strRst = strMCU + Resource.Error;
                        }
                    }
                    // A verified firmware write resets the device; otherwise, a written active
                    // preset is reloaded. In both cases flagInited keeps whether the device was
                    // initialised, so it can be initialised again afterwards.
                    bool flagInited = false;
                    if (flagMcu)
                    {
                        flagInited = pd.IsInited;
                        PackDspd.NewPackReset(pd);
                        // Inside this branch flagMcu is true, so c runs from 15 down to 1. At 15
                        // and 14 the loop only sleeps; from 13 on, each second it sends a status
                        // request and stops at the first one whose first pack has no error.
                        for (int c = flagMcu ? 16 : 8; --c > 0;)
                        {
                            this.para?.delegateProgress?.Invoke(pd.SID, $"{Resource.Reset} {Resource.Device} {c}S");
                            if (c > (flagMcu ? 13 : 5))
                            {
                                Thread.Sleep(1000);
                            }
                            else
                            {
                                pks = PackDspd.NewPackStatus(pd);
                                Thread.Sleep(1000);
                                if (pks[0].Error == 0)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else if (flagRes)
                    {
                        flagInited = pd.IsInited;
                        string strPres = $"{Resource.LoadPreset}{pd.state.preset + 1}...";
                        this.para?.delegateProgress?.Invoke(pd.SID, strPres);
                        pks = PackDspd.NewPackCallPreset(pd, pd.state.preset);//重载
                        Wait(pks);
                    }
                    // The device must answer status several times before the InitDevice run. t
                    // counts polls since the last failure, including the failed poll itself, and
                    // the loop exits when t reaches 3 or after 10 polls. E.g. fail, ok, ok gives t
                    // values 1, 2, 3 and exits.
                    if (flagInited)
                    {
                        this.para?.delegateProgress?.Invoke(pd.SID, Resource.Scan + " " + Resource.Device + "...");
                        int o, t;
                        for (o = 0, t = 0; o < 10 && t < 3; o++, t++)
                        {
                            pks = PackDspd.NewPackStatus(pd);
                            Thread.Sleep(1000);
                            if (pks[0].Error != 0)
                            {
                                t = 0;
                            }
                        }
                        // Calls Init with InitDevice, then runs PresetOpearAll on this same thread
                        // before the job reports its end.
                        if (t >= 3)
                        {
                            Init(pd, 0, ParaOpCode.InitDevice, null, null);
                            PresetOpearAll();
                        }
                    }
                    para?.delegateProgress?.Invoke(pd.SID, string.IsNullOrEmpty(strRst) ? Resource.WriteSuccess : strRst);
                    para?.delegateOperStop?.Invoke(pd.SID);
                    pd.BusyHide();
                    return;
                }
                else if ((opear & ParaOpCode.EnRead_) != 0)//读取
                {
                    // isReadWrite is set for the duration of the read. Each preset is read in full
                    // only when the CRC of its local copy in paraArry differs from the device's.
                    pd.isReadWrite = true;
                    pd.ParaArraySet(-1);
                    for (byte para = 0; para < 4; para++)
                    {
                        string strPara = string.Format("{0}{1}", Resource.PresetRead, para + 1);
                        this.para?.delegateProgress?.Invoke(pd.SID, strPara + "...");
                        ushort ccrc = CRC.CRC16_1021(0, pd.paraArry[para].arry, 0, (ushort)DspdParaArea.Size);
                        pks = PackDspd.NewPackStorageArea(pd, para, 0, (ushort)DspdParaArea.Size, OpCode.RCRC);
                        Wait(pks);
                        ushort rcrc = (ushort)(pks[0].Error == 0 ? BitConverter.ToUInt16(pks[0].respPart.Orders[0].data, 0) : ccrc + 1);
                        if (ccrc != rcrc)
                        {
                            pks = PackDspd.NewPackStorageArea(pd, para, 0, (ushort)DspdParaArea.Size, OpCode.Read);
                            Wait(pks, pd.SID, strPara);
                        }
                    }
                    // Verification pass: a preset that still differs is recorded in strRst. For a
                    // matching preset, the name3 bytes are decoded as UTF-8, NUL padding is
                    // removed, and the result is stored in paraName.
                    for (byte para = 0; para < 4; para++)
                    {
                        string strPara = string.Format("{0}{1}", Resource.PresetVerify, para + 1);
                        this.para?.delegateProgress?.Invoke(pd.SID, strPara + "...");
                        ushort ccrc = CRC.CRC16_1021(0, pd.paraArry[para].arry, 0, (ushort)DspdParaArea.Size);
                        pks = PackDspd.NewPackStorageArea(pd, para, 0, (ushort)DspdParaArea.Size, OpCode.RCRC);
                        Wait(pks);
                        ushort rcrc = (ushort)(pks[0].Error == 0 ? BitConverter.ToUInt16(pks[0].respPart.Orders[0].data, 0) : ccrc + 1);
                        if (ccrc != rcrc)
                        {
                            strRst += strPara + " CRC校验错误";
                        }
                        else//名称读取
                        {
                            ushort i = (ushort)DspdParaArea.Table.name3.addres;
                            ushort j = (ushort)DspdParaArea.Table.name3.length;
                            byte[] b = new byte[j];
                            Buffer.BlockCopy(pd.paraArry[para].arry, i, b, 0, j);
                            pd.paraName[para] = Encoding.UTF8.GetString(b).Replace("\0", "");
                        }
                    }
                    this.para?.delegateProgress?.Invoke(pd.SID, Resource.FileSave + "...");
                    // The XML file is written only if para.Folder exists. Its name is built from
                    // the device's modes, serial, alias and a timestamp down to milliseconds, and
                    // any doubled backslashes are collapsed.
                    if (System.IO.Directory.Exists(this.para?.Folder))
                    {
                        DateTime dt = DateTime.Now;
                        string strDT = $"{dt.Year:D4}{dt.Month:D2}{dt.Day:D2}_{dt.Hour:D2}{dt.Minute:D2}{dt.Second:D2}_{dt.Millisecond:D3}";
                        string xmlFile = string.Format(@"{0}\{1} {2} {3} {4} {5}.xml", this.para?.Folder, pd.DspMode, pd.AmpMode, pd.sn, pd.Alias, strDT).Replace(@"\\", @"\");
                        new ImExportXml().Export(pd, xmlFile);
                    }
                    // paraArry is released and isReadWrite is cleared before the result is
                    // reported.
                    pd.paraArry = null;
                    pd.isReadWrite = false;
                    this.para?.delegateProgress?.Invoke(pd.SID, string.IsNullOrEmpty(strRst) ? Resource.ReadSuccess : strRst);
                    this.para?.delegateOperStop?.Invoke(pd.SID);
                    pd.BusyHide();
                    return;
                }
                else
                {
                    // Neither EnWrite nor EnRead_ is set, so nothing is transferred.
                    this.para?.delegateProgress?.Invoke(pd.SID, Resource.NoAction);
                    this.para?.delegateOperStop?.Invoke(pd.SID);
                    pd.BusyHide();
                    return;
                }
            }
            // Reached only when the build-info read failed; BusyShow was not called on this path,
            // so nothing is hidden.
            this.para?.delegateProgress?.Invoke(pd.SID, Resource.Interrupted + "," + Resource.NotResp);
            this.para?.delegateOperStop?.Invoke(pd.SID);
        }
    }
}
