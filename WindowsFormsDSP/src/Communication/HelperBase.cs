using System;
using System.Collections.Generic;

// 设备通信操作类
// 串口
// 以太网
// USB
// 其它
namespace WindowsFormsDSP.Communication
{
/// <summary>
/// Base class for one communication endpoint; Address identifies the device throughout CommDevices.
/// </summary>
public abstract class HelperBase
{
    public HardwareEnum Type;
    public string Description;      // Device Info Description
    public string Address;          // Device Address, like Serial IP, Network IP, USB VID/PID/SN/Path
    public bool Slave { get; set; } = false;     /// 是否为从机替身

    public int LocalPort;       // Network Local Port
    public abstract int BaudRate { get; set; }       // Serial Baud Rate

    public PackMonitor Monitor;             // Device Monitor

    /// <summary>
    //// 串口事件委托
    /// </summary>
    public UserMessage.UserBaseMsgEvent MessageEvent { get; set; }
    /// <summary>
    /// Passes device messages on; throws if MessageEvent has no handler.
    /// </summary>
    public virtual int MessageProcess(UserMessage.P2P p, UserMessage.MSG_TYPE cmd, UserMessage.BaseMessage msg)
    {
        MessageEvent(p, cmd, msg);
        return 0;
    }


    /// <summary>
    /// Guards opening and closing of the device in derived classes.
    /// </summary>
    protected object lock_sp = new object();// 线程互斥资源

    /// <summary>
    //// 开始设备读写
    /// </summary>
    public abstract bool Start();

    /// <summary>
    //// 停止设备 
    /// </summary>
    public abstract void Stop();

    /// <summary>
    //// 判断设备是否已打开
    /// </summary>
    /// <returns>True:设备已打开；False:关闭</returns>
    public abstract bool IsOpened();

    /// <summary>
    //// 添加数据包到发送列表
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public abstract Pack AddPack(PackAdd op, Pack p);

    /// <summary>
    //// 通过产品标识名称来移除产品数据
    /// </summary>
    /// <param name="name"></param>
    public abstract void RemovePack(string name);

    /// <summary>
    //// 通过产品类型来移除产品数据
    /// </summary>
    /// <param name="prod"></param>
    public abstract void RemovePack(ProductBase prod);

    /// <summary>
    //// 发送数据到目的设备
    /// </summary>
    /// <param name="data">数据</param>
    /// <param name="dest">设备标识，串口则为串口名称，网络则为地址</param>
    /// <returns>发送出去的字节数</returns>
    public abstract int Send(byte[] data, string dest);

    /// <summary>
    /// Returns the packs whose product equals sender.
    /// </summary>
    public abstract List<Pack> FindAll(object sender);
}
}
