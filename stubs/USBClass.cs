// Stand-in for the outside library USBClassLibrary (USBClass), which no registry here serves and
// which is built on Windows' device APIs. The printer's port is a setting: the environment
// variable PRINTER_PORT names its device path, /tmp/printer when unset. The device counts as
// plugged in while that path exists. Only the members Form1 uses are here.
namespace USBClassLibrary {
    using System;
    using System.IO;
    using System.Windows.Forms;

    public class USBClass {
        private readonly Timer vigia = new Timer();
        private bool presente;

        public class DeviceProperties {
            public string FriendlyName;
        }

        public class USBDeviceEventArgs : EventArgs {
        }

        public delegate void USBDeviceEventHandler(object sender, USBDeviceEventArgs e);

        public event USBDeviceEventHandler USBDeviceAttached;

        public event USBDeviceEventHandler USBDeviceRemoved;

        public USBClass() {
            this.vigia.Interval = 500;
            this.vigia.Tick += new EventHandler(this.vigia_Tick);
        }

        private static string Caminho() {
            return Environment.GetEnvironmentVariable("PRINTER_PORT") ?? "/tmp/printer";
        }

        /// <summary>
        /// While registered, the path is watched on the UI thread and its appearing and going raise
        /// USBDeviceAttached and USBDeviceRemoved.
        /// </summary>
        public bool RegisterForDeviceChange(bool Register, IntPtr WindowsHandle) {
            this.presente = File.Exists(Caminho());
            this.vigia.Enabled = Register;
            return true;
        }

        private void vigia_Tick(object sender, EventArgs e) {
            bool agora = File.Exists(Caminho());
            if (agora == this.presente) {
                return;
            }
            this.presente = agora;
            USBDeviceEventHandler evento = agora ? this.USBDeviceAttached : this.USBDeviceRemoved;
            if (evento != null) {
                evento(this, new USBDeviceEventArgs());
            }
        }

        /// <summary>
        /// X11 sends no device-change messages, so there is nothing to do here.
        /// </summary>
        public void ProcessWindowsMessage(int Msg, IntPtr WParam, IntPtr LParam, ref bool handled) {
        }

        /// <summary>
        /// True while the printer's path exists; its FriendlyName then carries the path in
        /// parentheses, as a serial device's name carries its port.
        /// </summary>
        public static bool GetUSBDevice(uint VID, uint PID, ref DeviceProperties DP, bool GetCOMPort, string SerialNumber) {
            string caminho = Caminho();
            if (!File.Exists(caminho)) {
                return false;
            }
            DP.FriendlyName = "Printer (" + caminho + ")";
            return true;
        }
    }
}
