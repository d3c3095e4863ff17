/*
 * Defines the value sets for the device link: a callback type that receives a Pack, numbered
 * baud-rate slots, single-byte frame opcodes, packet error and status codes, and bit flags for
 * parameter operations. Combinations of those flags name whole tasks. Several enums have alias
 * members that share a value with another member.
 */
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP.Communication
{
    public delegate void PackMonitor(Pack pack);

    public enum BuadRateDefine : int
    {
        /// <summary>
        /// Values 1 to 4 are positions, not the rates themselves.
        /// </summary>
        None = 0,
        Rate19200,
        Rate115200,
        Rate1500000,
        BUAD_921600,
        /// <summary>
        /// BUAD_115200 shares the value 2 with Rate115200, so the two compare equal and ToString on
        /// 2 may give either name; Rate19200 is 1 and BUAD_921600 is 4.
        /// </summary>
        BUAD_115200 = Rate115200
    }

    public enum OpCode : int
    {
        HEAD = 0x02,
        END = 0x03,
        RCRC = 0x43,
        Read = 0x52,
        Writ = 0x57
    }

    public enum PackAdd : int
    {
        RelpData = 0,
        DelePack,
        /// <summary>
        /// AddPack is 0, the same as RelpData, so the two cannot be told apart at run time.
        /// </summary>
        AddPack = RelpData
    }

    public enum PackError : int
    {
        None = 0,
        ErrorNone = None,
        ErrorNoRes,
        ErrorTimeOver,
        ErrorLength,
        ErrorFixed,
        ErrorEor,
        ErrorStop,
        ErrorOrder,
        /// <summary>
        /// Codes 1 to 7 count up below 0x10, while ErrorCode through ErrorDataLength are each a
        /// single bit, from 0x10 to 0x80.
        /// </summary>
        ErrorCode = 0x10,
        ErrorAddr = 0x20,
        ErrorNum = 0x40,
        ErrorDataLength = 0x80
    }

    public enum PackStatus : int
    {
        None = 0,
        Busy,
        EndResponse
    }

    public enum ParaOpCode : uint
    {
        Null = 0x00000,
        PaCalD = 0x00001,
        PaSavD = 0x00002,
        CaSave = 0x00004,
        PCRead = 0x00008,
        First = 0x00010,
        PaName = 0x00020,
        PaCall = 0x00040,
        PaExpt = 0x00080,
        ScSave = 0x00100,
        ScRead = 0x00200,
        PaSave = 0x00400,
        PaRead = 0x00800,
        EvSave = 0x01000,
        EvRead = 0x02000,
        EvCall = 0x04000,
        EvCalD = 0x08000,
        EvSavD = 0x10000,
        EvExpt = 0x20000,
        FlagMcu = 0x80000,
        EnWrite = 0x100000,
        EnRead_ = 0x200000,
        /// <summary>
        /// Each composite is a bitwise OR of single-bit members, e.g. InitDevice is
        /// 0x2000|0x800|0x200|0x20|0x10|0x08 = 0x2A38; SaCaPresetnD is SaCaPreset without PaSavD.
        /// </summary>
        InitDevice = EvRead | PaRead | ScRead | PaName | First | PCRead,
        ImptPreset = PaRead | PaSave | PaCall | PaName,
        SavePreset = PaSave | PaSavD,
        SaCaPreset = PaRead | PaSave | PaCall | PaName | PaSavD,
        SaCaPresetnD = PaRead | PaSave | PaCall | PaName,
        CallPreset = PaRead | PaCall | PaName | PaCalD,
        ImptEnvr = EvCall | EvRead | EvSave,
        SaveEnvr = EvSavD | EvCall | EvRead | EvSave | PaName,
        CallEnvr = EvCalD | EvCall | EvRead
    }

    public enum TemaState : int
    {
        None = 0,
        Star = 2,
        Repl = 27
    }
}
