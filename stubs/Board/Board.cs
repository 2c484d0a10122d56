// Stand-in per il bootloader della scheda PIC32: non e' la scheda, ne riproduce solo il protocollo
// seriale su un'estremita' di una coppia di pseudo-terminali.
// Uso: mono Board.exe <porta> <file immagine>
using System;
using System.IO;
using System.IO.Ports;

namespace PIC32.USBUpgrade.Stubs
{
    class Board
    {
        static void Main(string[] args)
        {
            SerialPort porta = new SerialPort(args[0], 115200);
            porta.Open();
            // Immagine della memoria programmata
            byte[] immagine = new byte[0];

            while (true)
            {
                // Un frame inizia con ':', poi due cifre esadecimali per byte:
                // lunghezza L, indirizzo (3 byte), tipo, L byte di dati, checksum
                if (porta.ReadByte() != ':')
                    continue;
                byte[] frame = new byte[] { LeggiByte(porta) };
                Array.Resize(ref frame, frame[0] + 6);
                int somma = frame[0];
                for (int i = 1; i < frame.Length; i++)
                {
                    frame[i] = LeggiByte(porta);
                    somma += frame[i];
                }
                int indirizzo = (frame[1] << 16) + (frame[2] << 8) + frame[3];
                Console.WriteLine("tipo {0:X2} indirizzo {1:X6} lunghezza {2}", frame[4], indirizzo, frame[0]);

                // Un frame errato non riceve risposta
                if (somma % 256 != 0)
                    continue;
                switch (frame[4])
                {
                    case 0x03:
                        immagine = new byte[0];
                        break;
                    case 0x02:
                        if (immagine.Length < indirizzo + frame[0])
                            Array.Resize(ref immagine, indirizzo + frame[0]);
                        Array.Copy(frame, 5, immagine, indirizzo, frame[0]);
                        break;
                    case 0x05:
                        File.WriteAllBytes(args[1], immagine);
                        break;
                }
                porta.Write(".\r\n");
            }
        }

        // Legge un byte scritto come due cifre esadecimali
        static byte LeggiByte(SerialPort porta)
        {
            return Convert.ToByte("" + (char)porta.ReadByte() + (char)porta.ReadByte(), 16);
        }
    }
}
