/*
 * Defines what each product supplies to the window: descriptive text, a file filter, the serial
 * settings used to open the port, and CreateProtocolAsync, which prepares the open port and
 * returns the sending protocol.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

namespace Audio_FIRMWARE_UPGRADE
{
    /// <summary>
    /// 产品升级策略接口。
    /// 每个产品只需要实现这个接口，就可以把协议、授权逻辑和串口准备流程藏在内部。
    /// </summary>
    public interface IProductUpgradeStrategy
    {
        string ProductId { get; }
        string DisplayName { get; }
        string Description { get; }
        string ProtocolName { get; }
        string FirmwareFileFilter { get; }
        SerialPortConfiguration DefaultSerialConfiguration { get; }
        Task<IUpgradeProtocol> CreateProtocolAsync(SerialPort serialPort, Action<string> log, CancellationToken cancellationToken);
    }
}
