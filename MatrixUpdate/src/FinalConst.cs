/*
 * Holds the values shared across the updater: command codes and frame lengths used with LCommand,
 * message numbers and window class names for the window-message channel between forms, INI section
 * and key names, and firmware name tables. Each USER_MSG_* value is a window message number, and
 * the MSG_* values travel in COPYDATASTRUCT.preWph to say which event happened. The fields
 * declared static but not const can be reassigned at runtime.
 */
namespace MatrixUpdate
{
    public class FinalConst
    {
        public static int updateType=0;
        public const int TYPE_GET_DEVICEINFO = 19;
        public const int LEN_GET_DEVICEINFO = 14;
        public const int FVM_MCUI = 0;
        /// <summary>
        /// FVM_FMCUII and FVM_FDSP share the value 1, so a comparison against either also matches
        /// the other.
        /// </summary>
        public const int FVM_FMCUII = 1;
        public const int FVM_FDSP = 1;
        public const int FVM_FRPM = 3;
        public const int FVM_FRIO = 4;
        public const int FVM_FRVA = 5;
        public const int FVM_FRVC = 6;
        /// <summary>
        /// 11 is also the number of names in FIRMWARE_Files.
        /// </summary>
        public const int MaxFileWareNum = 11;
        /// <summary>
        /// 33 blocks of 3019 bytes make 99627 bytes in all; CMDSender.sendCMD_ImportMemory copies
        /// one block per call.
        /// </summary>
        public const int Memory_Max_Package = 33;
        public const int Meory_Per_Packeg_len = 3019;
        public const int LA_AMP102_APP_ID = 33;
        public const int RD_NET_APP_ID = 34;
        public const int LA_AMP104_APP_ID = 35;
        public const int LA_AMP204_APP_ID = 36;
        public const int LA_AMP102LCD_APP_ID = 37;
        public const int LA_AMP104LCD_APP_ID = 38;
        public const int LA_AMP204LCD_APP_ID = 39;


        /// <summary>
        /// 1039 is 1024 plus 15.
        /// </summary>
        public const int Firmware_Max_len = 1024;
        public const int Firmware_MCU_TransLen = 1039;
        public const int Firmware_DSP_TransLen = 1039;

        //Windows Interface
        public const string FirmwareUpdateClass = "FirmwareUpdateWindow";
        public const string DspReadFormClass = "DSPReadWindow";

        public static string RDNet_MCU_Fimware_Name = "FW_RD_NET";
        public static string LA_AMP_MCU_Fimware_Name = "FW_LA_AMP";
        public static string LA_AMPS_MCU_Fimware_Name = "FW_LA_AMPS";
        public static string AMP_104W_MCU_Fimware_Name = "FW_104W_AMP";
        public static string AMP_104WS_MCU_Fimware_Name = "FW_104W_AMPS";
        public static string AMP_204W_MCU_Fimware_Name = "FW_204W_AMP";
        public static string AMP_204WS_MCU_Fimware_Name = "FW_204W_AMPS";
        public static string AMP_104WLCD_MCU_Fimware_Name = "FW_104WLCD_AMP";
        public static string AMP_104WLCDS_MCU_Fimware_Name = "FW_104WLCD_AMPS";
        public static string AMP_204WLCD_MCU_Fimware_Name = "FW_204WLCD_AMP";
        public static string AMP_204WLCDS_MCU_Fimware_Name = "FW_204WLCD_AMPS";

        /// <summary>
        /// Static initializers run in textual order, so the name fields above are set before this
        /// array copies them; reassigning a name field later does not change the array.
        /// </summary>
        public static string[] FIRMWARE_Files = { RDNet_MCU_Fimware_Name,
            LA_AMP_MCU_Fimware_Name, 
            LA_AMPS_MCU_Fimware_Name, 
            AMP_104W_MCU_Fimware_Name,
            AMP_104WS_MCU_Fimware_Name,
            AMP_204W_MCU_Fimware_Name,
            AMP_204WS_MCU_Fimware_Name, 
            AMP_104WLCD_MCU_Fimware_Name, 
            AMP_104WLCDS_MCU_Fimware_Name,
            AMP_204WLCD_MCU_Fimware_Name,
            AMP_204WLCDS_MCU_Fimware_Name
        };

        /// <summary>
        /// These are above the Win32 WM_USER base of 0x0400, so they do not collide with system
        /// messages.
        /// </summary>
        public const int USER_MSG_MCU_FirmwareUpdate = 0x0402;
        public const int USER_MSG_DSP_FirmwareRead = 0x0403;
        public const int USER_MSG_DSP_FirmwareUpdate = 0x0404;

        //Memory Export
        public const int USER_MSG_Memory_ReadWrite = 0x405;

        //Message Type
        public const int MSG_MCU_IAP = 0x0311;
        /// <summary>
        /// Values from here down go in COPYDATASTRUCT.preWph; DSPReadForm reacts to MSG_DSP_Reading
        /// and MSG_DSP_ReadFinish.
        /// </summary>
        public const int MSG_MCU_setProgresMax = 0x0300;
        public const int MSG_Note_ProgresUpdate = 0x0301;
        public const int MSG_MCU_FinishUpdate = 0x0302;

        public const int MSG_DSP_setProgresMax = 0x0303;
        public const int MSG_DSP_ProgresUpdate = 0x0304;
        public const int MSG_DSP_FinishUpdate = 0x0305;
        
        public const int MSG_MCU1763_FinishUpdate = 0x0310;

        public const int MSG_DSP_Reading = 0x306;
        public const int MSG_DSP_ReadFinish = 0x307;

        //Meory Export
        public const int MSG_Memory_Export = 0x0308;
        public const int MSG_Memory_Import = 0x0309;

        public const string FILE_MEMORY_Filter = "Memory File|*.Memy";
        
        /// <summary>
        /// 13 is the frame length of the no-payload memory export command.
        /// </summary>
        public const int MIN_LEN_PACK = 13;
        public const int FILE_Len_Max = 3000; //byte


        public const int ID_MACHINE = 32;
        public const int ID_LOCAL = 256;
        //utral protocal value
        public const int UTRAL_H0 = 0xcc;
        public const int UTRAL_H1 = 0x20;
        public const int UTRAL_H2 = 0x03;
        public const int UTRAL_End = 0x55;

        //CMD protocal value
        public const int CMD_RdDevInfo = 0x14;
        public const int CMD_CHECK_DEVICE = 0xaa;
        public const int CMD_MCU_IAP_Enter_IN_App = 0xee;
        public const int CMD_MCU_READY_PROGRAM = 0xef;
        public const int CMD_MCU_DO_PROGRAM = 0xf0;
        public const int CMD_MCU_FINISH_PROGRAM = 0xf1;

        public const int CMD_DSP_EnterUpdateBegin = 0xf2;
        public const int CMD_DSP_DO_PROGRAM = 0xf3;
        public const int CMD_DSP_Finish_PROGRAM = 0xf5;

        /// <summary>
        /// 0xffff is the 65535 that sendCMD_scanDevicesID puts in both ID fields.
        /// </summary>
        public const int SCAN_ALL_APID = 0xffff;

        public const int LEN_DeviceName = 16;


        /// <summary>
        /// 0xf4 is the 244 used by sendCMD_DSP_FirmwareRead.
        /// </summary>
        public const int CMD_Read_DSPCode = 0xf4;
        /// <summary>
        /// DSPReadForm sets its progress bar to 400 when the read finishes.
        /// </summary>
        public const int MAX_DSP_Package = 400;
        public const int CMD_READY_STOP = 0xe0;
        public const int CMD_GETADDRS_RECALL = 33;

        //export/import memory 
        public const int CMD_MemoryExport = 0X66;
        public const int CMD_MemoryExportAck = 0x6A;
        public const int CMD_MemoryImport = 0X69;

        //max one segment data for DSP
        public const int MAX_DSP_Read_OneSeg = 256;
        public const int DSP_Header_index_begin = 13;

        //IP Section
        public const string INI_IP_Section = "IP-Config";
        public const string INI_KEY_IP = "DeviceIP";


        //Firmware Section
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

        //item selection start here
        public static string[] STRFirmares = { "MCU1", "MCU2","MCU3", "MCU4", "MCU5", "MCU1", "MCU2", "MCU3", "MCU4", "MCU5", "MCU1", "MCU2", "MCU3", "MCU4", "MCU5" };
    }
}
