/*
 * Models one request and response exchange with a device. A Pack holds the decoded request
 * (sendPart), retry and timing settings, and the decoded reply once it arrives. SetResdata or
 * SetResData check the reply against the request. A rejected reply marks the pack Busy with an
 * error. An accepted reply is applied and Status becomes EndResponse, which signals ManualEvent
 * and sends an M_PACK message to the owning product. When the pack has no product, a reply
 * carrying all four identity reads creates and registers a ProductDspd. SetAskData builds a reply
 * to an incoming request. IOBuffer only holds two byte lists and a few state fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using System.Windows.Forms;
using WindowsFormsDSP.UserMessage;

namespace WindowsFormsDSP.Communication
{
    public class IOBuffer
    {
        /// <summary>
        /// Both lists start with a capacity of 4096, so they grow without reallocating until they
        /// reach that size.
        /// </summary>
        public List<byte> buffer = new List<byte>(4096);
        public List<byte> strbyte = new List<byte>(4096);

        public int last_time;
        public string io;
        public TemaState status;
    }

    public class Pack
    {
        /// <summary>
        /// 状态
        /// </summary>
        private PackStatus status;

        /// <summary>
        /// Assigning EndResponse, even when the status already has that value, wakes every thread
        /// waiting on ManualEvent and then notifies the owning product. Other values are only
        /// stored. When there is no product, only the event is set.
        /// </summary>
        public PackStatus Status
        {
            get { return status; }
            set
            {
                status = value;
                if (value == PackStatus.EndResponse)
                {
                    ManualEvent.Set();
                    P2P p=new P2P(MsgSource.Null);
                    OneValueMessage<Pack> msg=new OneValueMessage<Pack>(this);
                    product?.MessageProcess(p, MSG_TYPE.M_PACK, msg);
                }
            }
        }

        /// <summary>
        /// 错误号
        /// </summary>
        public PackError Error
        {
            // The property reads and writes under lockRes, while ResponseResData assigns the
            // backing field directly during validation.
            get
            {
                lock (lockRes)
                {
                    return this.error;
                }
            }
            set
            {
                lock (lockRes)
                {
                    this.error = value;
                }
            }
        }

        /// <summary>
        /// 数据包所属设备
        /// </summary>
        public ProductBase product;
        /// <summary>
        /// Device packs derive this from the product type; broadcast packs take it from the caller.
        /// </summary>
        public BuadRateDefine uart_buad;
        // 异步控制句柄
        public ManualResetEvent ManualEvent;
        /// <summary>
        /// 数据包名称
        /// </summary>
        public string name;
        /// <summary>
        /// 错误信息
        /// </summary>
        public string message;
        /// <summary>
        /// 目标地址
        /// </summary>
        public string address;
        /// <summary>
        /// 应答者IP
        /// </summary>
        public string remoteIp;

        /// <summary>
        /// 发送等待时间
        /// </summary>
        public int sendTick;
        /// <summary>
        /// 最大发送次数
        /// </summary>
        public int sendCntMax;
        /// <summary>
        /// 发送次数
        /// </summary>
        public int sendCnt;
        /// <summary>
        /// 发送包
        /// </summary>
        public Part sendPart;
        /// <summary>
        /// 发送数据的长度
        /// </summary>
        public int sendLength;

        /// <summary>
        /// 等待应答时间
        /// </summary>
        public int resTick;
        /// <summary>
        /// 应答包
        /// </summary>
        public Part respPart;

        /// <summary>
        /// 应答地址与应答包列表
        /// </summary>
        public List<AddressAndResPart> respParts;

        public bool resStart;

        public class AddressAndResPart
        {
            public string Address;
            public Part resPart;
            public AddressAndResPart(string a,Part r)
            {
                this.Address= a;
                this.resPart = r;
            }
        }

        /// <summary>
        /// 等待应答时间
        /// </summary>
        public int resWaitTime = 300;
        /// <summary>
        /// 数据包间的间隔时间
        /// </summary>
        public int resPauseTime = 800;

        // 错误号
        PackError error;
        private readonly object lockRes = new object();


        /// <summary>
        /// Leaves ManualEvent null, so it must be assigned before Status is set to EndResponse on
        /// such a pack.
        /// </summary>
        public Pack() { }
        /// <summary>
        /// 生成一个设备数据包
        /// </summary>
        /// <param name="prod">所属设备</param>
        /// <param name="na">包名</param>
        /// <param name="sentT">发送等待时间</param>
        /// <param name="pauseT">应答暂停时间</param>
        /// <param name="da">发送内容</param>
        /// <param name="cnt">重复发送的次数</param>
        public Pack(ProductBase prod, string na, int sentT, int pauseT, List<byte> da, int cnt = 5)
        {
            // remoteIp starts as the product's ip, so HelperUdp.AddPack routes the pack to that
            // device until a reply updates it.
            product = prod;
            remoteIp = prod.ip;

            // ProductDspd devices use 115200; every other product uses 921600.
            uart_buad = product is ProductDspd
                ? BuadRateDefine.BUAD_115200
                : BuadRateDefine.BUAD_921600;

            // pauseT is added to the default 800. For example, pauseT 200 gives a resPauseTime of
            // 1000, while resWaitTime stays at 300.
            resPauseTime += pauseT;

            name = na;
            sendTick = sentT;
            sendCntMax = cnt;
            // Decoded at construction, so sendPart.UID and its Orders are ready for matching
            // against replies.
            sendPart = Part.Decode(da.ToArray());
            ManualEvent = new ManualResetEvent(false);
        }

        /// <summary>
        /// 生成一个广播数据包
        /// </summary>
        /// <param name="prot">协议类型</param>
        /// <param name="na">数据包名称</param>
        /// <param name="sentT">发送等待时长</param>
        /// <param name="pauseT">应答暂停时长</param>
        /// <param name="da">数据包内容</param>
        /// <param name="cnt">发送数据包次数</param>
        public Pack(BuadRateDefine prot, string na, int sentT, int pauseT, List<byte> da, int cnt = 5)
        {
            // There is no product and remoteIp stays null, so remoteIp must be set before
            // HelperUdp.AddPack, which has no other source for the target. A reply to this pack
            // goes through the product-discovery branch of ResponseResData.
            product = null;
            uart_buad = prot;

            name = na;
            sendTick = sentT;
            resPauseTime += pauseT;
            sendPart = Part.Decode(da.ToArray());

            ManualEvent = new ManualResetEvent(false);
        }

        /// <summary>
        /// 设置Part数据包
        /// </summary>
        /// <param name="da">数据</param>
        public void Setdata(byte[] da)
        {
            // Replaces only the request; any response state stays as it was.
            sendPart = WindowsFormsDSP.Communication.Part.Decode(da);
        }

        /// <summary>
        /// 设置Part数据包
        /// </summary>
        /// <param name="part">Part</param>
        public void Setdata(Part part)
        {
            sendPart = part;
        }
        /// <summary>
        /// 设置收到的 Part 数据包
        /// </summary>
        /// <param name="da">数据</param>
        public void SetResdata(byte[] da, string remoteIpep)
        {
            // A null endpoint keeps the earlier remoteIp, such as the product's ip set at
            // construction.
            if (remoteIpep != null)
                remoteIp = remoteIpep;

            respPart = Part.Decode(da);
            ResponseResData();
        }

        /// <summary>
        /// 设置询问 Part 数据包
        /// </summary>
        /// <param name="part">数据</param>
        public void SetAskData(Part part)
        {
            // Used when this side answers a request: the incoming request becomes sendPart, and
            // ResponseAskdata fills respPart from it.
            sendPart = part;
            ResponseAskdata();
        }

        /// <summary>
        /// 设置收到的 Part 数据包
        /// </summary>
        /// <param name="part">数据</param>
        public void SetResData(Part part)
        {
            respPart = part;
            ResponseResData();
        }

        public void ResponseAskdata()
        {
            // Only FIXED_DSPD requests on a ProductDspd get a reply. The common fixed values and
            // any other value leave respPart unchanged.
            switch (sendPart.Fixed)
            {
            case Part.FIXED_COMMON_ORDER:
            case Part.FIXED_COMMON_BIG:
                break;
            case Part.FIXED_DSPD:
                // A device stand-in answers each order from its product's data.
                ProductDspd dspd = product as ProductDspd;
                if (dspd == null)
                    break;
                // The reply echoes the request's Fixed and UID and sets Resp, which are the checks
                // ResponseResData applies on the requesting side. ID is the device's own id.
                respPart = new Part { ID = dspd.id, Fixed = sendPart.Fixed, Resp = true, UID = sendPart.UID };
                foreach (Order order in sendPart.Orders)
                {
                    // Adds one answer per order, in request order, so the order counts stay equal.
                    // AskOrder may append text to message.
                    respPart.Orders.Add(PackDspd.AskOrder(dspd, order, ref message));
                }
                break;
            }
        }

        /// <summary>
        /// Checks respPart against sendPart and then applies it. Every rejection sets Status to
        /// Busy and drops respPart; success ends with EndResponse.
        /// </summary>
        public void ResponseResData()
        {
            // The reply's decode error and message are taken first, so a failed decode is rejected
            // before any matching.
            error = respPart.error;
            message = respPart.message;

            if (error != PackError.ErrorNone)
            {
                Status = PackStatus.Busy;
                respPart = null;
                return;
            }
            if (respPart.Resp == false)
            {
                Status = PackStatus.Busy;
                respPart = null;
                return;
            }
            if (sendPart != null)
            {
                // A request ID of 0 accepts a reply from any ID. For example, a request with ID 0
                // accepts a reply from ID 3, while a request with ID 2 rejects that reply with
                // ErrorFixed.
                if ((sendPart.ID != 0) && (sendPart.ID != respPart.ID))
                {
                    error = PackError.ErrorFixed;
                    message += string.Format("数据包错误:ID A={0:D2} R={1:D2} {2}\n ", sendPart.ID, respPart.ID, this.name);
                    Status = PackStatus.Busy;
                    respPart = null;
                    return;
                }
                // UID ties a reply to its request, so a reply to a different request is rejected
                // here.
                if (sendPart.UID != respPart.UID)
                {
                    error = PackError.ErrorFixed;
                    message += string.Format("数据包错误:UID A={0:X8} R={1:X8} {2}\n ", sendPart.UID, respPart.UID, this.name);
                    Status = PackStatus.Busy;
                    respPart = null;
                    return;
                }
                if (sendPart.Orders.Count != respPart.Orders.Count)
                {
                    error = PackError.ErrorOrder;
                    message += string.Format("数据包错误:UID {0:X8} Order 长度不一致\n ", sendPart.UID, respPart.UID, this.name);
                    Status = PackStatus.Busy;
                    respPart = null;
                    return;
                }
                // Per-order mismatches set error but do not reject the reply: processing continues
                // and Status still reaches EndResponse. For a single order, a later check
                // overrides an earlier one. For example, a wrong opAddr together with a wrong
                // opCode leaves ErrorCode.
                for (int ii = 0; ii < sendPart.Orders.Count; ii++)
                {
                    if (sendPart.Orders[ii].opAddr != respPart.Orders[ii].opAddr)
                        error = PackError.ErrorAddr;
                    if (sendPart.Orders[ii].opCode != respPart.Orders[ii].opCode)
                        error = PackError.ErrorCode;
                    if (sendPart.Orders[ii].nums != respPart.Orders[ii].nums)
                        error = PackError.ErrorNum;
                    if (error != PackError.ErrorNone)
                    {
                        message += string.Format("数据包错误:UID {0:X8} {1:X8} Order错误\n ", sendPart.UID, sendPart.Orders[ii].opAddr);
                    }
                }
            }
            if (product == null)
            {
                // A reply with UID 0xffffffff is only logged and creates no product.
                if (respPart.UID == 0xffffffff)
                {
                    Console.WriteLine(remoteIp + " => " +  address);
                }
                // 产生新的 Product
                else
                {
                    string Ident1 = "", Ident2 = "", Build = "";
                    uint serialNum = 0, flgGetIdent = 0;
                    byte[] snArray = new byte[16];

                    // Collects identity fields from read orders (opCode 0x52), choosing the field
                    // by the low 20 bits of opAddr. For example, opAddr 0x00100100 masks to 0x100,
                    // the serial number. Each field counts only with its exact data length of 50,
                    // 16, 50 or 128 bytes, and each sets its own bit in flgGetIdent.
                    for (int ii = 0; ii < respPart.Orders.Count; ii++)
                    {
                        // 读命令
                        if (respPart.Orders[ii].opCode == 0x52)
                        {
                            uint opAddr= respPart.Orders[ii].opAddr;
                           
                            switch (opAddr&0xFFFFF)
                            {
                            case 0x000: // 产品标识
                                if (respPart.Orders[ii].data.Length == 50)
                                {
                                    Ident1 = Encoding.ASCII.GetString(respPart.Orders[ii].data).Replace("\0", "");
                                    flgGetIdent |= 0x01;
                                }
                                break;
                            case 0x100: // 序列号
                                if (respPart.Orders[ii].data.Length == 16)
                                {
                                    Buffer.BlockCopy(respPart.Orders[ii].data, 0, snArray, 0, respPart.Orders[ii].data.Length);
                                    // serialNum is read with BitConverter from bytes 5 to 8 of the
                                    // 16-byte field. The whole field is also kept in snArray.
                                    serialNum = BitConverter.ToUInt32(respPart.Orders[ii].data,5);
                                    flgGetIdent |= 0x02;
                                }
                                break;
                            case 0x200: // 短名称
                                if (respPart.Orders[ii].data.Length == 50)
                                {
                                    Ident2 = Encoding.ASCII.GetString(respPart.Orders[ii].data).Replace("\0", "");
                                    flgGetIdent |= 0x04;
                                }
                                break;
                            case 0x300: // 编译信息
                                if (respPart.Orders[ii].data.Length == 128)
                                {
                                    Build = Encoding.ASCII.GetString(respPart.Orders[ii].data).Replace("\0", "");
                                    flgGetIdent |= 0x08;
                                }
                                break;
                            }
                        }
                    }
                    // 判定产品类型
                    if ((flgGetIdent == 0xF) && (this.respPart.Fixed == 0x4A))
                    {                          
                        // Created only when all four fields arrived (flgGetIdent 0xF) and the
                        // reply's Fixed is 0x4A. Otherwise product stays null and nothing is
                        // registered.
                        product = new ProductDspd();
                    }
                    if ((product != null) )
                    {
                        // remoteIp is taken as "ip:port", and only the part before ':' goes to the
                        // ARP lookup. mac stays 0 when the lookup fails.
                        long mac = 0;
                        try
                        {
                            if(!(String.IsNullOrEmpty(remoteIp)))
                                HelperUdp.GetMACCFromIP(remoteIp.Substring(0, remoteIp.IndexOf(':')), ref mac);
                        }
                        catch (DllNotFoundException)
                        {
                            // No Iphlpapi/Ws2_32 (Mono on Linux): the device is added without its MAC.
                        }

                        // The new product takes its id from the reply, io from this pack's address
                        // and ip from the responder.
                        product.EntityState = EntityState.Remote;
                        product.id = respPart.ID;
                        product.io = address;
                        product.ip = remoteIp;                      
                        product.Ident1 = Ident1;
                        product.Ident2 = Ident2;
                        product.Build.build = Build;
                        product.snArray = snArray;
                        product.sn = serialNum;
                        product.mac = (ulong)mac;                      
                        string.Format("Device: {0} {1} {2} {3}", product.ip, product.Ident2,  serialNum, product.Mac);

                        // PROD_NEW is sent only when PublicVar.products.Add returns true.
                        if (PublicVar.products.Add(product))
                        {
                            PublicVar.devices.MessageProcess(new P2P(MsgSource.Null), MSG_TYPE.PROD_NEW, new OneValueMessage<ProductBase>(product));
                        }
                    }
                }
            }
            else
            {
                // A known product applies each reply order through PackDspd.ResOrder, but only
                // when it is of the DSPD class. Other classes get only the EndResponse
                // notification.
                ProductDspBase dspProduct = product as ProductDspBase;
                if (dspProduct != null)
                {
                    if (dspProduct.DspClass == DspClass.DSPD)
                    {
                        ProductDspd dspDevice = (ProductDspd)product;
                        for (int ii = 0; ii < respPart.Orders.Count; ii++)
                        {
                            PackDspd.ResOrder(dspDevice, respPart.Orders[ii], ref message);
                        }
                    }
                }
            }
            // Reached for discovery replies, for known products, and also after per-order
            // mismatches.
            Status = PackStatus.EndResponse;
        }

        public Pack Clone()
        {
            // MemberwiseClone copies field references, so the clone shares ManualEvent, respPart
            // and product with the original. Only sendPart is replaced, through Part.Clone.
            Pack pack = this.MemberwiseClone() as Pack;
            pack.sendPart = this.sendPart.Clone();
            return pack;
        }
    }
}
