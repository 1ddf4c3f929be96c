/*
 * Drives a 3D printer over a USB serial link from a Windows Forms window. It finds the device by
 * vendor and product id, opens its COM port, and streams G-code lines with N numbers and XOR
 * checksums. Sending is stop-and-wait: Index counts lines written and Index_Rec counts "ok"
 * replies parsed in Recebimento_serial, and the print loop and the jog and position handlers wait
 * for Index <= Index_Rec before writing. A print runs on its own thread in Imprimir, while
 * timer1_Tick on the UI thread polls temperature with M105, redraws the position sketch and
 * progress, and restores the buttons once the print thread sets restaurarpadroesposimpressao. Jog,
 * homing, extrude and filament-change controls share the envia_usb path, which also records the
 * last commanded X, Y, Z, feed and E values for display and for resuming after a pause.
 */
namespace ClonerMake3D {
    using FastColoredTextBoxNS;
    using SafeSerial;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Media;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using USBClassLibrary;

    public class Form1 : Form {
        /// <summary>
        /// Vendor and product ids passed to every USBClass.GetUSBDevice lookup; startup, attach,
        /// removal and reconnect all match the printer by this pair.
        /// </summary>
        private const uint MyDeviceVID = 0xffff;
        private const uint MyDevicePID = 0x14e;
        /// <summary>
        /// Receives device-change notifications once RegisterForDeviceChange has the window handle;
        /// WndProc feeds it every window message.
        /// </summary>
        private USBClass MyUSBClass;
        /// <summary>
        /// Filled by GetUSBDevice; its FriendlyName is where NomeSerial finds the COM port name.
        /// </summary>
        private USBClass.DeviceProperties MyUSBDeviceProperties;
        /// <summary>
        /// Keeps USBPort_USBDeviceAttached from reopening the port when some other USB device
        /// arrives while the printer is already connected.
        /// </summary>
        private bool MyUSBDeviceConnected;
        /// <summary>
        /// Holds "COM99" until a matching device is found; Connect resolves the real name only
        /// while it still holds that value, so later reconnects reuse the first name found.
        /// </summary>
        private string porta = "COM99";
        /// <summary>
        /// One static port shared by the UI thread, the print thread and the filament-change
        /// thread; every write goes through envia_usb.
        /// </summary>
        private static SafeSerialPort PortaSerial;
        /// <summary>
        /// Last line read, including its '\n'; reset before each line.
        /// </summary>
        private string RxString = "";
        /// <summary>
        /// Count of lines written, which is also the N number of the next line. Index &lt;=
        /// Index_Rec means every sent line has been acknowledged.
        /// </summary>
        private int Index;
        /// <summary>
        /// Count of "ok" replies. Disconnect sets it equal to Index so no sender keeps waiting for
        /// replies to lines lost with the port.
        /// </summary>
        private int Index_Rec;
        private float pos_x;
        /// <summary>
        /// Starts at 210 because homing records Y as 210 in envia_usb, and timer1_Tick draws Y 210
        /// at the top of the sketch.
        /// </summary>
        private float pos_y = 210f;
        private float pos_z;
        /// <summary>
        /// Jog step in mm, chosen in CbAvanco.
        /// </summary>
        private float valor_avanco;
        /// <summary>
        /// Feed rates in mm/min: the combo boxes list mm/s and each value is that figure times 60,
        /// so 100mm/s gives 6000.
        /// </summary>
        private int vel_xy;
        private int vel_z;
        /// <summary>
        /// Integer part of the last reported hotend temperature as text, for example "205" from
        /// "T:205.3"; empty until the first reading.
        /// </summary>
        private string temperatura = "";
        private short[] temp_lida = new short[20];
        private short[] temp_prog = new short[20];
        /// <summary>
        /// Cleared when M105 is sent and set again when a reply with a T reading arrives, so at
        /// most one temperature query is outstanding.
        /// </summary>
        private bool temperatura_ok = true;
        private string arquivo_gcode;
        private bool imprimindo;
        /// <summary>
        /// Index into ConteudoArquivoGcode of the next line the print thread sends; the timer reads
        /// it for the progress bar and the editor position.
        /// </summary>
        private int linha_impressa;
        private bool mostrar_temperatura;
        private DateTime inicio_impressao;
        /// <summary>
        /// File lines as read by AbrirArquivo; analisa_arquivo checks them and Imprimir sends them
        /// unchanged.
        /// </summary>
        private string[] ConteudoArquivoGcode;
        /// <summary>
        /// Line count set by analisa_arquivo; divisor of the progress percentage.
        /// </summary>
        private int comprimento;
        /// <summary>
        /// Set by the print thread when it finishes; timer1_Tick restores the controls on the UI
        /// thread and clears it.
        /// </summary>
        private bool restaurarpadroesposimpressao;
        /// <summary>
        /// Timer ticks since the last M105 was sent.
        /// </summary>
        private int contador_temperatura;
        /// <summary>
        /// True while Imprimir waits for an M104 target, so the progress label adds "Aquecendo
        /// Cabeçote".
        /// </summary>
        private bool aguardando_aquecimento;
        /// <summary>
        /// Text of the last X, Y and Z sent in G1 lines; a pause uses the X and Y strings to move
        /// back.
        /// </summary>
        private string pos_x_str = "";
        private string pos_y_str = "";
        private string pos_z_str = "";
        /// <summary>
        /// Raw E and F values of the last G1 line; the F value is re-sent after a pause.
        /// </summary>
        private string material_extrudado = "";
        private string avanco_impressao = "";
        /// <summary>
        /// Set by the UI buttons and polled by the print thread.
        /// </summary>
        private bool pausarimpressao;
        private bool cancelarimpressao;
        /// <summary>
        /// Degrees: once a print has heated to an M104 target above this, a reading below it
        /// cancels the print.
        /// </summary>
        private int temperatura_minima = 160;
        /// <summary>
        /// Set by Cancel in the filament-change dialog; both the dialog loop and TrocaFilamento
        /// stop waiting once it is set.
        /// </summary>
        private bool cancela_troca;
        /// <summary>
        /// Held while a line is numbered, written and counted, so the print, filament-change and
        /// UI threads never send two lines with the same N number.
        /// </summary>
        private readonly object trava_envio = new object();

        /// <summary>
        /// Designer-created controls; PainelControle holds every jog, temperature and extrude
        /// control, so disabling it blocks them all during a print.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button BtAbrirGcode;
        private System.Windows.Forms.Label LabelArquivoGcode;
        private System.Windows.Forms.Button BtImprimir;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ProgressBar ProgressImpressao;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar ProgressTemperatura;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label LabelTransRec;
        private System.Windows.Forms.Label LabelImpressao;
        private System.Windows.Forms.Label LabelTemperatura;
        private System.Windows.Forms.Label LabelFilamento;
        private FastColoredTextBoxNS.FastColoredTextBox ColoredTextBoxGcode;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox PictureConect;
        private System.Windows.Forms.Button BtSalvar;
        private System.Windows.Forms.Button BtCancelar;
        private System.Windows.Forms.Button BtPausar;
        private System.Windows.Forms.PictureBox PicDHFrente;
        private System.Windows.Forms.PictureBox PicMesaFrente;
        private System.Windows.Forms.Button BtZmais;
        private System.Windows.Forms.Button BtZmenos;
        private System.Windows.Forms.PictureBox PicMesa;
        private System.Windows.Forms.Button BtF4Inicial;
        private System.Windows.Forms.Button BtF3;
        private System.Windows.Forms.Button BtF2;
        private System.Windows.Forms.Button BtF1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.PictureBox PicSuperior;
        private System.Windows.Forms.PictureBox PicCarro;
        private System.Windows.Forms.PictureBox PicCabecote;
        private System.Windows.Forms.PictureBox PicEixo;
        private System.Windows.Forms.Button BtYmenos;
        private System.Windows.Forms.Button BtXmenos;
        private System.Windows.Forms.Button BtXmais;
        private System.Windows.Forms.Button BtYmais;
        private System.Windows.Forms.Button BtHome;
        private System.Windows.Forms.Label LbPosZ;
        private System.Windows.Forms.Label LbPosXY;
        private System.Windows.Forms.Label LbVelocidade;
        private System.Windows.Forms.Label LbPasso;
        private System.Windows.Forms.ComboBox CbAvanco;
        private System.Windows.Forms.ComboBox CbVelocXY;
        private System.Windows.Forms.Button BtEnviarTemp;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox TbTemperatura;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button BtExtrudar;
        private System.Windows.Forms.Button BtRecolher;
        private System.Windows.Forms.ComboBox CbVelocZ;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button BtTroca;
        private System.Windows.Forms.Panel PainelControle;
        private System.Windows.Forms.ImageList imageList1;

        /// <summary>
        /// Sets en-US culture so parsing and number formatting use '.' as the decimal mark.
        /// RegisterForDeviceChange needs this.Handle, so it follows InitializeComponent. If the
        /// printer is already plugged in, the port name is taken from its friendly name and both
        /// buffers are emptied before any line is sent. A first argument naming an existing file is
        /// opened as G-code.
        /// </summary>
        public Form1(string[] parametros) {
            this.InitializeComponent();
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            this.MyUSBClass = new USBClass();
            this.MyUSBDeviceProperties = new USBClass.DeviceProperties();
            this.MyUSBClass.USBDeviceAttached += new USBClass.USBDeviceEventHandler(this.USBPort_USBDeviceAttached);
            this.MyUSBClass.USBDeviceRemoved += new USBClass.USBDeviceEventHandler(this.USBPort_USBDeviceRemoved);
            this.MyUSBClass.RegisterForDeviceChange(true, this.Handle);
            PortaSerial = new SafeSerialPort(this.porta, 115200);
            PortaSerial.DataReceived += new SerialDataReceivedEventHandler(this.serialPort_DataReceived);
            PortaSerial.WriteTimeout = 1000;
            if (USBClass.GetUSBDevice(MyDeviceVID, MyDevicePID, ref this.MyUSBDeviceProperties, false, null)) {
                this.MyUSBDeviceConnected = true;
                PortaSerial.PortName = this.porta = this.NomeSerial(this.MyUSBDeviceProperties.FriendlyName);
                PortaSerial.Open();
                PortaSerial.DiscardOutBuffer();
                PortaSerial.DiscardInBuffer();
            }
            this.timer1.Enabled = true;
            this.mostrar_temperatura = true;
            // Setting SelectedIndex fires the change handlers, which set the same values assigned
            // on the following lines.
            this.CbVelocXY.SelectedIndex = 3;
            this.CbVelocZ.SelectedIndex = 2;
            this.vel_xy = 6000;
            this.vel_z = 2400;
            this.CbAvanco.SelectedIndex = 3;
            this.valor_avanco = 20f;
            this.KeyPreview = true;
            if ((parametros.Length > 0) && ((parametros[0] != "") && File.Exists(parametros[0]))) {
                this.AbrirArquivo(parametros[0]);
            }
        }

        /// <summary>
        /// Loads the lines for sending and binds the editor to the same file for display; printing
        /// is enabled only when analisa_arquivo accepts every coordinate.
        /// </summary>
        public void AbrirArquivo(string Arquivo) {
            this.ConteudoArquivoGcode = File.ReadAllLines(Arquivo);
            this.ColoredTextBoxGcode.OpenBindingFile(Arquivo, Encoding.UTF8);
            this.LabelArquivoGcode.Text = "Arquivo: " + Arquivo;
            if (this.analisa_arquivo()) {
                this.arquivo_gcode = null;
                this.BtImprimir.Enabled = true;
            } else {
                this.BtImprimir.Enabled = false;
            }
        }
        /// <summary>
        /// The previous binding is closed before the editor is bound to the new file.
        /// </summary>
        private void BtAbrirGcode_Click(object sender, EventArgs e) {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = ".gcode";
            dialog.Filter = "Arquivos GCode (*.gcode)|*.gcode";
            if (dialog.ShowDialog() == DialogResult.OK) {
                this.ColoredTextBoxGcode.CloseBindingFile();
                this.arquivo_gcode = dialog.FileName;
                this.AbrirArquivo(this.arquivo_gcode);
            }
        }
        #region usb
        /// <summary>
        /// Returns the text between the last '(' and the last ')'. For "USB Serial Device (COM5)",
        /// '(' at 18 gives inicio 19 and ')' at 23 gives tamanho 4, so the result is "COM5".
        /// Without brackets both stay 0 and the result is empty.
        /// </summary>
        private string NomeSerial(string NomeAmigavel) {
            int inicio = 0;
            int tamanho = 0;
            for(int j= 0; j < NomeAmigavel.Length; j++) {
                if(NomeAmigavel[j] == '(') {
                    inicio = j + 1;
                }
                if(NomeAmigavel[j] == ')') {
                    tamanho = j - inicio;
                }
            }
            return NomeAmigavel.Substring(inicio, tamanho);
        }

        /// <summary>
        /// Fires for any device arrival; it connects only if not yet connected and the printer's
        /// ids are now present.
        /// </summary>
        private void USBPort_USBDeviceAttached(object sender, USBClass.USBDeviceEventArgs e) {
            if (!this.MyUSBDeviceConnected && USBClass.GetUSBDevice(MyDeviceVID, MyDevicePID, ref this.MyUSBDeviceProperties, false, null)) {
                this.MyUSBDeviceConnected = true;
                this.Connect();
            }
        }

        /// <summary>
        /// Disconnects only when the printer itself is gone, so removing some other device leaves
        /// the port open.
        /// </summary>
        private void USBPort_USBDeviceRemoved(object sender, USBClass.USBDeviceEventArgs e) {
            if (!USBClass.GetUSBDevice(MyDeviceVID, MyDevicePID, ref this.MyUSBDeviceProperties, false, null)) {
                this.MyUSBDeviceConnected = false;
                this.Disconnect();
            }
        }

        /// <summary>
        /// Resets temperatura_ok so the timer resumes M105 polling on the new link.
        /// </summary>
        private void Connect() {
            if (this.porta == "COM99") {
                PortaSerial.PortName = this.porta = this.NomeSerial(this.MyUSBDeviceProperties.FriendlyName);
            }
            PortaSerial.Open();
            this.temperatura_ok = true;
        }

        /// <summary>
        /// Closes and disposes the port, then marks every sent line as answered so waits on Index
        /// &lt;= Index_Rec end.
        /// </summary>
        private void Disconnect() {
            PortaSerial.Close();
            PortaSerial.Dispose();
            this.Index_Rec = this.Index;
        }

        /// <summary>
        /// Lets USBClass see every message, device-change notifications included, before normal
        /// handling; lHandled never skips base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m) {
            bool lHandled = false;
            this.MyUSBClass.ProcessWindowsMessage(m.Msg, m.WParam, m.LParam, ref lHandled);
            base.WndProc(ref m);
        }
        #endregion
        /// <summary>
        /// Runs on a serial thread; Invoke blocks it until Recebimento_serial has run on the UI
        /// thread, so reads and field updates happen there.
        /// </summary>
        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e) {
            Invoke(new EventHandler(this.Recebimento_serial));
        }
        /// <summary>
        /// Reads lines up to '\n' until the input buffer is empty. Each line starting with "ok"
        /// counts one acknowledgement, and a 'T' in it yields a temperature: "ok T:205.3 /210.0"
        /// skips "T:" and keeps "205". Any exception, such as a read on a closed port, ends the
        /// call silently.
        /// </summary>
        private void Recebimento_serial(object sender, EventArgs e) {
            try {
                do {
                    this.RxString = "";
                    char ch;
                    do {
                        ch = (char)PortaSerial.ReadChar();
                        this.RxString = this.RxString + ch;
                    } while (ch != '\n');
                    // A line holding only "\n" is ignored.
                    if (this.RxString.Length > 1) {
                        int index = 0;
                        if ((this.RxString[index] == 'o') && (this.RxString[index + 1] == 'k')) {
                            do {
                                if (this.RxString[index] == 'T') {
                                    // Read whole before it is kept, so the print thread never
                                    // sees a part of it.
                                    string lida = "";
                                    this.temperatura_ok = true;
                                    // Skips 'T' and the character after it, the ':' in "T:205.3".
                                    index += 2;
                                    do {
                                        lida = lida + this.RxString[index];
                                        index++;
                                    } while (this.RxString[index] != '.');
                                    this.temperatura = lida;
                                }
                                index++;
                            } while (index < this.RxString.Length);
                            // Counted once per "ok" line whether or not it carried a temperature.
                            this.Index_Rec++;
                        }
                    }
                } while (PortaSerial.BytesToRead > 0);
            }catch { }
        }
        #region envia usb

        /// <summary>
        /// Prefixes the next N number, appends the checksum and writes the line, retrying until a
        /// write succeeds; while the port is closed it sleeps 500 ms and tries to reconnect. Index
        /// grows only after a successful write and inside the lock, so numbers are neither skipped
        /// nor reused. Afterwards G1 and G28 lines update the recorded position for the display and
        /// for pause.
        /// </summary>
        private void envia_usb(string texto_envio) {
            bool pendente = true;
            int pos = 0;
            lock (this.trava_envio) {
                string linha = this.check_sum("N" + this.Index.ToString() + " " + texto_envio);
                do {
                    if (PortaSerial.IsOpen) {
                        try {
                            PortaSerial.WriteLine(linha);
                            pendente = false;
                        } catch { }
                    } else {
                        Thread.Sleep(500);
                        if (USBClass.GetUSBDevice(MyDeviceVID, MyDevicePID, ref this.MyUSBDeviceProperties, false, null)) {
                            this.MyUSBDeviceConnected = true;
                            this.Connect();
                        }
                    }
                } while (pendente);
                this.Index++;
            }
            // Walks the G1 line token by token, each axis check starting at the current pos, so
            // "G1 X10.5 Y20 F1500" sets pos_x 10.5, pos_y 20 and avanco_impressao "1500". Axes
            // absent from the line keep their earlier values.
            if ((texto_envio.Length > 2) && texto_envio.StartsWith("G1")) {
                do {
                    if (texto_envio[pos] == 'X') {
                        this.pos_x_str = "";
                        pos++;
                        for (; (pos < texto_envio.Length) && (texto_envio[pos] != ' '); pos++) {
                            this.pos_x_str = this.pos_x_str + texto_envio[pos];
                        }
                        this.pos_x = this.StringToFloat(this.pos_x_str);
                    }
                    if ((pos < texto_envio.Length) && (texto_envio[pos] == 'Y')) {
                        this.pos_y_str = "";
                        pos++;
                        for (; (pos < texto_envio.Length) && (texto_envio[pos] != ' '); pos++) {
                            this.pos_y_str = this.pos_y_str + texto_envio[pos];
                        }
                        this.pos_y = this.StringToFloat(this.pos_y_str);
                    }
                    if ((pos < texto_envio.Length) && (texto_envio[pos] == 'Z')) {
                        this.pos_z_str = "";
                        pos++;
                        for (; (pos < texto_envio.Length) && (texto_envio[pos] != ' '); pos++) {
                            this.pos_z_str = this.pos_z_str + texto_envio[pos];
                        }
                        this.pos_z = this.StringToFloat(this.pos_z_str);
                    }
                    if ((pos < texto_envio.Length) && (texto_envio[pos] == 'F')) {
                        this.avanco_impressao = "";
                        pos++;
                        for (; (pos < texto_envio.Length) && (texto_envio[pos] != ' '); pos++) {
                            this.avanco_impressao = this.avanco_impressao + texto_envio[pos];
                        }
                    }
                    if ((pos < texto_envio.Length) && (texto_envio[pos] == 'E')) {
                        this.material_extrudado = "";
                        pos++;
                        for (; (pos < texto_envio.Length) && (texto_envio[pos] != ' '); pos++) {
                            this.material_extrudado = this.material_extrudado + texto_envio[pos];
                        }
                    }
                    // Steps past the space or letter that ended the last token.
                    pos++;
                } while (pos < texto_envio.Length);
            } 
            else if (texto_envio.StartsWith("G28")) {
                if (texto_envio.Contains('X')) {
                    this.pos_x = 0f;
                    this.pos_x_str = "0.0";
                }
                if (texto_envio.Contains('Y')) {
                    this.pos_y = 210f;
                    this.pos_y_str = "210.0";
                }
                if (texto_envio.Contains('Z')) {
                    this.pos_z = 0f;
                    this.pos_z_str = "0.0";
                }
                if (!texto_envio.Contains('X') && !texto_envio.Contains('Y') && !texto_envio.Contains('Z') && !texto_envio.Contains('E')) {
                    this.pos_x = 0f;
                    this.pos_x_str = "0.0";
                    this.pos_y = 210f;
                    this.pos_y_str = "210.0";
                    this.pos_z = 0f;
                    this.pos_z_str = "0.0";
                }
            }
        }

        /// <summary>
        /// XORs every character of the line, keeps the low 8 bits and appends "*" with the decimal
        /// result. For "N0 M105" the XOR is 39, giving "N0 M105*39". The appended '*' ends the
        /// loop, so an earlier '*' in the text stops the sum there.
        /// </summary>
        private string check_sum(string mensagem) {
            int soma = 0;
            mensagem = mensagem + "*";
            for (int i = 0; mensagem[i] != '*'; i++) {
                soma ^= mensagem[i];
            }
            soma &= 0xff;
            return (mensagem + soma);
        }
        #endregion

        /// <summary>
        /// Checks every line's G1 coordinates against the bed and estimates filament use. X, Y and
        /// Z reset to 0 per line, so a G1 without them passes; E carries over, so at each "G92 E0"
        /// the last E value is added to filamento. The first out-of-range line is shown in the
        /// editor and in a message, and the method returns false.
        /// </summary>
        private bool analisa_arquivo() {
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            this.comprimento = this.ConteudoArquivoGcode.Length;
            int index = 0;
            float extrusao = 0f;
            float filamento = 0f;
            string texto = "";
            while (index < this.comprimento) {
                texto = this.ConteudoArquivoGcode[index];
                float z = 0f;
                float y = 0f;
                float x = 0f;
                if(texto.StartsWith("G1")) {
                    int pos = 0;
                    do {
                        string s;
                        if(texto[pos] == 'X') {
                            s = "";
                            pos++;
                            while((pos < texto.Length) && (texto[pos] != ' ')) {
                                s = s + texto[pos];
                                pos++;
                            }
                            x = this.StringToFloat(s);
                        }
                        if(pos < texto.Length && (texto[pos] == 'Y')) {
                            s = "";
                            pos++;
                            while((pos < texto.Length) && (texto[pos] != ' ')) {
                                s = s + texto[pos];
                                pos++;
                            }
                            y = this.StringToFloat(s);
                        }
                        if(pos < texto.Length && (texto[pos] == 'Z')) {
                            s = "";
                            pos++;
                            while((pos < texto.Length) && (texto[pos] != ' ')) {
                                s = s + texto[pos];
                                pos++;
                            }
                            z = this.StringToFloat(s);
                        }
                        if(pos < texto.Length && (texto[pos] == 'E')) {
                            s = "";
                            pos++;
                            while((pos < texto.Length) && (texto[pos] != ' ')) {
                                s = s + texto[pos];
                                pos++;
                            }
                            extrusao = this.StringToFloat(s);
                        }
                        pos++;
                    } while(pos < texto.Length);
                }
                if(texto.StartsWith("G92 E0")) {
                    filamento += extrusao;
                }
                string erro = "";
                int numero_linha = index + 1;
                // Checks run in this order and only the first failure is reported: Z below 0, X
                // outside 0 to 320, Y outside 0 to 210 mm.
                if(z < 0.0) {
                    erro = "Coordenada Z negativa na linha " + numero_linha.ToString() + "/" + this.comprimento.ToString() + ".\nRisco de dano a mesa da impressora.";
                }else if(x < 0.0) {
                    erro = "Coordenada X negativa na linha " + numero_linha.ToString() + "/" + this.comprimento.ToString() + ",\nTentativa de impressão fora da área da mesa da impressora.";
                }else if(x > 320.0) {
                    erro = "Coordenada X maior que 320mm na linha " + numero_linha.ToString() + "/" + this.comprimento.ToString() + ",\nTentativa de impressão fora da área da mesa da impressora.";
                }else if(y < 0.0) {
                    erro = "Coordenada Y negativa na linha " + numero_linha.ToString() + "/" + this.comprimento.ToString() + ",\nTentativa de impressão fora da área da mesa da impressora.";
                }else if(y > 210.0) {
                    erro = "Coordenada Y maior que 210mm na linha " + numero_linha.ToString() + "/" + this.comprimento.ToString() + ",\nTentativa de impressão fora da área da mesa da impressora.";
                }
                if(erro != "") {
                    this.ColoredTextBoxGcode.Navigate(index);
                    erro = erro + "\nObjeto mal posicionado na mesa ou profile com problema.";
                    MessageBox.Show(erro, "Gcode com Problema", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                index++;
            }
            // A file with no "G92 E0" uses its last E value times 0.80976 instead.
            if(filamento == 0f) {
                filamento = extrusao * 0.80976f;
            }
            // Example: 1000 mm gives 2.4052819 cm3, 2.886338 g and a cost of 0.43 at 150 per 1000
            // g.
            float volume = filamento * 0.0024052819f;
            float peso = volume * 1.2f;
            float custo = peso * (150f / 1000f);
            this.LabelFilamento.Text = "Filamento: " + filamento + "mm - " + volume + " cm3 - " + peso.ToString("N6") + " g - Custo aproximado da peça : R$ " + custo.ToString("N2");
            this.LabelImpressao.Text = "Imprimindo linha 0 de " + (this.comprimento + 1).ToString() + " - 0%";
            return true;
        }

        /// <summary>
        /// Starts only when no print runs and the port is open; open and print stay disabled until
        /// timer1_Tick restores them.
        /// </summary>
        private void BtImprimir_Click(object sender, EventArgs e) {
            if (!this.imprimindo && PortaSerial.IsOpen) {
                this.BtAbrirGcode.Enabled = false;
                this.BtImprimir.Enabled = false;
                this.BtPausar.Enabled = true;
                this.imprimindo = true;
                this.linha_impressa = 0;
                Thread thread = new Thread(new ThreadStart(this.Imprimir)) {
                    Name = "Impressão"
                };
                thread.Start();
                this.inicio_impressao = DateTime.Now;
            }
        }

        /// <summary>
        /// Runs on the "Impressão" thread. A line is sent only after the previous one was
        /// acknowledged; otherwise the loop spins until Recebimento_serial catches up. It stops at
        /// the end of the file or when cancelarimpressao is set, then turns the heater off if
        /// cancelled, reports the elapsed time and leaves UI cleanup to timer1_Tick.
        /// </summary>
        public void Imprimir() {
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            int total_linhas = this.ConteudoArquivoGcode.Length;
            bool verificar_temperatura = false;
            this.linha_impressa = 0;
            do {
                if (this.Index <= this.Index_Rec) {
                    this.envia_usb(this.ConteudoArquivoGcode[this.linha_impressa]);
                    // After an M104 the thread waits for the target minus 3 degrees: "M104 S200"
                    // gives alvo "200" and waits until the reading reaches 197. Only targets above
                    // temperatura_minima arm the low-temperature check.
                    if (this.ConteudoArquivoGcode[this.linha_impressa].StartsWith("M104")) {
                        this.aguardando_aquecimento = true;
                        int pos = 4;
                        string alvo = "";
                        while (pos < this.ConteudoArquivoGcode[this.linha_impressa].Length && this.ConteudoArquivoGcode[this.linha_impressa][pos] != 'S') {
                            pos++;
                        }
                        pos++;
                        while (pos < this.ConteudoArquivoGcode[this.linha_impressa].Length && this.ConteudoArquivoGcode[this.linha_impressa][pos] != ' ') {
                            alvo = alvo + this.ConteudoArquivoGcode[this.linha_impressa][pos];
                            pos++;
                        }
                        while (this.StringToFloat(this.temperatura) < Convert.ToSingle(alvo) - 3f) {
                            Thread.Sleep(200);
                        }
                        verificar_temperatura = (Convert.ToSingle(alvo) > this.temperatura_minima);
                        this.aguardando_aquecimento = false;
                    }
                    // Pause saves the last X, Y and F strings, parks at X0 Y210 and waits until
                    // pause is lifted and every line is acknowledged; cancelling while paused
                    // lifts the pause. Unless cancelled, it moves back to the saved X and Y, waits
                    // for that move's acknowledgement, then restores the feed.
                    if (this.pausarimpressao) {
                        Thread.Sleep(1000);
                        string x_salvo = this.pos_x_str;
                        string y_salvo = this.pos_y_str;
                        string avanco_salvo = this.avanco_impressao;
                        this.envia_usb("G1 X0.0 Y210.0 F9000.000");
                        do {
                            if(cancelarimpressao) pausarimpressao = false;
                            Thread.Sleep(500);
                        } while (this.pausarimpressao || this.Index_Rec < this.Index);
                        if ((this.linha_impressa < total_linhas) && !this.cancelarimpressao) {
                            this.envia_usb("G1 X" + x_salvo + " Y" + y_salvo + " F9000.000");
                            do {
                                Thread.Sleep(500);
                            } while (this.Index_Rec < this.Index);
                            this.envia_usb("G1 F" + avanco_salvo);
                        }
                    }
                    // Once armed, a reading below temperatura_minima shows a message, sends heater
                    // off and cancels the print.
                    if (verificar_temperatura && (Convert.ToSingle(this.temperatura) < this.temperatura_minima)) {
                        MessageBox.Show("Temperatura mínima do bico atingida.\nSe o problema persistir,\ncomunique a assistência técnica.\nA impressão foi cancelada!", "Problema no Bico", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        Thread.Sleep(500);
                        this.envia_usb("M104 S0.0");
                        // Ends the print as "Cancelar" does.
                        this.cancelarimpressao = true;
                    }
                    // Advances only on passes that sent a line, so waiting passes send nothing.
                    this.linha_impressa++;
                }
            } while ((this.linha_impressa < total_linhas) && !this.cancelarimpressao);
            DateTime now = DateTime.Now;
            string msg = "";
            // Example: 1 h 5 min 3 s gives "1h 5m 3s."; under an hour the hours part is left out.
            if ((now - this.inicio_impressao).Hours > 0) {
                msg = (now - this.inicio_impressao).Hours + "h ";
            }
            msg = msg + (now - this.inicio_impressao).Minutes + "m " + (now - this.inicio_impressao).Seconds + "s.";
            SystemSounds.Beep.Play();
            if (this.cancelarimpressao) {
                this.envia_usb("M104 S0.0");
                MessageBox.Show("Impressão Cancelada.\nTempo total gasto: " + msg, "Impressão Cancelada", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            } else {
                MessageBox.Show("Impressão Completa.\nTempo total gasto: " + msg, "Arquivo Impresso em 3D", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            // Read by timer1_Tick, which re-enables the controls on the UI thread.
            this.restaurarpadroesposimpressao = true;
        }

        /// <summary>
        /// Toggles pause; Cancelar is enabled only while paused, so a print is cancelled from the
        /// paused state or by the low-temperature check.
        /// </summary>
        private void BtPausar_Click(object sender, EventArgs e) {
            if (this.pausarimpressao) {
                this.pausarimpressao = false;
                this.BtPausar.Text = "Pausar";
                this.BtCancelar.Enabled = false;
            } else {
                this.pausarimpressao = true;
                this.BtPausar.Text = "Continuar";
                this.BtCancelar.Enabled = true;
            }
        }

        /// <summary>
        /// The print thread sees the flag after its current line, or within 500 ms while paused.
        /// </summary>
        private void BtCancelar_Click(object sender, EventArgs e) {
            this.cancelarimpressao = true;
            this.BtCancelar.Enabled = false;
        }

        /// <summary>
        /// UI-thread heartbeat. On the control tab it moves the sketch: Z is scaled by 1/2.7 pixels
        /// per mm, so Z 27 moves the bed 10 pixels down, and Y is measured from the top, so Y 210
        /// adds no offset. During a print it keeps the system awake, applies the end-of-print
        /// cleanup and shows progress. It also polls temperature, shows the link state and colours
        /// the temperature bar.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e) {
            if (this.tabControl1.SelectedIndex == 1) {
                this.LbPosZ.Text = this.pos_z.ToString("N2");
                this.LbPosZ.Location = new Point(400, 88 + (int)(this.pos_z / 2.7f));
                this.PicMesaFrente.Location = new Point(320, 48 + (int)(this.pos_z / 2.7f));
                this.LbPosXY.Text = this.pos_x.ToString("N2") + ";" + this.pos_y.ToString("N2");
                this.LbPosXY.Location = new Point(82 + (int)(this.pos_x / 3.5f), 118 + (int)((210f - this.pos_y) / 3.5f));
                this.PicCabecote.Location = new Point(88 + (int)(this.pos_x / 2.857f), 88 + (int)((210f - this.pos_y) / 3.5f));
                this.PicCarro.Location = new Point(88, 68 + (int)((210f - this.pos_y) / 3.5f));
                this.PicEixo.Location = new Point(88, 108 + (int)((210f - this.pos_y) / 3.5f));
            }
            if (this.imprimindo) {
                this.PreventSleepmode();
                if (this.restaurarpadroesposimpressao) {
                    this.BtAbrirGcode.Enabled = true;
                    this.BtImprimir.Enabled = false;
                    this.BtPausar.Text = "Pausar";
                    this.BtPausar.Enabled = false;
                    this.BtImprimir.Enabled = true;
                    this.ColoredTextBoxGcode.Navigate(this.linha_impressa);
                    this.imprimindo = false;
                    this.restaurarpadroesposimpressao = false;
                    // After a cancel the editor stays on the last line reached; after a full print
                    // linha_impressa becomes the line count so the bar shows 100%.
                    if (this.cancelarimpressao) {
                        this.cancelarimpressao = false;
                    } else {
                        this.linha_impressa = this.comprimento;
                    }
                }
                int porcentagem = (this.linha_impressa * 100) / this.comprimento;
                this.LabelImpressao.Text = "Imprimindo linha " + (this.linha_impressa + 1).ToString() + " de " + (this.comprimento + 1).ToString() + " - " + porcentagem.ToString() + "%";
                this.ProgressImpressao.Value = porcentagem;
                if (this.aguardando_aquecimento) {
                    this.LabelImpressao.Text += " - Aquecendo Cabeçote";
                }
                this.ColoredTextBoxGcode.Navigate(this.linha_impressa);
                this.PainelControle.Enabled = false;
            } else {
                this.PainelControle.Enabled = true;
            }
            if ((this.mostrar_temperatura && this.temperatura_ok) && PortaSerial.IsOpen) {
                // Sends M105 only when the previous query was answered, gated by temperatura_ok,
                // every 40 ticks while printing and every 10 otherwise.
                if (this.contador_temperatura >= (this.imprimindo ? 40 : 10)) {
                    this.envia_usb("M105");
                    this.contador_temperatura = 0;
                    this.temperatura_ok = false;
                }
                this.contador_temperatura++;
            }
            this.LabelTransRec.Text = "Trans/Rec: " + this.Index.ToString() + "/" + this.Index_Rec.ToString();
            if (PortaSerial.IsOpen) {
                this.PictureConect.Image = Properties.Resources.usb_conect;
            } else {
                this.PictureConect.Image = Properties.Resources.usb_disconect;
            }
            // The bar is blue below 80 degrees, sandy brown below 180 and red from 180 up.
            int graus = this.StringToInt(this.temperatura);
            this.ProgressTemperatura.Value = graus;
            this.LabelTemperatura.Text = this.temperatura + "°C";
            if (graus < 80) {
                this.ProgressTemperatura.ForeColor = Color.CornflowerBlue;
            } else if (graus < 180) {
                this.ProgressTemperatura.ForeColor = Color.SandyBrown;
            } else {
                this.ProgressTemperatura.ForeColor = Color.FromArgb(189, 9, 38);
            }
            // Homing is offered only while the port is open; the other motion buttons stay off
            // until BtHome_Click enables them.
            this.BtHome.Enabled = PortaSerial.IsOpen;
        }

        /// <summary>
        /// Keeps only digits and '-' before parsing, so "205°C" gives 205, and text with no digits
        /// gives 0. Every digit is kept, so "20.5" becomes 205; results outside the Int16 range
        /// make Convert.ToInt16 throw.
        /// </summary>
        private int StringToInt(string aconverter) {
            string newString = "";
            for (int count = 0; count < aconverter.Length; count++) {
                if ((aconverter[count] >= '0') && (aconverter[count] <= '9')) {
                    newString = newString + aconverter[count];
                } else if (aconverter[count] == '-') {
                    newString = newString + '-';
                }
            }
            if (newString == "") {
                return 0;
            }
            return Convert.ToInt16(newString);
        }


        /// <summary>
        /// Keeps digits and '-', turns ',' and '.' into '.', and parses under en-US, so "12,5"
        /// gives 12.5; text with no digits gives 0. Setting the culture here also covers callers on
        /// the print thread.
        /// </summary>
        private float StringToFloat(string aconverter) {
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            string newString = "";
            for (int count = 0; count < aconverter.Length; count++) {
                if ((aconverter[count] >= '0') && (aconverter[count] <= '9')) {
                    newString = newString + aconverter[count];
                } else if ((aconverter[count] == '.') || (aconverter[count] == ',')) {
                    newString = newString + '.';
                } else if (aconverter[count] == '-') {
                    newString = newString + '-';
                }
            }
            if (newString == "") {
                return 0f;
            }
            return Convert.ToSingle(newString);
        }

        /// <summary>
        /// Stops the timer before Disconnect closes and disposes the port.
        /// </summary>
        private void Form1_FormClosed(object sender, FormClosedEventArgs e) {
            this.timer1.Enabled = false;
            this.Disconnect();
        }

        /// <summary>
        /// Closing is refused while a print is running.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e) {
            if (this.imprimindo) {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Each jog waits for the previous line's acknowledgement, moves by valor_avanco and clamps
        /// Z to 0..410 mm, disabling the button at the limit and enabling the opposite one.
        /// Example: Z 5 with a 20 mm step sends "G1 Z0.0 F2400" and disables Z-.
        /// </summary>
        private void BtZmenos_Click(object sender, EventArgs e) {
            if (this.Index <= this.Index_Rec) {
                this.pos_z -= this.valor_avanco;
                if (this.pos_z < 0f) {
                    this.pos_z = 0f;
                    this.BtZmenos.Enabled = false;
                }
                this.BtZmais.Enabled = true;
                this.envia_usb("G1 Z" + this.pos_z.ToString("N1") + " F" + this.vel_z.ToString("####.#"));
            }
        }

        /// <summary>
        /// Same as BtZmenos_Click upward, clamped at 410 mm.
        /// </summary>
        private void BtZmais_Click(object sender, EventArgs e) {
            if (this.Index <= this.Index_Rec) {
                this.pos_z += this.valor_avanco;
                if (this.pos_z > 410f) {
                    this.pos_z = 410f;
                    this.BtZmais.Enabled = false;
                }
                this.BtZmenos.Enabled = true;
                this.envia_usb("G1 Z" + this.pos_z.ToString("N1") + " F" + this.vel_z.ToString("####.#"));
            }
        }

        /// <summary>
        /// X is clamped to 0..320 mm, the range analisa_arquivo accepts; the feed is vel_xy.
        /// </summary>
        private void BtXmais_Click(object sender, EventArgs e) {
            if (this.Index <= this.Index_Rec) {
                this.pos_x += this.valor_avanco;
                if (this.pos_x >= 320f) {
                    this.pos_x = 320f;
                    this.BtXmais.Enabled = false;
                }
                this.BtXmenos.Enabled = true;
                this.envia_usb("G1 X" + this.pos_x.ToString("N1") + " F" + this.vel_xy.ToString("####.#"));
            }
        }

        /// <summary>
        /// Clamped at 0, where X- is disabled.
        /// </summary>
        private void BtXmenos_Click(object sender, EventArgs e) {
            if (this.Index <= this.Index_Rec) {
                this.pos_x -= this.valor_avanco;
                if (this.pos_x <= 0f) {
                    this.pos_x = 0f;
                    this.BtXmenos.Enabled = false;
                }
                this.BtXmais.Enabled = true;
                this.envia_usb("G1 X" + this.pos_x.ToString("N1") + " F" + this.vel_xy.ToString("####.#"));
            }
        }

        /// <summary>
        /// Y is clamped to 0..210 mm, the range analisa_arquivo accepts.
        /// </summary>
        private void BtYmais_Click(object sender, EventArgs e) {
            if (this.Index <= this.Index_Rec) {
                this.pos_y += this.valor_avanco;
                if (this.pos_y >= 210f) {
                    this.pos_y = 210f;
                    this.BtYmais.Enabled = false;
                }
                this.BtYmenos.Enabled = true;
                this.envia_usb("G1 Y" + this.pos_y.ToString("N1") + " F" + this.vel_xy.ToString("####.#"));
            }
        }

        private void BtYmenos_Click(object sender, EventArgs e) {
            if (this.Index <= this.Index_Rec) {
                this.pos_y -= this.valor_avanco;
                if (this.pos_y <= 0f) {
                    this.pos_y = 0f;
                    this.BtYmenos.Enabled = false;
                }
                this.BtYmais.Enabled = true;
                this.envia_usb("G1 Y" + this.pos_y.ToString("N1") + " F" + this.vel_xy.ToString("####.#"));
            }
        }

        /// <summary>
        /// Sends G28 without the acknowledgement check, then enables the motion controls. Home is
        /// X0 Y210 Z0, so X-, Y+ and Z- start disabled, matching the position envia_usb records for
        /// G28.
        /// </summary>
        private void BtHome_Click(object sender, EventArgs e) {
            this.envia_usb("G28");
            this.BtF1.Enabled = true;
            this.BtF2.Enabled = true;
            this.BtF3.Enabled = true;
            this.BtF4Inicial.Enabled = true;
            this.BtXmais.Enabled = true;
            this.BtXmenos.Enabled = false;
            this.BtYmais.Enabled = false;
            this.BtYmenos.Enabled = true;
            this.BtZmais.Enabled = true;
            this.BtZmenos.Enabled = false;
            this.BtExtrudar.Enabled = true;
            this.BtRecolher.Enabled = true;
            this.BtEnviarTemp.Enabled = true;
            this.BtTroca.Enabled = true;
        }

        /// <summary>
        /// Maps indexes 0 to 4 to steps of 1, 5, 10, 20 and 50 mm; any other index keeps the old
        /// step.
        /// </summary>
        private void CbAvanco_SelectedIndexChanged(object sender, EventArgs e) {
            switch (this.CbAvanco.SelectedIndex) {
                case 0:
                    this.valor_avanco = 1f;
                    return;

                case 1:
                    this.valor_avanco = 5f;
                    return;

                case 2:
                    this.valor_avanco = 10f;
                    return;

                case 3:
                    this.valor_avanco = 20f;
                    return;

                case 4:
                    this.valor_avanco = 50f;
                    return;
            }
        }

        private void BtF1_Click(object sender, EventArgs e) {
            this.posicao_1();
        }
        /// <summary>
        /// F1 to F4 send fixed points, all at Z0 and vel_xy, each only after the previous line was
        /// acknowledged; F4 is the same point as home and the pause park position.
        /// </summary>
        private void posicao_1() {
            if (this.Index <= this.Index_Rec) {
                this.envia_usb("G1 X155.0 Y210.0 Z0.0 F" + this.vel_xy.ToString("####.#"));
            }
        }

        private void BtF2_Click(object sender, EventArgs e) {
            this.posicao_2();
        }
        private void posicao_2() {
            if (this.Index <= this.Index_Rec) {
                this.envia_usb("G1 X55.0 Y15.0 Z0.0 F" + this.vel_xy.ToString("####.#"));
            }
        }


        private void BtF3_Click(object sender, EventArgs e) {
            this.posicao_3();
        }
        private void posicao_3() {
            if (this.Index <= this.Index_Rec) {
                this.envia_usb("G1 X255.0 Y15.0 Z0.0 F" + this.vel_xy.ToString("####.#"));
            }
        }


        private void BtF4Inicial_Click(object sender, EventArgs e) {
            this.posicao_4();
        }
        private void posicao_4() {
            if (this.Index <= this.Index_Rec) {
                this.envia_usb("G1 X0.0 Y210.0 Z0.0 F" + this.vel_xy.ToString("####.#"));
            }
        }


        /// <summary>
        /// Function keys act only on the control tab; KeyPreview, set in the constructor, lets the
        /// form see them first.
        /// </summary>
        private void Form1_KeyDown(object sender, KeyEventArgs e) {
            if (this.tabControl1.SelectedIndex == 1) {
                if (e.KeyCode == Keys.F1) { this.posicao_1(); }
                else if (e.KeyCode == Keys.F2) { this.posicao_2(); }
                else if (e.KeyCode == Keys.F3) { this.posicao_3(); }
                else if (e.KeyCode == Keys.F4) { this.posicao_4(); }
            }
        }

        /// <summary>
        /// Rewrites the box as its integer value, so "200°" becomes "200", and sends "M104 S200.0"
        /// without the acknowledgement check.
        /// </summary>
        private void BtEnviarTemp_Click(object sender, EventArgs e) {
            this.TbTemperatura.Text = this.StringToInt(this.TbTemperatura.Text).ToString();
            this.envia_usb("M104 S" + this.TbTemperatura.Text + ".0");
        }

        /// <summary>
        /// Needs a reading of at least 180 degrees, then feeds 20 mm at F50.
        /// </summary>
        private void BtExtrudar_Click(object sender, EventArgs e) {
            if (this.StringToInt(this.temperatura) < 180) {
                MessageBox.Show("Para Extrudar o filamento\nvocê precisa primeiro\naquecer o cabeçote\nao pelo menos 180°C", "Temperatura muito baixa", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            } else if (this.Index <= this.Index_Rec) {
                // Three lines are sent in a row; only the first is preceded by the acknowledgement
                // check.
                this.envia_usb("G90");
                this.envia_usb("G28 E0");
                this.envia_usb("G1 E20.0 F50.0");
            }
        }

        /// <summary>
        /// Same guard as extrusion; pulls back 37 mm at F200.
        /// </summary>
        private void BtRecolher_Click(object sender, EventArgs e) {
            if (this.StringToInt(this.temperatura) < 180) {
                MessageBox.Show("Para Recolher o filamento\nvocê precisa primeiro\naquecer o cabeçote\nao pelo menos 180°C", "Temperatura muito baixa", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            } else if (this.Index <= this.Index_Rec) {
                this.envia_usb("G90");
                this.envia_usb("G28 E0");
                this.envia_usb("G1 E-37.0 F200.0");
            }
        }

        /// <summary>
        /// Z feed is the listed mm/s times 60: index 2, 40mm/s, gives 2400.
        /// </summary>
        private void CbVelocZ_SelectedIndexChanged(object sender, EventArgs e) {
            switch (this.CbVelocZ.SelectedIndex) {
                case 0:
                    this.vel_z = 300;
                    return;

                case 1:
                    this.vel_z = 1200;
                    return;

                case 2:
                    this.vel_z = 2400;
                    return;

                case 3:
                    this.vel_z = 3000;
                    return;

                case 4:
                    this.vel_z = 3600;
                    return;
            }
        }

        /// <summary>
        /// XY feed is the listed mm/s times 60: index 3, 100mm/s, gives 6000.
        /// </summary>
        private void CbVelocXY_SelectedIndexChanged(object sender, EventArgs e) {
            switch (this.CbVelocXY.SelectedIndex) {
                case 0:
                    this.vel_xy = 600;
                    return;

                case 1:
                    this.vel_xy = 1200;
                    return;

                case 2:
                    this.vel_xy = 3000;
                    return;

                case 3:
                    this.vel_xy = 6000;
                    return;

                case 4:
                    this.vel_xy = 7200;
                    return;

                case 5:
                    this.vel_xy = 9000;
                    return;
            }
        }

        /// <summary>
        /// Runs on the UI thread: sets 200 degrees, starts TrocaFilamento to retract once hot, and
        /// shows the dialog again until the reading reaches 200 or the user cancels. Unless
        /// cancelled it then feeds 20 mm of new filament, and in every case it sends M104 with the
        /// reading taken at the start, so "25" gives "M104 S25.0".
        /// </summary>
        private void BtTroca_Click(object sender, EventArgs e) {
            string temperatura_anterior = this.temperatura;
            this.cancela_troca = false;
            this.envia_usb("M104 S200.0");
            Thread thread = new Thread(new ThreadStart(this.TrocaFilamento)) {
                Name = "Troca de Filamento"
            };
            thread.Start();
            do {
                if (MessageBox.Show("Aguarde alcançar a temperatura de\n200°C e expulsar o filamento,\napós a expulsão troque-o.\nCertifique-se do filamento estar\ndentro do orifício do cabeçote.\nApós a troca Clique em OK.", "Rotina de Troca de Filamento", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.Cancel) {
                    this.cancela_troca = true;
                }
            } while ((StringToInt(this.temperatura) < 200) && !this.cancela_troca);
            Thread.Sleep(1000);
            if (!this.cancela_troca) {
                this.envia_usb("G28 E0");
                this.envia_usb("G1 E20.0 F50.0");
            }
            this.envia_usb("M104 S" + temperatura_anterior + ".0");
        }

        /// <summary>
        /// Polls every 500 ms until the reading reaches 200 or the change is cancelled, then
        /// retracts 37 mm with the same lines as BtRecolher_Click.
        /// </summary>
        public void TrocaFilamento() {
            do {
                Thread.Sleep(500);
            } while ((StringToInt(this.temperatura) < 200) && !this.cancela_troca);
            if (!this.cancela_troca) {
                this.envia_usb("G90");
                this.envia_usb("G28 E0");
                this.envia_usb("G1 E-37.0 F200.0");
            }
        }
        #region protected
        /// <summary>
        /// Called on each timer tick while printing; ES_SYSTEM_REQUIRED without ES_CONTINUOUS
        /// resets the system idle timer once per call, so the repeated calls keep the machine from
        /// sleeping. Failures are ignored.
        /// </summary>
        private void PreventSleepmode() {
            try {
                if ((Environment.OSVersion.Platform == PlatformID.Win32NT) || (Environment.OSVersion.Platform == PlatformID.Win32Windows)) {
                    NativeMethods.SetThreadExecutionState(NativeMethods.ES_SYSTEM_REQUIRED);
                }
            } catch {
            }
        }

        /// <summary>
        /// Disposes designer components such as timer1 and imageList1 before the form itself.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: tab 0 holds the G-code editor and print buttons, tab 1 holds
        /// PainelControle, and the status bars sit below the tabs on a fixed 750 by 456 window.
        /// Motion, temperature, extrude and filament buttons start disabled until BtHome_Click
        /// enables them.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.ColoredTextBoxGcode = new FastColoredTextBoxNS.FastColoredTextBox();
            this.LabelArquivoGcode = new System.Windows.Forms.Label();
            this.BtSalvar = new System.Windows.Forms.Button();
            this.BtCancelar = new System.Windows.Forms.Button();
            this.BtPausar = new System.Windows.Forms.Button();
            this.BtImprimir = new System.Windows.Forms.Button();
            this.BtAbrirGcode = new System.Windows.Forms.Button();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.PainelControle = new System.Windows.Forms.Panel();
            this.BtTroca = new System.Windows.Forms.Button();
            this.BtRecolher = new System.Windows.Forms.Button();
            this.BtExtrudar = new System.Windows.Forms.Button();
            this.BtEnviarTemp = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.TbTemperatura = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.CbAvanco = new System.Windows.Forms.ComboBox();
            this.CbVelocZ = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.CbVelocXY = new System.Windows.Forms.ComboBox();
            this.LbVelocidade = new System.Windows.Forms.Label();
            this.LbPasso = new System.Windows.Forms.Label();
            this.LbPosZ = new System.Windows.Forms.Label();
            this.LbPosXY = new System.Windows.Forms.Label();
            this.BtYmenos = new System.Windows.Forms.Button();
            this.PicCabecote = new System.Windows.Forms.PictureBox();
            this.PicEixo = new System.Windows.Forms.PictureBox();
            this.PicCarro = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this.BtXmenos = new System.Windows.Forms.Button();
            this.BtXmais = new System.Windows.Forms.Button();
            this.BtHome = new System.Windows.Forms.Button();
            this.BtYmais = new System.Windows.Forms.Button();
            this.BtF4Inicial = new System.Windows.Forms.Button();
            this.BtF3 = new System.Windows.Forms.Button();
            this.BtF2 = new System.Windows.Forms.Button();
            this.BtF1 = new System.Windows.Forms.Button();
            this.PicMesa = new System.Windows.Forms.PictureBox();
            this.BtZmais = new System.Windows.Forms.Button();
            this.BtZmenos = new System.Windows.Forms.Button();
            this.PicMesaFrente = new System.Windows.Forms.PictureBox();
            this.PicDHFrente = new System.Windows.Forms.PictureBox();
            this.PicSuperior = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.ProgressImpressao = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.ProgressTemperatura = new System.Windows.Forms.ProgressBar();
            this.label2 = new System.Windows.Forms.Label();
            this.LabelTransRec = new System.Windows.Forms.Label();
            this.LabelImpressao = new System.Windows.Forms.Label();
            this.LabelTemperatura = new System.Windows.Forms.Label();
            this.LabelFilamento = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.PictureConect = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ColoredTextBoxGcode)).BeginInit();
            this.tabPage2.SuspendLayout();
            this.PainelControle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicCabecote)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicEixo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicCarro)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicMesa)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicMesaFrente)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicDHFrente)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicSuperior)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureConect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(5, 5);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(726, 336);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.ColoredTextBoxGcode);
            this.tabPage1.Controls.Add(this.LabelArquivoGcode);
            this.tabPage1.Controls.Add(this.BtSalvar);
            this.tabPage1.Controls.Add(this.BtCancelar);
            this.tabPage1.Controls.Add(this.BtPausar);
            this.tabPage1.Controls.Add(this.BtImprimir);
            this.tabPage1.Controls.Add(this.BtAbrirGcode);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(718, 310);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Impressão";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // ColoredTextBoxGcode
            // 
            this.ColoredTextBoxGcode.AutoCompleteBracketsList = new char[] {
        '(',
        ')',
        '{',
        '}',
        '[',
        ']',
        '\"',
        '\"',
        '\'',
        '\''};
            this.ColoredTextBoxGcode.AutoIndentExistingLines = false;
            this.ColoredTextBoxGcode.AutoScrollMinSize = new System.Drawing.Size(27, 14);
            this.ColoredTextBoxGcode.BackBrush = null;
            this.ColoredTextBoxGcode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ColoredTextBoxGcode.CharHeight = 14;
            this.ColoredTextBoxGcode.CharWidth = 8;
            this.ColoredTextBoxGcode.CommentPrefix = ";";
            this.ColoredTextBoxGcode.CurrentLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(9)))), ((int)(((byte)(38)))));
            this.ColoredTextBoxGcode.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.ColoredTextBoxGcode.DisabledColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(180)))), ((int)(((byte)(180)))), ((int)(((byte)(180)))));
            this.ColoredTextBoxGcode.IsReplaceMode = false;
            this.ColoredTextBoxGcode.LineNumberColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(9)))), ((int)(((byte)(38)))));
            this.ColoredTextBoxGcode.Location = new System.Drawing.Point(3, 23);
            this.ColoredTextBoxGcode.Name = "ColoredTextBoxGcode";
            this.ColoredTextBoxGcode.Paddings = new System.Windows.Forms.Padding(0);
            this.ColoredTextBoxGcode.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            this.ColoredTextBoxGcode.Size = new System.Drawing.Size(712, 253);
            this.ColoredTextBoxGcode.TabIndex = 4;
            this.ColoredTextBoxGcode.Zoom = 100;
            // 
            // LabelArquivoGcode
            // 
            this.LabelArquivoGcode.AutoSize = true;
            this.LabelArquivoGcode.Location = new System.Drawing.Point(7, 7);
            this.LabelArquivoGcode.Name = "LabelArquivoGcode";
            this.LabelArquivoGcode.Size = new System.Drawing.Size(46, 13);
            this.LabelArquivoGcode.TabIndex = 2;
            this.LabelArquivoGcode.Text = "Arquivo:";
            // 
            // BtSalvar
            // 
            this.BtSalvar.Enabled = false;
            this.BtSalvar.Location = new System.Drawing.Point(583, 282);
            this.BtSalvar.Name = "BtSalvar";
            this.BtSalvar.Size = new System.Drawing.Size(130, 23);
            this.BtSalvar.TabIndex = 7;
            this.BtSalvar.Text = "Salvar Arquivo";
            this.BtSalvar.UseVisualStyleBackColor = true;
            // 
            // BtCancelar
            // 
            this.BtCancelar.Enabled = false;
            this.BtCancelar.Location = new System.Drawing.Point(438, 283);
            this.BtCancelar.Name = "BtCancelar";
            this.BtCancelar.Size = new System.Drawing.Size(130, 23);
            this.BtCancelar.TabIndex = 6;
            this.BtCancelar.Text = "Cancelar";
            this.BtCancelar.UseVisualStyleBackColor = true;
            this.BtCancelar.Click += new System.EventHandler(this.BtCancelar_Click);
            // 
            // BtPausar
            // 
            this.BtPausar.Enabled = false;
            this.BtPausar.Location = new System.Drawing.Point(293, 282);
            this.BtPausar.Name = "BtPausar";
            this.BtPausar.Size = new System.Drawing.Size(130, 23);
            this.BtPausar.TabIndex = 5;
            this.BtPausar.Text = "Pausar";
            this.BtPausar.UseVisualStyleBackColor = true;
            this.BtPausar.Click += new System.EventHandler(this.BtPausar_Click);
            // 
            // BtImprimir
            // 
            this.BtImprimir.Enabled = false;
            this.BtImprimir.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtImprimir.Location = new System.Drawing.Point(148, 282);
            this.BtImprimir.Name = "BtImprimir";
            this.BtImprimir.Size = new System.Drawing.Size(130, 23);
            this.BtImprimir.TabIndex = 3;
            this.BtImprimir.Text = "Imprimir";
            this.BtImprimir.UseVisualStyleBackColor = true;
            this.BtImprimir.Click += new System.EventHandler(this.BtImprimir_Click);
            // 
            // BtAbrirGcode
            // 
            this.BtAbrirGcode.Location = new System.Drawing.Point(3, 282);
            this.BtAbrirGcode.Name = "BtAbrirGcode";
            this.BtAbrirGcode.Size = new System.Drawing.Size(130, 23);
            this.BtAbrirGcode.TabIndex = 1;
            this.BtAbrirGcode.Text = "Abrir Gcode";
            this.BtAbrirGcode.UseVisualStyleBackColor = true;
            this.BtAbrirGcode.Click += new System.EventHandler(this.BtAbrirGcode_Click);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.PainelControle);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(718, 310);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Painel de Controle";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // PainelControle
            // 
            this.PainelControle.Controls.Add(this.BtTroca);
            this.PainelControle.Controls.Add(this.BtRecolher);
            this.PainelControle.Controls.Add(this.BtExtrudar);
            this.PainelControle.Controls.Add(this.BtEnviarTemp);
            this.PainelControle.Controls.Add(this.label5);
            this.PainelControle.Controls.Add(this.TbTemperatura);
            this.PainelControle.Controls.Add(this.label4);
            this.PainelControle.Controls.Add(this.CbAvanco);
            this.PainelControle.Controls.Add(this.CbVelocZ);
            this.PainelControle.Controls.Add(this.label7);
            this.PainelControle.Controls.Add(this.CbVelocXY);
            this.PainelControle.Controls.Add(this.LbVelocidade);
            this.PainelControle.Controls.Add(this.LbPasso);
            this.PainelControle.Controls.Add(this.LbPosZ);
            this.PainelControle.Controls.Add(this.LbPosXY);
            this.PainelControle.Controls.Add(this.BtYmenos);
            this.PainelControle.Controls.Add(this.PicCabecote);
            this.PainelControle.Controls.Add(this.PicEixo);
            this.PainelControle.Controls.Add(this.PicCarro);
            this.PainelControle.Controls.Add(this.label3);
            this.PainelControle.Controls.Add(this.BtXmenos);
            this.PainelControle.Controls.Add(this.BtXmais);
            this.PainelControle.Controls.Add(this.BtHome);
            this.PainelControle.Controls.Add(this.BtYmais);
            this.PainelControle.Controls.Add(this.BtF4Inicial);
            this.PainelControle.Controls.Add(this.BtF3);
            this.PainelControle.Controls.Add(this.BtF2);
            this.PainelControle.Controls.Add(this.BtF1);
            this.PainelControle.Controls.Add(this.PicMesa);
            this.PainelControle.Controls.Add(this.BtZmais);
            this.PainelControle.Controls.Add(this.BtZmenos);
            this.PainelControle.Controls.Add(this.PicMesaFrente);
            this.PainelControle.Controls.Add(this.PicDHFrente);
            this.PainelControle.Controls.Add(this.PicSuperior);
            this.PainelControle.Location = new System.Drawing.Point(0, 0);
            this.PainelControle.Name = "PainelControle";
            this.PainelControle.Size = new System.Drawing.Size(716, 312);
            this.PainelControle.TabIndex = 26;
            // 
            // BtTroca
            // 
            this.BtTroca.Enabled = false;
            this.BtTroca.Location = new System.Drawing.Point(539, 273);
            this.BtTroca.Name = "BtTroca";
            this.BtTroca.Size = new System.Drawing.Size(162, 23);
            this.BtTroca.TabIndex = 25;
            this.BtTroca.Text = "Trocar Filamento";
            this.BtTroca.UseVisualStyleBackColor = true;
            this.BtTroca.Click += new System.EventHandler(this.BtTroca_Click);
            // 
            // BtRecolher
            // 
            this.BtRecolher.BackgroundImage = global::ClonerMake3D.Properties.Resources.bico_recolhendo;
            this.BtRecolher.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.BtRecolher.Enabled = false;
            this.BtRecolher.Location = new System.Drawing.Point(622, 217);
            this.BtRecolher.Name = "BtRecolher";
            this.BtRecolher.Size = new System.Drawing.Size(78, 50);
            this.BtRecolher.TabIndex = 24;
            this.BtRecolher.Text = "Recolher";
            this.BtRecolher.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.BtRecolher.UseVisualStyleBackColor = true;
            this.BtRecolher.Click += new System.EventHandler(this.BtRecolher_Click);
            // 
            // BtExtrudar
            // 
            this.BtExtrudar.BackgroundImage = global::ClonerMake3D.Properties.Resources.bico_extrudando;
            this.BtExtrudar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.BtExtrudar.Enabled = false;
            this.BtExtrudar.Location = new System.Drawing.Point(540, 217);
            this.BtExtrudar.Name = "BtExtrudar";
            this.BtExtrudar.Size = new System.Drawing.Size(78, 50);
            this.BtExtrudar.TabIndex = 24;
            this.BtExtrudar.Text = "Extrudar";
            this.BtExtrudar.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.BtExtrudar.UseVisualStyleBackColor = true;
            this.BtExtrudar.Click += new System.EventHandler(this.BtExtrudar_Click);
            // 
            // BtEnviarTemp
            // 
            this.BtEnviarTemp.Enabled = false;
            this.BtEnviarTemp.Location = new System.Drawing.Point(630, 176);
            this.BtEnviarTemp.Name = "BtEnviarTemp";
            this.BtEnviarTemp.Size = new System.Drawing.Size(69, 23);
            this.BtEnviarTemp.TabIndex = 23;
            this.BtEnviarTemp.Text = "Enviar";
            this.BtEnviarTemp.UseVisualStyleBackColor = true;
            this.BtEnviarTemp.Click += new System.EventHandler(this.BtEnviarTemp_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(602, 181);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(18, 13);
            this.label5.TabIndex = 22;
            this.label5.Text = "°C";
            // 
            // TbTemperatura
            // 
            this.TbTemperatura.Location = new System.Drawing.Point(542, 179);
            this.TbTemperatura.Name = "TbTemperatura";
            this.TbTemperatura.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.TbTemperatura.Size = new System.Drawing.Size(58, 20);
            this.TbTemperatura.TabIndex = 21;
            this.TbTemperatura.Text = "0";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(539, 160);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(70, 13);
            this.label4.TabIndex = 20;
            this.label4.Text = "Temperatura:";
            // 
            // CbAvanco
            // 
            this.CbAvanco.FormattingEnabled = true;
            this.CbAvanco.Items.AddRange(new object[] {
            "1mm",
            "5mm",
            "10mm",
            "20mm",
            "50mm"});
            this.CbAvanco.Location = new System.Drawing.Point(135, 255);
            this.CbAvanco.Name = "CbAvanco";
            this.CbAvanco.Size = new System.Drawing.Size(69, 21);
            this.CbAvanco.TabIndex = 19;
            this.CbAvanco.SelectedIndexChanged += new System.EventHandler(this.CbAvanco_SelectedIndexChanged);
            // 
            // CbVelocZ
            // 
            this.CbVelocZ.FormattingEnabled = true;
            this.CbVelocZ.Items.AddRange(new object[] {
            "5mm/s",
            "20mm/s",
            "40mm/s",
            "50mm/s",
            "60mm/s"});
            this.CbVelocZ.Location = new System.Drawing.Point(231, 255);
            this.CbVelocZ.Name = "CbVelocZ";
            this.CbVelocZ.Size = new System.Drawing.Size(80, 21);
            this.CbVelocZ.TabIndex = 3;
            this.CbVelocZ.Tag = "";
            this.CbVelocZ.SelectedIndexChanged += new System.EventHandler(this.CbVelocZ_SelectedIndexChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(228, 239);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(85, 13);
            this.label7.TabIndex = 18;
            this.label7.Text = "Velocidade ( Z ):";
            // 
            // CbVelocXY
            // 
            this.CbVelocXY.FormattingEnabled = true;
            this.CbVelocXY.Items.AddRange(new object[] {
            "10mm/s",
            "20mm/s",
            "50mm/s",
            "100mm/s",
            "120mm/s",
            "150mm/s"});
            this.CbVelocXY.Location = new System.Drawing.Point(21, 255);
            this.CbVelocXY.Name = "CbVelocXY";
            this.CbVelocXY.Size = new System.Drawing.Size(85, 21);
            this.CbVelocXY.TabIndex = 3;
            this.CbVelocXY.Tag = "";
            this.CbVelocXY.SelectedIndexChanged += new System.EventHandler(this.CbVelocXY_SelectedIndexChanged);
            // 
            // LbVelocidade
            // 
            this.LbVelocidade.AutoSize = true;
            this.LbVelocidade.Location = new System.Drawing.Point(18, 239);
            this.LbVelocidade.Name = "LbVelocidade";
            this.LbVelocidade.Size = new System.Drawing.Size(92, 13);
            this.LbVelocidade.TabIndex = 18;
            this.LbVelocidade.Text = "Velocidade ( XY ):";
            // 
            // LbPasso
            // 
            this.LbPasso.AutoSize = true;
            this.LbPasso.Location = new System.Drawing.Point(132, 239);
            this.LbPasso.Name = "LbPasso";
            this.LbPasso.Size = new System.Drawing.Size(75, 13);
            this.LbPasso.TabIndex = 18;
            this.LbPasso.Text = "Passo ( XYZ ):";
            // 
            // LbPosZ
            // 
            this.LbPosZ.AutoSize = true;
            this.LbPosZ.Location = new System.Drawing.Point(394, 87);
            this.LbPosZ.Name = "LbPosZ";
            this.LbPosZ.Size = new System.Drawing.Size(44, 13);
            this.LbPosZ.TabIndex = 16;
            this.LbPosZ.Text = "LbPosZ";
            // 
            // LbPosXY
            // 
            this.LbPosXY.AutoSize = true;
            this.LbPosXY.Location = new System.Drawing.Point(81, 117);
            this.LbPosXY.Name = "LbPosXY";
            this.LbPosXY.Size = new System.Drawing.Size(51, 13);
            this.LbPosXY.TabIndex = 15;
            this.LbPosXY.Text = "LbPosXY";
            // 
            // BtYmenos
            // 
            this.BtYmenos.Enabled = false;
            this.BtYmenos.Location = new System.Drawing.Point(139, 198);
            this.BtYmenos.Name = "BtYmenos";
            this.BtYmenos.Size = new System.Drawing.Size(40, 23);
            this.BtYmenos.TabIndex = 9;
            this.BtYmenos.Text = "Y-";
            this.BtYmenos.UseVisualStyleBackColor = true;
            this.BtYmenos.Click += new System.EventHandler(this.BtYmenos_Click);
            // 
            // PicCabecote
            // 
            this.PicCabecote.Image = global::ClonerMake3D.Properties.Resources.cabeçote;
            this.PicCabecote.Location = new System.Drawing.Point(87, 87);
            this.PicCabecote.Name = "PicCabecote";
            this.PicCabecote.Size = new System.Drawing.Size(37, 26);
            this.PicCabecote.TabIndex = 14;
            this.PicCabecote.TabStop = false;
            // 
            // PicEixo
            // 
            this.PicEixo.Image = global::ClonerMake3D.Properties.Resources.eixo;
            this.PicEixo.Location = new System.Drawing.Point(87, 107);
            this.PicEixo.Name = "PicEixo";
            this.PicEixo.Size = new System.Drawing.Size(149, 4);
            this.PicEixo.TabIndex = 13;
            this.PicEixo.TabStop = false;
            // 
            // PicCarro
            // 
            this.PicCarro.Image = global::ClonerMake3D.Properties.Resources.carro_eixo;
            this.PicCarro.Location = new System.Drawing.Point(87, 67);
            this.PicCarro.Name = "PicCarro";
            this.PicCarro.Size = new System.Drawing.Size(149, 20);
            this.PicCarro.TabIndex = 12;
            this.PicCarro.TabStop = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(585, 22);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(101, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "Calibração da Mesa";
            // 
            // BtXmenos
            // 
            this.BtXmenos.Enabled = false;
            this.BtXmenos.Location = new System.Drawing.Point(21, 105);
            this.BtXmenos.Name = "BtXmenos";
            this.BtXmenos.Size = new System.Drawing.Size(40, 23);
            this.BtXmenos.TabIndex = 9;
            this.BtXmenos.Text = "X-";
            this.BtXmenos.UseVisualStyleBackColor = true;
            this.BtXmenos.Click += new System.EventHandler(this.BtXmenos_Click);
            // 
            // BtXmais
            // 
            this.BtXmais.Enabled = false;
            this.BtXmais.Location = new System.Drawing.Point(260, 105);
            this.BtXmais.Name = "BtXmais";
            this.BtXmais.Size = new System.Drawing.Size(40, 23);
            this.BtXmais.TabIndex = 9;
            this.BtXmais.Text = "X+";
            this.BtXmais.UseVisualStyleBackColor = true;
            this.BtXmais.Click += new System.EventHandler(this.BtXmais_Click);
            // 
            // BtHome
            // 
            this.BtHome.Location = new System.Drawing.Point(11, 10);
            this.BtHome.Name = "BtHome";
            this.BtHome.Size = new System.Drawing.Size(50, 23);
            this.BtHome.TabIndex = 9;
            this.BtHome.Text = "Home";
            this.BtHome.UseVisualStyleBackColor = true;
            this.BtHome.Click += new System.EventHandler(this.BtHome_Click);
            // 
            // BtYmais
            // 
            this.BtYmais.Enabled = false;
            this.BtYmais.Location = new System.Drawing.Point(139, 10);
            this.BtYmais.Name = "BtYmais";
            this.BtYmais.Size = new System.Drawing.Size(40, 23);
            this.BtYmais.TabIndex = 9;
            this.BtYmais.Text = "Y+";
            this.BtYmais.UseVisualStyleBackColor = true;
            this.BtYmais.Click += new System.EventHandler(this.BtYmais_Click);
            // 
            // BtF4Inicial
            // 
            this.BtF4Inicial.Enabled = false;
            this.BtF4Inicial.Location = new System.Drawing.Point(536, 15);
            this.BtF4Inicial.Name = "BtF4Inicial";
            this.BtF4Inicial.Size = new System.Drawing.Size(40, 23);
            this.BtF4Inicial.TabIndex = 9;
            this.BtF4Inicial.Text = "[F4]";
            this.BtF4Inicial.UseVisualStyleBackColor = true;
            this.BtF4Inicial.Click += new System.EventHandler(this.BtF4Inicial_Click);
            // 
            // BtF3
            // 
            this.BtF3.Enabled = false;
            this.BtF3.Location = new System.Drawing.Point(652, 103);
            this.BtF3.Name = "BtF3";
            this.BtF3.Size = new System.Drawing.Size(40, 23);
            this.BtF3.TabIndex = 8;
            this.BtF3.Text = "[F3]";
            this.BtF3.UseVisualStyleBackColor = true;
            this.BtF3.Click += new System.EventHandler(this.BtF3_Click);
            // 
            // BtF2
            // 
            this.BtF2.Enabled = false;
            this.BtF2.Location = new System.Drawing.Point(542, 103);
            this.BtF2.Name = "BtF2";
            this.BtF2.Size = new System.Drawing.Size(40, 23);
            this.BtF2.TabIndex = 7;
            this.BtF2.Text = "[F2]";
            this.BtF2.UseVisualStyleBackColor = true;
            this.BtF2.Click += new System.EventHandler(this.BtF2_Click);
            // 
            // BtF1
            // 
            this.BtF1.Enabled = false;
            this.BtF1.Location = new System.Drawing.Point(594, 46);
            this.BtF1.Name = "BtF1";
            this.BtF1.Size = new System.Drawing.Size(40, 23);
            this.BtF1.TabIndex = 6;
            this.BtF1.Text = "[F1]";
            this.BtF1.UseVisualStyleBackColor = true;
            this.BtF1.Click += new System.EventHandler(this.BtF1_Click);
            // 
            // PicMesa
            // 
            this.PicMesa.Image = global::ClonerMake3D.Properties.Resources.mesa_ajuste;
            this.PicMesa.Location = new System.Drawing.Point(537, 42);
            this.PicMesa.Name = "PicMesa";
            this.PicMesa.Size = new System.Drawing.Size(163, 94);
            this.PicMesa.TabIndex = 5;
            this.PicMesa.TabStop = false;
            // 
            // BtZmais
            // 
            this.BtZmais.Enabled = false;
            this.BtZmais.Location = new System.Drawing.Point(324, 274);
            this.BtZmais.Name = "BtZmais";
            this.BtZmais.Size = new System.Drawing.Size(40, 23);
            this.BtZmais.TabIndex = 4;
            this.BtZmais.Text = "Z+";
            this.BtZmais.UseVisualStyleBackColor = true;
            this.BtZmais.Click += new System.EventHandler(this.BtZmais_Click);
            // 
            // BtZmenos
            // 
            this.BtZmenos.Enabled = false;
            this.BtZmenos.Location = new System.Drawing.Point(324, 16);
            this.BtZmenos.Name = "BtZmenos";
            this.BtZmenos.Size = new System.Drawing.Size(40, 23);
            this.BtZmenos.TabIndex = 3;
            this.BtZmenos.Text = "Z-";
            this.BtZmenos.UseVisualStyleBackColor = true;
            this.BtZmenos.Click += new System.EventHandler(this.BtZmenos_Click);
            // 
            // PicMesaFrente
            // 
            this.PicMesaFrente.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.PicMesaFrente.Image = global::ClonerMake3D.Properties.Resources.mesa_frente;
            this.PicMesaFrente.Location = new System.Drawing.Point(319, 47);
            this.PicMesaFrente.Name = "PicMesaFrente";
            this.PicMesaFrente.Size = new System.Drawing.Size(199, 53);
            this.PicMesaFrente.TabIndex = 1;
            this.PicMesaFrente.TabStop = false;
            // 
            // PicDHFrente
            // 
            this.PicDHFrente.Image = global::ClonerMake3D.Properties.Resources._3dcloner_DH_frente;
            this.PicDHFrente.Location = new System.Drawing.Point(319, 5);
            this.PicDHFrente.Name = "PicDHFrente";
            this.PicDHFrente.Size = new System.Drawing.Size(200, 300);
            this.PicDHFrente.TabIndex = 0;
            this.PicDHFrente.TabStop = false;
            // 
            // PicSuperior
            // 
            this.PicSuperior.Image = global::ClonerMake3D.Properties.Resources.superior_1;
            this.PicSuperior.Location = new System.Drawing.Point(63, 37);
            this.PicSuperior.Name = "PicSuperior";
            this.PicSuperior.Size = new System.Drawing.Size(196, 168);
            this.PicSuperior.TabIndex = 11;
            this.PicSuperior.TabStop = false;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ProgressImpressao
            // 
            this.ProgressImpressao.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(9)))), ((int)(((byte)(38)))));
            this.ProgressImpressao.Location = new System.Drawing.Point(424, 382);
            this.ProgressImpressao.Name = "ProgressImpressao";
            this.ProgressImpressao.Size = new System.Drawing.Size(211, 23);
            this.ProgressImpressao.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.ProgressImpressao.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(362, 390);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Impressão:";
            // 
            // ProgressTemperatura
            // 
            this.ProgressTemperatura.ForeColor = System.Drawing.Color.OrangeRed;
            this.ProgressTemperatura.Location = new System.Drawing.Point(169, 382);
            this.ProgressTemperatura.Maximum = 300;
            this.ProgressTemperatura.Name = "ProgressTemperatura";
            this.ProgressTemperatura.Size = new System.Drawing.Size(116, 23);
            this.ProgressTemperatura.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.ProgressTemperatura.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(95, 390);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(70, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Temperatura:";
            // 
            // LabelTransRec
            // 
            this.LabelTransRec.AutoSize = true;
            this.LabelTransRec.Location = new System.Drawing.Point(7, 344);
            this.LabelTransRec.Name = "LabelTransRec";
            this.LabelTransRec.Size = new System.Drawing.Size(62, 13);
            this.LabelTransRec.TabIndex = 6;
            this.LabelTransRec.Text = "Trans/Rec:";
            // 
            // LabelImpressao
            // 
            this.LabelImpressao.AutoSize = true;
            this.LabelImpressao.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.LabelImpressao.Location = new System.Drawing.Point(361, 365);
            this.LabelImpressao.Name = "LabelImpressao";
            this.LabelImpressao.Size = new System.Drawing.Size(102, 13);
            this.LabelImpressao.TabIndex = 7;
            this.LabelImpressao.Text = "Imprimindo linha 0/0";
            this.LabelImpressao.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // LabelTemperatura
            // 
            this.LabelTemperatura.AutoSize = true;
            this.LabelTemperatura.BackColor = System.Drawing.Color.Transparent;
            this.LabelTemperatura.Location = new System.Drawing.Point(215, 365);
            this.LabelTemperatura.Name = "LabelTemperatura";
            this.LabelTemperatura.Size = new System.Drawing.Size(24, 13);
            this.LabelTemperatura.TabIndex = 8;
            this.LabelTemperatura.Text = "0°C";
            this.LabelTemperatura.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LabelFilamento
            // 
            this.LabelFilamento.AutoSize = true;
            this.LabelFilamento.Location = new System.Drawing.Point(199, 344);
            this.LabelFilamento.Name = "LabelFilamento";
            this.LabelFilamento.Size = new System.Drawing.Size(55, 13);
            this.LabelFilamento.TabIndex = 9;
            this.LabelFilamento.Text = "Filamento:";
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // PictureConect
            // 
            this.PictureConect.Image = global::ClonerMake3D.Properties.Resources.usb_disconect;
            this.PictureConect.Location = new System.Drawing.Point(10, 360);
            this.PictureConect.Name = "PictureConect";
            this.PictureConect.Size = new System.Drawing.Size(50, 50);
            this.PictureConect.TabIndex = 11;
            this.PictureConect.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::ClonerMake3D.Properties.Resources.ClonerMake3D_50x50;
            this.pictureBox1.Location = new System.Drawing.Point(675, 360);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(50, 50);
            this.pictureBox1.TabIndex = 10;
            this.pictureBox1.TabStop = false;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(734, 417);
            this.Controls.Add(this.PictureConect);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.LabelFilamento);
            this.Controls.Add(this.LabelTemperatura);
            this.Controls.Add(this.LabelImpressao);
            this.Controls.Add(this.LabelTransRec);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ProgressImpressao);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.ProgressTemperatura);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(750, 456);
            this.MinimumSize = new System.Drawing.Size(750, 456);
            this.Name = "Form1";
            this.Text = "ClonerMake3D V1.0";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ColoredTextBoxGcode)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.PainelControle.ResumeLayout(false);
            this.PainelControle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicCabecote)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicEixo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicCarro)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicMesa)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicMesaFrente)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicDHFrente)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicSuperior)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureConect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Win32 power-state call used by PreventSleepmode.
        /// </summary>
        internal static class NativeMethods {
            public const uint ES_CONTINUOUS = 0x80000000;
            public const uint ES_SYSTEM_REQUIRED = 1;

            [DllImport("kernel32.dll", EntryPoint = "SetThreadExecutionState")]
            public static extern uint SetThreadExecutionState(uint esFlags);
        }
        #endregion
    }
}
