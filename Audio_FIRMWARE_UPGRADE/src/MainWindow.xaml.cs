/*
 * Runs the firmware-upgrade window. The user picks a product, port, baud rate and firmware file,
 * opens the port, then starts the upgrade. The selected product strategy supplies the serial
 * settings and file filter. On upgrade, it also creates a protocol object against the already open
 * port, and the window subscribes to that object's progress and log events and calls
 * SendFileAsync. AddLog is the log sink both for the window and for the callback passed into the
 * strategy. The port, protocol and cancellation source live in fields and are released in
 * OnClosed.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Windows;
using Microsoft.Win32;

namespace Audio_FIRMWARE_UPGRADE
{
    public partial class MainWindow : Window
    {
        private SerialPort serialPort;
        private IUpgradeProtocol upgradeProtocol;
        private CancellationTokenSource cancellationTokenSource;
        private string lastFirmwareDirectory;
        /// <summary>
        /// Set from the product combo box by ApplyProductSelection. It is null when nothing is
        /// selected, and the handlers check for that.
        /// </summary>
        private IProductUpgradeStrategy selectedProductStrategy;

        public MainWindow()
        {
            InitializeComponent();
            // Products load before ports because LoadPorts calls ApplyProductSelection, which
            // reads the product selection to choose the baud rate. The path setup logs through
            // AddLog, so it needs the controls that InitializeComponent creates.
            LoadProductTypes();
            InitializeDefaultFirmwarePath();
            LoadPorts();
        }

        private void InitializeDefaultFirmwarePath()
        {
            try
            {
                string appDir = AppDomain.CurrentDomain.BaseDirectory;
                if (!Directory.Exists(appDir))
                {
                    appDir = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                }

                // Firmware is looked for in a lib folder beside the executable. The first .bin
                // found wins over any .fw file, and among several files of one kind, the first is
                // whatever Directory.GetFiles returns first.
                string firmwareDir = Path.Combine(appDir, "lib");
                if (Directory.Exists(firmwareDir))
                {
                    lastFirmwareDirectory = firmwareDir;

                    // 自动定位 lib 目录下第一个固件文件（.bin 优先，其次 .fw）
                    var binPath = Directory.GetFiles(firmwareDir, "*.bin");
                    var fwPath = Directory.GetFiles(firmwareDir, "*.fw");

                    string candidateFile = null;
                    if (binPath.Length > 0)
                    {
                        candidateFile = binPath[0];
                    }
                    else if (fwPath.Length > 0)
                    {
                        candidateFile = fwPath[0];
                    }

                    if (!string.IsNullOrWhiteSpace(candidateFile))
                    {
                        TextBoxFilePath.Text = candidateFile;
                        AddLog("默认固件文件: " + candidateFile);
                    }
                    else
                    {
                        // lib 目录存在但无固件文件，显示目录路径
                        TextBoxFilePath.Text = lastFirmwareDirectory;
                        AddLog("默认固件目录: " + lastFirmwareDirectory + "（未找到 .bin/.fw 文件）");
                    }
                }
                else
                {
                    lastFirmwareDirectory = appDir;
                    TextBoxFilePath.Text = lastFirmwareDirectory;
                    AddLog("未找到 lib 目录，回退默认目录: " + lastFirmwareDirectory);
                }
            }
            catch (Exception ex)
            {
                // Any failure leaves both the remembered directory and the path box empty, so the
                // file dialog falls back to its own default.
                AddLog("初始化默认路径失败: " + ex.Message);
                lastFirmwareDirectory = string.Empty;
                TextBoxFilePath.Text = string.Empty;
            }
        }

        private void LoadPorts()
        {
            try
            {
                string[] ports = SerialPort.GetPortNames();
                // The list is rebuilt from scratch, and the first port is preselected when any
                // exist.
                ComboBoxPorts.Items.Clear();

                foreach (string port in ports)
                {
                    ComboBoxPorts.Items.Add(port);
                }

                if (ComboBoxPorts.Items.Count > 0)
                {
                    ComboBoxPorts.SelectedIndex = 0;
                }

                // Re-applies the selected product's default baud rate. With no product selected,
                // it changes nothing.
                ApplyProductSelection(false);
            }
            catch (Exception ex)
            {
                AddLog("获取串口列表失败: " + ex.Message);
            }
        }

        private void LoadProductTypes()
        {
            ComboBoxProductType.DisplayMemberPath = "DisplayName";
            ComboBoxProductType.ItemsSource = ProductCatalog.GetAll();
            if (ComboBoxProductType.Items.Count > 0)
            {
                ComboBoxProductType.SelectedIndex = 0;
            }
        }

        private void ComboBoxProductType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ApplyProductSelection(true);
        }

        private void ApplyProductSelection(bool writeLog)
        {
            // The combo box is bound to the ProductCatalog items, so the selected item is the
            // strategy object itself. The baud rate box is then moved to that product's default.
            selectedProductStrategy = ComboBoxProductType.SelectedItem as IProductUpgradeStrategy;
            if (selectedProductStrategy == null)
                return;

            SelectBaudRate(selectedProductStrategy.DefaultSerialConfiguration.DefaultBaudRate);
        }

        private void SelectBaudRate(int baudRate)
        {
            string targetText = baudRate.ToString();
            foreach (object item in ComboBoxBaud.Items)
            {
                var comboItem = item as System.Windows.Controls.ComboBoxItem;
                // Matches by the item's displayed text, so 115200 selects an item whose content is
                // "115200". Items that are not ComboBoxItem are skipped, and with no match the
                // first entry is chosen.
                if (comboItem != null && string.Equals(Convert.ToString(comboItem.Content), targetText, StringComparison.OrdinalIgnoreCase))
                {
                    ComboBoxBaud.SelectedItem = comboItem;
                    return;
                }
            }

            ComboBoxBaud.SelectedIndex = 0;
        }

        private int GetSelectedBaudRate()
        {
            var selectedBaudItem = ComboBoxBaud.SelectedItem as System.Windows.Controls.ComboBoxItem;
            int baudRate;
            if (selectedBaudItem != null && int.TryParse(Convert.ToString(selectedBaudItem.Content), out baudRate))
            {
                return baudRate;
            }

            // Used when the selected item's text is not a number. It falls back to the product
            // default, or to 115200 if no product is selected.
            return selectedProductStrategy?.DefaultSerialConfiguration?.DefaultBaudRate ?? 115200;
        }

        private void ButtonOpenPort_Click(object sender, RoutedEventArgs e)
        {
            if (ComboBoxPorts.SelectedItem == null)
            {
                MessageBox.Show("请选择串口", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (ComboBoxBaud.SelectedItem == null)
            {
                MessageBox.Show("请选择波特率", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            string portName = ComboBoxPorts.SelectedItem.ToString();

            try
            {
                // The same button toggles. An open port is closed; otherwise a new SerialPort is
                // built from the product settings, or from SerialPortConfiguration defaults, with
                // the baud rate taken from the combo box.
                if (serialPort != null && serialPort.IsOpen)
                {
                    serialPort.Close();
                    ButtonOpenPort.Content = "打开串口";
                    AddLog("已关闭串口: " + portName);
                }
                else
                {
                    var productConfig = selectedProductStrategy?.DefaultSerialConfiguration ?? new SerialPortConfiguration();
                    int baudRate = GetSelectedBaudRate();

                    serialPort = new SerialPort(portName, baudRate)
                    {
                        DataBits = productConfig.DataBits,
                        Parity = productConfig.Parity,
                        StopBits = productConfig.StopBits,
                        Handshake = productConfig.Handshake,
                        DtrEnable = productConfig.DtrEnable,
                        RtsEnable = productConfig.RtsEnable,
                        ReadTimeout = productConfig.ReadTimeout,
                        WriteTimeout = productConfig.WriteTimeout
                    };

                    serialPort.Open();
                    ButtonOpenPort.Content = "关闭串口";
                    AddLog($"已打开串口: {portName}, 波特率: {baudRate}, 产品: {selectedProductStrategy?.DisplayName ?? "未指定"}");
                    AddLog($"串口参数: {serialPort.DataBits}N{(int)serialPort.StopBits}, DTR={serialPort.DtrEnable}, RTS={serialPort.RtsEnable}");
                }
            }
            catch (Exception ex)
            {
                AddLog("串口操作失败: " + ex.Message);
            }
        }

        private void ButtonChooseFile_Click(object sender, RoutedEventArgs e)
        {
            // The starting folder is chosen in this order: the last folder picked this session,
            // then the path box itself if it is a folder, then the folder of the file it names.
            var openFileDialog = new OpenFileDialog
            {
                Filter = selectedProductStrategy?.FirmwareFileFilter ?? "固件文件 (*.bin;*.fw)|*.bin;*.fw|所有文件 (*.*)|*.*"
            };

            // 优先记忆本次会话最近一次选择的目录
            if (!string.IsNullOrWhiteSpace(lastFirmwareDirectory) && Directory.Exists(lastFirmwareDirectory))
            {
                openFileDialog.InitialDirectory = lastFirmwareDirectory;
            }
            // 若当前文本框中已有目录或文件，则优先从该位置打开
            else if (!string.IsNullOrWhiteSpace(TextBoxFilePath.Text))
            {
                if (Directory.Exists(TextBoxFilePath.Text))
                {
                    openFileDialog.InitialDirectory = TextBoxFilePath.Text;
                }
                else if (File.Exists(TextBoxFilePath.Text))
                {
                    string directory = Path.GetDirectoryName(TextBoxFilePath.Text);
                    if (!string.IsNullOrWhiteSpace(directory) && Directory.Exists(directory))
                    {
                        openFileDialog.InitialDirectory = directory;
                    }
                }
            }

            // 预填当前文件名（若文本框存在文件路径）
            if (File.Exists(TextBoxFilePath.Text))
            {
                // Prefilled whenever the box names an existing file, whichever directory was
                // chosen above.
                openFileDialog.FileName = Path.GetFileName(TextBoxFilePath.Text);
            }

            if (openFileDialog.ShowDialog() == true)
            {
                string filePath = openFileDialog.FileName;
                TextBoxFilePath.Text = filePath;
                // Remembering the folder makes the next dialog open there.
                lastFirmwareDirectory = Path.GetDirectoryName(filePath);
                var fileInfo = new FileInfo(filePath);

                AddLog("已选择文件: " + Path.GetFileName(openFileDialog.FileName));
                AddLog("文件大小: " + FormatFileSize(fileInfo.Length));
            }
        }

        private async void ButtonUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in this order: port, file, product, then user confirmation. Any failure
            // returns before controls are disabled.
            if (serialPort == null || !serialPort.IsOpen)
            {
                MessageBox.Show("请先打开串口", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (string.IsNullOrWhiteSpace(TextBoxFilePath.Text) || !File.Exists(TextBoxFilePath.Text))
            {
                MessageBox.Show("请选择有效的固件文件", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (selectedProductStrategy == null)
            {
                MessageBox.Show("请选择产品类型", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (MessageBox.Show("确定开始固件升级吗？升级过程中请勿断开设备连接。",
                "确认升级", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            try
            {
                // Controls that could change the port, file or product stay disabled for the whole
                // run and are re-enabled in finally, whatever the outcome.
                ButtonUpdate.IsEnabled = false;
                ButtonChooseFile.IsEnabled = false;
                ButtonOpenPort.IsEnabled = false;
                ComboBoxProductType.IsEnabled = false;
                ProgressBarUpgrade.Value = 0;
                cancellationTokenSource = new CancellationTokenSource();

                // Handlers are removed from the previous protocol before the field is replaced, so
                // an old instance cannot keep updating this window.
                DetachUpgradeProtocolEvents();
                // Runs the product's preparation on the open port. A failed UID read, a bad UID,
                // or cancellation from OnClosed arrives as an exception and goes to the catch
                // below, which only logs it.
                upgradeProtocol = await selectedProductStrategy.CreateProtocolAsync(serialPort, AddLog, cancellationTokenSource.Token);
                upgradeProtocol.ProgressChanged += Ymodem_ProgressChanged;
                upgradeProtocol.LogMessage += Ymodem_LogMessage;

                ProgressBarUpgrade.Value = 0;
                TextBlockProgress.Text = "0%";

                string filePath = TextBoxFilePath.Text;
                AddLog("产品: " + selectedProductStrategy.DisplayName);
                AddLog("升级协议: " + upgradeProtocol.ProtocolName);
                AddLog("========================================");

                bool success = await upgradeProtocol.SendFileAsync(filePath, cancellationTokenSource.Token);

                AddLog("========================================");

                // A false result is a failure the protocol reported itself, and it gets a dialog.
                // Exceptions are only logged.
                if (success)
                {
                    AddLog("✓✓✓ 固件升级成功！");
                    MessageBox.Show("固件升级成功！设备可能需要重启。", "成功", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    AddLog("✗✗✗ 固件升级失败");
                    AddLog("请检查以上日志中的详细错误信息");
                    MessageBox.Show("固件升级失败！\n\n请查看日志窗口中的详细错误信息，可能的原因：\n• 授权密钥验证失败\n• 设备响应超时\n• 数据传输错误\n• 设备未进入升级模式",
                        "失败", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                AddLog("升级失败: " + ex.Message);
            }
            finally
            {
                ButtonUpdate.IsEnabled = true;
                ButtonChooseFile.IsEnabled = true;
                ButtonOpenPort.IsEnabled = true;
                ComboBoxProductType.IsEnabled = true;
            }
        }

        private void DetachUpgradeProtocolEvents()
        {
            if (upgradeProtocol == null)
                return;

            upgradeProtocol.ProgressChanged -= Ymodem_ProgressChanged;
            upgradeProtocol.LogMessage -= Ymodem_LogMessage;
        }

        private void Ymodem_ProgressChanged(object sender, TransferProgressEventArgs e)
        {
            // Dispatcher.Invoke runs the update on the window's thread, so the handler works from
            // whichever thread raises the event.
            Dispatcher.Invoke(() =>
            {
                ProgressBarUpgrade.Value = e.Percentage;
                TextBlockProgress.Text = $"{e.Percentage}%";
            });
        }

        private void Ymodem_LogMessage(object sender, string message)
        {
            AddLog(message);
        }

        private void AddLog(string message)
        {
            string timestamp = DateTime.Now.ToString("HH:mm:ss");
            // Each line is stamped with the local time as HH:mm:ss, for example "[09:30:00]
            // message".
            string logMessage = "[" + timestamp + "] " + message + "\n";

            // Going through the dispatcher lets this method be called from any thread, including
            // the strategy and protocol callbacks.
            Dispatcher.Invoke(() =>
            {
                TextBoxLog.AppendText(logMessage);
                TextBoxLog.ScrollToEnd();
            });
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // Cancels a running upgrade first. Then it unhooks the protocol events so no callback
            // reaches the closing window, and finally closes and disposes the port.
            cancellationTokenSource?.Cancel();
            DetachUpgradeProtocolEvents();

            if (serialPort != null && serialPort.IsOpen)
            {
                serialPort.Close();
            }

            serialPort?.Dispose();
            cancellationTokenSource?.Dispose();
        }

        private string FormatFileSize(long bytes)
        {
            string[] units = { "B", "KB", "MB", "GB" };
            int unitIndex = 0;
            double size = bytes;

            // Divides by 1024 until the value is below 1024 or the unit reaches GB. For example,
            // 1536 gives "1.5 KB", 0 gives "0 B", and 5 TB stays as "5120 GB".
            while (size >= 1024 && unitIndex < units.Length - 1)
            {
                size /= 1024;
                unitIndex++;
            }

            return $"{size:0.##} {units[unitIndex]}";
        }
    }
}
