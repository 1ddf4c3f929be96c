// Tests of Form1, created as Program creates it, with stubs/printer.py as the printer on a path
// of the test's own that PRINTER_PORT points at. The handlers are private: they are called by
// reflection on this thread, which created the form, and messages are pumped while waiting.
namespace ClonerMake3D.Tests {
    using FastColoredTextBoxNS;
    using SafeSerial;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Forms;
    using USBClassLibrary;
    using Xunit;

    /// <summary>
    /// Drives Form1 end to end against a printer process started from printer.py, which serves a
    /// device path inside a fresh temporary folder named by PRINTER_PORT and prints each line it
    /// receives on its standard output. That output is gathered in recebidas and parsed with
    /// LinhaRecebida, so the tests check numbering, checksums, order and replies from the printer's
    /// side. Form1's private fields and handlers are reached by reflection, and Esperar pumps
    /// messages on this thread so that timers, the device watch and marshalled updates run while a
    /// test waits. Message boxes are answered by Responder's timers, which record each title in
    /// caixas for the assertions.
    /// </summary>
    public class Form1Testes : IDisposable {
        /// <summary>
        /// Static is included so that the same flags find PortaSerial, a static field, as well as
        /// the form's instance fields and methods.
        /// </summary>
        private const BindingFlags Privado = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// A line the printer stand-in prints: "N&lt;n&gt; &lt;text&gt;*&lt;sum&gt; sum ok -&gt; &lt;reply&gt;".
        /// </summary>
        private static readonly Regex LinhaRecebida = new Regex(@"^N(\d+) (.*)\*\d+ (.*) -> (.*)$");
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder, port path
        /// and G-code files.
        /// </summary>
        private readonly string pasta = Path.Combine(Path.GetTempPath(), "cm3d-" + Guid.NewGuid().ToString("N"));
        private readonly string porta;
        /// <summary>
        /// Filled on the process's output-reading thread, so every read and write of it takes its
        /// lock.
        /// </summary>
        private readonly List<string> recebidas = new List<string>();
        /// <summary>
        /// Titles of the answered boxes in the order they were seen; tests compare the whole list,
        /// so an unexpected box shows up as an extra entry.
        /// </summary>
        private readonly List<string> caixas = new List<string>();
        /// <summary>
        /// Keeps a box from being answered twice, since Tick fires every 50 ms and a box may still
        /// be visible after its DialogResult is set.
        /// </summary>
        private readonly HashSet<Form> respondidas = new HashSet<Form>();
        /// <summary>
        /// Kept so that Dispose can release every timer that Responder started.
        /// </summary>
        private readonly List<System.Windows.Forms.Timer> respostas = new List<System.Windows.Forms.Timer>();
        private Process impressora;
        private Form1 form;

        public Form1Testes() {
            Directory.CreateDirectory(this.pasta);
            this.porta = Path.Combine(this.pasta, "printer");
            // Set before any Form1 exists; USBClass reads the variable again on every check, so
            // the form watches this test's path.
            Environment.SetEnvironmentVariable("PRINTER_PORT", this.porta);
        }

        public void Dispose() {
            this.respostas.ForEach(t => t.Dispose());
            if (this.form != null) {
                // The 500 ms watch is stopped first, so unplugging below raises no removal event
                // into a form that is about to close.
                this.Campo<USBClass>("MyUSBClass").RegisterForDeviceChange(false, IntPtr.Zero);
                this.Desligar();
                // Waits until the reader thread has seen the device go, which closes the port, and
                // until the queued bytes have been taken, so no received data is left for a
                // handler once the form is gone.
                this.Esperar(() => !Porta.IsOpen && Porta.BytesToRead == 0);
                this.form.Close();
                this.form.Dispose();
            }
            // Covers tests that started the printer but never opened a form; after an earlier call
            // it does nothing, because HasExited is then true.
            this.Desligar();
            Directory.Delete(this.pasta, true);
        }

        /// <summary>
        /// PortaSerial is static, so it is read with a null target and belongs to no particular
        /// form.
        /// </summary>
        private static SafeSerialPort Porta {
            get { return (SafeSerialPort)typeof(Form1).GetField("PortaSerial", Privado).GetValue(null); }
        }

        /// <summary>
        /// Plugs the printer in.
        /// </summary>
        private void Ligar() {
            // Runs printer.py from the test output folder with the port path as its argument; the
            // quotes allow spaces in either path, and the redirected output supplies each received
            // line.
            ProcessStartInfo info = new ProcessStartInfo("python3", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "printer.py") + "\" \"" + this.porta + "\"") {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            this.impressora = Process.Start(info);
            // The handler is attached before BeginOutputReadLine so no early line is missed; a
            // null Data marks the end of the stream and is skipped.
            this.impressora.OutputDataReceived += (s, e) => {
                if (e.Data != null) {
                    lock (this.recebidas) { this.recebidas.Add(e.Data); }
                }
            };
            this.impressora.BeginOutputReadLine();
            // Returns only once the script has created the path, which is also the condition
            // USBClass's timer uses to raise USBDeviceAttached.
            this.Esperar(() => File.Exists(this.porta));
        }

        /// <summary>
        /// Unplugs it: SIGTERM lets the stand-in remove its link.
        /// </summary>
        private void Desligar() {
            if (this.impressora != null && !this.impressora.HasExited) {
                // Waits for the kill command and then for the script itself, so the path is gone
                // by the time this returns.
                Process.Start("kill", this.impressora.Id.ToString()).WaitForExit();
                this.impressora.WaitForExit();
            }
        }

        private void Abrir(params string[] parametros) {
            // Passes the arguments as Program.Main does; Show is used instead of Application.Run,
            // so this thread stays free to drive the test.
            this.form = new Form1(parametros);
            this.form.Show();
        }

        /// <summary>
        /// The window with the printer plugged in, once the first temperature has arrived.
        /// </summary>
        private void Conectado() {
            this.Ligar();
            this.Abrir();
            // 25°C is the first reading the printer gives; the label changes only when the form
            // reads a temperature reply.
            this.Esperar(() => this.Campo<Label>("LabelTemperatura").Text == "25°C");
        }

        /// <summary>
        /// Connected, on the control panel, homed: the panel's other buttons turn on only then.
        /// </summary>
        private void Painel() {
            this.Conectado();
            // Page 1 holds the control panel; BtHome sends G28, which every panel test expects as
            // its first command.
            this.Campo<TabControl>("tabControl1").SelectedIndex = 1;
            this.Clicar("BtHome_Click");
        }

        private string Gcode(params string[] linhas) {
            // A random name inside the test folder; the lines are joined with "\n" and no trailing
            // newline.
            string arquivo = Path.Combine(this.pasta, Guid.NewGuid().ToString("N") + ".gcode");
            File.WriteAllText(arquivo, string.Join("\n", linhas));
            return arquivo;
        }

        private T Campo<T>(string nome) {
            return (T)typeof(Form1).GetField(nome, Privado).GetValue(this.form);
        }

        private object Chamar(string nome, params object[] argumentos) {
            try {
                return typeof(Form1).GetMethod(nome, Privado).Invoke(this.form, argumentos);
            } catch (TargetInvocationException e) {
                // Unwraps the reflection wrapper so that Assert.Throws sees the handler's own
                // exception, such as the OverflowException from StringToInt.
                throw e.InnerException;
            }
        }

        private void Clicar(string nome) {
            // Handlers take a sender and EventArgs; the form itself is passed as the sender.
            this.Chamar(nome, this.form, EventArgs.Empty);
        }

        /// <summary>
        /// Moves wait as a user would for the previous line's "ok": they do nothing before it.
        /// </summary>
        private void EsperarOk() {
            // Index counts the lines sent and Index_Rec the "ok" replies read, so equality means
            // nothing is pending: after G28 is sent, Index is 1 and Index_Rec stays 0 until its ok
            // arrives.
            this.Esperar(() => this.Campo<int>("Index") <= this.Campo<int>("Index_Rec"));
        }

        private void Mover(string nome) {
            this.EsperarOk();
            this.Clicar(nome);
        }

        private void Tecla(Keys tecla) {
            this.EsperarOk();
            this.Chamar("Form1_KeyDown", this.form, new KeyEventArgs(tecla));
        }

        private int Graus() {
            // Strips the "°C" suffix; the leading "0" lets an empty label parse as 0, and "210°C"
            // becomes "0210", which is 210.
            return int.Parse("0" + this.Campo<Label>("LabelTemperatura").Text.TrimEnd('°', 'C'));
        }

        private void Esperar(Func<bool> condicao) {
            DateTime fim = DateTime.Now.AddSeconds(20);
            while (!condicao()) {
                // Each wait allows 20 seconds and then fails the test with "Tempo esgotado".
                Assert.True(DateTime.Now < fim, "Tempo esgotado");
                // Without DoEvents none of the form's timers, the USB watch, Responder's timers or
                // work marshalled to this thread would run while the test waits.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private List<Match> Linhas() {
            lock (this.recebidas) {
                // Lines that do not match still count, as failed Matches whose groups are empty.
                return this.recebidas.Select(l => LinhaRecebida.Match(l)).ToList();
            }
        }

        /// <summary>
        /// The lines the printer received, but the timer's M105, once there are at least n.
        /// </summary>
        private List<string> Comandos(int n) {
            List<string> comandos = null;
            // Group 2 is the command without its number and checksum; M105 is dropped because the
            // form's timer sends it at times the test does not control. With n = 0 it returns the
            // first snapshot at once.
            this.Esperar(() => (comandos = this.Linhas().Select(m => m.Groups[2].Value).Where(t => t != "M105").ToList()).Count >= n);
            return comandos;
        }

        /// <summary>
        /// Answers every message box with this title, on whichever thread it shows.
        /// </summary>
        private void Responder(string titulo, DialogResult resposta) {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) => {
                // A snapshot of the open forms, taken each tick; boxes shown from worker threads
                // are looked for here too.
                foreach (Form caixa in Application.OpenForms.Cast<Form>().ToArray()) {
                    if (caixa.Text == titulo && caixa.Visible && this.respondidas.Add(caixa)) {
                        this.caixas.Add(titulo);
                        // BeginInvoke runs the assignment on the box's own thread; setting
                        // DialogResult on a modal box closes it with that result.
                        caixa.BeginInvoke(new Action(() => caixa.DialogResult = resposta));
                    }
                }
            };
            timer.Start();
            this.respostas.Add(timer);
        }

        private void EsperarFimDaImpressao() {
            this.Esperar(() => !this.Campo<bool>("imprimindo"));
        }

        [Fact]
        public void ArquivoDaLinhaDeComandoMostraFilamentoEHabilitaImprimir() {
            // Only 1.5 counts toward the filament: the E reached before G92 E0; the later 3.0 is
            // not followed by another G92.
            string[] linhas = { "G28", "G1 X320 Y210 Z0.3 F3000 E1.5", "G92 E0", "G1 X50 Y50 E3.0" };
            this.Abrir(this.Gcode(linhas));
            Assert.Equal(linhas, this.Campo<FastColoredTextBox>("ColoredTextBoxGcode").Lines);
            Assert.StartsWith("Filamento: 1.5mm - ", this.Campo<Label>("LabelFilamento").Text);
            Assert.Contains("Custo aproximado da peça : R$ 0.00", this.Campo<Label>("LabelFilamento").Text);
            Assert.True(this.Campo<Button>("BtImprimir").Enabled);
        }

        [Theory]
        [InlineData("G1 X400 Y10")]
        [InlineData("G1 X10 Y-5")]
        [InlineData("G1 X10 Y300")]
        [InlineData("G1 X10 Y10 Z-0.2")]
        public void ArquivoForaDaMesaERecusadoNaLinhaDoProblema(string fora) {
            this.Abrir();
            // AbrirArquivo is public and called directly; a valid file first enables BtImprimir,
            // so the refusal that follows is seen to turn it off.
            this.form.AbrirArquivo(this.Gcode("G28"));
            Assert.True(this.Campo<Button>("BtImprimir").Enabled);
            // Registered before the bad file is opened, because the box appears inside
            // AbrirArquivo and its modal loop then pumps the answering timer.
            this.Responder("Gcode com Problema", DialogResult.OK);
            this.form.AbrirArquivo(this.Gcode("G28", fora, "G1 X10 Y10"));
            Assert.Equal(new[] { "Gcode com Problema" }, this.caixas);
            // The selected text shows that the editor is left on the offending line itself.
            Assert.Equal(fora, this.Campo<FastColoredTextBox>("ColoredTextBoxGcode").SelectedText);
            Assert.False(this.Campo<Button>("BtImprimir").Enabled);
        }

        [Theory]
        [InlineData("G1 X10 E5|G92 E0|G1 X20 E3|G92 E0|G1 X30 E1", "Filamento: 8mm - ")]
        [InlineData("G1 X10 E10", "Filamento: 8.0976mm - ")]
        public void FilamentoSomaCadaG92OuEstimaSemEle(string gcode, string filamento) {
            this.Abrir(this.Gcode(gcode.Split('|')));
            Assert.StartsWith(filamento, this.Campo<Label>("LabelFilamento").Text);
        }

        [Fact]
        public void ConectaQuandoAImpressoraApareceDesconectaEReconecta() {
            this.Abrir();
            Assert.False(Porta.IsOpen);
            this.Ligar();
            this.Esperar(() => this.Campo<Label>("LabelTemperatura").Text == "25°C");
            this.Desligar();
            // The removal is seen twice: the reader thread hits end of file and closes the port,
            // and the 500 ms watch clears MyUSBDeviceConnected.
            this.Esperar(() => !Porta.IsOpen && !this.Campo<bool>("MyUSBDeviceConnected"));
            int antes = this.Linhas().Count;
            this.Ligar();
            // New lines at the printer show that the form reopened the port on its own when the
            // device came back.
            this.Esperar(() => this.Linhas().Count > antes);
            Assert.True(Porta.IsOpen && this.Campo<bool>("MyUSBDeviceConnected"));
        }

        [Fact]
        public void TemperaturaDaRespostaVaiParaORotuloEABarra() {
            this.Conectado();
            // 25 matches the label; CornflowerBlue is the bar colour at this low reading, against
            // the red expected at 210 further down.
            Assert.Equal(25, this.Campo<ProgressBar>("ProgressTemperatura").Value);
            Assert.Equal(Color.CornflowerBlue, this.Campo<ProgressBar>("ProgressTemperatura").ForeColor);
        }

        [Fact]
        public void RecebimentoContaSoLinhasOkELeATemperatura() {
            // A plain file as the port: its text arrives as the printer's replies, then it ends.
            File.WriteAllText(this.porta, "ok\necho:busy\n\nok T:205.3 /210.0 B:0.0 /0.0\nok\n");
            // The port is a regular file, so after its text a read returns 0 and the port closes;
            // Index_Rec reaches 3 from "ok", "ok T:..." and "ok", while "echo:busy" and the blank
            // line are not counted.
            this.Abrir();
            this.Esperar(() => this.Campo<int>("Index_Rec") == 3);
            Assert.Equal(3, this.Campo<int>("Index_Rec"));
            // Only the whole-degree part of 205.3 is kept.
            Assert.Equal("205", this.Campo<string>("temperatura"));
        }

        [Fact]
        public void ImprimeCadaLinhaEmOrdemEsperandoOAquecimento() {
            string[] linhas = { "G28", "M104 S200", "G1 X10 Y20 Z0.3 F3000 E1.5", "G1 X50 Y50 E3.0" };
            // Started before the first temperature has arrived.
            this.Ligar();
            this.Abrir(this.Gcode(linhas));
            // Without an answer, the closing box would block the end of the print.
            this.Responder("Arquivo Impresso em 3D", DialogResult.OK);
            this.Mover("BtImprimir_Click");
            // Opening another file is disabled for as long as the print runs.
            Assert.False(this.Campo<Button>("BtAbrirGcode").Enabled);
            // No "ok" is read while this thread does not pump, so only the first line goes.
            Thread.Sleep(1000);
            Assert.Equal(new[] { "G28" }, this.Comandos(0));
            this.EsperarFimDaImpressao();
            Assert.Equal(linhas, this.Comandos(4));
            List<Match> todas = this.Linhas();
            Assert.All(todas, m => Assert.Equal("sum ok", m.Groups[3].Value));
            // Every line, M105 included, carries a number from 0 upward with no gap or repeat, so
            // the print and the timer share one sequence.
            Assert.Equal(Enumerable.Range(0, todas.Count).Select(i => i.ToString()), todas.Select(m => m.Groups[1].Value));
            // The last temperature read before the first move is within 3 degrees of 200.
            string aquecido = todas.Take(todas.FindIndex(m => m.Groups[2].Value == linhas[2])).Last(m => m.Groups[2].Value == "M105").Groups[4].Value;
            // The first move may start while the nozzle is up to 3 degrees short of the 200
            // target.
            Assert.True(float.Parse(Regex.Match(aquecido, @"T:(\S+)").Groups[1].Value) >= 197f, aquecido);
            Assert.Equal(new[] { "Arquivo Impresso em 3D" }, this.caixas);
            Assert.True(this.Campo<Button>("BtAbrirGcode").Enabled && this.Campo<Button>("BtImprimir").Enabled);
            Assert.False(this.Campo<Button>("BtPausar").Enabled);
            // The progress label reaches 100% once the last line is sent.
            Assert.EndsWith("100%", this.Campo<Label>("LabelImpressao").Text);
        }

        [Fact]
        public void LinhasDeDuasThreadsSaemNumeradasUmaAUma() {
            this.Conectado();
            // The print or filament-change thread sends while the timer sends M105 on this one.
            Thread outra = new Thread(() => { for (int i = 0; i < 200; i++) { this.Chamar("envia_usb", "G90"); } });
            outra.Start();
            for (int i = 0; i < 200; i++) {
                // 200 calls on each thread at the same time: any interleaving inside envia_usb
                // would show up below as a repeated or skipped N or as a bad checksum.
                this.Chamar("envia_usb", "M105");
            }
            outra.Join();
            List<Match> todas = null;
            // Waits until the printer has echoed as many lines as Index counts.
            this.Esperar(() => (todas = this.Linhas()).Count >= this.Campo<int>("Index"));
            Assert.All(todas, m => Assert.Equal("sum ok", m.Groups[3].Value));
            Assert.Equal(Enumerable.Range(0, this.Campo<int>("Index")).Select(i => i.ToString()), todas.Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void PausaEstacionaContinuaVoltaECancelaDesligaOBico() {
            // The park position the pause sends: X0 Y210 at F9000.
            const string estacionar = "G1 X0.0 Y210.0 F9000.000";
            this.Conectado();
            this.form.AbrirArquivo(this.Gcode("G1 X10 Y20 F1200", "G1 X30 Y40 E1", "G1 X50 Y60 E2", "G1 X70 Y80 E3"));
            this.Responder("Arquivo Impresso em 3D", DialogResult.OK);
            this.Responder("Impressão Cancelada", DialogResult.OK);
            this.Clicar("BtImprimir_Click");
            // Pause is clicked straight after starting, while the print thread is still on its
            // first lines.
            this.Clicar("BtPausar_Click");
            Assert.True(this.Campo<Button>("BtCancelar").Enabled);
            this.Esperar(() => this.Comandos(0).Contains(estacionar));
            List<string> comandos = this.Comandos(0);
            int parado = comandos.IndexOf(estacionar);
            // The line before the park holds the X and Y in force when the pause came; resuming
            // must return there.
            Match antes = Regex.Match(comandos[parado - 1], @"X(\S+) Y(\S+)");
            this.Clicar("BtPausar_Click");
            this.EsperarFimDaImpressao();
            // Seven commands: the four lines, the park, the move back and the restored feed.
            comandos = this.Comandos(7);
            // The return goes at F9000, and then F1200, the feed from the file's first line, is
            // restored for printing.
            Assert.Equal("G1 X" + antes.Groups[1] + " Y" + antes.Groups[2] + " F9000.000", comandos[parado + 1]);
            Assert.Equal("G1 F1200", comandos[parado + 2]);
            Assert.Equal("G1 X70 Y80 E3", comandos.Last());
            this.Clicar("BtImprimir_Click");
            this.Clicar("BtPausar_Click");
            // Two parks, since the list still holds the first run's lines.
            this.Esperar(() => this.Comandos(0).Count(c => c == estacionar) == 2);
            this.Clicar("BtCancelar_Click");
            this.EsperarFimDaImpressao();
            // Cancelling ends by sending M104 S0.0, setting the nozzle to 0.
            Assert.Equal("M104 S0.0", this.Comandos(0).Last());
            // "Arquivo Impresso em 3D" appears only once, because the second run is cancelled
            // instead of finishing.
            Assert.Equal(new[] { "Arquivo Impresso em 3D", "Impressão Cancelada" }, this.caixas);
            Assert.Equal("Pausar", this.Campo<Button>("BtPausar").Text);
        }

        [Fact]
        public void BicoFrioCancelaAImpressaoEDevolveOsBotoes() {
            this.Conectado();
            // Fifty moves keep the print running long enough to replug the printer partway
            // through.
            this.form.AbrirArquivo(this.Gcode(new[] { "M104 S200" }.Concat(Enumerable.Repeat("G1 X10 Y10", 50)).ToArray()));
            this.Responder("Problema no Bico", DialogResult.OK);
            this.Responder("Arquivo Impresso em 3D", DialogResult.OK);
            this.Responder("Impressão Cancelada", DialogResult.OK);
            this.Clicar("BtImprimir_Click");
            // Waits until the M104 and the first move have been sent.
            this.Comandos(2);
            // Switched off and on again: the fresh printer is cold. It is held until the print's
            // next M105 is on its way, so that the print cannot end before reading it.
            this.Desligar();
            // The form must see the removal first, so that plugging in again is a fresh attach.
            this.Esperar(() => !this.Campo<bool>("MyUSBDeviceConnected"));
            this.Ligar();
            Process.Start("kill", "-STOP " + this.impressora.Id).WaitForExit();
            // Two lines in flight show that the print has sent another line, M105 among them,
            // while the frozen script cannot answer.
            this.Esperar(() => this.Campo<int>("Index") >= this.Campo<int>("Index_Rec") + 2);
            Process.Start("kill", "-CONT " + this.impressora.Id).WaitForExit();
            this.Esperar(() => this.caixas.Count == 2);
            // The cold reading shows "Problema no Bico" and then the cancellation; no "printed"
            // box appears.
            Assert.Equal(new[] { "Problema no Bico", "Impressão Cancelada" }, this.caixas);
            this.Esperar(() => this.Comandos(0).Contains("M104 S0.0"));
            this.EsperarFimDaImpressao();
            Assert.True(this.Campo<Button>("BtAbrirGcode").Enabled && this.Campo<Button>("BtImprimir").Enabled);
            Assert.False(this.Campo<Button>("BtPausar").Enabled);
        }

        [Fact]
        public void HomeEMovimentosParamNosLimitesDaMesa() {
            this.Painel();
            // Ignored: the G28 is not acknowledged yet.
            this.Clicar("BtXmais_Click");
            // After G28 the head sits at X0, Y210 and Z0, so the buttons that would move further
            // past those limits start disabled.
            Assert.False(this.Campo<Button>("BtXmenos").Enabled || this.Campo<Button>("BtYmais").Enabled || this.Campo<Button>("BtZmenos").Enabled);
            // From X0 one step of 20 gives G1 X20.0 at the default F6000.
            this.Mover("BtXmais_Click");
            this.Campo<ComboBox>("CbAvanco").SelectedIndex = 4;
            this.Campo<ComboBox>("CbVelocXY").SelectedIndex = 5;
            // These indices select a step of 50, an XY feed of F9000 and a Z feed of F300, as the
            // expected commands show.
            this.Campo<ComboBox>("CbVelocZ").SelectedIndex = 0;
            List<string> esperados = new List<string> { "G28", "G1 X20.0 F6000" };
            // From 20 up in steps of 50: 70, 120, 170, 220, 270 and 320, the last X allowed.
            for (int x = 70; x <= 320; x += 50) {
                this.Mover("BtXmais_Click");
                esperados.Add("G1 X" + x + ".0 F9000");
            }
            // From 210 down: 160, 110, 60 and 10, after which one more step stops at 0 rather than
            // -40.
            foreach (int y in new[] { 160, 110, 60, 10, 0 }) {
                this.Mover("BtYmenos_Click");
                esperados.Add("G1 Y" + y + ".0 F9000");
            }
            this.Mover("BtZmais_Click");
            this.Mover("BtZmenos_Click");
            this.Mover("BtZmenos_Click");
            // Z goes up 50 and back to 0; a further step down is still sent, but held at 0.
            esperados.AddRange(new[] { "G1 Z50.0 F300", "G1 Z0.0 F300", "G1 Z0.0 F300" });
            Assert.Equal(esperados, this.Comandos(esperados.Count));
            // Reaching a limit disables the button toward it and leaves the opposite one enabled.
            Assert.False(this.Campo<Button>("BtXmais").Enabled || this.Campo<Button>("BtYmenos").Enabled || this.Campo<Button>("BtZmenos").Enabled);
            Assert.True(this.Campo<Button>("BtXmenos").Enabled && this.Campo<Button>("BtYmais").Enabled && this.Campo<Button>("BtZmais").Enabled);
        }

        [Fact]
        public void PosicoesDeCalibracaoPorBotaoEPorTecla() {
            this.Painel();
            // Tab 0 is not the control panel; the key goes to the form's KeyDown handler.
            this.Campo<TabControl>("tabControl1").SelectedIndex = 0;
            this.Tecla(Keys.F1);
            this.Campo<TabControl>("tabControl1").SelectedIndex = 1;
            this.Mover("BtF1_Click");
            this.Tecla(Keys.F2);
            this.Tecla(Keys.F3);
            this.Mover("BtF4Inicial_Click");
            // The calibration points, at Z0 and F6000: F1 is X155 Y210, F2 is X55 Y15, F3 is X255
            // Y15 and F4 is X0 Y210.
            Assert.Equal(new[] { "G28", "G1 X155.0 Y210.0 Z0.0 F6000", "G1 X55.0 Y15.0 Z0.0 F6000", "G1 X255.0 Y15.0 Z0.0 F6000", "G1 X0.0 Y210.0 Z0.0 F6000" }, this.Comandos(5));
        }

        [Fact]
        public void EnviarTemperaturaSoComOsDigitosEAquece() {
            this.Painel();
            this.Campo<TextBox>("TbTemperatura").Text = "2a10";
            this.Clicar("BtEnviarTemp_Click");
            // Non-digits are removed, so "2a10" becomes 210 and the box is rewritten with it.
            Assert.Equal("210", this.Campo<TextBox>("TbTemperatura").Text);
            Assert.Equal(new[] { "G28", "M104 S210.0" }, this.Comandos(2));
            this.Esperar(() => this.Graus() == 210);
            Assert.Equal(210, this.Campo<ProgressBar>("ProgressTemperatura").Value);
            // At 210 the bar takes this red instead of the blue shown at 25.
            Assert.Equal(Color.FromArgb(0xbd, 9, 0x26), this.Campo<ProgressBar>("ProgressTemperatura").ForeColor);
        }

        [Fact]
        public void ExtrudarERecolherSoAPartirDe180Graus() {
            this.Painel();
            this.Responder("Temperatura muito baixa", DialogResult.OK);
            this.Clicar("BtExtrudar_Click");
            this.Clicar("BtRecolher_Click");
            // At 25 degrees both are refused with a box each, and nothing is sent.
            Assert.Equal(2, this.caixas.Count);
            this.Campo<TextBox>("TbTemperatura").Text = "200";
            this.Clicar("BtEnviarTemp_Click");
            this.Esperar(() => this.Graus() >= 180);
            this.Mover("BtExtrudar_Click");
            this.Mover("BtRecolher_Click");
            // Each action sends G90 and G28 E0, then its own move: a feed of 20 at F50 or a
            // retraction of 37 at F200.
            Assert.Equal(new[] { "G28", "M104 S200.0", "G90", "G28 E0", "G1 E20.0 F50.0", "G90", "G28 E0", "G1 E-37.0 F200.0" }, this.Comandos(8));
            Assert.Equal(2, this.caixas.Count);
        }

        [Fact]
        public void TrocaDeFilamentoAqueceRecolheAlimentaEVoltaATemperatura() {
            this.Painel();
            this.Responder("Rotina de Troca de Filamento", DialogResult.OK);
            // The whole change runs in this call: it heats to 200, retracts 37, feeds 20, then
            // sets the nozzle back to 25, the reading taken before.
            this.Clicar("BtTroca_Click");
            // The call returns only after the reading has reached at least 200.
            Assert.True(int.Parse(this.Campo<string>("temperatura")) >= 200);
            Assert.Equal(new[] { "G28", "M104 S200.0", "G90", "G28 E0", "G1 E-37.0 F200.0", "G28 E0", "G1 E20.0 F50.0", "M104 S25.0" }, this.Comandos(8));
        }

        [Fact]
        public void EnviaUsbAcompanhaAPosicao() {
            this.Conectado();
            // The floats are boxed so that Assert.Equal compares whole arrays.
            Func<object[]> posicao = () => new object[] { this.Campo<float>("pos_x"), this.Campo<float>("pos_y"), this.Campo<float>("pos_z") };
            this.Chamar("envia_usb", "G1 X12.5 Y30 Z4 F1200 E2");
            Assert.Equal(new object[] { 12.5f, 30f, 4f }, posicao());
            Assert.Equal("1200", this.Campo<string>("avanco_impressao"));
            // F and E are kept as the text that followed them.
            Assert.Equal("2", this.Campo<string>("material_extrudado"));
            this.Chamar("envia_usb", "G1 Y50");
            Assert.Equal(new object[] { 12.5f, 50f, 4f }, posicao());
            this.Chamar("envia_usb", "G28 E0");
            // G28 E0 homes only E, so X, Y and Z stay where they were.
            Assert.Equal(new object[] { 12.5f, 50f, 4f }, posicao());
            this.Chamar("envia_usb", "G28 X0");
            Assert.Equal(new object[] { 0f, 50f, 4f }, posicao());
            this.Chamar("envia_usb", "G28");
            // A plain G28 sets all three axes to the home corner, X0 Y210 Z0.
            Assert.Equal(new object[] { 0f, 210f, 0f }, posicao());
        }

        [Fact]
        public void SomaDeVerificacaoENomeDaPorta() {
            this.Abrir();
            // 18 is the XOR of every byte of "N1 G28", the RepRap checksum, and it is appended
            // after "*".
            Assert.Equal("N1 G28*18", this.Chamar("check_sum", "N1 G28"));
            Assert.Equal("COM5", this.Chamar("NomeSerial", "Dev (COM5)"));
            // The port name is the text inside parentheses; a name without them gives "".
            Assert.Equal("", this.Chamar("NomeSerial", "Sem porta"));
        }

        [Fact]
        public void ConversaoDeTextoEmNumero() {
            this.Abrir();
            Assert.Equal(205, this.Chamar("StringToInt", "20a5"));
            Assert.Equal(-3, this.Chamar("StringToInt", "-3"));
            Assert.Equal(0, this.Chamar("StringToInt", ""));
            // Non-digits are skipped, a sign is kept and empty text gives 0; 40000 throws
            // OverflowException, which Chamar passes through unwrapped.
            Assert.Throws<OverflowException>(() => this.Chamar("StringToInt", "40000"));
            Assert.Equal(1.5f, this.Chamar("StringToFloat", "1,5"));
            Assert.Equal(-0.3f, this.Chamar("StringToFloat", "-0.3mm"));
            Assert.Equal(0f, this.Chamar("StringToFloat", ""));
            // A comma is read as the decimal point and trailing units are ignored, but a second
            // point throws FormatException.
            Assert.Throws<FormatException>(() => this.Chamar("StringToFloat", "1.2.3"));
        }
    }
}
