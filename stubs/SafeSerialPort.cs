// Stand-in for the outside library SafeSerial (SafeSerialPort), which no registry here serves.
// Mono's SerialPort cannot open a pseudo-terminal on this kernel and never raises DataReceived,
// so this one reads and writes the port's device file itself, with only the members Form1 uses.
namespace SafeSerial {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Ports;
    using System.Text;
    using System.Threading;

    public class SafeSerialPort : IDisposable {
        private readonly Queue<byte> fila = new Queue<byte>();
        private FileStream leitura;
        private FileStream escrita;

        /// <summary>
        /// Starts the thread that raises DataReceived, apart from the one that reads the device,
        /// so a handler blocked in ReadChar never holds up the reading.
        /// </summary>
        public SafeSerialPort(string portName, int baudRate) {
            this.PortName = portName;
            new Thread(this.Avisar) { IsBackground = true, Name = "Aviso serial" }.Start();
        }

        public string PortName { get; set; }

        public int WriteTimeout { get; set; }

        /// <summary>
        /// Raised on its own thread whenever received bytes wait in the queue.
        /// </summary>
        public event SerialDataReceivedEventHandler DataReceived;

        /// <summary>
        /// False once Close runs or the device goes away.
        /// </summary>
        public bool IsOpen {
            get { lock (this.fila) { return this.leitura != null; } }
        }

        public int BytesToRead {
            get { lock (this.fila) { return this.fila.Count; } }
        }

        /// <summary>
        /// Opens the device file and starts a thread that queues what the device sends.
        /// </summary>
        public void Open() {
            FileStream leitura;
            lock (this.fila) {
                // An open port stays as it is: the print's retry and the attach event may both
                // reconnect, and a second reader would take the first one's replies.
                if (this.leitura != null) {
                    return;
                }
                this.leitura = leitura = new FileStream(this.PortName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
                this.escrita = new FileStream(this.PortName, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
                this.fila.Clear();
            }
            new Thread(() => this.Ler(leitura)) { IsBackground = true, Name = "Leitura serial" }.Start();
        }

        private void Ler(FileStream origem) {
            byte[] buffer = new byte[4096];
            while (true) {
                int lidos;
                try {
                    lidos = origem.Read(buffer, 0, buffer.Length);
                } catch {
                    lidos = 0;
                }
                lock (this.fila) {
                    if (origem != this.leitura) {
                        return;
                    }
                    // The device went away: the port counts as closed.
                    if (lidos == 0) {
                        this.Close();
                        return;
                    }
                    for (int i = 0; i < lidos; i++) {
                        this.fila.Enqueue(buffer[i]);
                    }
                    Monitor.PulseAll(this.fila);
                }
            }
        }

        /// <summary>
        /// Raises DataReceived while received bytes wait, also those left when the port closed.
        /// </summary>
        private void Avisar() {
            while (true) {
                lock (this.fila) {
                    while (this.fila.Count == 0) {
                        Monitor.Wait(this.fila);
                    }
                }
                SerialDataReceivedEventHandler evento = this.DataReceived;
                if (evento != null) {
                    evento(this, null);
                }
            }
        }

        public void Close() {
            lock (this.fila) {
                if (this.leitura != null) {
                    this.leitura.Dispose();
                    this.escrita.Dispose();
                }
                this.leitura = null;
                this.escrita = null;
                Monitor.PulseAll(this.fila);
            }
        }

        /// <summary>
        /// Only closes the port: Form1 opens the same object again on a reconnect.
        /// </summary>
        public void Dispose() {
            this.Close();
        }

        public void DiscardInBuffer() {
            lock (this.fila) {
                this.fila.Clear();
            }
        }

        /// <summary>
        /// Writes go straight to the device, so nothing waits to be discarded.
        /// </summary>
        public void DiscardOutBuffer() {
        }

        public void WriteLine(string text) {
            FileStream escrita;
            lock (this.fila) {
                escrita = this.escrita;
            }
            if (escrita == null) {
                throw new InvalidOperationException("The port is closed.");
            }
            byte[] bytes = Encoding.ASCII.GetBytes(text + "\n");
            escrita.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Takes the next received byte, waiting for it; throws once the port is closed.
        /// </summary>
        public int ReadChar() {
            lock (this.fila) {
                while (this.fila.Count == 0) {
                    if (this.leitura == null) {
                        throw new InvalidOperationException("The port is closed.");
                    }
                    Monitor.Wait(this.fila);
                }
                return this.fila.Dequeue();
            }
        }
    }
}
