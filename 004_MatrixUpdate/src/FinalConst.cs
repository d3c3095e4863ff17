/*
 * Holds the shared numbers and strings for the update tool: frame lengths and command codes for
 * device packets, window message IDs and sub-codes passed between windows, receiver window class
 * names, firmware labels, and INI section and key names. All of them are const except the firmware
 * name strings, the two name arrays and updateType, which are static fields that can be reassigned
 * at run time.
 */
using System;

namespace MatrixUpdate
{
    public class FinalConst
    {
        public const int TYPE_GET_DEVICEINFO = 0x13;
        public const int LEN_GET_DEVICEINFO = 14;

        //description data,三个软件
        public const int FVM_MCUI = 0;
        /// <summary>
        /// FVM_MCUI, FVM_FDSP and FVM_FMCUII are 0, 1 and 2, which match the positions of MCU1, DSP
        /// and MCU2 in STRFirmares and of the three names in FIRMWARE_Files.
        /// </summary>
        public const int FVM_FDSP = 1;
        public const int FVM_FMCUII = 2;                 //增加的描述数量，增加这一条。最小的版本描述去掉这一条
        public const int FVM_FRPM = 3;
        public const int FVM_FRIO = 4;
        public const int FVM_FRVA = 5;          
        public const int FVM_FRVC = 6;                  //最大支持7个增加软件
        //firmware
        //保存配置文件中firmware名字
        public static string DLM808_MCU_Fimware_Name = "SPM_FW20230926";
        public static string DLM808_DSP_Fimware_Name = "DMDB20160905";
        public static string DLM808_MCU1763_Fimware_Name = "EMMB20160905";
        //软件的类型

        public const int MaxFileWareNum = 1;         //只可以升级一个软件
        //as firmware type
        public static string[] FIRMWARE_Files = { DLM808_MCU_Fimware_Name, DLM808_DSP_Fimware_Name, DLM808_MCU1763_Fimware_Name };
        /// <summary>
        /// FIRMWARE_Files takes the three name strings when the class is first initialized, so
        /// assigning a new value to a name field later does not change the array.
        /// </summary>
        public static string[] STRFirmares = { "MCU1", "DSP", "MCU2" };  //软件的个数不能超过７个，超过的话，只取前面的7个。
        public static int updateType = FVM_MCUI;
        //memory
        public const int Memory_Max_Package = 33;        //0～32位总共33个memory 模块
        /// <summary>
        /// 3019 is also the stride and copy size sendCMD_ImportMemory uses within m_meoryRead, and
        /// the frame length of sendCMD_ImportAllMemory.
        /// </summary>
        public const int Meory_Per_Packeg_len = 3000 + 19;	//每一个segment的memory的长度，16：设备的名称
        public const int Firmware_Max_len = 1024;  //1024 bytes firmware

        /// <summary>
        /// Equals the frame length hard-coded in both firmware chunk senders in CMDSender; the DSP
        /// length reuses it, so the two stay equal.
        /// </summary>
        public const int Firmware_MCU_TransLen = 1039;

        public const int Firmware_DSP_TransLen = Firmware_MCU_TransLen;


        /// <summary>
        /// These names must match the class names given to each window's MessageReceiver, because
        /// sendMsgWithData and sendMsgWithoutData find the target by class name. DSPReadForm
        /// registers as DSPReadWindow.
        /// </summary>
        public const string FirmwareUpdateClass = "FirmwareUpdateWindow";
        public const string DspReadFormClass = "DSPReadWindow";

        //define user msg
        public const int USER_MSG_MCU_FirmwareUpdate = 0x0402;
        /// <summary>
        /// The USER_MSG_* values are the message number passed as MSG. The MSG_* sub-codes below
        /// travel in preWph, as DSPReadForm does with MSG_DSP_Reading and MSG_DSP_ReadFinish.
        /// </summary>
        public const int USER_MSG_DSP_FirmwareRead = 0x0403;        //USER_MSG_FirmwareRead
        public const int USER_MSG_DSP_FirmwareUpdate = 0x0404;        //USER_MSG_FirmwareUpdate
        public const int USER_MSG_Memory_ReadWrite = 0x0405;       //USER_MSG_Memory_ReadWrite

        public const int MSG_MCU_IAP = 0x0311;  //785

        public const int MSG_MCU_setProgresMax = 0x0300; //USER_SET_PROGRES_MAX
        public const int MSG_Note_ProgresUpdate = 0x0301;//USER_PROGRES_UPDATE
        public const int MSG_MCU_FinishUpdate = 0x0302;  //USER_FINISH_UPDATE
        public const int MSG_DSP_setProgresMax = 0x0303; //USER_DSP_SET_PROGRES_MAX
        public const int MSG_DSP_ProgresUpdate = 0x0304; //USER_DSP_PROGRES_UPDATE
        public const int MSG_DSP_FinishUpdate = 0x0305;  //USER_DSP_FINISH_UPDATE
        public const int MSG_MCU1763_FinishUpdate = 0x310;  //MCU1763 finish firmware update
        public const int MSG_DSP_Reading = 0x0306;
        public const int MSG_DSP_ReadFinish = 0x0307;
        public const int MSG_Memory_Export = 0x0308;
        public const int MSG_Memory_Import = 0x0309;

        public const string FILE_MEMORY_Filter = "Memory File|*.Memy";

        public const int MIN_LEN_PACK = 13;
        public const int FILE_Len_Max = 3000;

        //Dev Parameter
        public const int ID_MACHINE = 49;
        public const int ID_LOCAL = 2561;
        //pack header
        public const int UTRAL_H0 = 0xcc;     //匯流排啟始設為0xcc
        public const int UTRAL_H1 = 0x20;     //編號 DD_OR-> 0X00/0X01/0X02，匯流排=0xff
        public const int UTRAL_H2 = 0x03;
        public const int UTRAL_End = 0x55;
        //cmd
        public const int CMD_CHECK_DEVICE = 0xAA;
        /// <summary>
        /// These codes match what CMDSender passes to LCommand: 0xEE for sendCMD_MCU_GotoRest, 0xEF
        /// for sendCMD_MCU_EnterReady, 0xF0 and 0xF3 for the MCU and DSP chunk senders, and 0xF2
        /// for sendCMD_DSP_GotoRest.
        /// </summary>
        public const int CMD_MCU_IAP_Enter_IN_App = 0xEE;
        public const int CMD_MCU_READY_PROGRAM = 0xEF;
        public const int CMD_MCU_DO_PROGRAM = 0xF0;
        public const int CMD_MCU_FINISH_PROGRAM = 0xF1;
        public const int CMD_DSP_EnterUpdateBegin = 0xF2;
        public const int CMD_DSP_DO_PROGRAM = 0xF3;
        public const int CMD_DSP_Finish_PROGRAM = 0xF5;                         //小心dsp 是f5和4

        public const int SCAN_ALL_APID = 0xffff;  //status==1，and ap id= others will to status 2,and the status ==2 只能掃描該設備

        //Read DSP Code
        public const int CMD_Read_DSPCode = 0xF4;
        /// <summary>
        /// Also the value the read form puts in its progress bar when the finish message arrives.
        /// </summary>
        public const int MAX_DSP_Package = 400;

        //Memory command
        public const int CMD_READY_STOP = 0xe0;

        public const int CMD_GETADDRS_RECALL = 0x21;

        //cmd memory export
        public const int CMD_MemoryExport = 0x66;
        /// <summary>
        /// 0x66 and 0x69 are the codes that readExportAllMemory_toFile and sendCMD_ImportAllMemory
        /// put in their frames.
        /// </summary>
        public const int CMD_MemoryExportAck = 0x6A;
        //cmd memory import
        public const int CMD_MemoryImport = 0x69;

        //dsp to prepare reading memory
        public const int MAX_DSP_Read_OneSeg = 256;  //but actually it is 7*12*3=252

        public const int DSP_Header_index_begin = 13;
        //define device characteristoc    
        public const int LEN_DeviceName = 16;

        //ini define
        public const string INI_IP_Section = "IP-Config";
        public const string INI_KEY_IP = "DeviceIP";

        public const string INI_Firmware_Section = "Firmware-Config";
        public const string INI_KEY_MCUV = "MCU_Ver";
        public const string INI_KEY_DSPV = "DSP_Ver";
        public const string INI_KEY_MCUIIV = "MCU2_Ver";
        public const string INI_KEY_RPM = "RPM_Ver";
        public const string INI_KEY_RVC = "RVC_Ver";
        public const string INI_KEY_RIO = "RIO_Ver";
        public const string INI_KEY_RVA = "RVA_Ver";

        public const string INI_KEY_Name = "Name";
        public const string INI_KEY_Ver = "Ver";


    
    }

}
