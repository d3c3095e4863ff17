/*
 * Serializes a channel's equalizer parameters into a framed preset byte array, and parses such
 * arrays back into a ChanPara. A frame is a 2-byte sync value, then a 2-byte checksum over
 * everything after it, then three sections. Each section starts with a ushort marker (1, 2, 3) and
 * a ushort payload length: a '|'-separated text descriptor, a parameter header of (function code,
 * count) ushort pairs, and the parameter bytes. The writers fill the checksum slot last, once the
 * frame is complete. ArrayToData validates checksum, sync, markers and exact total length, then
 * applies the header entries in order, consuming parameter bytes with one shared cursor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace WindowsFormsDSP
{
    /// <summary>
    /// Every member is static or const, so the class holds no state and its methods may be called
    /// in any order.
    /// </summary>
    public class ExportBlock
    {

        #region 均衡器文件格式描述
        /// <summary>...|MeldaVikSDK.Entities Version=1.0.0.0|预设文件|Channel{Number}
        /// <para>数组格式</para>
        /// <para>2 byte Sync（固定为AC1F）。</para>
        /// <para>2 byte CRC16数。Sync和CRC之后所有数据的CRC16数。</para>
        /// <para>描述符(如上Entities...)</para>
        /// <para>--2 byte + 2 byte 描述符开始标识符{1}，描述符长度。</para>
        /// <para>--...(描述符内容长度)bytes MeldaVikSDK.Entities Version=1.0.0.0|预设文件|Channel{Number}</para>
        /// <para>参数头</para>
        /// <para>--2 byte + 2 byte 参数头开始标识符{2}，参数头长度。</para>
        /// <para>----2btye + 2 byte 功能代号，数量。</para>
        /// <para>----...(步骤2长度)bytes 功能代号，数量。</para>
        /// <para>----...(步骤2长度)bytes 功能代号，数量。</para>
        /// <para>参数</para>
        /// <para>--2 byte + 2 byte 参数开始标识符{3}，参数长度。</para>
        /// <para>----? byte 增益参数。</para>
        /// <para>----? byte 滤波器1。</para>
        /// <para>----? byte 滤波器2。</para>
        /// <para>----? byte									(每种滤波器有自己的格式，另见)</para>
        /// </summary>
        #endregion
        public const string FileDesc_Env = "Envr Equalizer Preset File";
        /// <summary>
        /// These descriptions double as the type tag inside the descriptor. ArrayToData compares
        /// the third '|' field against them to choose the parameter class, so editing one makes old
        /// files of that type fall back to the class chosen by the io flag.
        /// </summary>
        public const string FileDesc_Int = "Input Equalizer Preset File";
        public const string FileDesc_Out = "Output Equalizer Preset File";
        public const string FileDesc_Cha = "Audio Channel Preset File";
        public const string FileDesc_All = "所有文件";

        /// <summary>
        /// Wildcard patterns placed after each description in the type strings that the writers and
        /// GetType build.
        /// </summary>
        public const string FileSuff_Env = "*.epeq";
        public const string FileSuff_Int = "*.ipeq";
        public const string FileSuff_Out = "*.opeq";
        public const string FileSuff_Cha = "*.chan";
        public const string FileSuff_All = "*.*";
        /// <summary>
        /// 获取通道均衡器格式数组
        /// </summary>
        /// <param name="para">参数</param>
        /// <param name="chan">通道号</param>
        /// <param name="limiter">输出的参数</param>
        /// <param name="type">保存类型</param>
        /// <param name="dest">格式数组</param>
        public static void GetBytes(ChanPara para, int chan, bool limiter, ref byte[] dest, ref string type)
        {
            // Picks the writer by runtime type; limiter matters only for OutPutPara. If para is
            // none of the three types, dest and type are left exactly as passed in.
            if (para is EnvPara) { GetBytes((EnvPara)para, chan, ref dest, ref type); }
            if (para is InAPara) { GetBytes((InAPara)para, chan, ref dest, ref type); }
            if (para is OutPutPara) { GetBytes((OutPutPara)para, chan, limiter, ref dest, ref type); }
        }
        /// <summary>
        /// 获取一个均衡器通道均衡器格式数组
        /// </summary>
        /// <param name="para">参数</param>
        /// <param name="chan">通道号</param>
        /// <param name="type">保存类型</param>
        /// <param name="dest">格式数组</param>
        private static void GetBytes(EnvPara para, int chan, ref byte[] dest, ref string type)
        {
            // Type string is alternating description and wildcard pattern pairs joined by '|': the
            // Envr pair followed by the catch-all pair.
            type = FileDesc_Env + "|" + FileSuff_Env + "|" + FileDesc_All + "|" + FileSuff_All;
            /**
             * 头*/
            List<byte> Lis = new List<byte>();
            // The descriptor begins with '|', so splitting it gives an empty first field and puts
            // the file description at index 2, which ArrayToData reads. For chan 0 it is the
            // 36-character SDK identifier, the 26-character description, 'Channel1' and three
            // pipes: 73 UTF-8 bytes.
            string desc = "";
            desc += "|" + "MeldaVikSDK.Entities Version=1.0.0.0";
            desc += "|" + FileDesc_Env;
            // Channel label is one-based: chan 0 is written as Channel1.
            desc += "|" + "Channel" + (chan + 1).ToString();
            byte[] desc_bytes = Encoding.UTF8.GetBytes(desc);
            // Frame prefix: the sync value, then a zero placeholder at offsets 2–3 that the
            // checksum overwrites at the end. Both use BitConverter's platform byte order.
            Lis.AddRange(BitConverter.GetBytes((ushort)0xAC1F));
            Lis.AddRange(BitConverter.GetBytes((ushort)0));
            Lis.AddRange(BitConverter.GetBytes((ushort)1));//开始标识符描述符
            // A section length counts only its payload, not its own 4-byte marker and length. With
            // the 73-byte descriptor the text fills offsets 8–80.
            Lis.AddRange(BitConverter.GetBytes((ushort)desc_bytes.Length));
            Lis.AddRange(desc_bytes);//长度
            /**
             * 
             * 参数头*/
            List<byte> paramHead = new List<byte>();
            // First header entry is the gain entry: code 0 when para.gain is a Gain and 1
            // otherwise, always with count 1.
            paramHead.AddRange(BitConverter.GetBytes((ushort)((para.gain is Gain) ? 0 : 1)));
            paramHead.AddRange(BitConverter.GetBytes((ushort)1));
            // Then the IIR filter count, the FIR descriptor count, one high/low-cut record and the
            // FIR coefficient count. ArrayToData consumes parameter bytes in header order, so
            // para.GetBytes() must emit its blocks in this same order. para.fir is dereferenced,
            // so an EnvPara must carry a FIR.
            paramHead.AddRange(BitConverter.GetBytes((ushort)FuncCell.Filter));
            paramHead.AddRange(BitConverter.GetBytes((ushort)para.CountFt));
            paramHead.AddRange(BitConverter.GetBytes((ushort)FuncCell.FilterFIRDesc));
            paramHead.AddRange(BitConverter.GetBytes((ushort)para.CountFD));
            paramHead.AddRange(BitConverter.GetBytes((ushort)FuncCell.FilterHLC2));
            paramHead.AddRange(BitConverter.GetBytes((ushort)1));
            paramHead.AddRange(BitConverter.GetBytes((ushort)FuncCell.FilterFIR));
            paramHead.AddRange(BitConverter.GetBytes((ushort)para.fir.HnDsp.Length));
            Lis.AddRange(BitConverter.GetBytes((ushort)2));//参数头开始标识符
            // Five 4-byte entries give a header length of 20. With the chan 0 descriptor the
            // header marker sits at 81, so the parameter marker lands at 81 + 4 + 20 = 105.
            Lis.AddRange(BitConverter.GetBytes((ushort)paramHead.Count));
            Lis.AddRange(paramHead);//参数头
            /**
             * 
             * 参数*/
            byte[] param = para.GetBytes();
            Lis.AddRange(BitConverter.GetBytes((ushort)3));//参数开始标识符
            // The total frame length therefore becomes the parameter marker offset + 4 +
            // param.Length, which ArrayToData requires exactly.
            Lis.AddRange(BitConverter.GetBytes((ushort)param.Length));
            Lis.AddRange(param);
            /**
             * 整理数组
             * */
            byte[] paraBytes = Lis.ToArray();
            // The checksum covers offset 4 to the end (descriptor, header and parameters) and is
            // written into the placeholder only after every byte is in place. Any later change to
            // the array invalidates it.
            Buffer.BlockCopy(BitConverter.GetBytes(CRC.CRC16_1021(0, paraBytes, 4, paraBytes.Length - 4)), 0, paraBytes, 2, 2);
            dest = paraBytes;
        }
        /// <summary>
        /// 获取一个输入均衡器通道均衡器格式数组
        /// </summary>
        /// <param name="para">参数</param>
        /// <param name="chan">通道号</param>
        /// <param name="type">保存类型</param>
        /// <param name="dest">格式数组</param>
        private static void GetBytes(InAPara para, int chan, ref byte[] dest, ref string type)
        {
            // Same frame layout as the EnvPara writer, using the Input description and suffix.
            type = FileDesc_Int + "|" + FileSuff_Int + "|" + FileDesc_All + "|" + FileSuff_All;
            /**
            * 头*/
            List<byte> Lis = new List<byte>();
            string desc = "";
            desc += "|" + "MeldaVikSDK.Entities Version=1.0.0.0";
            desc += "|" + FileDesc_Int;
            desc += "|" + "Channel" + (chan + 1).ToString();
            byte[] desc_bytes = Encoding.UTF8.GetBytes(desc);
            Lis.AddRange(BitConverter.GetBytes((ushort)0xAC1F));
            Lis.AddRange(BitConverter.GetBytes((ushort)0));
            Lis.AddRange(BitConverter.GetBytes((ushort)1));//开始标识符描述符
            Lis.AddRange(BitConverter.GetBytes((ushort)desc_bytes.Length));
            Lis.AddRange(desc_bytes);//长度
            /**
               * 
               * 参数头*/
            List<byte> paramHead = new List<byte>();
            // The header holds only the gain entry and the IIR filter entry, 8 bytes in all.
            paramHead.AddRange(BitConverter.GetBytes((ushort)((para.gain is Gain) ? 0 : 1)));
            paramHead.AddRange(BitConverter.GetBytes((ushort)1));
            paramHead.AddRange(BitConverter.GetBytes((ushort)FuncCell.Filter));
            paramHead.AddRange(BitConverter.GetBytes((ushort)para.CountFt));
            Lis.AddRange(BitConverter.GetBytes((ushort)2));//参数头开始标识符
            Lis.AddRange(BitConverter.GetBytes((ushort)paramHead.Count));
            Lis.AddRange(paramHead);//参数头
            /**
             * 
             * 参数*/
            byte[] param = para.GetBytes();
            Lis.AddRange(BitConverter.GetBytes((ushort)3));//参数开始标识符
            Lis.AddRange(BitConverter.GetBytes((ushort)param.Length));
            Lis.AddRange(param);
            /**
             * 整理数组
             * */
            byte[] paraBytes = Lis.ToArray();
            Buffer.BlockCopy(BitConverter.GetBytes(CRC.CRC16_1021(0, paraBytes, 4, paraBytes.Length - 4)), 0, paraBytes, 2, 2);
            dest = paraBytes;
        }

        /// <summary>
        /// 获取输出均衡器通道均衡器格式数组
        /// </summary>
        /// <param name="para">参数</param>
        /// <param name="chan">通道号</param>
        /// <param name="limiter">输出的参数(单通道Limiter为True,输出EQ为False)</param>
        /// <param name="type">保存类型</param>
        /// <param name="dest">格式数组</param>
        private static void GetBytes(OutPutPara para, int chan, bool limiter, ref byte[] dest, ref string type)
        {
            // limiter chooses the single-channel preset (Cha) over the output EQ preset (Out). The
            // same flag also drives the descriptor text, the header entries and the parameter
            // source below.
            if (!limiter)
            {
                type = FileDesc_Out + "|" + FileSuff_Out + "|" + FileDesc_All + "|" + FileSuff_All;
            }
            else
            {
                type = FileDesc_Cha + "|" + FileSuff_Cha + "|" + FileDesc_All + "|" + FileSuff_All;
            }
            /**
             * 头*/
            List<byte> Lis = new List<byte>();
            string desc = "";
            desc += "|" + "MeldaVikSDK.Entities Version=1.0.0.0";
            if (limiter) { desc += "|" + FileDesc_Cha; }
            else { desc += "|" + FileDesc_Out; }
            desc += "|" + "Channel" + (chan + 1).ToString();
            byte[] desc_bytes = Encoding.UTF8.GetBytes(desc);
            Lis.AddRange(BitConverter.GetBytes((ushort)0xAC1F));
            Lis.AddRange(BitConverter.GetBytes((ushort)0));
            Lis.AddRange(BitConverter.GetBytes((ushort)1));//开始标识符描述符
            Lis.AddRange(BitConverter.GetBytes((ushort)desc_bytes.Length));
            Lis.AddRange(desc_bytes);//长度
            /**
             * 
             * 参数头*/
            List<byte> paramHead = new List<byte>();
            paramHead.AddRange(BitConverter.GetBytes((ushort)((para.gain is Gain) ? 0 : 1)));
            paramHead.AddRange(BitConverter.GetBytes((ushort)1));
            paramHead.AddRange(BitConverter.GetBytes((ushort)FuncCell.Filter));
            paramHead.AddRange(BitConverter.GetBytes((ushort)para.CountFt));
            // The high/low-cut code follows the runtime array type: FilterHLC1[] gives FilterHLC1,
            // anything else gives FilterHLC2. The count of 2 matches the two records ArrayToData
            // requires for OutPutPara.
            FuncCell fc = para.FtArryHL is FilterHLC1[] ? FuncCell.FilterHLC1 : FuncCell.FilterHLC2;
            paramHead.AddRange(BitConverter.GetBytes((ushort)fc));
            paramHead.AddRange(BitConverter.GetBytes((ushort)2));
            // The FIR entry appears only when a FIR exists. Its count is the coefficient count,
            // which ArrayToData passes to the FilterFir constructor to size the read.
            if (para.fir != null)
            {
                paramHead.AddRange(BitConverter.GetBytes((ushort)FuncCell.FilterFIR));
                paramHead.AddRange(BitConverter.GetBytes((ushort)(para.fir.HnDsp.Length)));
            }
            // Limiter and damp entries are listed only for the output EQ file, each only when its
            // part exists; a zero CountFtRms omits the RMS filter entry. In limiter mode none are
            // listed, so the header and the parameter bytes must agree for each mode.
            if (!limiter)
            {
                if (para.rmsl != null)
                {
                    paramHead.AddRange(BitConverter.GetBytes((ushort)FuncCell.LimiterRmsl));
                    paramHead.AddRange(BitConverter.GetBytes((ushort)1));
                }
                if (para.CountFtRms != 0)
                {
                    paramHead.AddRange(BitConverter.GetBytes((ushort)FuncCell.LimiterFilter));
                    paramHead.AddRange(BitConverter.GetBytes((ushort)para.CountFtRms));
                }
                if (para.peak != null)
                {
                    paramHead.AddRange(BitConverter.GetBytes((ushort)FuncCell.LimiterPeak));
                    paramHead.AddRange(BitConverter.GetBytes((ushort)1));
                }
                if (para.damp != null)
                {
                    paramHead.AddRange(BitConverter.GetBytes((ushort)FuncCell.Damp));
                    paramHead.AddRange(BitConverter.GetBytes((ushort)1));
                }
            }
            Lis.AddRange(BitConverter.GetBytes((ushort)2));//参数头开始标识符
            Lis.AddRange(BitConverter.GetBytes((ushort)paramHead.Count));
            Lis.AddRange(paramHead);//参数头
            /**
             * 
             * 参数*/
            byte[] param = limiter ? para.GetPEQBytes() : para.GetBytes();
            Lis.AddRange(BitConverter.GetBytes((ushort)3));//参数开始标识符
            Lis.AddRange(BitConverter.GetBytes((ushort)param.Length));
            Lis.AddRange(param);
            /**
             * 整理数组
             * */
            byte[] paraBytes = Lis.ToArray();
            Buffer.BlockCopy(BitConverter.GetBytes(CRC.CRC16_1021(0, paraBytes, 4, paraBytes.Length - 4)), 0, paraBytes, 2, 2);
            dest = paraBytes;
        }
        /// <summary>
        /// Produces the same type string the matching writer would, without building any bytes.
        /// type becomes null when para is none of the three types.
        /// </summary>
        public static void GetType(ChanPara para, bool limiter, ref string type)
        {
            if (para is EnvPara) { type = FileDesc_Env + "|" + FileSuff_Env + "|" + FileDesc_All + "|" + FileSuff_All; }
            else if (para is InAPara) { type = FileDesc_Int + "|" + FileSuff_Int + "|" + FileDesc_All + "|" + FileSuff_All; }
            else if (para is OutPutPara && (!limiter)) { type = FileDesc_Out + "|" + FileSuff_Out + "|" + FileDesc_All + "|" + FileSuff_All; }
            else if (para is OutPutPara && (limiter)) { type = FileDesc_Cha + "|" + FileSuff_Cha + "|" + FileDesc_All + "|" + FileSuff_All; }
            else { type = null; }
        }



        /// <summary>
        /// 字节数组转换为通道参数
        /// </summary>
        /// <param name="array">字节数组</param>
        /// <param name="io">输入？否则输出</param>
        /// <returns></returns>
        public static ChanPara ArrayToData(byte[] array, bool io)
        {
            // Every failure path returns null, so a partly filled object is never handed back.
            ChanPara returnPara = null;

            #region 校验并定位各段
            /**
             * 校验
             * */
            if (array == null || array.Length < 8) { return returnPara; }
            // The checksum recomputed from offset 4 onward must equal the stored value at offset
            // 2. This check runs before the sync value is examined.
            if (CRC.CRC16_1021(0, array, 4, array.Length - 4) != BitConverter.ToUInt16(array, 2)) { return returnPara; }//crc校验错误，返回null；
            // 44063 is 0xAC1F, the sync value the writers put at offset 0.
            if (BitConverter.ToUInt16(array, 0) != 44063) { return returnPara; }//头标识错误，返回null；
            int descr_acc = 4;
            /**
             * 描述符
             * */
            ushort descr = BitConverter.ToUInt16(array, descr_acc);
            int descr_size = BitConverter.ToUInt16(array, descr_acc + 2);
            if (descr != 1) { return returnPara; }//描述标识错误，返回;
            if (!InRange(array, descr_acc + 4, descr_size)) { return returnPara; }
            // The descriptor text splits on '|'. With the writers' leading '|', the type
            // description is descs[2].
            string[] descs = Encoding.UTF8.GetString(array, descr_acc + 4, descr_size).Split('|');
            /**
             * 参数头*/
            int paraHd_acc = descr_acc + descr_size + 4;
            if (!InRange(array, paraHd_acc, 4)) { return returnPara; }
            int paraHd_size = BitConverter.ToUInt16(array, paraHd_acc + 2);
            if (BitConverter.ToUInt16(array, paraHd_acc) != 2) { return returnPara; }//描述标识错误，返回;
            // Cursor into the parameter section, starting past its 4-byte marker and length. Every
            // case advances it by exactly the bytes it consumed.
            int i = 4;
            /**
             * 参数
             * */
            int para_acc = paraHd_acc + paraHd_size + 4;
            if (!InRange(array, para_acc, 4)) { return returnPara; }
            int para_size = BitConverter.ToUInt16(array, para_acc + 2);
            if (BitConverter.ToUInt16(array, para_acc) != 3) { return returnPara; }//描述标识错误，返回;
            // The parameter section must end exactly at the array end; trailing or missing bytes
            // reject the whole array.
            if (para_acc + para_size + 4 != array.Length) { return returnPara; }

            #endregion

            #region 根据数据类型不同，创建参数类。

            // io chooses the default class. A recognized descriptor type below replaces it, and an
            // unrecognized type keeps this default.
            if (io) { returnPara = new InAPara();/*输入*/ }
            else { returnPara = new OutPutPara();/*单通道LimiterEQ*/ }

            if (descs.Length < 3) { return null; }
            string typeDesc = descs[2];
            // Both output descriptions yield OutPutPara. The limiter/output distinction is not
            // stored in the object, only reflected in which entries follow.
            if (typeDesc == FileDesc_Env) { returnPara = new EnvPara(); }
            else if (typeDesc == FileDesc_Int) { returnPara = new InAPara(); }
            else if (typeDesc == FileDesc_Out) { returnPara = new OutPutPara(); }
            else if (typeDesc == FileDesc_Cha) { returnPara = new OutPutPara(); }
            if (returnPara == null) return returnPara;
            // Walks header entries 4 bytes at a time as (function code, count) and applies them in
            // file order. What the count means depends on the case: record count for filter lists,
            // coefficient count for FIR, unused for gain.
            for (int p = 0; p < paraHd_size; p += 4)
            {
                FuncCell func = (FuncCell)BitConverter.ToUInt16(array, paraHd_acc + 4 + p);
                int index = BitConverter.ToUInt16(array, paraHd_acc + 4 + p + 2);
                #endregion

                #region 创建对象
                switch (func)
                {
                    #region 增益参数,最多1个
                    // Gain entries ignore the count and read one record of gain.Length bytes.
                    // GainType and start are set first, start being 2 for OutPutPara and 1
                    // otherwise.
                    case FuncCell.Gain:
                        returnPara.GainType = GainType.Gain;
                        returnPara.gain.start = (byte)(returnPara is OutPutPara ? 2 : 1);
                        byte[] bytes_gainNoBypass = new byte[returnPara.gain.Length];
                        if (!InRange(array, para_acc + i, bytes_gainNoBypass.Length)) { return null; }
                        Buffer.BlockCopy(array, para_acc + i, bytes_gainNoBypass, 0, bytes_gainNoBypass.Length);
                        returnPara.gain.ArryToData(bytes_gainNoBypass);
                        i += bytes_gainNoBypass.Length;
                        continue;
                    // Same read as the Gain case, but it records GainType.GainBypass.
                    case FuncCell.GainByPass:
                        returnPara.GainType = GainType.GainBypass;
                        returnPara.gain.start = (byte)(returnPara is OutPutPara ? 2 : 1);
                        byte[] bytes_gainAndBypass = new byte[returnPara.gain.Length];
                        if (!InRange(array, para_acc + i, bytes_gainAndBypass.Length)) { return null; }
                        Buffer.BlockCopy(array, para_acc + i, bytes_gainAndBypass, 0, bytes_gainAndBypass.Length);
                        returnPara.gain.ArryToData(bytes_gainAndBypass);
                        i += bytes_gainAndBypass.Length;
                        continue;
                    #endregion

                    #region 输入、环境均衡器滤波器
                    case FuncCell.Filter:
                        // A preallocated filter array caps the count (a new part has none); each
                        // IIR record is a fixed 20 bytes.
                        if (returnPara.FtArryIIR != null && index > returnPara.FtArryIIR.Count()) { return null; }
                        returnPara.CountFt = index;
                        // Reads index 20-byte records into FtArryIIR from slot 0 upward; index 3
                        // consumes 60 bytes.
                        for (int f = 0; f < index; f++)
                        {
                            byte[] bytes_Filter = new byte[20];
                            if (!InRange(array, para_acc + i, bytes_Filter.Length)) { return null; }
                            Buffer.BlockCopy(array, para_acc + i, bytes_Filter, 0, bytes_Filter.Length);
                            returnPara.FtArryIIR[f].ArryToData(bytes_Filter);
                            i += bytes_Filter.Length;
                        }
                        continue;
                    #endregion

                    #region 输出、均衡器输出、输出---左右声道的高低切不同
                    case FuncCell.FilterHLC1:
                        OutPutPara opp0 = returnPara as OutPutPara;
                        if (opp0 == null) { return null; }
                        // Output high/low cuts must come as exactly two records, slots 0 and 1.
                        // The existing array is replaced with fresh FilterHLC1 objects whose
                        // Length sizes each read.
                        if (index != 2) { return null; }
                        (opp0).FtArryHL = new FilterHLC1[] { new FilterHLC1(0), new FilterHLC1(1) };
                        for (int f = 0; f < 2; f++)
                        {
                            byte[] bytes_FHLC = new byte[opp0.FtArryHL[f].Length];
                            if (!InRange(array, para_acc + i, bytes_FHLC.Length)) { return null; }
                            Buffer.BlockCopy(array, para_acc + i, bytes_FHLC, 0, bytes_FHLC.Length);
                            opp0.FtArryHL[f].ArryToData(bytes_FHLC);
                            i += bytes_FHLC.Length;
                        }
                        continue;
                    #endregion

                    #region 输出---输出---左右声道的高低切不同

                    case FuncCell.FilterHLC2:
                        EnvPara ep0 = returnPara as EnvPara;
                        // An EnvPara keeps a single high/low-cut record as LowCut, so its count
                        // must be 1. Any other type must be OutPutPara with exactly two FilterHLC2
                        // records, read as in the HLC1 case.
                        if (ep0 != null)
                        {
                            if (index != 1) { return null; }
                            ep0.LowCut = new FilterHLC2(0);
                            byte[] bytes_FHLC = new byte[ep0.LowCut.Length];
                            if (!InRange(array, para_acc + i, bytes_FHLC.Length)) { return null; }
                            Buffer.BlockCopy(array, para_acc + i, bytes_FHLC, 0, bytes_FHLC.Length);
                            ep0.LowCut.ArryToData(bytes_FHLC);
                            i += bytes_FHLC.Length;
                        }
                        else
                        {
                            OutPutPara opp1 = returnPara as OutPutPara;
                            if (opp1 == null) { return null; }
                            if (index != 2) { return null; }
                            (opp1).FtArryHL = new FilterHLC2[] { new FilterHLC2(0), new FilterHLC2(1) };
                            for (int f = 0; f < 2; f++)
                            {
                                byte[] bytes_FHLC = new byte[opp1.FtArryHL[f].Length];
                                if (!InRange(array, para_acc + i, bytes_FHLC.Length)) { return null; }
                                Buffer.BlockCopy(array, para_acc + i, bytes_FHLC, 0, bytes_FHLC.Length);
                                opp1.FtArryHL[f].ArryToData(bytes_FHLC);
                                i += bytes_FHLC.Length;
                            }
                        }
                        continue;
                    #endregion

                    #region 环境FIR
                    case FuncCell.FilterFIR:
                        EnvPara ep1 = returnPara as EnvPara;
                        if (ep1 != null)
                        {
                            // The count is the coefficient count; FilterFir(index).Length decides
                            // how many bytes are consumed. Env and output parts store the result
                            // in their own fir field, and other types fail.
                            ep1.fir = new FilterFir(index);
                            byte[] bytes_FenvFIR = new byte[ep1.fir.Length];
                            if (!InRange(array, para_acc + i, bytes_FenvFIR.Length)) { return null; }
                            Buffer.BlockCopy(array, para_acc + i, bytes_FenvFIR, 0, bytes_FenvFIR.Length);
                            ep1.fir.ArryToData(bytes_FenvFIR);
                            i += bytes_FenvFIR.Length;
                        }
                        else
                        {
                            OutPutPara opp1 = returnPara as OutPutPara;
                            if (opp1 == null) { return null; }
                            opp1.fir = new FilterFir(index);
                            byte[] bytes_FenvFIR = new byte[opp1.fir.Length];
                            if (!InRange(array, para_acc + i, bytes_FenvFIR.Length)) { return null; }
                            Buffer.BlockCopy(array, para_acc + i, bytes_FenvFIR, 0, bytes_FenvFIR.Length);
                            opp1.fir.ArryToData(bytes_FenvFIR);
                            i += bytes_FenvFIR.Length;
                        }
                        continue;
                    #endregion

                    #region Limiter
                    case FuncCell.LimiterRmsl:
                        OutPutPara opp2 = returnPara as OutPutPara;
                        if (opp2 == null) return null;
                        // The RMS limiter record is a fixed 18 bytes and replaces any existing
                        // rmsl.
                        byte[] bytes_rmsl = new byte[18];
                        if (!InRange(array, para_acc + i, bytes_rmsl.Length)) { return null; }
                        Buffer.BlockCopy(array, para_acc + i, bytes_rmsl, 0, bytes_rmsl.Length);
                        opp2.rmsl = new LimiterRms();
                        opp2.rmsl.ArryToData(bytes_rmsl);
                        i += bytes_rmsl.Length;
                        continue;
                    case FuncCell.LimiterFilter:
                        OutPutPara opp3 = returnPara as OutPutPara;
                        if (opp3 == null) return null;
                        // Same capacity rule as the IIR filter case, using FtArryRms and 20-byte
                        // records.
                        if (opp3.FtArryRms != null && index > opp3.FtArryRms.Count()) { return null; }
                        opp3.CountFtRms = index;
                        for (int f = 0; f < index; f++)
                        {
                            byte[] bytes_FRms = new byte[20];
                            if (!InRange(array, para_acc + i, bytes_FRms.Length)) { return null; }
                            Buffer.BlockCopy(array, para_acc + i, bytes_FRms, 0, bytes_FRms.Length);
                            opp3.FtArryRms[f].ArryToData(bytes_FRms);
                            i += bytes_FRms.Length;
                        }
                        continue;
                    case FuncCell.LimiterPeak:
                        OutPutPara opp4 = returnPara as OutPutPara;
                        if (opp4 == null) return null;
                        // The peak limiter record is 14 bytes; the damp record below is 6.
                        byte[] bytes_peak = new byte[14];
                        if (!InRange(array, para_acc + i, bytes_peak.Length)) { return null; }
                        Buffer.BlockCopy(array, para_acc + i, bytes_peak, 0, bytes_peak.Length);
                        opp4.peak = new LimiterPeak();
                        opp4.peak.ArryToData(bytes_peak);
                        i += bytes_peak.Length;
                        continue;
                    case FuncCell.Damp:
                        OutPutPara opp5 = returnPara as OutPutPara;
                        if (opp5 == null) return null;
                        byte[] bytes_Damp = new byte[6];
                        if (!InRange(array, para_acc + i, bytes_Damp.Length)) { return null; }
                        Buffer.BlockCopy(array, para_acc + i, bytes_Damp, 0, bytes_Damp.Length);
                        opp5.damp = new Damp();
                        opp5.damp.ArryToData(bytes_Damp);
                        i += bytes_Damp.Length;
                        continue;
                    #endregion

                    #region 可调增益滤波器

                    case FuncCell.FilterFIRDesc:
                        EnvPara ep2 = returnPara as EnvPara;
                        if (ep2 != null)
                        {
                            // Only an EnvPara reads these records. FdArry is reset to
                            // FirDescribe.Default_x5(), whose length caps index, and then each
                            // 10-byte record overwrites one entry from slot 0.
                            ep2.FdArry = FirDescribe.Default_x5();
                            if (index > ep2.FdArry.Count()) { return null; }
                            for (int f = 0; f < index; f++)
                            {
                                byte[] bytes_ = new byte[10];
                                if (!InRange(array, para_acc + i, bytes_.Length)) { return null; }
                                Buffer.BlockCopy(array, para_acc + i, bytes_, 0, bytes_.Length);
                                ep2.FdArry[f].ArryToData(bytes_);
                                i += bytes_.Length;
                            }
                        }
                        continue;
                    #endregion

                    // An unknown function code aborts the parse, because the cursor cannot tell
                    // how many bytes that entry owns.
                    default: return null;
                }
                #endregion
            }
            return returnPara;
        }

        private static bool InRange(byte[] array, int offset, int count)
        {
            // Written as offset <= Length - count so no sum is formed that could overflow. Length
            // 10, offset 6: count 4 passes, count 5 fails.
            return offset >= 0 && count >= 0 && offset <= array.Length - count;
        }
    }
}
