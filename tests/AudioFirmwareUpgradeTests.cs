/*
 * Runs the firmware upgrade end to end over a serial port. Each test writes a firmware file into
 * its own temporary folder and runs BootloaderStandIn.Run on a background task to collect what
 * arrives. Meanwhile Upgrade opens a SerialPort on the device's PortName with the first catalogue
 * strategy's settings, creates its protocol and awaits SendFileAsync. Progress events and log
 * lines are collected, and the log becomes the failure message when the result is not the expected
 * one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Audio_FIRMWARE_UPGRADE;
using Xunit;

namespace Tests
{
    // 002's upgrade job as ButtonUpdate_Click joins it, against a bootloader stand-in on a pseudo-terminal.
    public class AudioFirmwareUpgradeTests : IDisposable
    {
        private const uint DeviceSecret = 0x12345678;
        /// <summary>
        /// Each test gets a fresh instance, so each gets its own folder, and Dispose deletes it
        /// with everything in it.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "fwtest-" + Guid.NewGuid().ToString("N"));

        public AudioFirmwareUpgradeTests()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "out"));
        }

        public void Dispose()
        {
            // The protocol leaves its 3 s timers behind; Mono can hang unloading the test domain while they run.
            Thread.Sleep(3300);
            Directory.Delete(_dir, true);
        }

        [Fact]
        public async Task Upgrade_SendsWholeFirmwareToBootloader()
        {
            string firmware = Path.Combine(_dir, "cq190.bin");
            // A seeded Random makes every run send the same bytes. 300000 is not a multiple of
            // 1024: 292 full blocks cover 299008 bytes, and a 293rd block carries the last 992.
            var bytes = new byte[300000];
            new Random(7).NextBytes(bytes);
            File.WriteAllBytes(firmware, bytes);
            var progress = new List<TransferProgressEventArgs>();

            using (var device = new BootloaderStandIn(DeviceSecret))
            {
                // Run works on a background task so this thread can drive the port. It yields the
                // path of the file it wrote, or null when nothing was accepted.
                Task<string> received = Task.Run(() => device.Run(Path.Combine(_dir, "out")));
                await Upgrade(device.PortName, firmware, progress, true);

                // The wait is bounded at 10 s, so a stalled transfer fails the test instead of
                // hanging it.
                Assert.True(received.Wait(10000));
                Assert.Equal(bytes, File.ReadAllBytes(received.Result));
            }
            // 293 blocks of 1024 bytes: the sequence number wraps past 255.
            Assert.Equal(Enumerable.Range(1, 293).Select(i => Math.Min(i * 1024L, 300000)), progress.Select(p => p.BytesSent));
            Assert.Equal(100, progress.Last().Percentage);
            Assert.All(progress, p => Assert.Equal(300000, p.TotalBytes));
        }

        [Fact]
        public async Task Upgrade_FailsWhenBootloaderRefusesKey()
        {
            string firmware = Path.Combine(_dir, "cq190.bin");
            File.WriteAllBytes(firmware, new byte[5000]);
            var progress = new List<TransferProgressEventArgs>();

            // A device holding another secret refuses the key made from the UID.
            using (var device = new BootloaderStandIn(0x87654321))
            {
                Task<string> received = Task.Run(() => device.Run(Path.Combine(_dir, "out")));
                await Upgrade(device.PortName, firmware, progress, false);

                Assert.True(received.Wait(10000));
                Assert.Null(received.Result);
            }
            // The key is refused before any block goes out, so no progress event fires.
            Assert.Empty(progress);
        }

        private static async Task Upgrade(string portName, string firmware, List<TransferProgressEventArgs> progress, bool expectOk)
        {
            // As MainWindow: the product from the catalogue, its serial settings, then the strategy's protocol.
            IProductUpgradeStrategy strategy = ProductCatalog.GetAll()[0];
            SerialPortConfiguration config = strategy.DefaultSerialConfiguration;
            // Every port setting comes from the strategy's DefaultSerialConfiguration, so the test
            // opens the port exactly as the product defines it.
            using (var port = new SerialPort(portName, config.DefaultBaudRate)
            {
                DataBits = config.DataBits,
                Parity = config.Parity,
                StopBits = config.StopBits,
                Handshake = config.Handshake,
                DtrEnable = config.DtrEnable,
                RtsEnable = config.RtsEnable,
                ReadTimeout = config.ReadTimeout,
                WriteTimeout = config.WriteTimeout
            })
            {
                port.Open();
                var log = new List<string>();
                // log.Add also collects the messages written while the protocol is being created,
                // and they join the protocol's own LogMessage lines.
                IUpgradeProtocol protocol = await strategy.CreateProtocolAsync(port, log.Add, CancellationToken.None);
                protocol.ProgressChanged += (s, e) => progress.Add(e);
                protocol.LogMessage += (s, m) => log.Add(m);
                bool ok = await protocol.SendFileAsync(firmware, CancellationToken.None);
                // The joined log is the assert message, so a failed transfer shows its protocol
                // trace.
                Assert.True(ok == expectOk, string.Join("\n", log));
            }
        }
    }
}
