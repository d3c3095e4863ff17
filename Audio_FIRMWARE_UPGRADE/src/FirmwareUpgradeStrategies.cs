using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

namespace Audio_FIRMWARE_UPGRADE
{
    // ========== 進度事件參數 ==========
    public class TransferProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Percentage, BytesSent and TotalBytes are only set by the protocol that raises the event;
        /// nothing here keeps Percentage in step with BytesSent over TotalBytes, so handlers should
        /// not assume the three agree.
        /// </summary>
        public int Percentage { get; set; }
        public long BytesSent { get; set; }
        public long TotalBytes { get; set; }
    }

    // ========== 升級分支定義 ==========

    /// <summary>
    /// 升級分支介面（Factory Pattern 的產品介面）
    /// 每個產品對應一個實作，負責指派對應的升級協議
    /// </summary>
    public interface IProductUpgradeStrategy
    {
        /// <summary>
        /// 產品識別碼（如 BRIVARO-HX8322S）
        /// </summary>
        string ProductId { get; }

        /// <summary>
        /// 顯示名稱（如 BRIVARO HX8322S 系列升級器）
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// 產品描述
        /// </summary>
        string Description { get; }

        /// <summary>
        /// 升級使用的通訊協議名稱
        /// </summary>
        string ProtocolName { get; }

        /// <summary>
        /// 該產品接受的韌體檔案副檔名
        /// </summary>
        string FirmwareFileFilter { get; }

        /// <summary>
        /// 該產品升級使用的 COM Port 預設設定
        /// </summary>
        SerialPortConfiguration DefaultSerialConfiguration { get; }

        /// <summary>
        /// 建立對應的升級通訊協議實例
        /// </summary>
        Task<IUpgradeProtocol> CreateProtocolAsync(SerialPort serialPort, Action<string> log, CancellationToken cancellationToken);
    }

    /// <summary>
    /// 升級通訊協議介面
    /// </summary>
    public interface IUpgradeProtocol
    {
        /// <summary>
        /// Exposed on the protocol itself as well as on the strategy, so a caller holding only the
        /// created protocol can still report which one is in use.
        /// </summary>
        string ProtocolName { get; }
        event EventHandler<TransferProgressEventArgs> ProgressChanged;
        event EventHandler<string> LogMessage;
        /// <summary>
        /// The returned bool carries success or failure of the transfer, separate from cancellation
        /// through the token; the token defaults to none, so omitting it makes the send
        /// uncancellable.
        /// </summary>
        Task<bool> SendFileAsync(string filePath, CancellationToken cancellationToken = default);
    }
}
