// Stand-in for the outside control FastColoredTextBoxNS.FastColoredTextBox, which no registry
// here serves: a plain multi-line TextBox with only what Form1 uses. The look-only properties
// that the designer sets are kept and not drawn.
namespace FastColoredTextBoxNS {
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    public class FastColoredTextBox : TextBox, ISupportInitialize {
        public FastColoredTextBox() {
            this.Multiline = true;
            this.ScrollBars = ScrollBars.Both;
            this.WordWrap = false;
            this.HideSelection = false;
        }

        public char[] AutoCompleteBracketsList { get; set; }
        public bool AutoIndentExistingLines { get; set; }
        public Size AutoScrollMinSize { get; set; }
        public Brush BackBrush { get; set; }
        public int CharHeight { get; set; }
        public int CharWidth { get; set; }
        public string CommentPrefix { get; set; }
        public Color CurrentLineColor { get; set; }
        public Color DisabledColor { get; set; }
        public bool IsReplaceMode { get; set; }
        public Color LineNumberColor { get; set; }
        public Padding Paddings { get; set; }
        public Color SelectionColor { get; set; }
        public int Zoom { get; set; }

        public void BeginInit() {
        }

        public void EndInit() {
        }

        /// <summary>
        /// Shows the file's text.
        /// </summary>
        public void OpenBindingFile(string fileName, Encoding enc) {
            this.Text = File.ReadAllText(fileName, enc);
        }

        /// <summary>
        /// Releases the file shown.
        /// </summary>
        public void CloseBindingFile() {
            this.Clear();
        }

        /// <summary>
        /// Selects line iLine (counted from 0) and scrolls to it; a line past the end is ignored.
        /// </summary>
        public void Navigate(int iLine) {
            int inicio = this.GetFirstCharIndexFromLine(iLine);
            if (inicio < 0) {
                return;
            }
            this.Select(inicio, this.Lines[iLine].Length);
            this.ScrollToCaret();
        }
    }
}
