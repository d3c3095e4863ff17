/*
 * Builds device command frames and writes each one to both CommLibrary.NetCilent.netCilent and
 * CommLibrary.ComCilent.comCilent. Every sender except the scan query fills an LCommand with a
 * frame length, a command code, the app and device IDs and an optional payload, then takes its
 * bytes. Most of them log those bytes with printAryByte first. Two further helpers pass codes and
 * data, carried in a COPYDATASTRUCT, to a window found by its class name.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Net;  //add IP address

namespace MatrixUpdate
{
    class CMDSender
    {
        /// <summary>
        /// Sends a fixed 13-byte frame kept as a literal rather than built through LCommand, so it
        /// takes no IDs.
        /// </summary>
        public static void sendCMD_scanDevicesID()
        {
            byte[] data = new byte[13] { 0x01, 0x20, 0x03, 0x00, 0x0d           //共计13个元素。
                            ,0xFF, 0xFF, 0xFF, 0xFF, 0x00 //第8-4个元素 设备ID：随便查询
                            ,0x03, 0x6C, 0x40             //第11-3个元素
             };
            CommLibrary.IPProces.printAryByte("send cmd getDevice ID with byte:-- ", data);
             CommLibrary.NetCilent.netCilent.sendByte(data);
             CommLibrary.ComCilent.comCilent.sendByte(data);
        }
        /// <summary>
        /// The segment count goes out as two base-100 digits: totalSegmentData 1234 gives bytes 12
        /// and 34, followed by two 0x01 bytes. The high digit is cast to byte, so counts from 25600
        /// up wrap.
        /// </summary>
        public static void sendCMD_MCU_EnterReady(int appID, int deviceID, int totalSegmentData)
        {
            int len = 17;
            LCommand cmd = new LCommand(len, 0xef);
            cmd.ID_Machine = appID;
            cmd.Device_ID = deviceID;
            byte[] data = new byte[len];
            byte[] tmpByte = new byte[4] { (byte)(totalSegmentData / 100), (byte)(totalSegmentData % 100), 0x01, 0x01 };

            data = cmd.getPackage_withDataArray(tmpByte);
            System.Reflection.MethodBase m1 = new System.Diagnostics.StackTrace().GetFrame(0).GetMethod();
            CommLibrary.IPProces.printAryByte(m1.Name+": command cmd byte:-- ",data);

            CommLibrary.NetCilent.netCilent.sendByte(data);
            CommLibrary.ComCilent.comCilent.sendByte(data);
        }
        /// <summary>
        /// Takes ushort IDs, unlike the other senders, and sends a 15-byte 0xEE frame with no
        /// payload.
        /// </summary>
        public static void sendCMD_MCU_GotoRest(ushort appID, ushort deviceID)
        {
            int len = 15;
            LCommand cmd = new LCommand(len, 0xee);
            cmd.ID_Machine = appID;
            cmd.Device_ID = deviceID;
            byte[] data = new byte[15];
            data = cmd.getPackage_withoutDataArray();
            CommLibrary.IPProces.printAryByte("sendCMD_MCU_GotoRest command cmd byte:-- ", data);
            CommLibrary.NetCilent.netCilent.sendByte(data);
            CommLibrary.ComCilent.comCilent.sendByte(data);
        }


        public static void sendCMD_DSP_GotoRest(int appID, int deviceID, int totalSeg)
        {
            int len = 15;
            LCommand cmd = new LCommand(len, 0xf2);
            cmd.ID_Machine = appID;
            cmd.Device_ID = deviceID;
            byte[] data = new byte[15];

            // Uses the same base-100 split as the ready command: totalSeg 250 gives bytes 2 and
            // 50.
            byte[] tmpByte = new byte[2] { (byte)(totalSeg / 100), (byte)(totalSeg % 100) };
            data = cmd.getPackage_withDataArray(tmpByte);
            CommLibrary.IPProces.printAryByte("send cmd dsp goto reset command cmd byte:-- ", data);

            CommLibrary.NetCilent.netCilent.sendByte(data);
            CommLibrary.ComCilent.comCilent.sendByte(data);
        }

        /// <summary>
        /// Sends one firmware chunk with its sequence index in a 1039-byte frame, which is 15 bytes
        /// more than the 1024-byte Firmware_Max_len chunk. The caller cuts the file and counts the
        /// index.
        /// </summary>
        public static void sendCMD_DSP_FirmwareUpdate(int index, byte[] fileData, int appID, int deviceID)
        {    //send cmd with 50 des 1024 data
            int len = 1039;
            LCommand cmd = new LCommand(len, 0xF3);
            cmd.ID_Machine = appID;
            cmd.Device_ID = deviceID;
            byte[] data = new byte[1039];
            data = cmd.getPackage_withDataArray(fileData, index);
            CommLibrary.IPProces.printAryByte("cmd DSP send byte send  dsp firmwareUpdate-- ", data);
            CommLibrary.NetCilent.netCilent.sendByte(data);
            CommLibrary.ComCilent.comCilent.sendByte(data);
        }

        //send firmware for muc
        public static void sendCMD_MCU_FirmwareUpdate(int index, byte[] fileData, int appID, int deviceID)
        {    //send cmd with 50 des 1024 data
            // Uses the same 1039-byte framing as the DSP chunk sender, but with command 0xF0.
            int len = 1039;
            LCommand cmd = new LCommand(len, 0xF0);
            cmd.ID_Machine = appID;
            cmd.Device_ID = deviceID;

            byte[] data = new byte[len];
            System.Diagnostics.Debug.WriteLine("fileData.Length:" + fileData.Length);

            byte xor = fileData[0];
            for (int i = 1; i < fileData.Length; i++)
            {
                xor ^= fileData[i];
            }

            data = cmd.getPackage_withDataArray(fileData, index);
            CommLibrary.IPProces.printAryByte("sendCMD_MCU_FirmwareUpdate command cmd byte send MCU firmwareUpdate-- ", data);

            CommLibrary.NetCilent.netCilent.sendByte(data);
            CommLibrary.ComCilent.comCilent.sendByte(data);
        }

        public static void sendCMD_DSP_FirmwareRead(int appID, int deviceID)
        {
            int len = 15;
            LCommand cmd = new LCommand(len, 0xf4);
            cmd.ID_Machine = appID;
            cmd.Device_ID = deviceID;
            byte[] data = new byte[len];
            // This fixed two-byte payload, 4 and 0, is sent in a 15-byte 0xF4 frame.
            byte[] tmpByte = new byte[2] { 4, 0 };
            data = cmd.getPackage_withDataArray(tmpByte);
            CommLibrary.IPProces.printAryByte("command cmd byte:-- ",data);
            CommLibrary.NetCilent.netCilent.sendByte(data);
            CommLibrary.ComCilent.comCilent.sendByte(data);
        }
        public static void readExportAllMemory_toFile(int appID, int deviceID)
        {
            // 13 is MIN_LEN_PACK, the shortest frame length in FinalConst, since this request
            // carries no payload.
            int len = 13;
            LCommand cmd = new LCommand(len, 0x66);// at firmware is 102
            cmd.ID_Machine = appID;
            cmd.Device_ID = deviceID;
            byte[] data = new byte[len];
            data = cmd.getPackage_withoutDataArray();
            CommLibrary.IPProces.printAryByte("memory export to file command cmd byte:-- ", data);
            CommLibrary.NetCilent.netCilent.sendByte(data);
            CommLibrary.ComCilent.comCilent.sendByte(data);
        }
        /// <summary>
        /// Sends one memory segment in a 3019-byte frame, the size of
        /// FinalConst.Meory_Per_Packeg_len, built by getPackage_withDataMemory. Unlike the other
        /// senders, it writes no log line.
        /// </summary>
        public static void sendCMD_ImportAllMemory(byte[] rData, int appID, int deviceID)
        {
            int len = 3000 + 16 + 3;
            LCommand cmd = new LCommand(len, 0x69);// at firmware is 105
            cmd.ID_Machine = appID;
            cmd.Device_ID = deviceID;
            byte[] data = new byte[len];
            data = cmd.getPackage_withDataMemory(rData);
            CommLibrary.NetCilent.netCilent.sendByte(data);
            CommLibrary.ComCilent.comCilent.sendByte(data);

        }
        public static void sendCMD_ImportMemory(int index)
        {  //send memory cmd by index-th of one pass.
            byte[] data = new byte[3000 + 16 + 3];
            // Segments sit back to back in m_meoryRead, 3019 bytes each, so index 2 copies bytes
            // 6038 to 9056. Array.Copy throws if the buffer ends before that range does.
            System.Array.Copy(XCoreData.coreData.m_meoryRead, index * 3019, data, 0, 3000 + 19);
            sendCMD_ImportAllMemory(data, XCoreData.coreData.APP_ID, XCoreData.coreData.Device_ID);
        }
        /// <summary>
        /// Delivers tdata to the window of class strClass as message MSG, with hCMD in preWph and
        /// lCMD in preWpl. DSPReadForm switches on preWph and reads a progress index from preWpl.
        /// </summary>
        public static void sendMsgWithData(string strClass, int MSG, byte[] tdata, int hCMD, int lCMD)
        {
            IntPtr ptr;
            if (tdata == null)
            {
                System.Diagnostics.Debug.WriteLine("data is null array ,so return");
                return;
            }
            ptr = CommLibrary.MessageHelper.FindWindow(strClass, null); //"FirmwareUpdateWindow"                       
            if (ptr != (IntPtr)0)
            {
                CommLibrary.COPYDATASTRUCT lParam = new CommLibrary.COPYDATASTRUCT();
                lParam.dLength = tdata.Length;
                lParam.preWph = hCMD;
                lParam.preWpl = lCMD;
                // The bytes are copied into unmanaged memory so the receiver can reach them
                // through hData. The block is freed as soon as SendMessage returns, so the
                // receiver has to copy what it needs while it handles the message.
                System.IntPtr intPtrSource = System.Runtime.InteropServices.Marshal.AllocHGlobal(tdata.Length);
                lParam.hData = intPtrSource;
                System.Runtime.InteropServices.Marshal.Copy(tdata, 0, lParam.hData, tdata.Length);
                CommLibrary.MessageHelper.SendMessage(ptr, MSG, new IntPtr(0), ref lParam);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(intPtrSource);
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("No find the window,or the handle is null");
            }

        }

        /// <summary>
        /// Sends only the two codes: dLength stays 0 and hData is zero, so a receiver has no data
        /// to read.
        /// </summary>
        public static void sendMsgWithoutData(string strClass, int MSG, int hCMD, int lCMD)
        {
            IntPtr ptr;
            ptr = CommLibrary.MessageHelper.FindWindow(strClass, null); //"FirmwareUpdateWindow"                       
            if (ptr != (IntPtr)0)
            {
                CommLibrary.COPYDATASTRUCT lParam = new CommLibrary.COPYDATASTRUCT();
                lParam.preWph = hCMD;
                lParam.preWpl = lCMD;
                lParam.hData = (IntPtr)0;
                CommLibrary.MessageHelper.SendMessage(ptr, MSG, new IntPtr(0), ref lParam);
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("No find the window,or the handle is null");
            }
        }
    }
}
