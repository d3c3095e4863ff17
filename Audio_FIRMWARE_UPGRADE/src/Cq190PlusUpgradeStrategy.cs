/*
 * Prepares a cq190Plus device for a firmware transfer over a serial port that is already open.
 * CreateProtocolAsync runs a fixed sequence: send the upgrade-mode command, wait, ask for the UID
 * as text, turn the reply into 12 bytes, derive the key with AuthKeyGenerator, then hand the port
 * and key to a new YmodemTransfer. The helpers are static and share only the port, log delegate
 * and cancellation token passed down from that call. ProductCatalog holds the one strategy
 * instance the product selector offers.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

namespace Audio_FIRMWARE_UPGRADE
{
    /// <summary>
    /// cq190Plus 产品协议。
    /// 该产品使用串口进入升级模式、读取 UID、生成授权密钥、传输 YMODEM。
    /// </summary>
    public sealed class Cq190PlusUpgradeStrategy : IProductUpgradeStrategy
    {
        private static readonly byte[] EnterUpgradeCommand = {
            0xAB, 0x01, 0x90, 0x00, 0x00, 0x00, 0x05, 0x08,
            0x4A, 0xD2, 0x04, 0x00, 0xFC, 0xCF
        };

        public string ProductId
        {
            get { return "cq190Plus"; }
        }

        public string DisplayName
        {
            get { return "cq190Plus"; }
        }

        public string Description
        {
            get { return "当前产品，串口进入升级模式后使用 UID 授权 + Ymodem 协议。"; }
        }

        public string ProtocolName
        {
            get { return "Serial / Ymodem / AuthKey"; }
        }

        public string FirmwareFileFilter
        {
            get { return "cq190Plus 固件 (*.bin;*.fw)|*.bin;*.fw|所有文件 (*.*)|*.*"; }
        }

        /// <summary>
        /// The window applies these values when it opens the port, so they shape the link before
        /// CreateProtocolAsync ever sees it.
        /// </summary>
        public SerialPortConfiguration DefaultSerialConfiguration { get; } = new SerialPortConfiguration
        {
            DefaultBaudRate = 115200,
            DataBits = 8,
            Parity = Parity.None,
            StopBits = StopBits.One,
            Handshake = Handshake.None,
            DtrEnable = true,
            RtsEnable = true,
            ReadTimeout = 1000,
            WriteTimeout = 1000
        };

        public async Task<IUpgradeProtocol> CreateProtocolAsync(SerialPort serialPort, Action<string> log, CancellationToken cancellationToken)
        {
            if (serialPort == null)
                throw new ArgumentNullException("serialPort");

            if (!serialPort.IsOpen)
                throw new InvalidOperationException("串口未打开");

            if (log == null)
                throw new ArgumentNullException("log");

            log("[" + DisplayName + "] 进入升级准备流程");
            // EnterUpgradeMode blocks with Thread.Sleep and runs synchronously on the caller's
            // thread, because no await has happened yet. A silent device does not make it throw,
            // so a device that never switched modes only shows up later as a failed UID read.
            EnterUpgradeMode(serialPort, log);

            // Gives the device time to switch modes before the UID query. Cancelling during this
            // wait throws OperationCanceledException to the caller.
            await Task.Delay(500, cancellationToken);

            string uidString = await ReadUidFromDeviceAsync(serialPort, log, cancellationToken);
            // A null from the UID read, whether from no reply or from no usable hex, ends
            // preparation here with an exception instead of a key.
            if (string.IsNullOrWhiteSpace(uidString))
                throw new InvalidOperationException("读取设备 UID 失败");

            uint authKey = GenerateAuthKeyFromUid(uidString, log);
            log("[" + DisplayName + "] 使用协议: " + ProtocolName);

            return new YmodemTransfer(serialPort, authKey);
        }

        private static void EnterUpgradeMode(SerialPort serialPort, Action<string> log)
        {
            // Old input is cleared first, so any byte seen after a write is taken as the reply to
            // this attempt.
            serialPort.DiscardInBuffer();

            for (int i = 1; i <= 3; i++)
            {
                serialPort.Write(EnterUpgradeCommand, 0, EnterUpgradeCommand.Length);
                DateTime flushStart = DateTime.Now;
                // Waits at most 500 ms for the driver's output buffer to drain, polling every 10
                // ms.
                while (serialPort.BytesToWrite > 0 && (DateTime.Now - flushStart).TotalMilliseconds < 500)
                {
                    Thread.Sleep(10);
                }

                log(string.Format("[{0}] 发送升级模式指令(第{1}次): {2}",
                    "Cq190PlusUpgradeStrategy",
                    i,
                    BitConverter.ToString(EnterUpgradeCommand)));

                Thread.Sleep(120);

                // Any received byte counts as an acknowledgement; its text is only logged, not
                // checked. The worst case per attempt is about 500 + 120 + 80 ms.
                if (serialPort.BytesToRead > 0)
                {
                    string text = serialPort.ReadExisting();
                    log("[Cq190PlusUpgradeStrategy] 升级模式响应: " + text.Trim());
                    return;
                }

                if (i < 3)
                {
                    Thread.Sleep(80);
                }
            }

            log("[Cq190PlusUpgradeStrategy] 升级模式指令已发送，但设备未返回可见响应（部分 BootLoader 为静默模式）");
        }

        private static async Task<string> ReadUidFromDeviceAsync(SerialPort serialPort, Action<string> log, CancellationToken cancellationToken)
        {
            log("正在读取设备 UID...");

            // Discards whatever the upgrade-mode reply left behind, so it cannot be mistaken for
            // the UID.
            serialPort.DiscardInBuffer();
            serialPort.Write("UID?\r\n");
            log("发送指令: " + "UID?\r\n".Trim());

            await Task.Delay(100, cancellationToken);

            string response = string.Empty;
            DateTime startTime = DateTime.Now;
            // Polls every 50 ms for up to 3 s and stops at the first CR or LF, which joins a reply
            // split across several reads. Text after the line end in the same read is kept as
            // well.
            while ((DateTime.Now - startTime).TotalMilliseconds < 3000)
            {
                cancellationToken.ThrowIfCancellationRequested();

                if (serialPort.BytesToRead > 0)
                {
                    response += serialPort.ReadExisting();
                    if (response.Contains("\n") || response.Contains("\r"))
                    {
                        break;
                    }
                }

                await Task.Delay(50, cancellationToken);
            }

            if (string.IsNullOrWhiteSpace(response))
            {
                log("未收到 UID 响应");
                return null;
            }

            log("收到响应: " + response.Trim());

            string uid = ExtractUidFromResponse(response, log);
            if (string.IsNullOrWhiteSpace(uid))
            {
                log("无法从响应中解析 UID");
                return null;
            }

            log("成功读取 UID: " + uid);
            return uid;
        }

        private static string ExtractUidFromResponse(string response, Action<string> log)
        {
            if (string.IsNullOrWhiteSpace(response))
                return null;

            response = response.Trim();
            response = response.Replace("\r", string.Empty).Replace("\n", string.Empty);
            // The prefixes are removed before the hex search because the D of UID is a hex letter.
            // With only the colon stripped, "UID:0011..." would match as "D0011...".
            response = response.Replace("UID:", string.Empty).Replace("UID=", string.Empty);
            response = response.Replace("uid:", string.Empty).Replace("uid=", string.Empty);
            response = response.Trim();

            // Only the first run of hex characters is examined, after uppercasing. If that run is
            // shorter than 24, the method returns null even when a longer run follows.
            var match = System.Text.RegularExpressions.Regex.Match(
                response.Replace(" ", string.Empty).Replace("-", string.Empty).Replace(":", string.Empty).Replace(",", string.Empty).ToUpperInvariant(),
                "[0-9A-F]+");

            if (!match.Success || match.Value.Length < 24)
                return null;

            // Example: "UID=00112233445566778899AABBCC" gives a 26-character run. The first 24 are
            // kept, CC is logged as extra, and the result is "00 11 22 ... AA BB".
            string hexString = match.Value.Substring(0, 24);
            log(string.Format("原始数据长度: {0} 字符", match.Value.Length));
            if (match.Value.Length > 24)
            {
                log("检测到额外字节: " + match.Value.Substring(24) + "（已忽略）");
            }

            string formatted = string.Empty;
            for (int i = 0; i < 24; i += 2)
            {
                if (i > 0)
                    formatted += " ";
                formatted += hexString.Substring(i, 2);
            }

            return formatted;
        }

        private static uint GenerateAuthKeyFromUid(string uid, Action<string> log)
        {
            // ParseUID strips the spaces that ExtractUidFromResponse inserted. Its
            // 24-hex-character check already holds for any string that method returns.
            byte[] uidBytes = AuthKeyGenerator.ParseUID(uid);
            uint authKey = AuthKeyGenerator.CalculateAuthKey(uidBytes, AuthKeyGenerator.DEFAULT_SECRET);

            log("========== 授权密钥生成 ==========");
            log("UID: " + uid);
            log("UID 字节: " + BitConverter.ToString(uidBytes));
            log("SECRET: ********");
            log("授权密钥: " + AuthKeyGenerator.FormatAuthKey(authKey));
            log("==================================");

            return authKey;
        }
    }

    /// <summary>
    /// 内置产品目录。
    /// 后续新增产品时，只需要实现 IProductUpgradeStrategy 并加入这里即可。
    /// </summary>
    public static class ProductCatalog
    {
        /// <summary>
        /// List order is the order shown in the product selector, and the window selects index 0 by
        /// default.
        /// </summary>
        private static readonly System.Collections.Generic.IReadOnlyList<IProductUpgradeStrategy> Products =
            new System.Collections.Generic.List<IProductUpgradeStrategy>
            {
                new Cq190PlusUpgradeStrategy()
            };

        public static System.Collections.Generic.IReadOnlyList<IProductUpgradeStrategy> GetAll()
        {
            return Products;
        }
    }
}
