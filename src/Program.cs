namespace ClonerMake3D {
    using System;
    using System.Windows.Forms;

    internal static class Program {
        /// <summary>
        /// The command line goes to Form1, which opens a G-code file named first on it.
        /// </summary>
        [STAThread]
        private static void Main(string[] args) {
            Application.Run(new Form1(args));
        }
    }
}
