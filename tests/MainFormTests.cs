/*
 * End-to-end NUnit tests of MainForm over a pair of pseudo-terminals that socat creates in a new
 * temporary folder for each test. The form gets the "porta" end, and the test that needs answers
 * runs Board.exe under mono on the "scheda" end. Programma drives the form like a user and pumps
 * messages until the status shows a result text. The tests then check that text, the progress bar
 * and the image file written by Board.exe, and TearDown kills the processes and removes the
 * folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace PIC32.USBUpgrade.Tests
{
    [TestFixture]
    public class MainFormTests
    {
        #region Supporto

        string cartella;
        Process socat, scheda;

        [SetUp]
        public void SetUp()
        {
            // Coppia di pseudo-terminali: "scheda" per la scheda simulata, "porta" per il programma
            cartella = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(cartella);
            // The links give the two terminals known paths; raw with echo off passes bytes
            // unchanged and echoes nothing back to the writer.
            socat = Process.Start("socat", string.Format("pty,raw,echo=0,link={0}/scheda pty,raw,echo=0,link={0}/porta", cartella));
            // socat creates the links after it starts, so this polls until both exist.
            while (!File.Exists(cartella + "/scheda") || !File.Exists(cartella + "/porta"))
                Thread.Sleep(10);
        }

        [TearDown]
        public void TearDown()
        {
            // Only AggiornamentoDellaScheda starts a board process; resetting to null keeps a
            // later test from killing it again.
            if (scheda != null)
                scheda.Kill();
            scheda = null;
            // The last case of ErroriSuUnaPortaAperta has already killed socat.
            if (!socat.HasExited)
                socat.Kill();
            Directory.Delete(cartella, true);
        }

        // Apre la finestra come Program, sceglie porta e file e preme Programma;
        // ritorna la finestra quando lo stato mostra un risultato. portaAperta, se data,
        // viene chiamata una volta appena la porta e' aperta
        static MainForm Programma(string porta, string file, Action portaAperta = null)
        {
            MainForm form = new MainForm();
            // Showing the form creates its handle, which Invoke from the Programmer's thread
            // needs.
            form.Show();
            form.cbPorta.Text = porta;
            if (file != null)
                form.CaricaFile(file);
            form.btnProgramma.PerformClick();
            DateTime limite = DateTime.Now.AddSeconds(60);
            // Waits for an exact match with a result text, so an intermediate status such as
            // "Apertura porta... fatto!" keeps the loop going; after 60 seconds the form is
            // returned as it is and the assertion shows the status.
            while (Array.IndexOf(MainForm.TestiRisultato, form.lblStato.Text) == -1 && DateTime.Now < limite)
            {
                // Lets queued Invoke calls run; without it the label would never change while this
                // thread waits.
                Application.DoEvents();
                if (portaAperta != null && form.lblStato.Text == "Apertura porta... fatto!")
                {
                    portaAperta();
                    // Cleared so the callback runs only once.
                    portaAperta = null;
                }
                Thread.Sleep(10);
            }
            return form;
        }

        #endregion //Supporto

        [Test]
        public void PortaCheNonSiApre()
        {
            // An empty name fails in the PortName setter; the missing path below gets past the
            // setter and must still give the same text.
            using (MainForm form = Programma("", null))
                Assert.AreEqual("Errore di apertura della porta seriale", form.lblStato.Text);
            using (MainForm form = Programma(cartella + "/nessuna", null))
                Assert.AreEqual("Errore di apertura della porta seriale", form.lblStato.Text);
        }

        [Test]
        public void AggiornamentoDellaScheda()
        {
            // Tre pacchetti, l'ultimo corto
            byte[] firmware = new byte[300];
            new Random(1).NextBytes(firmware);
            File.WriteAllBytes(cartella + "/firmware.bin", firmware);
            scheda = Process.Start("mono", string.Format("\"{0}/Board.exe\" {1}/scheda {1}/immagine.bin",
                TestContext.CurrentContext.TestDirectory, cartella));

            using (MainForm form = Programma(cartella + "/porta", cartella + "/firmware.bin"))
            {
                Assert.AreEqual("Messaggio ricevuto correttamente", form.lblStato.Text);
                // A full bar shows that progress reached its end.
                Assert.AreEqual(form.pbProgresso.Maximum, form.pbProgresso.Value);
            }
            // Board.exe writes the image before it replies to the final frame, so the file is
            // complete once success is shown.
            Assert.AreEqual(firmware, File.ReadAllBytes(cartella + "/immagine.bin"));
        }

        [Test]
        public void ErroriSuUnaPortaAperta()
        {
            // Nessun file scelto
            using (MainForm form = Programma(cartella + "/porta", null))
                Assert.AreEqual("Eccezione durante la comunicazione", form.lblStato.Text);
            // Nessuno risponde all'altra estremita'
            File.WriteAllBytes(cartella + "/firmware.bin", new byte[10]);
            // No board process is running, so nothing ever answers.
            using (MainForm form = Programma(cartella + "/porta", cartella + "/firmware.bin"))
                Assert.AreEqual("Errore di Timeout", form.lblStato.Text);
            // La scheda viene scollegata prima del primo messaggio: la scrittura fallisce
            using (MainForm form = Programma(cartella + "/porta", cartella + "/firmware.bin", () =>
            {
                // This runs on the test thread inside Programma's loop, so messages are not pumped
                // during the pause; WaitForExit makes sure the terminals are gone before polling
                // resumes.
                Thread.Sleep(200);
                socat.Kill();
                socat.WaitForExit();
            }))
                Assert.AreEqual("Eccezione durante la comunicazione", form.lblStato.Text);
        }
    }
}
