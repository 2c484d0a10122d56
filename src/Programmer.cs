/*
 * Sends the raw image in BufferData to a device over MainForm's serial port on a background
 * thread, reporting progress to the form and the outcome through the OnProgramming event.
 * DataProgramming starts MessageProgramming, which reopens the port at 115200 baud, adds a 6-byte
 * header to the data in LoadBinData, then runs InitMessage, ProgrammingMessage and EndMessage in
 * that order, stopping at the first that fails. Every outgoing frame passes through WriteComm,
 * which adds a checksum and sends it as ASCII hex; each step then polls for a reply containing
 * ".\r\n". The shared iStato field and a one-shot timer link the waits: loops spin while iStato is
 * WaitRxData, and either a full reply or the timer callback moves it on. The final iStato picks
 * the TYPE_RESULT reported.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.CompilerServices;

namespace PIC32.USBUpgrade
{
    #region Implementation

    /// <summary>
    /// Apart from the constructor, the work runs on the worker thread, plus timer callbacks on a
    /// thread-pool thread; every form update goes through MainForm.Invoke so controls are touched
    /// on the UI thread.
    /// </summary>
    internal class Programmer
    {
        #region Enums

        // Stato della connessione seriale
        private enum StatoConnessione : int
        {
            /// <summary>
            /// Set when a complete reply arrives; each step returns true only if it ends in this
            /// state.
            /// </summary>
            StandBy = 0,
            /// <summary>
            /// Set only by timer_OnTimer, which ends the current wait loop.
            /// </summary>
            Timeout = 1,
            /// <summary>
            /// Every wait loop spins while iStato holds this value, so it must be set before the
            /// frame is sent.
            /// </summary>
            WaitRxData = 2,
            /// <summary>
            /// Set by WriteComm when a write throws, and by ProgrammingMessage on any exception.
            /// </summary>
            Error = 3,
            DeviceError = 4
        }

        #endregion //Enums

        /// <summary>
        /// Written by both the worker thread and the timer callback thread; the wait loops read it
        /// repeatedly to learn when to stop.
        /// </summary>
        StatoConnessione iStato;
        // Form di riferimento
        MainForm MainForm;

        // Timeout
        System.Threading.Timer timer;

        // Dati ricevuti
        StringBuilder sbRisposta;

        /// <summary>
        /// Framed image built by LoadBinData: bytes 0-2 hold the address and bytes 3-5 the data
        /// length, both least significant byte first, and the data follows from offset 6.
        /// </summary>
        public byte[] Buffer;
        /// <summary>
        /// Must hold the raw image before DataProgramming is called; if it is null, LoadBinData
        /// throws and the run ends with TYPE_RESULT.Error.
        /// </summary>
        public byte[] BufferData;

        byte[] buffer;

        // Thread di programmazione
        Thread Tr;

        // Reset dei messaggi di programmazione e lettura
        public bool ResetMessaggi = false;

        #region Important events

        // Delegate
        private ProgEventHandler onProgramming;
        /// <summary>
        /// The Synchronized accessors lock on this instance while handlers are added or removed.
        /// The event is raised on the worker thread, so handlers that touch controls must marshal
        /// to the UI thread themselves.
        /// </summary>
        public event ProgEventHandler OnProgramming
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onProgramming += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onProgramming -= value; }
        }

        #endregion

        public string FileName = "";

        // Costruttore
        public Programmer(MainForm mainForm)
        {
            MainForm = mainForm;
            // Accumulates reply text. WriteComm clears it before each send, so a wait loop only
            // sees the answer to its own frame.
            sbRisposta = new StringBuilder();

            // Avvio del Timer
            timer = new System.Threading.Timer(new TimerCallback(timer_OnTimer));
            // The timer is created disarmed. Each wait arms it as a one-shot with Change(ms, Timeout.Infinite).
            timer.Change(Timeout.Infinite, 1000);
        }

        /// <summary>
        /// Each call starts a new thread. Making it a background thread lets the process exit
        /// without waiting for programming to finish.
        /// </summary>
        public void DataProgramming()
        {
            Tr = new Thread(this.MessageProgramming);
            Tr.IsBackground = true;
            Tr.Start();
        }

        /// <summary>
        /// Turns each pair of hex digits into one byte, for example "2C0100" into 0x2C, 0x01, 0x00.
        /// Integer division means a trailing odd digit is ignored.
        /// </summary>
        byte[] GetArrayFromHex(string hexString)
        {
            byte[] buffer = new byte[hexString.Length / 2];
            for (int i = 0; i < hexString.Length / 2; i++)
            {
                buffer[i] = byte.Parse(hexString.Substring(2 * i, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            return (buffer);
        }

        // Carica i dati dal file di output
        void LoadBinData()
        {
            // Raw data -> size = Buffer.Length
            BinaryReader binReader = new System.IO.BinaryReader(new MemoryStream(BufferData));
            // Six extra bytes at the front hold the header, and the raw data is copied in starting
            // at offset 6.
            Buffer = new byte[BufferData.Length + 6];
            binReader.Read(Buffer, 6, BufferData.Length);
            binReader.Close();

            // Convert data address
            string strHex = string.Format("{0:x6}", 0).ToUpper();
            // Reversing the digit pairs gives little-endian order, which matches how
            // NumeroTotaleMessaggi and ProgrammingMessage read the header back.
            strHex = ("" + strHex[4] + strHex[5] + strHex[2] + strHex[3] + strHex[0] + strHex[1]);
            byte[] data = GetArrayFromHex(strHex);
            data.CopyTo(Buffer, 0);

            // Convert data size
            strHex = string.Format("{0:x6}", BufferData.Length).ToUpper();
            // For example, a length of 300 formats as "00012C". The reorder gives "2C0100", so
            // bytes 3-5 become 0x2C, 0x01, 0x00. Six digits cover lengths up to 24 bits.
            strHex = ("" + strHex[4] + strHex[5] + strHex[2] + strHex[3] + strHex[0] + strHex[1]);
            data = GetArrayFromHex(strHex);
            data.CopyTo(Buffer, 3);
        }

        /// <summary>
        /// Thread di programmazione 
        /// </summary>
        public void MessageProgramming()
        {
            // SetText replaces the status text and AddText appends to it; both are invoked rather
            // than called, so they run on the UI thread.
            DelegateStringParameter spt = new DelegateStringParameter(MainForm.SetText);
            DelegateStringParameter apt = new DelegateStringParameter(MainForm.AddText);

            // Attivazione porta seriale
            try
            {

                MainForm.Invoke(spt, new object[] { "Attendere..." });
                // Nuova disattivazione della porta
                MainForm.SerialPort.Close();
                MainForm.SerialPort.BaudRate = 115200;
                if (!MainForm.SerialPort.IsOpen)
                {
                    MainForm.Invoke(spt, new object[] { "Apertura porta..." }); 
                    MainForm.SerialPort.Open();
                    MainForm.Invoke(apt, new object[] { " fatto!" });
                }
            }
            catch (System.Exception)
            {
                // Execution continues after reporting PortError; the IsOpen check below then skips
                // programming.
                MainForm.Invoke(apt, new object[] { " errore!" });
                if (onProgramming != null)
                    onProgramming(this, new ProgEventArgs(TYPE_EVENT.MessageProgramming, TYPE_RESULT.PortError));
            }


            // Procedura di programmazione
            if (MainForm.SerialPort.IsOpen)
            {
                MainForm.SerialPort.BaudRate = 115200;
                // Drops bytes left over from before the run, so they cannot be mistaken for the
                // first reply.
                MainForm.SerialPort.DiscardInBuffer();
                // Lettura dei dati
                try
                {
                    LoadBinData();

                    // Copia il buffer del file in un buffer temporaneo
                    buffer = new byte[Buffer.Length];
                    Buffer.CopyTo(buffer, 0);
                                        
                    // Invier un piccolo ritardo
                    System.Threading.Thread.Sleep(1000);

                    // Inizio della procedura di programmazione vera e propria
                    if (InitMessage() && ProgrammingMessage() && EndMessage())
                    {
                        MainForm.SerialPort.Close();
                        while (MainForm.SerialPort.IsOpen == true) ;
                        if (onProgramming != null)
                            onProgramming(this, new ProgEventArgs(TYPE_EVENT.MessageProgramming, TYPE_RESULT.Ok));
                        return;
                    }
                    // Se fallisce e il timeout
                    MainForm.SerialPort.Close();
                    while (MainForm.SerialPort.IsOpen == true) ;
                    if (onProgramming != null)
                    {
                        // Error and DeviceError pass through unchanged. Any other state, including
                        // Timeout, is reported as TimeoutError.
                        if (iStato == StatoConnessione.Error)
                            onProgramming(this, new ProgEventArgs(TYPE_EVENT.MessageProgramming,
                                                                    TYPE_RESULT.Error));
                        else if (iStato == StatoConnessione.DeviceError)
                            onProgramming(this, new ProgEventArgs(TYPE_EVENT.MessageProgramming,
                                                                    TYPE_RESULT.DeviceError));
                        else
                            onProgramming(this, new ProgEventArgs(TYPE_EVENT.MessageProgramming,
                                                                    TYPE_RESULT.TimeoutError));
                    }
                }
                catch (System.Exception)
                {
                    // Reached when LoadBinData or a step throws, for example when BufferData is
                    // null.
                    MainForm.SerialPort.Close();
                    MainForm.Invoke(spt, new object[] { "Errore di programmazione!" });
                    if (onProgramming != null)
                        onProgramming(this, new ProgEventArgs(TYPE_EVENT.MessageProgramming, TYPE_RESULT.Error));
                }
            }
        }

        /// <summary>
        /// Invia la stringa di inizio 
        /// </summary>
        bool InitMessage()
        {
            DelegateStringParameter spt = new DelegateStringParameter(MainForm.SetText);
            DelegateStringParameter apt = new DelegateStringParameter(MainForm.AddText);
            if (MainForm.SerialPort.IsOpen == true)
            {
                MainForm.Invoke(spt, new object[] { "Inizio programmazione dati..." });
                iStato = StatoConnessione.WaitRxData;
                // WriteComm replaces the last byte of this frame with the checksum before sending.
                WriteComm(new byte[] { 0x01, 0x00, 0x00, 0x01, 0x03, 0x05, 0x00 });
                // The first reply may take up to 6 s. Each partial chunk that lacks the terminator
                // extends the deadline to 10 s from that moment.
                timer.Change(6000, Timeout.Infinite);
                string strRx;
                // If WriteComm failed, iStato is already Error, so this loop never runs and the
                // method returns false.
                while (iStato == StatoConnessione.WaitRxData)
                {
                    System.Threading.Thread.Sleep(1);
                    if (MainForm.SerialPort.BytesToRead > 0)
                    {
                        // Legge i dati ricevuti
                        strRx = MainForm.SerialPort.ReadExisting();
                        sbRisposta.Append(strRx);
                        if (sbRisposta.ToString().IndexOf(".\r\n") == -1)
                            timer.Change(10000, Timeout.Infinite);
                        else
                        {
                            MainForm.Invoke(apt, new object[] { " fatto!" });
                            iStato = StatoConnessione.StandBy;
                        }
                    }
                }
                // Disattiva il timer
                timer.Change(Timeout.Infinite, 1000);
                if (iStato == StatoConnessione.StandBy)
                    return true;
            }
            return false;
        }

        bool EndMessage()
        {
            DelegateStringParameter spt = new DelegateStringParameter(MainForm.SetText);
            DelegateStringParameter apt = new DelegateStringParameter(MainForm.AddText);
            if (MainForm.SerialPort.IsOpen == true)
            {
                MainForm.Invoke(spt, new object[] { "Fine programmazione dati..." });
                iStato = StatoConnessione.WaitRxData;
                // WriteComm likewise overwrites the last byte of this frame with the checksum.
                WriteComm(new byte[] { 0x01, 0x00, 0x00, 0x01, 0x05, 0x07, 0x00 });
                // Unlike InitMessage, partial replies do not extend the timer here, so the whole
                // reply must arrive within 3 s of sending.
                timer.Change(3000, Timeout.Infinite);
                string strRx;
                while (iStato == StatoConnessione.WaitRxData)
                {
                    System.Threading.Thread.Sleep(1);
                    if (MainForm.SerialPort.BytesToRead > 0)
                    {
                        // Legge i dati ricevuti
                        strRx = MainForm.SerialPort.ReadExisting();
                        sbRisposta.Append(strRx);
                        if (sbRisposta.ToString().IndexOf(".\r\n") != -1)
                        {
                            MainForm.Invoke(apt, new object[] { " fatto!" });
                            iStato = StatoConnessione.StandBy;
                        }
                    }
                }
                // Disattiva il timer
                timer.Change(Timeout.Infinite, 1000);
                if (iStato == StatoConnessione.StandBy)
                    return true;
            }
            return false;
        }

        // Conta il numero di messaggi totali
        int NumeroTotaleMessaggi(byte[] buffer)
        {
            // Walks records, each a 6-byte header plus count data bytes, and counts them. For a
            // 306-byte Buffer holding 300 data bytes: i=0, count=300, n=1, i=306, which passes the
            // upper bound 305, so the result is 1. A header that runs past the end throws, and the
            // result is 0.
            int i = 0; // contatore di posizione messaggio
            int n = 0; // contatore di messaggi
            int count;
            try
            {
                while( i < buffer.GetUpperBound(0) )
                {
                    // Reads the 24-bit length at the same little-endian offsets that LoadBinData
                    // writes.
                    count = (buffer[i + 5] <<16) + (buffer[i + 4] << 8) + buffer[i + 3]; 
                    n++;
                    i += count + 6;
                }
            }
            catch (System.Exception)
            {
                return(0);
            }
            return( n );
        }

        // Programmazione dei messaggi
bool ProgrammingMessage()
{
	DelegateBoolParameter sv = new DelegateBoolParameter( MainForm.SetVisible );
	DelegateIntParameter smv = new DelegateIntParameter( MainForm.SetMaxValue );
	DelegateIntParameter sval = new DelegateIntParameter( MainForm.SetValue );
	DelegateVoidParameter iv = new DelegateVoidParameter( MainForm.IncValue );
	DelegateStringParameter spt = new DelegateStringParameter( MainForm.SetText );
	DelegateStringParameter apt = new DelegateStringParameter( MainForm.AddText );

	if( MainForm.SerialPort.IsOpen == true )
	{
		// Aggiorna l'interfaccia
		MainForm.Invoke( spt, new object[] { "Programmazione dati in corso..." } );
		int n = 0;
		int i = 0;
		// Numero totale di messaggi da programmare
		int totmessaggi = NumeroTotaleMessaggi( Buffer );
		byte[] buf = null;
		try 
		{
			MainForm.Invoke(sv, new object[] { true });
			// Each pass sends one record from Buffer. i advances by count + 6, so the next header
			// is read right after this record's data.
			while( i < Buffer.GetUpperBound(0) ) 
			{
				// Calcolo dell'indirizzo
				int indirizzo = (Buffer[i + 2] << 16) + (Buffer[i + 1] << 8) + Buffer[i];
				// Calcolo del numero di byte da programmare
				int count = (Buffer[i + 5] << 16) + (Buffer[i + 4] << 8) + Buffer[i + 3];
				n++;
		
				// Ritardo per dar modo ai processi secondari di rinfrescarsi
				System.Threading.Thread.Sleep(1);

                // Utilizza un vettore flusso_messaggio per ricevere i dati
                byte[] flusso_messaggio = new byte[count];

                // Copies only this record's data. A header length larger than the bytes that
                // remain makes Array.Copy throw, and the catch below turns that into Error.
                Array.Copy(Buffer, i + 6, flusso_messaggio, 0, flusso_messaggio.Length);

                // Aggiorna l'etichetta
                MainForm.Invoke(spt, new object[] { String.Format("Programmazione dati in corso... {0} / {1}", n.ToString(), totmessaggi.ToString()) });

                // Each frame carries at most 128 data bytes, so its length fits in buf[0].
                int datalen = 128; // numero di bytes inviati per pacchetto
                int messaggio_parz_count = datalen; // numero di bytes da inviare al prossimo 'giro'
                int k = 1; // contatore di passi
                int percentuale = 0; // percentuale fatta
                int j = 0; // contatore di bytes
                int messaggio_count; // numero di passi della progressbar
                // The bar advances once every two chunks. For 300 bytes: 300/128 = 2, then /2 = 1,
                // then +1 = 2 steps.
                messaggio_count = (flusso_messaggio.Length / datalen) / 2 + 1;
                MainForm.Invoke(smv, new object[] { messaggio_count });
                MainForm.Invoke(sval, new object[] { percentuale });

                // Invia per step
                while (j < flusso_messaggio.Length)
                {
                    // Indica che attende una risposta dopo l'invio
                    iStato = StatoConnessione.WaitRxData;

                    // Calcola quanti bytes mancano
                    messaggio_parz_count = (flusso_messaggio.Length - j >= datalen ? datalen : flusso_messaggio.Length - j);
                    // Messaggio mixato da inviare + start flag 
                    buf = new byte[messaggio_parz_count + 6];
                    // Copia il contenuto
                    Array.Copy(flusso_messaggio, j, buf, 5, messaggio_parz_count);
                    // Valorizza il messaggio: lunghezza del pacchetto utile
                    buf[0] = (byte)messaggio_parz_count;
                    // Indirizzo
                    buf[1] = (byte)((j + indirizzo) >> 16);
                    // Splits the chunk address into middle and low bytes. For example, address 0
                    // with j=256 gives buf[1]=0, buf[2]=1, buf[3]=0.
                    int r = (j + indirizzo) % 65536;
                    buf[2] = (byte)(r >> 8);
                    buf[3] = (byte)(r % 256);
                    // Indica il messaggio di programmazione e non di messaggio o altro
                    buf[4] = 0x02;
                    // Termina l'array con uno zero essendo uno dei bytes di errore
                    buf[buf.GetUpperBound(0)] = 0;

                    // Scrive sulla porta (senza conversione)
                    WriteComm(buf);

                    // Inizializzazione del Timer
                    timer.Change(3000, Timeout.Infinite);

                    // Mentre attende una risposta
                    while (iStato == StatoConnessione.WaitRxData)
                    {
                        if (MainForm.SerialPort.BytesToRead > 0)
                        {
                            // Legge i dati ricevuti
                            string strRx = MainForm.SerialPort.ReadExisting();
                            sbRisposta.Append(strRx);
                            if (sbRisposta.ToString().IndexOf(".\r\n") == -1)
                                timer.Change(10000, Timeout.Infinite);
                            else
                                iStato = StatoConnessione.StandBy;
                        }
                    }

                    // Leaves the chunk loop with the failing state intact. The check after the
                    // loop then stops the record loop, and the state flows back to
                    // MessageProgramming.
                    if (iStato != StatoConnessione.StandBy)
                        break;

                    // Controllo dell'incremento
                    if (k / 2 != percentuale)
                    {
                        percentuale = k / 2;
                        MainForm.Invoke(iv);
                    }

                    // Passi
                    k++;
                    // Incremento 
                    j += messaggio_parz_count;

                    // Aggiorna la label
                    MainForm.Invoke(spt, new object[] { String.Format("Programmazione dati in corso... {0} / {1} [{2}]", n.ToString(), totmessaggi.ToString(), k.ToString()) });
                }
                // Se il messaggio non e' stato trasmesso correttamente
                if (iStato != StatoConnessione.StandBy)
                    break;
                // Incremento
                i += count + 6;

                // Incremento della progressbar
                MainForm.Invoke(sval, new object[] { messaggio_count });
			}
		}
		catch (System.Exception)
		{
			// Any exception, including a failed Invoke, becomes Error. MessageProgramming reports
			// that as TYPE_RESULT.Error.
			iStato = StatoConnessione.Error;
		}
		// Disattiva il timer
		timer.Change(Timeout.Infinite, 1000);

		// Success 
		if( iStato == StatoConnessione.StandBy )
		{
			MainForm.Invoke(apt, new object[] { " fatto!" });
			return true;
		}
	}
	return(false);
}

        // Converte la stringa in byte
        void ConvertToByte(string text, byte[] buffer, int pos, int len)
        {
            // Parses len hex pairs from the start of text into buffer starting at pos. Text that
            // is too short leaves the buffer untouched.
            if (text.Length < 2 * len)
                return;

            for (int i = 0; i < len; i++)
                buffer[pos + i] = byte.Parse(text.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);

            return;
        }

        /// <summary>
        /// Scrive nel canale di comunicazione 
        /// </summary>
        string WriteComm(byte[] b)
        {
            // Clearing the reply here, before the send, means any reply arriving afterwards is the
            // answer to this frame.
            if (sbRisposta.Length > 0)
                sbRisposta.Remove(0, sbRisposta.Length);
            try
            {
                StringBuilder sb = new StringBuilder(":");

                // Calcola l'ultimo Byte come il 256esimo complemento delle somme precedenti
                int n = 0;
                // Sums every byte except the last modulo 256. The array is changed in place, so
                // the caller's last byte is overwritten.
                for (int i = 0; i < b.Length - 1; i++)
                {
                    n += b[i];
                    n %= 256;
                }
                // Ultimo Byte
                b[b.Length - 1] = (byte)(256 - n);

                // Conversione dei dati da trasmettere
                for (int i = 0; i < b.Length; i++)
                {
                    // Each byte is sent as two uppercase hex digits after the leading colon, so
                    // 0x10, 0x20, 0xD0 goes out as ":1020D0".
                    string strMess = string.Format("{0:x2}", b[i]);
                    sb.Append(strMess.ToUpper());
                }

                // Scrive sul canale
                MainForm.SerialPort.Write(sb.ToString());
                return sb.ToString();
            }
            catch (System.Exception)
            {
                // Callers set WaitRxData before calling, so this Error makes their wait loop exit
                // at once with a failure.
                iStato = StatoConnessione.Error;
                return null;
            }
        }

        /// <summary>
        /// Callback del Timer
        /// </summary>
        void timer_OnTimer(Object state)
        {
            // Runs on a thread-pool thread. It disarms the timer and sets Timeout, which ends
            // whichever wait loop is running.
            timer.Change(Timeout.Infinite, 1000);
            iStato = StatoConnessione.Timeout;
        }

    }

    #endregion //Implementation

    #region Args and Delegates

    ///<summary>
    /// Argomenti dell'evento
    ///</summary>
    public class ProgEventArgs : EventArgs
    {
        private string m_Description;
        private TYPE_EVENT m_TypeEvent;
        private TYPE_RESULT m_TypeResult;

        public ProgEventArgs(TYPE_EVENT type_event, TYPE_RESULT type_result, string description)
        {
            m_TypeEvent = type_event;
            m_Description = description;
            m_TypeResult = type_result;
        }

        /// <summary>
        /// Every event raised by Programmer uses this overload, so Description is the empty string
        /// there.
        /// </summary>
        public ProgEventArgs(TYPE_EVENT type_event, TYPE_RESULT type_result)
        {
            m_TypeEvent = type_event;
            m_TypeResult = type_result;
            m_Description = "";
        }

        /// <summary>
        /// Tipo dell'evento lanciato
        /// </summary>
        public TYPE_EVENT TypeEvent
        {
            get { return m_TypeEvent; }
        }

        /// <summary>
        /// Risultato ottenuto
        /// </summary>
        public TYPE_RESULT TypeResult
        {
            get { return m_TypeResult; }
        }

        /// <summary>
        /// Descrizione dell'errore
        /// </summary>
        public string Description
        {
            get { return m_Description; }
        }
    }

    /// <summary>
    /// These signatures match the MainForm methods that Programmer passes to Control.Invoke.
    /// </summary>
    public delegate void DelegateBoolIntParameter(bool bParam, int iParam);
    public delegate void DelegateBoolParameter(bool bParam);
    public delegate void DelegateByteParameter(byte bParam);
    public delegate void DelegateIntParameter(int iParam);
    public delegate void DelegateStringParameter(string strParam);
    public delegate void DelegateVoidParameter();

    ///<summary>
    /// Delegate di evento
    ///</summary>
    public delegate void ProgEventHandler(Object sender, ProgEventArgs e);

    #endregion Args and Delegates

    /// <summary>
    /// Programmer raises events only with MessageProgramming.
    /// </summary>
    public enum TYPE_EVENT
    {
        ReadDevice,
        Programming,
        Reading,
        MessageProgramming,
        MessageRecording,
        LanguageVerify,
        RemoteProgramming,
        ClkReading,
        ClkProgramming,
        ReadLanguage
    }

    /// <summary>
    /// MessageProgramming derives these values from iStato, or uses PortError when the port fails
    /// to open.
    /// </summary>
    public enum TYPE_RESULT
    {
        PortError = 0,		// Errore di apertura della porta seriale
        TimeoutError = 1,	// Errore di Timeout
        Error = 2,			// Eccezione durante la comunicazione
        DeviceError = 3,	// Errore ricevuto dalla device	        
        Ok = 4				// Messaggio ricevuto correttamente
    }
}
