/*
 * Windows Forms window for picking a serial port, loading a firmware file and starting the upgrade
 * through a Programmer. The Programmer gets this form in its constructor, and its progress can
 * reach the status label and progress bar through the public methods at the end. Pressing
 * Programma puts the chosen name on the shared SerialPort and then calls DataProgramming. The
 * result comes back through OnProgramming and is shown as the TestiRisultato entry at the
 * TYPE_RESULT value's index, so the array must stay in that enum's order.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;

namespace PIC32.USBUpgrade
{
    /// <summary>
    /// Finestra principale: porta, file del firmware e avvio della programmazione
    /// </summary>
    public class MainForm : Form
    {
        #region Controls

        internal ComboBox cbPorta;
        internal Button btnApri;
        internal Label lblFile;
        internal Button btnProgramma;
        internal Label lblStato;
        internal ProgressBar pbProgresso;

        #endregion //Controls

        // Porta seriale usata dal Programmer
        public SerialPort SerialPort = new SerialPort();

        // Programmatore della scheda
        Programmer programmer;

        // Testi dei risultati, nell'ordine dei valori di TYPE_RESULT
        internal static readonly string[] TestiRisultato =
        {
            "Errore di apertura della porta seriale",
            "Errore di Timeout",
            "Eccezione durante la comunicazione",
            "Errore ricevuto dalla device",
            "Messaggio ricevuto correttamente"
        };

        // Costruttore
        public MainForm()
        {
            InitializeComponent();
            // The list is filled once, at construction, but the combo box text stays editable, so
            // any port name can also be typed in.
            cbPorta.Items.AddRange(SerialPort.GetPortNames());
            programmer = new Programmer(this);
            programmer.OnProgramming += new ProgEventHandler(programmer_OnProgramming);
        }

        #region Inizializzazione

        void InitializeComponent()
        {
            cbPorta = new ComboBox();
            cbPorta.SetBounds(12, 12, 260, 21);

            btnApri = new Button();
            btnApri.Text = "Apri file...";
            btnApri.SetBounds(12, 44, 120, 25);
            btnApri.Click += new EventHandler(btnApri_Click);

            lblFile = new Label();
            lblFile.Text = "Nessun file";
            lblFile.SetBounds(140, 49, 268, 20);

            btnProgramma = new Button();
            btnProgramma.Text = "Programma";
            btnProgramma.SetBounds(12, 76, 120, 25);
            btnProgramma.Click += new EventHandler(btnProgramma_Click);

            lblStato = new Label();
            lblStato.Text = "Pronto";
            lblStato.SetBounds(12, 112, 396, 20);

            pbProgresso = new ProgressBar();
            pbProgresso.Step = 1;
            pbProgresso.Visible = false;
            pbProgresso.SetBounds(12, 138, 396, 20);

            ClientSize = new Size(420, 172);
            Text = "Aggiornamento firmware PIC32";
            Controls.AddRange(new Control[] { cbPorta, btnApri, lblFile, btnProgramma, lblStato, pbProgresso });
        }

        #endregion //Inizializzazione

        #region Eventi

        void btnApri_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    CaricaFile(dlg.FileName);
            }
        }

        // Passa al Programmer i byte del firmware e il nome del file
        internal void CaricaFile(string fileName)
        {
            // The whole file is read into memory; there is no try here, so a file that can't be
            // read throws to the caller.
            programmer.BufferData = File.ReadAllBytes(fileName);
            programmer.FileName = fileName;
            lblFile.Text = Path.GetFileName(fileName);
        }

        void btnProgramma_Click(object sender, EventArgs e)
        {
            try
            {
                // An empty name makes this setter throw, and that case is shown with the same text
                // as a failed open.
                SerialPort.PortName = cbPorta.Text;
            }
            catch (System.Exception)
            {
                // Porta vuota o non valida
                SetText(TestiRisultato[(int)TYPE_RESULT.PortError]);
                return;
            }
            programmer.DataProgramming();
        }

        // Risultato della programmazione: arriva dal thread del Programmer
        void programmer_OnProgramming(object sender, ProgEventArgs e)
        {
            // Invoke runs SetText on the UI thread and blocks the calling thread until it
            // finishes; a TypeResult outside the array's five indexes would throw here.
            Invoke(new DelegateStringParameter(SetText), new object[] { TestiRisultato[(int)e.TypeResult] });
        }

        #endregion //Eventi

        #region Chiamate del Programmer

        public void SetText(string text)
        {
            lblStato.Text = text;
        }

        public void AddText(string text)
        {
            // Appends to the current status instead of replacing it.
            lblStato.Text += text;
        }

        public void SetVisible(bool visible)
        {
            pbProgresso.Visible = visible;
        }

        public void SetMaxValue(int value)
        {
            pbProgresso.Maximum = value;
        }

        public void SetValue(int value)
        {
            // The value must lie between Minimum and Maximum or the setter throws, so SetMaxValue
            // has to come first.
            pbProgresso.Value = value;
        }

        public void IncValue()
        {
            // Advances by Step, which is 1, and stops at Maximum.
            pbProgresso.PerformStep();
        }

        #endregion //Chiamate del Programmer
    }
}
