/*
 * Runs one scan per communication helper on its own thread, started in the constructor and named
 * after the helper's address. A serial helper sends scan packets id by id and waits on each
 * packet's event, and a network helper sends two scan packets to a configured address. When the
 * scan ends, ends receives this HelperScan. StopScan sets each scan's closed flag so pending waits
 * break, then empties the list.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using WindowsFormsDSP.Communication;

namespace WindowsFormsDSP
{
    public class HelperScan
    {
        HelperBase helper;
        bool closed = false;
        DelegateHelperScan ends;
        System.Threading.Thread Thread;
        public HelperScan(HelperBase h, DelegateHelperScan ends)
        {
            this.helper = h;
            this.ends = ends;
            Thread = new System.Threading.Thread(Scan);
            Thread.Name = h.Address;
            Thread.Start();
        }
        public HardwareEnum Type
        {
            get { return helper.Type; }
        }
        public void Scan()
        {
            if (helper.Type == HardwareEnum.Win32_SerialPort)
            {
                ScanSerialPort();
            }
            if (helper.Type == HardwareEnum.Win32_NetworkAdapter)
            {
                ScanNetwork();
            }
            ends?.Invoke(this);
        }
        void ScanSerialPort()
        {
            ScanID(74, 0, 0);
            ScanID(74, 0, 0);
            // ScanID's range is inclusive, so the first two calls each send id 0 and the third
            // sends ids 1 through 99.
            ScanID(74, 1, 99);
        }
        void ScanNetwork()
        {
            // Network scan to port 8002 of the settings' ScanAddress (a broadcast by default),
            // sent twice, each send with short pauses around it.
            string ad = Properties.Settings.Default.ScanAddress + ":8002";

            Thread.Sleep(5);
            PackDspd.NewPackScanID(helper.Address, ad);
            Thread.Sleep(5);//强制间隔
            Thread.Sleep(5);
            PackDspd.NewPackScanID(helper.Address, ad);
            Thread.Sleep(5);//强制间隔

        }
        /// <summary>
        /// Does nothing unless the helper is open and the scan is not closed. Each packet's event
        /// is waited on in 100 ms slices so closed is rechecked between them. A packet that never
        /// signals is waited on until closed is set. Only fix 74 builds packets.
        /// </summary>
        void ScanID(byte fix, int idStart, int idStop)
        {
            if ((helper.IsOpened()) && closed == false)
            {
                for (int id = idStart; id <= idStop; id++)
                {
                    Pack pack = null;
                    if (fix == 74)
                        pack = PackDspd.NewPackScanID(helper.Address, (byte)id);
                    if (pack != null)
                    {
                        do
                        {
                            if (closed == true)
                                break;
                        } while (pack.ManualEvent.WaitOne(100) == false);

                    }
                }
            }
        }
        /// <summary>
        /// Every branch removes the head entry, so the list is emptied without waiting for the
        /// threads. The closed flag, not the removal, is what ends pending waits in ScanID.
        /// </summary>
        static public void StopScan(List<HelperScan> list)
        {
            foreach (var scan in list)
            {
                scan.closed = true;
            }
            while (list.Count > 0)
            {
                if (list[0].Thread == null)
                {
                    list.RemoveAt(0);
                }
                else if (list[0].Thread.ThreadState == ThreadState.Stopped)
                {
                    list.RemoveAt(0);
                }
                else
                {
                    list.RemoveAt(0);
                }
            }
        }
    }
}
