/*
 * Sets up message passing: a handler either matches UserBaseMsgEvent or implements IBaseMsg, and
 * both forms receive a P2P, a MSG_TYPE command and a BaseMessage and return an int. MSG_TYPE lists
 * the commands and MsgSource is a second list of names. Both count up from 0, and only their first
 * member has an explicit value.
 */
using System;
using System.Windows.Forms;
using WindowsFormsDSP.Communication;

namespace WindowsFormsDSP.UserMessage
{
    /// <summary>
    /// Has the same signature as IBaseMsg.MessageProcess, so an implementer's method group can be
    /// assigned to this delegate.
    /// </summary>
    public delegate int UserBaseMsgEvent(P2P p, MSG_TYPE cmd, BaseMessage msg);

    /// <summary>
    /// Callback with no arguments and no result.
    /// </summary>
    public delegate void VoidFuncVoidEvent();

    public interface IBaseMsg
    {
        int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg);
    }

    /// <summary>
    /// Members take consecutive values: Null 0, Language 1, FIND 2, and so on up to SendBinData 68.
    /// Adding a member in the middle changes the number of every member after it.
    /// </summary>
    public enum MSG_TYPE : int
    {
        Null = 0,
        Language,
        FIND,
        MCUEN,
        UPDATAUI,
        COPY,
        PAST,
        PAST_PEQ,
        PAST_REQUEST,
        PAST_PEQPAGE,
        IMPORT,
        EXPORT,
        LOAD,
        STORE,
        REMOTE_Standby,
        REMOTE_Sleep,
        Option,
        OptionOpen,
        SOCKET_STOP,
        SCAN_START,
        VIEW_SET_PARA,
        M_PACK,
        M_PACK_STRING,
        M_DEBUG_STRING,
        M_PRODUCT_ADD,
        M_PRODUCT_DEL,
        M_PRODUCT_SHOW,
        M_PRODUCT_IDENT,
        M_PRODUCT_SELECT,
        M_WORK_ADD,
        M_SCAN_DELING,
        M_SCAN_DELTED,
        M_SCAN_SETTING,
        M_SCAN_CONSOLE,
        M_SCAN_ENDS,
        LINK_GROUP,
        PAGE_JUMP,
        SCH_MODE,
        PEQ_REST,
        PEQ_GAIN,
        PEQ_AV__,
        PEQ_MUTE,
        PEQ_POLA,
        PEQ_DELY,
        PEQ_PASS,
        PEQ_LATE,
        PEQ_INDE,
        PEQ_FTEN,
        PEQ_FTCO,
        PEQ_FTF0,
        PEQ_FTQS,
        PEQ_FTGA,
        PEQ_FTRC,
        PEQ_MORP,
        PEQ_WAVE,
        DEQ_ATCK,
        DEQ_RELS,
        DEQ_THRS,
        DEQ_RATO,
        LMT_PARA,
        M_PM,
        M_ERROR,
        PROD_NEW,
        PROD_INIT,
        PROD_LINE,
        PROD_PRESET,
        SHOW_FIR_HN,
        Logout,
        SendBinData
    }

    /// <summary>
    /// Also consecutive, from Null 0 to Product 32, so inserting a member renumbers every member
    /// after it.
    /// </summary>
    public enum MsgSource : int
    {
        Null = 0,
        Main,
        Option,
        Scan,
        Type,
        WORK,
        MANAGE,
        Link,
        DspMain,
        General,
        Schme,
        GainDelay,
        Array,
        Filtr,
        OnlyGain,
        OnlyDelay,
        IntEnvPEQ,
        IntPrePEQ,
        IntMidPEQ,
        IntPstPEQ,
        OutPrePEQ,
        OutPreMRP,
        OutPutPEQ,
        OutPutDEQ,
        Limit,
        GroupPEQ,
        ViewSet,
        ViewOption,
        FirSetting,
        Setting,
        PackDspd,
        PackDspp,
        Product
    }
}
