/*
 * Keeps a list of communication helpers: one UDP helper for each IPv4 address on a wired, wireless
 * or (for a local scan) loopback adapter, and one serial helper for each port name. Refresh merges
 * each new scan into the list by Address. It adds unseen addresses and hooks them to
 * MessageProcess, which forwards their messages to MessageEvent, and it drops addresses that no
 * longer appear. Find, AddPack, RelpPack and FindPack look a helper up by Address and pass the
 * pack work to it. The constructor runs Refresh, so list is non-null once the object exists.
 */
using System;
using System.Collections.Generic;
using Config = WindowsFormsDSP.Properties.Settings;
using System.IO.Ports;
using System.Net.NetworkInformation;
using WindowsFormsDSP.UserMessage;
using System.Linq;

namespace WindowsFormsDSP.Communication
{
public class CommDevices
{
    /// <summary>
    /// Keyed by Address. Refresh keeps only the first helper for a given address, so each address
    /// appears once.
    /// </summary>
    public List<HelperBase> list;

    /// <summary>
    /// MessageProcess invokes this without a null check, so it must be assigned before any helper
    /// reports a message.
    /// </summary>
    public UserBaseMsgEvent MessageEvent;

    /// <summary>
    //// Construct
    /// </summary>
    public CommDevices()
    {
        Refresh();
    }

    /// <summary>
    //// 获取已打开的通信设备
    /// </summary>
    /// <returns></returns>
    public List<string> GetOPen()
    {
        List<string> ls = new List<string>();
        // Returns an empty list rather than null when there are no devices.
        if(list == null || list.Count <= 0)
        {
            return ls;
        }

        foreach(var item in list)
        {
            if(item.IsOpened())
            {
                ls.Add(item.Address);
            }
        }
        return ls;
    }

    public UsartDescription[] MulGetHardwareInfo(HardwareEnum hardType)
    {
        List<UsartDescription> list = new List<UsartDescription>();
        try
        {
            return list.ToArray();
        }
        catch
        {
            return null;
        }
        finally
        {
            list = null;
        }
    }

    public UsartDescription[] MulGetSerialPortInfo()
    {
        List<UsartDescription> list = new List<UsartDescription>();
        // Each name becomes a Name here and later a helper's Address, so the OS port name is the
        // key the other lookups match on.
        var ls_name = System.IO.Ports.SerialPort.GetPortNames();
        foreach(var ver in ls_name)
        {
            if(ver != null && ver != "")
            {
                UsartDescription item = new UsartDescription
                {
                    Name = ver,
                    Description = "SerialPort",
                    Manufacturer = "SerialPort"
                };
                list.Add(item);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    //// 获取网卡，串口设备
    /// </summary>
    /// <returns></returns>
    public List<HelperBase> GetDevices()
    {
        // Network helpers go in first and serial helpers after them. The result is a fresh set of
        // objects that Refresh compares with the kept list.
        List<HelperBase> list = new List<HelperBase>();
        var ls_dev = NetworkInterface.GetAllNetworkInterfaces();
        if(ls_dev != null)
            foreach(var ver in ls_dev)
            {
                // The ScanAddress setting is read only for loopback interfaces, because of
                // short-circuit evaluation. It must then be non-null, or StartsWith throws.
                if(ver.NetworkInterfaceType==NetworkInterfaceType.Ethernet
                ||ver.NetworkInterfaceType==NetworkInterfaceType.Wireless80211
                ||ver.NetworkInterfaceType==NetworkInterfaceType.GigabitEthernet
                // The loopback card only when the scan is pointed at this machine.
                ||(ver.NetworkInterfaceType==NetworkInterfaceType.Loopback && Config.Default.ScanAddress.StartsWith("127.")))
                {
                    // An adapter with several IPv4 addresses yields one helper per address. IPv6
                    // entries are skipped.
                    foreach(var adapterInfo in ver.GetIPProperties().UnicastAddresses)      // UnicastIPAddressInformationCollection
                    {
                        if(adapterInfo.Address.AddressFamily==System.Net.Sockets.AddressFamily.InterNetwork)        // ipv4
                        {
                            try
                            {
                                // A helper whose construction throws is logged and left out, and
                                // the scan goes on with the next address.
                                list.Add(new HelperUdp(HardwareEnum.Win32_NetworkAdapter, ver.Description, adapterInfo.Address?.ToString(), adapterInfo.IPv4Mask?.ToString()));
                            }
                            catch(Exception ex)
                            {
                                Log(ex.Message);
                            }
                        }
                    }
                }
            }

        var ls_ser = MulGetSerialPortInfo();
        if(ls_ser != null)
            foreach(var cale in ls_ser)
            {
                list.Add(new HelperSerial(HardwareEnum.Win32_SerialPort, cale.Description, cale.Name));
            }

        return list;
    }

    public void Refresh()
    {
        var ls_dev = GetDevices();

        if(list == null)
        {
            list = new List<HelperBase>();
        }
        // 添加新设备
        foreach(var device in ls_dev)
        {
            // A device whose Address is already listed keeps its existing object, so its open port
            // and queued packs survive the refresh. The fresh duplicate is dropped without being
            // hooked.
            if(!list.Any(h => h.Address==device.Address))
            {
                // NEW
                device.MessageEvent += MessageProcess;
                list.Add(device);
            }
        }
        // 移除掉线设备
        for(int i = list.Count-1; i >= 0; i--)
        {
            var existingDevice = list[i];
            if(!ls_dev.Any(d => d.Address==existingDevice.Address))
            {
                // Remove
                list.RemoveAt(i);
            }
        }
    }

    public List<string> GetMacByNetworkInterface()
    {
        List<string> list = new List<string>();
        try
        {
            NetworkInterface[] nis = NetworkInterface.GetAllNetworkInterfaces();//获取本机网卡

            foreach(NetworkInterface ni in nis)
            {
                // Only Ethernet adapters count. Each address is written as two-digit hex pairs
                // joined by dashes.
                if(ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    list.Add(System.BitConverter.ToString(ni.GetPhysicalAddress().GetAddressBytes()));
                }
            }
        }
        catch(Exception)
        {
        }
        // Any exception stops the scan, and the addresses gathered up to then are returned.
        return list;
    }

    /// <summary>
    //// Find Device
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public HelperBase Find(string name)
    {
        // Returns the first helper with an exactly equal Address, or null.
        foreach(var item in list)
        {
            if(name == item.Address)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    //// Add new pack
    /// </summary>
    /// <param name="name"></param>
    /// <param name="pack"></param>
    /// <returns></returns>
    public Pack AddPack(string name, Pack pack)
    {
        if(name == null)
        {
            return null;
        }

        foreach(var item in list)
        {
            if(name == item.Address)
            {
                // RelpData makes the helper add the pack. On the serial helper this calls its pack
                // list's AddPack.
                return item?.AddPack(PackAdd.RelpData, pack);
            }
        }
        return null;
    }

    /// <summary>
    //// Remove pack
    /// </summary>
    /// <param name="name"></param>
    /// <param name="pack"></param>
    /// <returns></returns>
    public Pack RelpPack(string name, Pack pack)
    {
        if(name == null)
        {
            return null;
        }

        foreach(var item in list)
        {
            if(name == item.Address)
            {
                // Despite the AddPack call, DelePack makes the serial helper call its pack list's
                // RelpPack.
                return item?.AddPack(PackAdd.DelePack, pack);
            }
        }
        return null;
    }

    public List<Pack> FindPack(string Address, ProductDspBase prod)
    {
        // Returns null, not an empty list, when there is no list or no helper has this address.
        if(list == null || list.Count == 0)
        {
            return null;
        }
        var item = list.Find(a => a.Address.Equals(Address));
        if(item == null)
        {
            return null;
        }
        var ls = item.FindAll(prod);
        return ls;
    }

    /// <summary>
    //// Message Event Hook
    /// </summary>
    /// <param name="p"></param>
    /// <param name="cmd"></param>
    /// <param name="msg"></param>
    /// <returns></returns>
    public int MessageProcess(P2P p, MSG_TYPE cmd, BaseMessage msg)
    {
        MessageEvent(p, cmd, msg);
        return 0;
    }

    private void Log(string msg)
    {
        // Writes only to an attached debugger, at level 0 with no category.
        System.Diagnostics.Debugger.Log(0, null, $"CommDevices:::{msg}");
    }
}
}
