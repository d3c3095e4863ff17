using System;
using System.Collections.Generic;

namespace MatrixUpdate
{
    /// <summary>
    /// The data the windows share: the device being upgraded, the firmware images loaded from lib\
    /// and cut into segments, and the memory and DSP read-back buffers.
    /// </summary>
    public class XCoreData
    {
        public static XCoreData coreData;

        public ushort APP_ID;
        public ushort Device_ID;
        /// <summary>
        /// The device chosen in the main window, kept while Device_ID points at the MCU2.
        /// </summary>
        public ushort backDevice_ID;
        /// <summary>
        /// The device ID of the MCU2 step.
        /// </summary>
        public ushort devid1763;
        public int RDNetIAPModeFlag;
        public int FW_FileIndex;
        public int LoopSendCount;
        public string SoftwareName = "";
        public string Ver = "";

        public string[] m_fileWareVer = new string[FinalConst.MaxFileWareNum];
        public bool[] firmware_loaded = new bool[FinalConst.MaxFileWareNum];
        public int[] firmware_segment = new int[FinalConst.MaxFileWareNum];
        public int[] m_updateFlag = new int[FinalConst.MaxFileWareNum];
        /// <summary>
        /// The images, each padded with zeros to a whole number of segments.
        /// </summary>
        public byte[][] m_fileWare = new byte[FinalConst.MaxFileWareNum][];
        public byte[] m_meoryRead = new byte[FinalConst.Memory_Max_Package * FinalConst.Meory_Per_Packeg_len];
        public byte[] m_dspRead = new byte[FinalConst.MAX_DSP_Package * FinalConst.MAX_DSP_Read_OneSeg];
        private bool[] dspReceived = new bool[FinalConst.MAX_DSP_Package];

        public static XCoreData shareData()
        {
            if (coreData == null)
                coreData = new XCoreData();
            return coreData;
        }

        /// <summary>
        /// Room for an image of fileLen bytes, rounded up to whole segments.
        /// </summary>
        public void initFirmwareData(int fileLen, int flag)
        {
            int segments = (fileLen + FinalConst.Firmware_Max_len - 1) / FinalConst.Firmware_Max_len;
            m_fileWare[flag] = new byte[segments * FinalConst.Firmware_Max_len];
        }

        /// <summary>
        /// Segment index of image flag, Firmware_Max_len bytes.
        /// </summary>
        public byte[] getArayData(int flag, int index)
        {
            byte[] seg = new byte[FinalConst.Firmware_Max_len];
            Array.Copy(m_fileWare[flag], index * FinalConst.Firmware_Max_len, seg, 0, seg.Length);
            return seg;
        }

        public void resetUpdateFalg()
        {
            Array.Clear(m_updateFlag, 0, m_updateFlag.Length);
        }

        /// <summary>
        /// True when the image chosen by FW_FileIndex is loaded.
        /// </summary>
        public bool isMCUCommFileExist()
        {
            return firmware_loaded[FW_FileIndex];
        }

        public void setDevID1763(ushort id)
        {
            devid1763 = id;
        }

        /// <summary>
        /// True while the frames go to the MCU2, a device other than the one chosen.
        /// </summary>
        public bool isMCU1763()
        {
            return Device_ID == devid1763 && devid1763 != backDevice_ID;
        }

        public void clearMemoryRead()
        {
            Array.Clear(m_meoryRead, 0, m_meoryRead.Length);
        }

        /// <summary>
        /// Stores a memory export frame whole, at the place of its package index (byte 11).
        /// </summary>
        public void pushMemoryData_toExport(List<byte> package)
        {
            int index = package[11];
            int at = index * FinalConst.Meory_Per_Packeg_len;
            int n = Math.Min(package.Count, FinalConst.Meory_Per_Packeg_len);
            if (index < FinalConst.Memory_Max_Package)
                package.CopyTo(0, m_meoryRead, at, n);
        }

        /// <summary>
        /// Empties the DSP read-back before a read.
        /// </summary>
        public void cxhDSP_readData()
        {
            Array.Clear(m_dspRead, 0, m_dspRead.Length);
            Array.Clear(dspReceived, 0, dspReceived.Length);
        }

        public void iReciveDspFirmware_withPindex(int index)
        {
            if (index >= 0 && index < dspReceived.Length)
                dspReceived[index] = true;
        }

        /// <summary>
        /// Stores the data of a DSP read frame (from byte 13, before the check and end bytes) at
        /// the place of its package index.
        /// </summary>
        public void pushDspData_toExport(List<byte> package)
        {
            int index = package[11] * 100 + package[12];
            int n = Math.Min(package.Count - FinalConst.DSP_Header_index_begin - 2, FinalConst.MAX_DSP_Read_OneSeg);
            if (index < FinalConst.MAX_DSP_Package && n > 0)
                package.CopyTo(FinalConst.DSP_Header_index_begin, m_dspRead, index * FinalConst.MAX_DSP_Read_OneSeg, n);
        }

        public bool isDsp_Recev_Finish()
        {
            return Array.TrueForAll(dspReceived, r => r);
        }
    }
}
