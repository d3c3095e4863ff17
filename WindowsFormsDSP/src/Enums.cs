namespace WindowsFormsDSP
{
    /// <summary>
    /// Who calls a page's setter: Msg a message, First_ the page's own control, Second another
    /// control of the same value. Msg is 0: FormPEQ sends a change on only when es != 0.
    /// </summary>
    public enum EventSource : int
    {
        Msg = 0,
        First_,
        Second
    }

    /// <summary>
    /// Function codes of a preset's function list (FuncRecord.code, one byte). 0 ends the list,
    /// so codes start at 1; the two compressors carry their code in their name (0x08, 0x0C).
    /// </summary>
    public enum FuncName : int
    {
        IntputGain = 0x01,
        IntputDelay,
        IntputPEQ,
        OutputGain,
        OutputDelay,
        OutputPEQ,
        FRmsLimiterPower,
        FRmsCompress08 = 0x08,
        FRmsLimiterAPEQ,
        FRmsLimiterBPEQ,
        RmsLimiterPower,
        RmsCompress0C = 0x0C,
        PeakLimiterPower,
        PeakCompress,
        Damp,
        MixerA,
        MixerB,
        MixerNxM,
        FRmsLimiterPowerR,
        RmsLimiterPowerR,
        PeakLimiterPowerR,
        OutputPEQCut,
        OutputFIR,
        OutPreGain,
        OutPrePEQ,
        OutPreFIR,
        IntEnvGain,
        IntEnvPEQ,
        IntEnvFIR,
        CalibrationLevel,
        CalibrationDelay,
        ICx,
        OutputDEQ_IIR,
        SignalSelect,
        NoiseLimit
    }

    /// <summary>
    /// Stage groups in signal order; up to OUT1_LINE2 they use the input link table (LinkTurn).
    /// </summary>
    public enum DestGrop : int
    {
        IntEnv = 0,
        IntPre,
        IntMid,
        IntPst,
        Router,
        OUT1_LINE2,
        OutPre,
        OutMid,
        Limitr
    }

    /// <summary>
    /// Which part of a gain block to send.
    /// </summary>
    public enum GainOp : int
    {
        OpAll__ = 0,
        OpGain_,
        OpDelay,
        OpMute_,
        OpPhase,
        OpBypass,
        OpLatency
    }

    /// <summary>
    /// The value is the index in DspName.SName and DspName.AName.
    /// </summary>
    public enum DspCode : int
    {
        UnKnown = 0,
        DSPD,
        DSPL,
        DSPMini,
        DSPPRO,
        DSPP25,
        DSPT,
        DSPX,
        CCnD,
        AMP
    }

    /// <summary>
    /// Function of a button of the scheme page.
    /// </summary>
    public enum ButtonFuncCode : int
    {
        IntSignal = 0,
        IntEnv,
        IntPre,
        IntMid,
        IntPst,
        MixAB,
        MixNM,
        OutPre,
        OutPut,
        Limiter,
        Damp,
        Speaker
    }

    /// <summary>
    /// The value is the index in FilterFirWindows.EQname.
    /// </summary>
    public enum FIRcode : int
    {
        BandPass = 0,
        BandStop,
        HighPass,
        LowPass
    }

    /// <summary>
    /// Function codes of the EQ files' parameter header (ExportBlock); Gain is 0, GainByPass 1.
    /// </summary>
    public enum FuncCell : int
    {
        Gain = 0,
        GainByPass,
        Filter,
        FilterHLC1,
        FilterHLC2,
        FilterFIR,
        LimiterRmsl,
        LimiterFilter,
        LimiterPeak,
        Damp,
        FilterFIRDesc
    }

    /// <summary>
    /// Named only by unused delegates (FormInput, FormLimit).
    /// </summary>
    public enum Change : int
    {
    }

    /// <summary>
    /// Only a type argument of the UPDATAUI message; no member is named.
    /// </summary>
    public enum DestFunc : int
    {
    }

    /// <summary>
    /// Kind of a firmware image.
    /// </summary>
    public enum McuFlag : int
    {
        APP_PUBLIC = 0
    }

    /// <summary>
    /// Module ids (mod_id) of ProductInterface; the products have one module, 0.
    /// </summary>
    public static class EffectBuilding
    {
        public const int Envir = 0;
    }

    public enum CursorType : int
    {
    }

    public enum CursorDirection : int
    {
    }
}

namespace DPAM_SDK
{
    /// <summary>
    /// Result of an import or export; Sucessful/Success, Cancel and Error are the other names
    /// the callers use for OK, ImportCancel and OtherError.
    /// </summary>
    public enum ImExResult : int
    {
        OK = 0,
        Sucessful = OK,
        Success = OK,
        ImportCancel,
        Cancel = ImportCancel,
        OtherError,
        Error = OtherError
    }
}
