/*
 * Sends a file to a device over an already-open serial port using Ymodem with CRC-16 and 1024-byte
 * blocks, with an optional key check added before the transfer. SendFileAsync runs the whole
 * session in a fixed order. First comes the handshake, which answers an 'A' request with the key
 * through SendAuthKeyAsync. Then it sends header block 0, the numbered data blocks, the EOT
 * exchange and an empty closing block. Every block goes through SendPacketAsync, and every
 * received byte comes through ReadByteWithTimeoutAsync, which polls the shared port and reports a
 * timeout as -1. Progress and log text leave only through the ProgressChanged and LogMessage
 * events, and Cancel trips the token source that the running transfer is linked to.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

namespace Audio_FIRMWARE_UPGRADE
{
    /// <summary>
    /// Ymodem文件传输协议实现
    /// </summary>
    class YmodemTransfer : IUpgradeProtocol
    {
        /// <summary>
        /// Shared by every write and read in the class, and reads poll it from a background task,
        /// so any other reader of this port during a transfer would take bytes the protocol is
        /// waiting for.
        /// </summary>
        private SerialPort _serialPort;
        /// <summary>
        /// Tripped by Cancel; SendFileAsync links it with the caller's token and swaps in a fresh
        /// source if it is already cancelled when a transfer starts, so a Cancel issued between
        /// transfers does not abort the next one.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// When set, the key is sent in answer to an 'A' request and is also appended to the size
        /// field of header block 0 as 8 uppercase hex digits.
        /// </summary>
        private uint? _authKey; // 授权密钥，可为null表示无需授权

        // Ymodem协议常量
        private const byte SOH = 0x01;  // Start of Header (128字节包)
        private const byte STX = 0x02;  // Start of Text (1024字节包)
        private const byte EOT = 0x04;  // End of Transmission
        private const byte ACK = 0x06;  // Acknowledge
        private const byte NAK = 0x15;  // Negative Acknowledge
        private const byte CAN = 0x18;  // Cancel
        private const byte C = 0x43;    // 'C' character
        
        // 授权密钥请求响应
        private const byte AUTH_KEY_REQUEST = 0x41;  // 'A' 请求授权密钥
        private const byte AUTH_KEY_OK = 0x4F;       // 'O' 授权通过
        private const byte AUTH_KEY_FAIL = 0x46;     // 'F' 授权失败

        /// <summary>
        /// Attempts per block in SendPacketAsync; a NAK, a timeout, an unknown reply and a thrown
        /// write or read error each use up one attempt.
        /// </summary>
        private const int MAX_RETRIES = 10;
        private const int PACKET_SIZE_128 = 128;
        private const int PACKET_SIZE_1024 = 1024;

        public event EventHandler<TransferProgressEventArgs> ProgressChanged;
        public event EventHandler<string> LogMessage;

        public string ProtocolName => "Ymodem";

        public YmodemTransfer(SerialPort serialPort, uint? authKey = null)
        {
            // The port is used as given and must already be open when SendFileAsync runs, which
            // throws otherwise.
            _serialPort = serialPort ?? throw new ArgumentNullException(nameof(serialPort));
            _cancellationTokenSource = new CancellationTokenSource();
            _authKey = authKey;
        }

        /// <summary>
        /// Runs one complete transfer and returns true only if every stage succeeded; a missing
        /// file or closed port throws before anything is sent, while protocol failures,
        /// cancellation and other exceptions are logged and turned into false.
        /// </summary>
        public async Task<bool> SendFileAsync(string filePath, CancellationToken cancellationToken = default)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("文件不存在", filePath);
            }

            if (!_serialPort.IsOpen)
            {
                throw new InvalidOperationException("串口未打开");
            }

            if (_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource = new CancellationTokenSource();
            }
            // From here on, both the caller's token and Cancel stop the transfer, because every
            // helper receives this linked token.
            cancellationToken = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, _cancellationTokenSource.Token).Token;

            try
            {
                OnLogMessage("========== 开始Ymodem文件传输 ==========");
                FileInfo fileInfo = new FileInfo(filePath);
                string fileName = Path.GetFileName(filePath);
                long fileSize = fileInfo.Length;

                OnLogMessage($"文件: {fileName}");
                OnLogMessage($"大小: {FormatFileSize(fileSize)}");
                OnLogMessage($"授权密钥: {(_authKey.HasValue ? "********" : "未设置")}");

                // 清空串口接收缓冲区
                _serialPort.DiscardInBuffer();
                // Stale bytes from an earlier session are dropped so that the first byte read
                // below is the device's fresh reply.
                _serialPort.DiscardOutBuffer();
                OnLogMessage("已清空串口缓冲区");

                // 等待设备响应，可能是授权请求(0x41)或传输开始(0x43: 'C')
                OnLogMessage("等待设备响应... (超时3秒)");
                OnLogMessage("提示: 设备需要进入Bootloader升级模式");
                
                // 先等待设备主动发送响应
                int initialResponse = await ReadByteWithTimeoutAsync(3000, cancellationToken);
                
                // If no byte arrives within 3 seconds, up to three 'C' bytes are written, each
                // checked after 100 ms; the first byte found, whatever its value, becomes the
                // initial response.
                if (initialResponse == -1)
                {
                    // 设备没有响应，尝试发送唤醒字符
                    OnLogMessage("设备未主动响应，尝试发送唤醒信号...");
                    
                    // 发送一个 'C' 字符来唤醒设备（某些Bootloader会响应）
                    for (int wakeupTry = 0; wakeupTry < 3; wakeupTry++)
                    {
                        _serialPort.Write(new byte[] { C }, 0, 1);
                        OnLogMessage($"发送唤醒字符 'C' (第{wakeupTry + 1}次)");
                        
                        // 等待响应
                        await Task.Delay(100, cancellationToken);
                        if (_serialPort.BytesToRead > 0)
                        {
                            initialResponse = _serialPort.ReadByte();
                            OnLogMessage($"收到响应: 0x{initialResponse:X2} ('{(char)initialResponse}')");
                            break;
                        }
                    }
                    
                    // 如果还是没有响应，假设设备不需要握手，直接开始发送数据
                    if (initialResponse == -1)
                    {
                        // A silent device is not treated as an error: the header is sent anyway,
                        // and its own ACK wait decides whether the device is listening.
                        OnLogMessage("设备仍未响应，将直接开始发送文件头包");
                        OnLogMessage("(某些Bootloader实现不需要握手，直接接收数据)");
                    }
                }
                else
                {
                    OnLogMessage($"收到初始响应: 0x{initialResponse:X2} ('{(char)initialResponse}')");
                }
                
                // 处理设备响应
                if (initialResponse == AUTH_KEY_REQUEST)
                {
                    // 设备要求授权密钥
                    OnLogMessage("设备请求授权密钥验证...");
                    
                    // The key check runs only when the device asks with 'A'; without a configured
                    // key the transfer ends here with false.
                    if (!_authKey.HasValue)
                    {
                        OnLogMessage("错误：设备需要授权密钥，但未提供密钥");
                        return false;
                    }
                    
                    // 发送授权密钥
                    if (!await SendAuthKeyAsync(_authKey.Value, cancellationToken))
                    {
                        OnLogMessage("授权密钥验证失败");
                        return false;
                    }
                    
                    OnLogMessage("授权密钥验证成功");
                    
                    // 授权成功后，等待设备发送传输请求 'C'
                    OnLogMessage("等待设备发送传输请求 'C'...");
                    // After 'O', the device must still send 'C' within 3 seconds before block 0
                    // may go out.
                    int response = await ReadByteWithTimeoutAsync(3000, cancellationToken);
                    if (response != C)
                    {
                        if (response == -1)
                        {
                            OnLogMessage("✗ 错误: 授权成功但等待传输请求超时");
                        }
                        else
                        {
                            OnLogMessage($"✗ 错误: 授权成功但收到未知响应 0x{response:X2} ('{(char)response}'), 期望 'C' (0x43)");
                        }
                        return false;
                    }
                }
                else if (initialResponse == C)
                {
                    // 已经收到 'C'，无需授权，可以直接开始
                    OnLogMessage("设备已响应，开始传输（无需授权）...");
                }
                else if (initialResponse != -1)
                {
                    // 收到其他未知响应
                    OnLogMessage($"收到未知响应: 0x{initialResponse:X2}");
                    // Any other first byte is logged and ignored, and the header attempt proceeds
                    // as in the silent case.
                    OnLogMessage("尝试继续发送数据...");
                }

                // 开始传输文件
                OnLogMessage("开始发送固件数据...");
                
                // 发送第一个包（文件头）
                OnLogMessage("步骤1: 发送文件头包...");
                // The three stages must run in this order, because block 0, the numbered data
                // blocks and the EOT exchange each rely on the receiver state left by the previous
                // stage; any false return stops the transfer.
                if (!await SendHeaderPacketAsync(fileName, fileSize, cancellationToken))
                {
                    OnLogMessage("✗ 发送文件头失败");
                    return false;
                }
                OnLogMessage("✓ 文件头包发送成功");

                // 发送文件数据
                OnLogMessage("步骤2: 发送文件数据...");
                if (!await SendFileDataAsync(filePath, cancellationToken))
                {
                    OnLogMessage("✗ 发送文件数据失败");
                    return false;
                }
                OnLogMessage("✓ 文件数据发送成功");

                // 发送结束包
                OnLogMessage("步骤3: 发送结束包...");
                if (!await SendEotPacketAsync(cancellationToken))
                {
                    OnLogMessage("✗ 发送结束包失败");
                    return false;
                }
                OnLogMessage("✓ 结束包发送成功");

                OnLogMessage("=========================================");
                OnLogMessage("✓✓✓ 文件传输完成！");
                OnLogMessage("=========================================");
                return true;
            }
            catch (OperationCanceledException)
            {
                // SendPacketAsync rethrows cancellation, so it lands here and is reported as false
                // instead of being thrown to the caller.
                OnLogMessage("✗ 传输已取消");
                return false;
            }
            catch (Exception ex)
            {
                // Any other exception escaping the stages, such as a port error outside the
                // per-block retry, is logged with its type and inner message.
                OnLogMessage($"✗ 传输失败: {ex.Message}");
                OnLogMessage($"   异常类型: {ex.GetType().Name}");
                if (ex.InnerException != null)
                {
                    OnLogMessage($"   内部异常: {ex.InnerException.Message}");
                }
                return false;
            }
        }

        /// <summary>
        /// 发送文件头包（包含文件名、大小和授权密钥）
        /// </summary>
        private async Task<bool> SendHeaderPacketAsync(string fileName, long fileSize, CancellationToken cancellationToken)
        {
            // 纯文件名启动包数据区:
            // [文件名] + 0x00 + [文件大小字符串 或 "文件大小 AuthKey"] + padding
            // 授权密钥采用8位大写十六进制文本(ASCII)编码
            byte[] headerData = new byte[PACKET_SIZE_128];

            // Example: "fw.bin" of 2500 bytes with key 255 fills the block with "fw.bin", a zero
            // byte, "2500 000000FF", a zero byte and then zeros up to 128 bytes.
            int offset = 0;
            
            // 文件名 (0x00结尾)
            byte[] nameBytes = System.Text.Encoding.ASCII.GetBytes(fileName);
            // At most 127 name bytes are copied into the 128-byte block.
            Array.Copy(nameBytes, 0, headerData, offset, Math.Min(nameBytes.Length, 127));
            offset += nameBytes.Length;
            headerData[offset++] = 0x00;

            // 文件大小（以及可选的授权密钥）(0x00结尾)
            string sizeStr = _authKey.HasValue
                ? $"{fileSize} {_authKey.Value:X8}"
                : fileSize.ToString();
            byte[] sizeBytes = System.Text.Encoding.ASCII.GetBytes(sizeStr);
            // The size text is cut short if needed, so that one byte stays free for its terminator
            // within the block.
            Array.Copy(sizeBytes, 0, headerData, offset, Math.Min(sizeBytes.Length, PACKET_SIZE_128 - offset - 1));
            offset += sizeBytes.Length;
            headerData[offset++] = 0x00;

            // 其余部分填充为0
            while (offset < PACKET_SIZE_128)
            {
                headerData[offset++] = 0x00;
            }

            // The key is masked in the log; only the size is shown in clear.
            OnLogMessage($"首包元数据: '{fileSize}{(_authKey.HasValue ? " ********" : "")}'");

            // 发送文件头包
            if (!await SendPacketAsync(0, headerData, isHeader: true, cancellationToken))
            {
                return false;
            }

            // 某些Bootloader在接收首包后会立即发起下一请求("C")
            // 这里做兼容性等待：只要在后继超时内收到"C"即可
            if (!await WaitForCharWithIgnoreAsync(C, 3000, cancellationToken))
            {
                OnLogMessage("首包后未收到'C'，接收端未进入数据接收阶段");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 发送文件数据
        /// </summary>
        private async Task<bool> SendFileDataAsync(string filePath, CancellationToken cancellationToken)
        {
            // The file is opened again here, and this stream's length drives both the loop and the
            // progress figures.
            using (FileStream fileStream = File.OpenRead(filePath))
            {
                long totalBytes = fileStream.Length;
                long bytesSent = 0;
                // Block 0 was the header, so data numbering starts at 1.
                int packetNumber = 1;  // 数据包编号从1开始

                byte[] buffer = new byte[PACKET_SIZE_1024];

                // An empty file sends no data blocks and reports no progress, which also keeps the
                // percentage division below from seeing a zero total.
                while (bytesSent < totalBytes)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // 读取数据
                    int bytesRead = await fileStream.ReadAsync(buffer, 0, PACKET_SIZE_1024, cancellationToken);
                    
                    // 如果读取的数据不足1KB，用0x1A填充
                    if (bytesRead < PACKET_SIZE_1024)
                    {
                        // A short final read is padded to 1024 bytes, so every data block goes out
                        // as STX; bytesSent still counts only the real file bytes.
                        for (int i = bytesRead; i < PACKET_SIZE_1024; i++)
                        {
                            buffer[i] = 0x1A;
                        }
                    }

                    // 发送数据包
                    if (!await SendPacketAsync(packetNumber, buffer, isHeader: false, cancellationToken))
                    {
                        OnLogMessage($"数据包 {packetNumber} 发送失败");
                        return false;
                    }

                    bytesSent += bytesRead;
                    // Only the low byte goes on the wire; for example, the 256th data block is
                    // numbered 0.
                    packetNumber = (packetNumber + 1) % 256;  // 包编号循环

                    // 更新进度
                    int percentage = (int)((bytesSent * 100) / totalBytes);
                    // Percentages are truncated integers: a 2500-byte file reports 40, 81 and then
                    // 100 after 1024, 2048 and 2500 bytes.
                    OnProgressChanged(percentage, bytesSent, totalBytes);

                    OnLogMessage($"已发送: {FormatFileSize(bytesSent)} / {FormatFileSize(totalBytes)} ({percentage}%)");
                }
            }

            return true;
        }

        /// <summary>
        /// 发送一个Ymodem数据包
        /// </summary>
        private async Task<bool> SendPacketAsync(int packetNumber, byte[] data, bool isHeader, CancellationToken cancellationToken)
        {
            // Each attempt writes the type byte, the block number and its complement, the payload
            // and the CRC, then waits 3 seconds for one reply byte. ACK returns true and CAN
            // returns false at once. Every other outcome waits 100 ms and resends the same block
            // until MAX_RETRIES attempts are used.
            int retryCount = 0;
            byte seq = (byte)(packetNumber % 256);
            // The complement lets the receiver check the number; block 1 goes out as 1 followed by
            // 254.
            byte seqComplement = (byte)(255 - seq);

            while (retryCount < MAX_RETRIES)
            {
                cancellationToken.ThrowIfCancellationRequested();

                try
                {
                    // 构造数据包
                    byte packetType = (data.Length == PACKET_SIZE_1024) ? STX : SOH;
                    
                    // 包头 (Type + Seq + ~Seq)
                    _serialPort.Write(new byte[] { packetType, seq, seqComplement }, 0, 3);

                    // 数据
                    _serialPort.Write(data, 0, data.Length);

                    // 计算CRC16
                    ushort crc = CalculateCRC16(data);
                    // The CRC is sent high byte first; for a 128-byte payload the whole block is 3
                    // + 128 + 2 = 133 bytes.
                    _serialPort.Write(new byte[] { (byte)(crc >> 8), (byte)(crc & 0xFF) }, 0, 2);

                    // 等待响应
                    int response = await ReadByteWithTimeoutAsync(3000, cancellationToken);

                    if (response == ACK)
                    {
                        return true;
                    }
                    else if (response == NAK)
                    {
                        retryCount++;
                        OnLogMessage($"收到NAK，重试 {retryCount}/{MAX_RETRIES}");
                        await Task.Delay(100, cancellationToken);
                    }
                    else if (response == CAN)
                    {
                        OnLogMessage("设备取消了传输");
                        return false;
                    }
                    else if (response == -1)
                    {
                        retryCount++;
                        OnLogMessage($"超时，重试 {retryCount}/{MAX_RETRIES}");
                        await Task.Delay(100, cancellationToken);
                    }
                    else
                    {
                        OnLogMessage($"未知响应: 0x{response:X2}");
                        retryCount++;
                        await Task.Delay(100, cancellationToken);
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation is never retried; it propagates up to SendFileAsync.
                    throw;
                }
                catch (Exception ex)
                {
                    // Write or read errors count as failed attempts instead of ending the
                    // transfer.
                    retryCount++;
                    OnLogMessage($"发送失败: {ex.Message}, 重试 {retryCount}/{MAX_RETRIES}");
                    await Task.Delay(100, cancellationToken);
                }
            }

            return false;
        }

        /// <summary>
        /// 发送传输结束包
        /// </summary>
        private async Task<bool> SendEotPacketAsync(CancellationToken cancellationToken)
        {
            // The file is closed in a strict two-step form with no retries: the first EOT must be
            // answered with NAK and the second with ACK. After that, the receiver's 'C' triggers
            // the all-zero block 0 that ends the batch.
            OnLogMessage("发送传输结束标志...");
            
            // 发送EOT
            _serialPort.Write(new byte[] { EOT }, 0, 1);
            int response = await ReadByteWithTimeoutAsync(3000, cancellationToken);
            
            if (response != NAK)
            {
                OnLogMessage(response == -1 ? "等待首个NAK超时" : $"期望首个NAK，收到: 0x{response:X2}");
                return false;
            }

            // 再次发送EOT
            _serialPort.Write(new byte[] { EOT }, 0, 1);
            response = await ReadByteWithTimeoutAsync(3000, cancellationToken);
            
            if (response != ACK)
            {
                OnLogMessage(response == -1 ? "等待EOT ACK超时" : $"期望EOT ACK，收到: 0x{response:X2}");
                return false;
            }

            // YMODEM批传输约定：结束空包前需要先看到接收端'C'
            // 兼容模式：只需在超时窗口内收到'C'，忽略其它噪声字节
            if (!await WaitForCharWithIgnoreAsync(C, 3000, cancellationToken))
            {
                OnLogMessage("结束阶段未收到'C'请求空包");
                return false;
            }

            // 发送空的文件头包（表示传输结束）
            byte[] endData = new byte[PACKET_SIZE_128];
            for (int i = 0; i < endData.Length; i++)
            {
                endData[i] = 0x00;
            }

            // The 128-byte closing block goes out as SOH with number 0 and uses the normal retry
            // loop, so its ACK decides the result.
            return await SendPacketAsync(0, endData, isHeader: false, cancellationToken);
        }

        /// <summary>
        /// 发送授权密钥并等待验证
        /// </summary>
        private async Task<bool> SendAuthKeyAsync(uint authKey, CancellationToken cancellationToken)
        {
            try
            {
                // Sends the key as 8 ASCII characters with no framing or checksum, then reads one
                // reply byte; only 'O' counts as success. The catch covers every exception,
                // cancellation included, so a cancelled key exchange returns false instead of
                // throwing.
                OnLogMessage("发送授权密钥: ********");

                // 授权密钥作为8字节十六进制文本(ASCII)发送，便于Bootloader解析
                string authKeyText = $"{authKey:X8}";
                // X8 zero-pads to 8 uppercase hex digits, so the text is always 8 bytes long; for
                // example, 255 becomes "000000FF".
                byte[] authKeyBytes = System.Text.Encoding.ASCII.GetBytes(authKeyText);

                OnLogMessage("密钥文本: ********");
                OnLogMessage($"密钥ASCII字节数: {authKeyBytes.Length}");

                _serialPort.Write(authKeyBytes, 0, authKeyBytes.Length);
                
                OnLogMessage("已发送8字节授权密钥文本，等待设备验证...");
                
                // 等待设备响应
                int response = await ReadByteWithTimeoutAsync(3000, cancellationToken);
                
                if (response == -1)
                {
                    OnLogMessage("授权密钥验证超时（未收到响应）");
                    return false;
                }
                
                OnLogMessage($"收到授权响应: 0x{response:X2} ('{(char)response}')");
                
                if (response == AUTH_KEY_OK)
                {
                    OnLogMessage("✓ 授权密钥验证通过");
                    return true;
                }
                else if (response == AUTH_KEY_FAIL)
                {
                    OnLogMessage("✗ 授权密钥验证失败：密钥不匹配");
                    return false;
                }
                else
                {
                    OnLogMessage($"✗ 收到未知授权响应: 0x{response:X2} (期望 0x{AUTH_KEY_OK:X2}='O' 或 0x{AUTH_KEY_FAIL:X2}='F')");
                    return false;
                }
            }
            catch (Exception ex)
            {
                OnLogMessage($"发送授权密钥失败: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// 带超时的读取串口字节
        /// </summary>
        private async Task<int> ReadByteWithTimeoutAsync(int timeoutMs, CancellationToken cancellationToken)
        {
            // Returns the next received byte (0 to 255), or -1 if none arrived within timeoutMs. A
            // background task polls BytesToRead every 10 ms and races a delay. When the delay
            // wins, the linked source is cancelled so the poller stops.
            var readCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            var readToken = readCts.Token;

            var readTask = Task.Run(() =>
            {
                while (!readToken.IsCancellationRequested)
                {
                    if (_serialPort.BytesToRead > 0)
                    {
                        return _serialPort.ReadByte();
                    }
                    Thread.Sleep(10);
                }
                throw new OperationCanceledException();
            }, cancellationToken);

            var timeoutTask = Task.Delay(timeoutMs, cancellationToken);

            var completedTask = await Task.WhenAny(readTask, timeoutTask);

            if (completedTask == timeoutTask)
            {
                readCts.Cancel();
                return -1;  // 超时
            }

            return await readTask;
        }

        /// <summary>
        /// 等待收到特定字符
        /// </summary>
        private async Task<bool> WaitForCharAsync(byte expectedChar, int timeoutMs, CancellationToken cancellationToken)
        {
            // A single read with no filtering: a timeout or any other first byte gives false.
            int response = await ReadByteWithTimeoutAsync(timeoutMs, cancellationToken);
            return response == expectedChar;
        }

        /// <summary>
        /// 在超时窗口内等待目标字符，忽略ACK/NAK等噪声字节
        /// </summary>
        private async Task<bool> WaitForCharWithIgnoreAsync(byte expectedChar, int timeoutMs, CancellationToken cancellationToken)
        {
            // Reads in 200 ms slices until the overall window ends, returning true on the first
            // expected byte. ACK, NAK, CR, LF and 0x00 are skipped silently, and other bytes are
            // logged and skipped, so only the clock ends an unsuccessful wait. The window is
            // checked only between slices, so the wait can run up to about 200 ms past timeoutMs.
            DateTime start = DateTime.UtcNow;
            while ((DateTime.UtcNow - start).TotalMilliseconds < timeoutMs)
            {
                int response = await ReadByteWithTimeoutAsync(200, cancellationToken);
                if (response == -1)
                {
                    continue;
                }

                if (response == expectedChar)
                {
                    return true;
                }

                // 某些接收端在请求前会先回应ACK(0x06)等字节，这是可接受噪声
                if (response == ACK || response == NAK || response == '\r' || response == '\n' || response == 0x00)
                {
                    continue;
                }

                OnLogMessage($"等待'{(char)expectedChar}'时忽略字节: 0x{response:X2}");
            }
            return false;
        }

        /// <summary>
        /// 计算CRC16校验和
        /// </summary>
        private ushort CalculateCRC16(byte[] data)
        {
            // CRC-16 with polynomial 0x1021, initial value 0 and no reflection or final XOR,
            // computed most significant bit first, as used by Xmodem/Ymodem CRC mode.
            ushort crc = 0;
            ushort polynomial = 0x1021;

            foreach (byte b in data)
            {
                // Each byte enters the top 8 bits; in each of the 8 shifts, the polynomial is
                // XORed in whenever the bit shifted out was 1.
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                {
                    if ((crc & 0x8000) != 0)
                    {
                        crc = (ushort)((crc << 1) ^ polynomial);
                    }
                    else
                    {
                        crc <<= 1;
                    }
                }
            }

            return crc;
        }

        /// <summary>
        /// 格式化文件大小显示
        /// </summary>
        private string FormatFileSize(long bytes)
        {
            // Divides by 1024 until the value is below 1024 or the unit is GB, and prints up to
            // two decimals; for example, 1536 gives "1.5 KB" and 500 gives "500 B".
            string[] sizes = { "B", "KB", "MB", "GB" };
            int order = 0;
            double size = bytes;
            while (size >= 1024 && order < sizes.Length - 1)
            {
                order++;
                size /= 1024;
            }
            return $"{size:0.##} {sizes[order]}";
        }

        /// <summary>
        /// 触发进度改变事件
        /// </summary>
        private void OnProgressChanged(int percentage, long bytesSent, long totalBytes)
        {
            // Handlers run synchronously inside the send loop, so a slow handler delays the next
            // block.
            ProgressChanged?.Invoke(this, new TransferProgressEventArgs
            {
                Percentage = percentage,
                BytesSent = bytesSent,
                TotalBytes = totalBytes
            });
        }

        /// <summary>
        /// 触发日志消息事件
        /// </summary>
        private void OnLogMessage(string message)
        {
            // Every log line, including the per-block progress text, passes through here
            // synchronously; with no subscriber the message is dropped.
            LogMessage?.Invoke(this, message);
        }

        public void Cancel()
        {
            // Cancels the running transfer through its linked token; the source is replaced at the
            // next SendFileAsync, so later transfers are unaffected.
            _cancellationTokenSource.Cancel();
        }
    }
}
