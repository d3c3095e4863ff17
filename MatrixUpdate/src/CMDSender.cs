/*
 * Builds binary command frames with LCommand and writes each one to both NetCilent.netCilent and
 * ComCilent.comCilent. The frames cover device scanning, putting the MCU or DSP into update mode,
 * sending firmware chunks, reading DSP code, and exporting or importing memory. Each builder picks
 * a frame length and a command code, sets the machine and device IDs, and lets LCommand pack any
 * payload. Two more helpers pass commands to another window through a window message that carries
 * a COPYDATASTRUCT, which is how progress reaches forms such as DSPReadForm.
 */
using CommLibrary;
using System;
using System.Diagnostics;
using System.Reflection;

namespace MatrixUpdate
{
    internal class CMDSender
    {
        /// <summary>
        /// Broadcasts a scan: 65535 in both ID fields equals FinalConst.SCAN_ALL_APID, and command
        /// 20 is FinalConst.CMD_RdDevInfo (0x14); the two-byte payload is a zero followed by the
        /// port byte.
        /// </summary>
        public static void sendCMD_scanDevicesID(byte port)
        {
            int llenth = 15;
            LCommand lcmder = new LCommand(llenth, 20);
            lcmder.ID_Machine = 65535;
            lcmder.Device_ID = 65535;
            byte[] cmddata = new byte[llenth];
            byte[] dataPort = new byte[2];
            dataPort[0] = 0;
            dataPort[1] = port;
            cmddata = lcmder.getPackage_withDataArray(dataPort);
            // The method name is read from the current stack frame only to label the logged bytes.
            MethodBase mb = new StackTrace().GetFrame(0).GetMethod();
            IPProces.printAryByte(mb.Name + ": command cmd byte:-- ", cmddata);
            NetCilent.netCilent.sendByte(cmddata);
            ComCilent.comCilent.sendByte(cmddata);
        }

        /// <summary>
        /// Command 239 is FinalConst.CMD_MCU_READY_PROGRAM (0xef).
        /// </summary>
        public static void sendCMD_MCU_EnterReady(int appID, int deviceID, int totalSegmentData)
        {
            int llenth = 17;
            LCommand lcmder = new LCommand(llenth, 239);
            lcmder.ID_Machine = appID;
            lcmder.Device_ID = deviceID;
            byte[] cmddata = new byte[llenth];
            byte[] dadaPackageNum = new byte[4];

            // The segment count is split into hundreds and remainder, e.g. 345 gives {3, 45};
            // counts of 25600 and up do not fit the first byte and are cut down by the byte cast.
            dadaPackageNum[0] = (byte)(((totalSegmentData) / 100));
            dadaPackageNum[1] = (byte)(((totalSegmentData) % 100));
            dadaPackageNum[2] = 1;
            dadaPackageNum[3] = 1;

            cmddata = lcmder.getPackage_withDataArray(dadaPackageNum);
            MethodBase mb = new StackTrace().GetFrame(0).GetMethod();
            IPProces.printAryByte(mb.Name + ": command cmd byte:-- ", cmddata);
            NetCilent.netCilent.sendByte(cmddata);
            ComCilent.comCilent.sendByte(cmddata);
        }

        /// <summary>
        /// Command 238 is FinalConst.CMD_MCU_IAP_Enter_IN_App (0xee); the frame has no payload.
        /// </summary>
        public static void sendCMD_MCU_GotoRest(ushort appID, ushort deviceID)
        {
            int llenth = 15;
            LCommand lcmder = new LCommand(llenth, 238);
            lcmder.ID_Machine = appID;
            lcmder.Device_ID = deviceID;
            byte[] cmddata = new byte[llenth];
            cmddata = lcmder.getPackage_withoutDataArray();
            IPProces.printAryByte("sendCMD_MCU_GotoRest command cmd byte:-- ", cmddata);
            NetCilent.netCilent.sendByte(cmddata);
            ComCilent.comCilent.sendByte(cmddata);
        }

        /// <summary>
        /// Command 242 is FinalConst.CMD_DSP_EnterUpdateBegin (0xf2); totalSeg uses the same
        /// hundreds/remainder split as sendCMD_MCU_EnterReady, e.g. 400 gives {4, 0}.
        /// </summary>
        public static void sendCMD_DSP_GotoRest(int appID, int deviceID, int totalSeg)
        {
            int llenth = 15;
            LCommand lcmder = new LCommand(llenth, 242);
            lcmder.ID_Machine = appID;
            lcmder.Device_ID = deviceID;
            byte[] cmddata = new byte[llenth];
            byte[] dadaPackageNum = new byte[2];
            dadaPackageNum[0] = (byte)(((totalSeg) / 100));
            dadaPackageNum[1] = (byte)(((totalSeg) % 100));
            cmddata = lcmder.getPackage_withDataArray(dadaPackageNum);
            IPProces.printAryByte("send cmd dsp goto reset command cmd byte:-- ", cmddata);
            NetCilent.netCilent.sendByte(cmddata);
            ComCilent.comCilent.sendByte(cmddata);
        }

        /// <summary>
        /// Command 243 is FinalConst.CMD_DSP_DO_PROGRAM; 1039 equals
        /// FinalConst.Firmware_DSP_TransLen, and the buffer and chunk index go to
        /// getPackage_withDataArray together.
        /// </summary>
        public static void sendCMD_DSP_FirmwareUpdate(int index, byte[] fileData, int appID, int deviceID)
        {
            int llenth = 1039;
            LCommand lcmder = new LCommand(llenth, 243);
            lcmder.ID_Machine = appID;
            lcmder.Device_ID = deviceID;
            byte[] cmddata = new byte[llenth];
            cmddata = lcmder.getPackage_withDataArray(fileData, index);
            IPProces.printAryByte("cmd DSP send byte send  dsp firmwareUpdate-- ", cmddata);
            NetCilent.netCilent.sendByte(cmddata);
            ComCilent.comCilent.sendByte(cmddata);
        }

        /// <summary>
        /// Command 240 is FinalConst.CMD_MCU_DO_PROGRAM; 1039 equals
        /// FinalConst.Firmware_MCU_TransLen.
        /// </summary>
        public static void sendCMD_MCU_FirmwareUpdate(int index, byte[] fileData, int appID, int deviceID)
        {
            int llenth = 1039;
            LCommand lcmder = new LCommand(llenth, 240);
            lcmder.ID_Machine = appID;
            lcmder.Device_ID = deviceID;
            byte[] cmddata = new byte[llenth];
            Debug.WriteLine("fileData.Length:" + fileData.Length);
            // Folds every byte together with XOR, e.g. {0x12, 0x34} gives 0x26; an empty fileData
            // throws at fileData[0] before any frame is sent.
            byte strCheck = fileData[0];
            for (int i = 0x01; i < fileData.Length; i++)
            {
                strCheck = (byte)(strCheck ^ fileData[i]);
            }
            cmddata = lcmder.getPackage_withDataArray(fileData, index);
            IPProces.printAryByte("sendCMD_MCU_FirmwareUpdate command cmd byte send MCU firmwareUpdate-- ", cmddata);
            NetCilent.netCilent.sendByte(cmddata);
            ComCilent.comCilent.sendByte(cmddata);
        }

        /// <summary>
        /// Command 244 is FinalConst.CMD_Read_DSPCode (0xf4); the two payload bytes are fixed.
        /// </summary>
        public static void sendCMD_DSP_FirmwareRead(int appID, int deviceID)
        {
            int llenth = 15;
            LCommand lcmder = new LCommand(llenth, 244);
            lcmder.ID_Machine = appID;
            lcmder.Device_ID = deviceID;
            byte[] cmddata = new byte[llenth];
            byte[] dataPackageNo = new byte[2];
            dataPackageNo[0] = 0x04;
            dataPackageNo[1] = 0x00;
            cmddata = lcmder.getPackage_withDataArray(dataPackageNo);
            IPProces.printAryByte("command cmd byte:-- ", cmddata);
            NetCilent.netCilent.sendByte(cmddata);
            ComCilent.comCilent.sendByte(cmddata);
        }

        /// <summary>
        /// Command 0x66 is FinalConst.CMD_MemoryExport; 13 equals FinalConst.MIN_LEN_PACK and the
        /// frame has no payload.
        /// </summary>
        public static void readExportAllMemory_toFile(int appID, int deviceID)
        {
            int llenth = 13;
            LCommand lcmder = new LCommand(llenth, 0x66);
            lcmder.ID_Machine = appID;
            lcmder.Device_ID = deviceID;
            byte[] cmddata = new byte[llenth];
            cmddata = lcmder.getPackage_withoutDataArray();
            IPProces.printAryByte("memory export to file command cmd byte:-- ", cmddata);
            NetCilent.netCilent.sendByte(cmddata);
            ComCilent.comCilent.sendByte(cmddata);
        }

        /// <summary>
        /// Command 0x69 is FinalConst.CMD_MemoryImport; the frame length and rData both use the
        /// 3019-byte block size, FinalConst.Meory_Per_Packeg_len.
        /// </summary>
        public static void sendCMD_ImportAllMemory(byte[] rData, int appID, int deviceID)
        {
            int llenth = 3019;
            LCommand lcmder = new LCommand(llenth, 0x69);
            lcmder.ID_Machine = appID;
            lcmder.Device_ID = deviceID;
            byte[] cmddata = new byte[llenth];
            cmddata = lcmder.getPackage_withDataMemory(rData);
            NetCilent.netCilent.sendByte(cmddata);
            ComCilent.comCilent.sendByte(cmddata);
        }

        public static void sendCMD_ImportMemory(int index)
        {
            byte[] rData = new byte[3019];
            // Takes the index-th 3019-byte block, e.g. index 2 copies bytes 6038 to 9056;
            // Array.Copy throws if m_meoryRead is shorter than (index + 1) * 3019.
            Array.Copy(XCoreData.coreData.m_meoryRead, index * 3019, rData, 0, 3019);
            sendCMD_ImportAllMemory(rData, XCoreData.coreData.APP_ID, XCoreData.coreData.Device_ID);
        }

        /// <summary>
        /// Returns without sending when tdata is null or when no window with class strClass exists.
        /// </summary>
        public static void sendMsgWithData(string strClass, int MSG, byte[] tdata, int hCMD, int lCMD)
        {
            if (tdata == null)
            {
                Debug.WriteLine("data is null array ,so return");
                return;
            }
            IntPtr ptr = MessageHelper.FindWindow(strClass, null);
            if (ptr == IntPtr.Zero)
            {
                Debug.WriteLine("No find the window,or the handle is null");
                return;
            }
            COPYDATASTRUCT cds = new COPYDATASTRUCT();
            cds.dLength = tdata.Length;
            // The receiver reads these two words back: DSPReadForm switches on preWph and uses
            // preWpl as the package index.
            cds.preWph = hCMD;
            cds.preWpl = lCMD;
            // The bytes are copied to unmanaged memory so that hData is a raw pointer; the block
            // is freed as soon as SendMessage returns.
            IntPtr ptrDataArray = System.Runtime.InteropServices.Marshal.AllocHGlobal(tdata.Length);
            cds.hData = ptrDataArray;
            System.Runtime.InteropServices.Marshal.Copy(tdata, 0, cds.hData, tdata.Length);
            MessageHelper.SendMessage(ptr, MSG, IntPtr.Zero, ref cds);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrDataArray);
        }

        public static void sendMsgWithoutData(string strClass, int MSG, int hCMD, int lCMD)
        {
            IntPtr ptr = MessageHelper.FindWindow(strClass, null);
            if (ptr == IntPtr.Zero)
            {
                Debug.WriteLine("No find the window,or the handle is null");
                return;
            }
            // dLength keeps its default here because no data block is attached.
            COPYDATASTRUCT cds = new COPYDATASTRUCT();
            cds.preWph = hCMD;
            cds.preWpl = lCMD;
            cds.hData = IntPtr.Zero;
            MessageHelper.SendMessage(ptr, MSG, IntPtr.Zero, ref cds);
        }
    }
}
