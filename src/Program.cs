using System;
using System.Windows.Forms;

namespace PIC32.USBUpgrade
{
    static class Program
    {
        /// <summary>
        /// Punto di ingresso: apre la finestra principale
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
