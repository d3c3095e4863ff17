/*
 * Drives one serial port for a device whose Address is the port name. Start opens the port at
 * BaudRate (19200 when unset), 8 data bits, no parity and one stop bit, and creates the RS485 pack
 * list. From then on DataReceived passes every chunk of incoming bytes to that pack list, and Send
 * writes raw bytes to the port. Stop disposes the pack list and closes the port. Start and Stop
 * hold lock_sp so they can't overlap. Recv, Clear and RecvBytes read the port's buffer directly
 * and bypass the pack list.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Timers;

using Config = WindowsFormsDSP.Properties.Settings;


namespace WindowsFormsDSP.Communication
{
/// <summary>
//// Serial Device
/// </summary>
public class HelperSerial : HelperBase
{
    /// <summary>
    /// Null whenever the port isn't open: before Start, after a failed Start and after Stop.
    /// </summary>
    private SerialPort sp = null;
    /// <summary>
    /// Created only by a successful Start. AddPack, RemovePack and FindAll use it without a null
    /// check, so they require Start to have succeeded first.
    /// </summary>
    private PackListRS485 packList;

    /// <summary>
    //// 构造函数
    /// </summary>
    /// <param name="type"></param>
    /// <param name="desc"></param>
    /// <param name="addr"></param>
    public HelperSerial(HardwareEnum type, string desc, string addr)
    {
        Type = type;
        Description = desc;
        Address = addr;
    }

    /// <summary>
    //// 开始通信
    /// </summary>
    /// <returns></returns>
    public override bool Start()
    {
        bool ret = false;

        lock(lock_sp)
        {
            try
            {
                if(IsOpened() == true)
                {
                    // This is a Salve
                    return true;
                }

                // A baud rate of 0 means unset. The default goes through the setter and stays for
                // later starts.
                if(0==BaudRate)
                {
                    BaudRate=19200;
                }

                sp = new SerialPort(this.Address,
                    this.BaudRate,
                    Parity.None,
                    8,
                    StopBits.One);

                // Memory Setting
                sp.ReadBufferSize = 4096;
                sp.WriteBufferSize = 4096;
                sp.Handshake = Handshake.None;
                // Hooked before Open, so every chunk that arrives after the port opens raises the
                // handler.
                sp.DataReceived += DataReceived;

                // 当前设置值越大，系统越不灵敏，因为以上事件不再能频繁触发； 因设计PackList的BufferCache，故不关注转发速率
                sp.ReceivedBytesThreshold=1;

                sp.Open(); //打开通讯口
                // Made only after Open succeeds, so a port that failed to open never gets a pack
                // list.
                packList = new PackListRS485(this, MessageProcess);
                ret = true;
            }
            catch(Exception ex)
            {
                // Any failure leaves sp null and Start returns false, so IsOpened stays false.
                sp = null;
            }
        }

        return ret;
    }

    /// <summary>
    //// 停止通信
    /// </summary>
    public override void Stop()
    {
        lock(lock_sp)
        {
            packList?.Dispose();
            if(sp != null)
            {
                // Unhooks before closing, so no receive event runs against a closed or disposed
                // port. Calling Stop on a helper that never started does nothing harmful.
                sp.DataReceived -= DataReceived;
                if(sp.IsOpen)
                {
                    sp.Close();///关闭通讯口
                }
                sp.Dispose();
                sp = null;
            }
        }
    }

    /// <summary>
    /// //发送数据
    /// </summary>
    /// <param name="data">待发送的数据</param>
    /// <param name="dest">目的串口号</param>
    /// <returns></returns>
    public override int Send(byte[] data, string dest)
    {
        // dest is not used, since the port itself is the destination.
        try
        {
            sp.Write(data, 0, data.Length);
            return data.Length;
        }
        catch
        {
            // Any exception, including sp being null before Start, gives -1 instead of a byte
            // count.
            return -1;
        }
    }

    public override bool IsOpened()
    {
        return (sp != null && sp.IsOpen == true);
    }

    /// <summary>
    /// A new rate applies to an open port at once. Otherwise it is stored for the next Start.
    /// </summary>
    public override int BaudRate { get => _baudRate; set { _baudRate = value; if(sp != null && sp.IsOpen) sp.BaudRate = _baudRate; } }
    private int _baudRate;

    /// <summary>
    /// 当前接收缓存区中字节数
    /// </summary>
    /// <returns></returns>
    public int RecvBytes()
    {
        if(sp != null && sp.IsOpen)
        {
            return sp.BytesToRead;
        }
        return 0;
    }

    /// <summary>
    /// 清空接收缓存区
    /// </summary>
    public void Clear()
    {
        if(sp != null && sp.IsOpen)
        {
            sp.DiscardInBuffer();
        }
    }

    /// <summary>
    /// 直接从缓存中读取数据
    /// </summary>
    /// <returns></returns>
    public byte[] Recv()
    {
        if(sp != null && sp.IsOpen && sp.BytesToRead > 0)
        {
            // Sized to the byte count at this moment. Returns null when nothing is buffered or the
            // port is closed.
            byte[] buf = new byte[sp.BytesToRead];
            sp.Read(buf, 0, buf.Length);
            return buf;
        }
        return null;
    }

    /// <summary>
    //// 添加数据包到发送列表
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public override Pack AddPack(PackAdd op, Pack p)
    {
        if(op == PackAdd.RelpData)
        {
            return this.packList.AddPack(p);
        }
        else if(op == PackAdd.DelePack)
        {
            return this.packList.RelpPack(p);
        }
        return null;
    }

    public override void RemovePack(string name)
    {
        packList.Remove(name);
    }

    public override void RemovePack(ProductBase prod)
    {
        packList.Remove(prod);
    }

    public override List<Pack> FindAll(object sender)
    {
        // Matches packs whose product equals the given object, using that product's Equals.
        return packList.list.FindAll(a => a.product.Equals(sender));
    }

    /// <summary>
    //// 串口数据接收线程代码
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void DataReceived(object sender, SerialDataReceivedEventArgs e)
    {
        // Runs on the thread the SerialPort raises its event on, not on the UI thread.
        int n = 0;
        byte[] bufferData = null;
        if(sp != null && sp.IsOpen)
        {
            try
            {
                n = sp.BytesToRead;                         //先记录下来,以防读取完数后再获取会引起没有被读取的数据
                bufferData= new byte[n];
                n = sp.Read(bufferData, 0, n);
            }
            catch(System.Exception ex)
            {
                string re = string.Format("{0} {1}", Address, ex.Message);
            }
        }

        // Only bytes actually read are forwarded; a read failure gives n = 0 and forwards nothing,
        // as do bytes that come before Start has made the pack list.
        if(n > 0)
        {
            packList?.DataReceived(bufferData);
        }
    }
}
}
