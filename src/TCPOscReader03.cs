/*
 * Downloads oscillogram records from a remote device over TCP port 5003 or from a flash drive,
 * converts each into a .gra text file named by its timestamp under the osc folder, and lists those
 * files for viewing. A 10 ms UI timer drives the network work. It starts a background reconnect
 * whenever the client is down, then steps integer-state machines that first fetch the device's
 * ring-buffer index with @FC. They then exchange 8-byte @READ and @NEXT commands, appending each
 * received chunk to a raw file until an @END reply arrives. A 1 ms timer counts the shared
 * ethTimeout down, so a stalled exchange is retried from its request state. The buttons either arm
 * these states or run the flash import and template generation directly, and a folder rescan
 * rebuilds the list sorted by the time in each file name.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

namespace TCPOscReader03
{

    public partial class TCPOscReader03 : Form
    {
        //Конфигурация сервера
        int TCP_port = 5003;
        /// <summary>
        /// Assigned by the Reconnect worker thread and also on the UI thread when a read times out;
        /// closing it at a timeout leaves Connected false, so the next tick starts a new Reconnect.
        /// </summary>
        public TcpClient client;
        /// <summary>
        /// Stream of the current client; every command and reply goes through it, so it changes
        /// whenever client is recreated.
        /// </summary>
        public NetworkStream stream;

        /// <summary>
        /// Gates the osc folder rescan at the end of each tick. It starts true so the first tick
        /// fills the list, each rescan clears it, and only a finished download sets it again.
        /// </summary>
        bool AllOscillReadOk = true;

        //Счетчики для нескольких этапов(команд) чтения/удаления осциллограмм
        int ReadOscilCount;
        int ReadOscil;
        /// <summary>
        /// Same states as ReadOscil, used to fetch the record at fileCounter and keep it under its
        /// three-digit raw name without conversion.
        /// </summary>
        int ReadLastOscil_s;
        int DelOscil;
        /// <summary>
        /// True once Reconnect has opened the client; all command sending in the tick is skipped
        /// while it is false.
        /// </summary>
        bool connectionOpen;
        /// <summary>
        /// Shared watchdog counted in timeoutTimer ticks. Each send or received reply re-arms it to
        /// 100, and -1 means disarmed. It is exactly 0 only between two timeoutTimer ticks, which
        /// is when the tick's final timeout block fires. The per-state checks use &lt;= 0, so a
        /// count that has already dropped to -1 still triggers them.
        /// </summary>
        int ethTimeout = -1;

        byte[] data;
        /// <summary>
        /// Receive buffer; each Read takes at most 8 bytes, which matches the command size and the
        /// chunk size appended to the raw file.
        /// </summary>
        byte[] data_in;
        byte[] data_in1;

        int fileCounter;
        /// <summary>
        /// Number of the record being requested. Read-all walks it down from fileCounter to 1,
        /// wraps to 100, then walks down to fileCounter+1. With fileCounter 3 the order is 3, 2, 1,
        /// 100, 99 ... 4, covering 100 slots, unless interruptedExit stops the walk earlier.
        /// </summary>
        int fileIndex;

        FileStream sw;

        /// <summary>
        /// Number of entries in the osc folder at the last rescan that rebuilt the list.
        /// </summary>
        int flCount;

        /// <summary>
        /// Worker running Reconnect, so the blocking TcpClient connect stays off the UI thread; it
        /// is aborted when the form closes.
        /// </summary>
        Thread thrd;
        /// <summary>
        /// True while a Reconnect thread is in flight, so the tick does not start a second one;
        /// Reconnect clears it on success and on failure.
        /// </summary>
        bool f_Reconnect;
        /// <summary>
        /// False during the first descent from fileCounter to 1 and true after fileIndex wraps to
        /// 100; only then can reaching fileCounter+1 end the walk.
        /// </summary>
        bool firstPassageIsTerminate;
        /// <summary>
        /// Set when a finished record is an unwritten template slot or its timestamped .gra already
        /// exists locally; the walk stops at that record.
        /// </summary>
        bool interruptedExit;

        private System.ComponentModel.IContainer components;    // Required designer variable.
        
        /// <summary>
        /// Builds the designer controls, then the fixed-size buffers that the tick's command
        /// exchanges reuse on every send and read.
        /// </summary>
        public TCPOscReader03()
        {
            // Required designer method line.
            InitializeComponent();

            data = new byte[8];
            data_in = new byte[8];
            data_in1 = new byte[512];
        }

        private void TCPOscReader_Load(object sender, EventArgs e)
        {
            // Shows the first address that DNS returns for this machine's name in the
            // local-address label.
            TCPAddress.Text = Convert.ToString(Dns.GetHostAddresses(Environment.MachineName)[0]);
        }

        //обработка события нажатия кнопки ПРОЧИТАТЬ ВСЕ ОСЦИЛОГРАММЫ
        private void ReadAllOscil_Click(object sender, EventArgs e)
        {
            //удаляем Listbox 
            if (Directory.Exists(@"osc"))
            {
                // The list is emptied so that the rescan after the download sees a count mismatch
                // and refills it from the folder.
                Oscils.Items.Clear();
            }

            //чтение всех осциллограмм
            fileIndex = 1;

            // Restarts the index query. The read-all state armed next only runs once the @FC reply
            // sets ReadOscilCount back to 0, and at that point fileIndex is replaced by
            // fileCounter.
            ReadOscilCount = 1;
            ReadOscil = 1;

            log.Items.Add("Команда ПРОЧИТАТЬ ВСЕ ОСЦИЛЛОГРАММЫ");
        }

        /// <summary>
        /// Counts ethTimeout down by one per tick and stops at -1: armed at 100, it reaches 0 after
        /// 100 ticks and -1 on the next.
        /// </summary>
        private void timeoutTimer_Tick(object sender, EventArgs e)
        {
            if (ethTimeout >= 0)
            {
                ethTimeout--;
            }
        }

        /// <summary>
        /// Runs on thrd. The TcpClient constructor connects synchronously, which is why it is kept
        /// off the UI thread. NoDelay sends each 8-byte command at once instead of holding it to
        /// combine with later writes. Both outcomes clear f_Reconnect, so the tick can try again.
        /// </summary>
        private void Reconnect()
        {
            try
            {
                client = new TcpClient(IPAddressRemote.Text, TCP_port);
		        client.NoDelay = true;
                stream = client.GetStream();
                connectionOpen = true;
                f_Reconnect = false;
            }
            catch (Exception)
            {
                connectionOpen = false;
                f_Reconnect = false;
            }
        }

        /// <summary>
        /// Runs every 10 ms on the UI thread and carries all network work. It keeps a connection
        /// open, then advances the count, read-all, read-last and delete machines in that order.
        /// After that it keeps the log scrolled, rescans the osc folder after a finished download,
        /// and finally handles an expired watchdog.
        /// </summary>
        private void periodicTimer_Tick(object sender, EventArgs e)
        {
            // Sample values are parsed and printed with this format, so '.' is the decimal
            // separator whatever the system culture; the group separator is set to '.' as well.
            NumberFormatInfo fb = new NumberFormatInfo();
            fb.NumberGroupSeparator = ".";


            try
            {
                // Only one reconnect attempt runs at a time. A new one starts when there is no
                // client yet or the last socket operation left it disconnected.
                if (!f_Reconnect)
                {
                    if ((client == null) || (!client.Connected))
                    {
                        connectionOpen = false;

                        thrd = new Thread(Reconnect);
                        f_Reconnect = true;
                        thrd.Start();
                    }
                }
            }
            catch (Exception)
            {
                connectionOpen = false;
            }
            
            if (connectionOpen)
            {
                label1.Text = "Соединение установлено";
            }
            else
            {
                label1.Text = "Соединение не установлено";
            }

            //чтение всех осциллограмм
            if (connectionOpen)
            {
                // Index query: 1 sends '@FC' padded with spaces to 8 bytes, 2 waits for the reply,
                // and 0 means fileCounter is known so the read machines may run. A failed write
                // stays in state 1, so the next tick resends.
                switch (ReadOscilCount)
                {
                    case 1:
                        if (connectionOpen)
                        {
                            ethTimeout = 100;

                            data[0] = Convert.ToByte('@');
                            data[1] = Convert.ToByte('F');
                            data[2] = Convert.ToByte('C');
                            data[3] = Convert.ToByte(' ');
                            data[4] = Convert.ToByte(' ');
                            data[5] = Convert.ToByte(' ');
                            data[6] = Convert.ToByte(' ');
                            data[7] = Convert.ToByte(' ');

                            try
                            {
                                stream.Write(data, 0, data.Length);
                                ReadOscilCount = 2;
                            }
                            catch (System.IO.IOException)
                            {
                            }
                        }
                        break;

                    case 2:
                        if (stream.DataAvailable)
                        {
                            ethTimeout = 100;
                            stream.Read(data_in, 0, data.Length);
                            // The reply must echo '@FC', and bytes 3 to 5 then carry the index
                            // digits; any other reply is dropped and the state keeps waiting.
                            if ((data_in[0] == Convert.ToSByte('@'))
                                && (data_in[1] == Convert.ToSByte('F'))
                                && (data_in[2] == Convert.ToSByte('C')))
                            {
                                fileCounter = data_in[3] * 100 + data_in[4] * 10 + data_in[5];
                                // Setting 0 lets the read-all machine below start in this same
                                // tick.
                                ReadOscilCount = 0;

                                //счетчик осциллограмм для чтения - проинициализировали до максимально возможного значения
                                fileIndex = fileCounter;
                                // Both walk flags are reset, so each download starts a fresh
                                // descent from index fileCounter.
                                firstPassageIsTerminate = false;
                                interruptedExit = false;
                                log.Items.Add("Индекс кольцевого буфера прочитан");
                                // The index has arrived, so the watchdog is disarmed until the
                                // next send.
                                ethTimeout = -1;
                            }
                        }
                        break;
                    case 0:
                        break;
                }

                if (ReadOscilCount == 0)
                {
                    switch (ReadOscil)
                    {
                        case 0:
                            break;

                        case 1:
                            //если файлы есть на осциллографе
                            if (fileCounter > 0)
                            {
                                if (!connectionOpen) break;

                                ethTimeout = 100;

                                data[0] = Convert.ToByte('@');
                                data[1] = Convert.ToByte('R');
                                data[2] = Convert.ToByte('E');
                                data[3] = Convert.ToByte('A');
                                data[4] = Convert.ToByte('D');
                                // The index is sent as three digit values: 47 gives 0, then
                                // 47/10-0 = 4, then 47-0-40 = 7; 100 gives 1, 0, 0.
                                data[5] = Convert.ToByte(fileIndex / 100);
                                data[6] = Convert.ToByte(fileIndex / 10 - data[5] * 10);
                                data[7] = Convert.ToByte(fileIndex - data[5] * 100 - data[6] * 10);
                                try
                                {
                                    stream.Write(data, 0, data.Length);
                                    ReadOscil = 2;
                                }
                                catch (System.IO.IOException)
                                {
                                }
                            }
                            else
                            {
                                // An index of 0 means the device reports no records, so read-all
                                // ends here.
                                log.Items.Add("Нет осциллограмм");
                                ethTimeout = -1;
                                ReadOscil = 0;
                            }
                            break;
                        case 2:
                            // No echo came before the watchdog ran out. The UI thread reconnects
                            // synchronously and returns to state 1, so the same fileIndex is
                            // requested again; if the connect fails, state 1 retries on a later
                            // tick.
                            if (ethTimeout <= 0)
                            {
                                client.Close();
                                ReadOscil = 1;
                                try
                                {
                                    client = new TcpClient(IPAddressRemote.Text, TCP_port);
                                    stream = client.GetStream();
                                }
                                catch (SocketException)
                                {
                                    break;
                                }
                            }

                            if (stream.DataAvailable)
                            {
                                ethTimeout = 100;

                                stream.Read(data_in, 0, data.Length);
                                if ((data_in[0] == Convert.ToSByte('@'))
                                    && (data_in[1] == Convert.ToSByte('R'))
                                    && (data_in[2] == Convert.ToSByte('E'))
                                    && (data_in[3] == Convert.ToSByte('A'))
                                    && (data_in[4] == Convert.ToSByte('D')))
                                {
                                    // The raw file is named from the echoed request digits, for
                                    // example osc/047.gra for index 47. An existing file of that
                                    // name is truncated; otherwise a new one is created.
                                    if (File.Exists(@"osc/"
                                        + Convert.ToString(data[5])
                                        + Convert.ToString(data[6])
                                        + Convert.ToString(data[7]) + ".gra"))
                                    {
                                        if (sw != null)
                                        {
                                            sw.Close();
                                        }

                                        sw = File.Open(@"osc/"
                                            + Convert.ToString(data[5])
                                            + Convert.ToString(data[6])
                                            + Convert.ToString(data[7]) + ".gra", FileMode.Truncate);
                                    }
                                    else
                                    {
                                        sw = File.Open(@"osc/"
                                            + Convert.ToString(data[5])
                                            + Convert.ToString(data[6])
                                            + Convert.ToString(data[7]) + ".gra", FileMode.Create);
                                    }
                                    // State 4 asks for the first chunk on the next tick.
                                    ReadOscil = 4;
                                }
                            }
                            break;

                        case 3:
                            // A chunk did not arrive in time, so the partial raw file is closed
                            // and the record is requested again from state 1.
                            if (ethTimeout <= 0) 
                            {
                                sw.Close();
                                ReadOscil = 1;
                            }
                            // Drains every pending read in this tick; each read is either an
                            // '@END' marker or up to 8 data bytes for the raw file.
                            while (stream.DataAvailable)
                            {
                                ethTimeout = 100;
                                int countBytes = stream.Read(data_in, 0, 8);
                                // Only the first four bytes are compared to detect the end marker.
                                if ((data_in[0] == Convert.ToSByte('@'))
                                    && (data_in[1] == Convert.ToSByte('E'))
                                    && (data_in[2] == Convert.ToSByte('N'))
                                    && (data_in[3] == Convert.ToSByte('D')))
                                {
                                    // The raw file's path and folder are kept before closing,
                                    // because the converted file is written beside it.
                                    string name = sw.Name;
                                    string dir = Path.GetDirectoryName(name);

                                    sw.Close();

                                    StreamReader sr = File.OpenText(name);

                                    string s = sr.ReadLine();
                                    // An empty record is discarded and the walk continues.
                                    if (s == null)
                                    {
                                        sr.Close();
                                        File.Delete(name);
                                    }
                                    else
                                    {
                                        // The first line still holds a template header like the
                                        // one GenFlashFilesBtn_Click writes, so the slot was never
                                        // filled; the file is discarded and the walk stops.
                                        if (s.Contains("HH:MM"))
                                        {
                                            sr.Close();
                                            File.Delete(name);
                                            interruptedExit = true;

                                        }
                                        else
                                        {
                                            try
                                            {
                                                // Index 12 skips the 12-character '##TimeStamp '
                                                // prefix. The rest, 'hh:mm:ss-DD.MM.YY', becomes
                                                // 'hh_mm_ss#DD_MM_YY.gra' in the same folder, which
                                                // is the name pattern the folder rescan parses.
                                                s = s.Substring(12);
                                                s = s.Replace(':', '_');
                                                s = s.Replace('.', '_');
                                                s = s.Replace('-', '#');
                                                s = dir + @"\" + s + ".gra";

                                                sr.Close();

                                                // A record already converted under this timestamp is
                                                // not rewritten; the raw copy is deleted and the
                                                // walk stops here.
                                                if (File.Exists(s))
                                                {
                                                    File.Delete(name);
                                                    interruptedExit = true;
                                                }
                                                else
                                                {

                                                    var allLines = File.ReadAllLines(name);

                                                    // The array is one line shorter than the input to
                                                    // leave out the #MUL line; every other line is
                                                    // copied or converted one to one.
                                                    var createLines = new string[allLines.Length - 1];

                                                    bool endMutiplier = false;
                                                    int lng = 0;
                                                    double[] mul = new double[1];

                                                    int j = 0;
                                                    for (int i = 0; i < allLines.Length; i++)
                                                    {
                                                        // Header mode keeps lines that contain '#'
                                                        // unchanged. The first line without '#' ends it, and
                                                        // that line and every line after it are treated as
                                                        // data.
                                                        if (!endMutiplier)
                                                        {
                                                            if (!allLines[i].Contains("#"))
                                                            {
                                                                endMutiplier = true;
                                                            }
                                                            else
                                                            {
                                                                if (allLines[i].Contains("#MUL"))
                                                                {
                                                                    // Substring(5) skips '#MUL' and the separator after
                                                                    // it; the rest are tab-separated multipliers, one
                                                                    // per column.
                                                                    string[] ss = allLines[i].Substring(5).Split('\t');
                                                                    lng = ss.Length;

                                                                    mul = new double[lng];
                                                                    for (int k = 0; k < lng; k++)
                                                                    {
                                                                        mul[k] = Convert.ToDouble(ss[k], fb);
                                                                    }

                                                                    // The #MUL line itself is not written to the output.
                                                                    continue;
                                                                }
                                                                createLines[j] = allLines[i];
                                                                j++;
                                                                continue;
                                                            }
                                                        }
                                                        // Only the first lng columns are kept, each
                                                        // multiplied by its factor and printed with three
                                                        // decimals plus a trailing tab. Factors 0.5 and 2
                                                        // turn '10\t3' into '5.000\t6.000\t'. With no #MUL
                                                        // line, lng stays 0 and every data line becomes
                                                        // empty.
                                                        string[] nn = allLines[i].Split('\t');
                                                        string sn = "";
                                                        for (int l = 0; l < lng; l++)
                                                        {
                                                            sn += (Convert.ToDouble(nn[l], fb) * mul[l]).ToString("F3", fb);
                                                            sn += '\t';
                                                        }
                                                        createLines[j] = sn;
                                                        j++;
                                                    }

                                                    // The converted copy takes the timestamp name and
                                                    // the raw file is removed.
                                                    File.WriteAllLines(s, createLines);

                                                    File.Delete(name);
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                // Any parse, index or file error drops the raw file
                                                // and logs the record number; interruptedExit stays
                                                // unset, so the walk goes on as for a good record.
                                                sr.Close();
                                                File.Delete(name);
                                                log.Items.Add("Ошибка преобразования осциллограммы №" + Convert.ToString(fileIndex));
                                            }
                                        }
                                    }

                                    // Walk decision after each record, traced with fileCounter 3.
                                    // interruptedExit ends the walk at once. Index 1 on the first
                                    // descent wraps to 100, and other first-descent indices step
                                    // down. Index 4, which is fileCounter+1, ends the walk on the
                                    // second descent, and other second-descent indices step down.
                                    if (interruptedExit)
                                    {
                                        ReadOscil = 0;

                                        log.Items.Add("Все осциллограммы прочитаны");
                                        ethTimeout = -1;
                                        // Lets the next tick rescan the osc folder and refresh the
                                        // list.
                                        AllOscillReadOk = true;

                                        // break leaves the read loop, so any bytes still pending
                                        // stay in the stream for the next tick.
                                        break;
                                    }
                                    else if ((fileIndex == 1) && (firstPassageIsTerminate == false))
                                    {
                                        log.Items.Add("Прочитана осциллограмма №" + Convert.ToString(fileIndex));
                                        ReadOscil = 1;
                                        fileIndex = 100;
                                        firstPassageIsTerminate = true;
                                        break;
                                    }
                                    else if (firstPassageIsTerminate == false)
                                    {
                                        log.Items.Add("Прочитана осциллограмма №" + Convert.ToString(fileIndex));
                                        ReadOscil = 1;
                                        fileIndex--;
                                        break;
                                    }
                                    else if (fileIndex == (fileCounter + 1))
                                    {
                                        ReadOscil = 0;

                                        log.Items.Add("Прочитана осциллограмма №" + Convert.ToString(fileIndex));
                                        log.Items.Add("Все осциллограммы прочитаны");
                                        ethTimeout = -1;
                                        AllOscillReadOk = true;

                                        break;
                                    }
                                    else
                                    {
                                        log.Items.Add("Прочитана осциллограмма №" + Convert.ToString(fileIndex));
                                        ReadOscil = 1;
                                        fileIndex--;
                                        break;
                                    }
                                }
                                // A data chunk is appended to the raw file and state 4 requests
                                // the next one; the loop keeps reading while more bytes are
                                // already buffered.
                                sw.Write(data_in, 0, countBytes);
                                ReadOscil = 4;
                            }
                            break;
                        case 4:
                            // '@NEXTNXT' asks for the next chunk; if the write fails, the record
                            // restarts from state 1.
                            ethTimeout = 100;
                            data[0] = Convert.ToByte('@');
                            data[1] = Convert.ToByte('N');
                            data[2] = Convert.ToByte('E');
                            data[3] = Convert.ToByte('X');
                            data[4] = Convert.ToByte('T');
                            data[5] = Convert.ToByte('N');
                            data[6] = Convert.ToByte('X');
                            data[7] = Convert.ToByte('T');
                            try
                            {
                                stream.Write(data, 0, data.Length);
                                ReadOscil = 3;
                            }
                            catch (System.IO.IOException)
                            {
                                ReadOscil = 1;
                            }
                            break;
                    }
                }

                //чтение последней осциллограммы
                if (ReadOscilCount == 0)
                {
                    // Read-last uses the same exchange as read-all, but state 1 always targets
                    // fileCounter. The record stays in its raw three-digit file without
                    // conversion, so the folder rescan, which lists only timestamp names, does not
                    // show it.
                    switch (ReadLastOscil_s)
                    {
                        case 0:
                            break;

                        case 1:
                            fileIndex = fileCounter;

                            //если файлы есть на осциллографе
                            if (fileCounter > 0)
                            {
                                if (!connectionOpen) break;

                                ethTimeout = 100;

                                data[0] = Convert.ToByte('@');
                                data[1] = Convert.ToByte('R');
                                data[2] = Convert.ToByte('E');
                                data[3] = Convert.ToByte('A');
                                data[4] = Convert.ToByte('D');
                                data[5] = Convert.ToByte(fileIndex / 100);
                                data[6] = Convert.ToByte(fileIndex / 10 - data[5] * 10);
                                data[7] = Convert.ToByte(fileIndex - data[5] * 100 - data[6] * 10);
                                try
                                {
                                    stream.Write(data, 0, data.Length);
                                    ReadLastOscil_s = 2;
                                }
                                catch (System.IO.IOException)
                                {
                                }
                            }
                            else
                            {
                                log.Items.Add("Нет осциллограмм");
                                ethTimeout = -1;
                                ReadLastOscil_s = 0;
                            }
                            break;
                        case 2:
                            // The timeout retry applies only while fileIndex is below fileCounter.
                            if ((fileIndex < fileCounter) && (ethTimeout <= 0))
                            {
                                client.Close();
                                ReadLastOscil_s = 1;
                                try
                                {
                                    client = new TcpClient(IPAddressRemote.Text, TCP_port);
                                    stream = client.GetStream();
                                }
                                catch (SocketException)
                                {
                                    break;
                                }
                            }

                            if (stream.DataAvailable)
                            {
                                ethTimeout = 100;

                                stream.Read(data_in, 0, data.Length);
                                if ((data_in[0] == Convert.ToSByte('@'))
                                    && (data_in[1] == Convert.ToSByte('R'))
                                    && (data_in[2] == Convert.ToSByte('E'))
                                    && (data_in[3] == Convert.ToSByte('A'))
                                    && (data_in[4] == Convert.ToSByte('D')))
                                {
                                    if (File.Exists(@"osc/"
                                        + Convert.ToString(data[5])
                                        + Convert.ToString(data[6])
                                        + Convert.ToString(data[7]) + ".gra"))
                                    {
                                        if (sw != null)
                                        {
                                            sw.Close();
                                        }

                                        sw = File.Open(@"osc/"
                                            + Convert.ToString(data[5])
                                            + Convert.ToString(data[6])
                                            + Convert.ToString(data[7]) + ".gra", FileMode.Truncate);
                                    }
                                    else
                                    {
                                        sw = File.Open(@"osc/"
                                            + Convert.ToString(data[5])
                                            + Convert.ToString(data[6])
                                            + Convert.ToString(data[7]) + ".gra", FileMode.Create);
                                    }
                                    ReadLastOscil_s = 4;
                                }
                            }
                            break;

                        case 3:
                            if (fileIndex < fileCounter)
                            {
                                if (ethTimeout <= 0) 
                                {
                                    sw.Close();
                                    ReadLastOscil_s = 1;
                                }
                            }
                            while (stream.DataAvailable)
                            {
                                ethTimeout = 100;
                                int countBytes = stream.Read(data_in, 0, 8);
                                if ((data_in[0] == Convert.ToSByte('@'))
                                    && (data_in[1] == Convert.ToSByte('E'))
                                    && (data_in[2] == Convert.ToSByte('N'))
                                    && (data_in[3] == Convert.ToSByte('D')))
                                {
                                    sw.Close();

                                    // When the received record is fileCounter, the machine goes
                                    // idle; otherwise fileIndex steps up and state 1 requests
                                    // again.
                                    if (fileIndex == fileCounter)
                                    {
                                        ReadLastOscil_s = 0;

                                        log.Items.Add("Прочитана осциллограмма №" + Convert.ToString(fileIndex));
                                        ethTimeout = -1;

                                        break;
                                    }
                                    else
                                    {
                                        fileIndex++;

                                        log.Items.Add("Прочитана осциллограмма №" + Convert.ToString(fileIndex - 1));
                                        ReadLastOscil_s = 1;

                                        break;
                                    }
                                }
                                sw.Write(data_in, 0, countBytes);
                                ReadLastOscil_s = 4;
                            }
                            break;

                        case 4:
                            ethTimeout = 100;
                            data[0] = Convert.ToByte('@');
                            data[1] = Convert.ToByte('N');
                            data[2] = Convert.ToByte('E');
                            data[3] = Convert.ToByte('X');
                            data[4] = Convert.ToByte('T');
                            data[5] = Convert.ToByte('N');
                            data[6] = Convert.ToByte('X');
                            data[7] = Convert.ToByte('T');
                            try
                            {
                                stream.Write(data, 0, data.Length);
                                ReadLastOscil_s = 3;
                            }
                            catch (System.IO.IOException)
                            {
                                ReadLastOscil_s = 1;
                            }
                            break;
                    }
                }

                //удаление осциллограмм
                switch (DelOscil)
                {
                    case 0:
                        break;

                    // Sends '@DELL' padded to 8 bytes; a failed write stays in state 1 for the
                    // next tick.
                    case 1:
                        if (!connectionOpen) break;

                        ethTimeout = 100;

                        data[0] = Convert.ToByte('@');
                        data[1] = Convert.ToByte('D');
                        data[2] = Convert.ToByte('E');
                        data[3] = Convert.ToByte('L');
                        data[4] = Convert.ToByte('L');
                        data[5] = Convert.ToByte(' ');
                        data[6] = Convert.ToByte(' ');
                        data[7] = Convert.ToByte(' ');
                        try
                        {
                            stream.Write(data, 0, data.Length);
                            DelOscil = 2;
                        }
                        catch (System.IO.IOException)
                        {
                        }
                        break;
                    case 2:
                        // Any reply counts as confirmation; its bytes are not checked.
                        if (stream.DataAvailable)
                        {
                            ethTimeout = 100;
                            stream.Read(data_in, 0, data.Length);

                            DelOscil = 0;

                            log.Items.Add("Осциллограммы удалены");
                        }
                        break;
                }
            }

            // Keeps the newest log line selected so the list scrolls to it; with an empty log this
            // sets -1, meaning no selection.
            log.SelectedIndex = log.Items.Count - 1;
            
            //проверяем появились ли новые осциллограммы
            if (Directory.Exists(@"osc"))
            {
                // Rescans only after a finished download, or on the first tick, and rebuilds only
                // when the file count differs from the list.
                if (AllOscillReadOk)
                {
                    AllOscillReadOk = false;
                    var files = Directory.GetFiles("osc");

                    if (files.Length != Oscils.Items.Count)
                    {
                        flCount = files.Length;

                        // Keyed by timestamp, so the list comes out oldest first; each accepted
                        // name maps to exactly one timestamp, so keys cannot collide.
                        SortedList<DateTime, String> sortedFiles = new SortedList<DateTime, String>();

                        for (int i = 0; i < files.Length; i++)
                        {
                            string name = Path.GetFileName(files[i]);

                            if (name.Contains(".gra"))
                            {
                                // Names must match hh_mm_ss#DD_MM_YY.gra exactly, so raw
                                // three-digit files are skipped. After that exact parse, fixed
                                // offsets read hours at 0-1, minutes at 3-4, seconds at 6-7, day
                                // at 9-10, month at 12-13, and the two-digit year at 15-16, taken
                                // as 2000 plus it.
                                if (!DateTime.TryParseExact(name, "HH_mm_ss#dd_MM_yy'.gra'", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                                {
                                    continue;
                                }
                                int Hhh = Convert.ToInt16(name.Substring(0, 2));
                                int mmm = Convert.ToInt16(name.Substring(3, 2));
                                int sss = Convert.ToInt16(name.Substring(6, 2));
                                int DD = Convert.ToInt16(name.Substring(9, 2));
                                int MM = Convert.ToInt16(name.Substring(12, 2));
                                int YY = Convert.ToInt16(name.Substring(15, 2)) + 2000;
                                DateTime date = new DateTime(YY, MM, DD, Hhh, mmm, sss);
                                sortedFiles.Add(date, name);
                            }
                            else
                            {
                                // Files whose name lacks '.gra' are deleted from the folder.
                                File.Delete(files[i]);
                            }
                        }

                        var sortedFileNames = sortedFiles
                            .Select(f => f.Value) // проецируем на имена файлов
                            .ToArray(); // получаем массив имен файлов

                        for (int i = 0; i < sortedFileNames.Length; i++) 
                        {
							Oscils.Items.Add(sortedFileNames[i]);
                        }
                    }
                }
            }

            // When the watchdog reads exactly 0, each busy count, read-all or delete machine
            // returns to its send state. The client is closed so the next tick starts a fresh
            // Reconnect.
            if (ethTimeout == 0)
            {
                if ((ReadOscil != 0) && (connectionOpen))
                {
                    ReadOscil = 1;
                }
                if ((ReadOscilCount != 0) && (connectionOpen))
                {
                    ReadOscilCount = 1;
                }
                if ((DelOscil != 0) && (connectionOpen))
                {
                    DelOscil = 1;
                }

                client.Close();
            }
        }

        /// <summary>
        /// Opens the selected record in Graph.exe with a path relative to the working directory;
        /// any exception from starting the process is ignored.
        /// </summary>
        private void Oscils_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Process.Start("Graph.exe", "osc/" + Oscils.GetItemText(Oscils.SelectedItem));
            }
            catch (Exception)
            {
            	
            }
        }

        /// <summary>
        /// Stops a reconnect thread still blocked in its connect, so it does not outlive the form.
        /// </summary>
        private void TCPOscReader_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (thrd != null)
            {
                if (thrd.IsAlive)
                {
                    thrd.Abort();
                }
            }
        }

        //Создание файлов для FLASHкарты
        private void GenFlashFilesBtn_Click(object sender, EventArgs e)
        {
            // Once the drive dialog returns OK, every file directly in Program.FlashDrive is
            // deleted and replaced by 100 template files plus FILEINFO. Names are joined to
            // Program.FlashDrive by plain concatenation, so its value must end with a path
            // separator.
            DrivesForm f = new DrivesForm();
            if (f.ShowDialog() == DialogResult.OK)
            {
                string[] flashFileNames = Directory.GetFiles(Program.FlashDrive);
                foreach (var fileName in flashFileNames)
                {
                    File.Delete(fileName);
                }

                // This header line marks an unwritten slot; both readers recognise it by 'HH:MM'
                // and skip it.
                const string s1 = "##TimeStamp HH:MM:SS-DD.MM.YY" + "\r\n";
                for (int i = 1; i <= 100; i++)
                {
                    // The "000" format gives names 001 through 100.
                    var s2 = i.ToString("000");
                    File.AppendAllText(Program.FlashDrive + s2, s1);
                }
                // FILEINFO starts with the text '000'.
                File.AppendAllText(Program.FlashDrive + @"FILEINFO", "000");
            }
        }


        private void ReadAllOscillFromFlash_Click(object sender, EventArgs e)
        {
            // Uses the same '.' decimal format as the TCP conversion.
            NumberFormatInfo fb = new NumberFormatInfo();
            fb.NumberGroupSeparator = ".";

            //выбор флешки для считывания осциллограмм
            var drivesForm = new DrivesForm
            {
                Text = "Выбор носителя для чтения файлов",
                label1 =
                {
                    Text = "Данный диалог предназначен\nдля выбора flash носителя"
                }
            };
            // The nested initializer above sets Text on the dialog's existing label1 rather than
            // assigning a new label.
            if (drivesForm.ShowDialog() == DialogResult.OK)
            {
                //вытаскиваем все файлы в массив с флешки
                string[] entries = Directory.GetFiles(Program.FlashDrive);

                for (int j = 0; j < entries.Length; j++)
                {
                    // Every flash file except FILEINFO is treated as a record.
                    if (!(entries[j].Contains("FILEINFO")))
                    {
                        string flashFileName = entries[j]; 
                        string newFileName;
                        
                        // This is the same folder as the relative 'osc' used elsewhere, since both
                        // resolve against the current directory.
                        string pc_dir = Directory.GetCurrentDirectory() + "\\osc";

                        StreamReader sr = File.OpenText(flashFileName);
                        string s = sr.ReadLine();
                        if (s == null)
                        {
                            sr.Close();
                        }
                        else
                        {
                            // Template slots, whose header still holds 'HH:MM', and empty files
                            // are skipped. Unlike the TCP path, this import never deletes flash
                            // files and always moves on to the next file.
                            if (s.Contains("HH:MM"))
                            {
                                sr.Close();
                            }
                            else
                            {
                                try
                                {
                                    // Same timestamp-to-name conversion as the TCP path.
                                    s = s.Substring(12);
                                    s = s.Replace(':', '_');
                                    s = s.Replace('.', '_');
                                    s = s.Replace('-', '#');
                                    
                                    newFileName = pc_dir + "\\" + s + ".gra";

                                    sr.Close();

                                    //проверяем существует ли такой файл, если существует - пропускаем перезаписью, если нет - создаем
                                    if (!File.Exists(newFileName))
                                    {
                                        // Conversion matches the TCP path: header lines are
                                        // copied, the single #MUL line is dropped, and data
                                        // columns are scaled and printed with three decimals.
                                        var allLines = File.ReadAllLines(flashFileName);

                                        var createLines = new string[allLines.Length - 1];

                                        //"учет" коэффициентов преобразования
                                        bool endMutiplier = false;
                                        int lng = 0;
                                        double[] mul = new double[1];

                                        int k = 0;
                                        for (int i = 0; i < allLines.Length; i++)
                                        {
                                            if (!endMutiplier)
                                            {
                                                if (!allLines[i].Contains("#"))
                                                {
                                                    endMutiplier = true;
                                                }
                                                else
                                                {
                                                    if (allLines[i].Contains("#MUL"))
                                                    {
                                                        string[] ss = allLines[i].Substring(5).Split('\t');
                                                        lng = ss.Length;

                                                        mul = new double[lng];
                                                        for (int l = 0; l < lng; l++)
                                                        {
                                                            mul[l] = Convert.ToDouble(ss[l], fb);
                                                        }

                                                        continue;
                                                    }
                                                    createLines[k] = allLines[i];
                                                    k++;
                                                    continue;
                                                }
                                            }
                                            string[] nn = allLines[i].Split('\t');
                                            string sn = "";
                                            for (int l = 0; l < lng; l++)
                                            {
                                                sn += (Convert.ToDouble(nn[l], fb) * mul[l]).ToString("F3", fb);
                                                sn += '\t';
                                            }
                                            createLines[k] = sn;
                                            k++;
                                        }

                                        File.WriteAllLines(newFileName, createLines);
                                    }
                                }
                                catch (Exception)
                                {
                                    // A failing file is logged by its flash path and left in
                                    // place, and the loop continues.
                                    sr.Close();
                                    log.Items.Add("Ошибка чтения файла " + flashFileName);
                                }
                            }
                        }
                    }
                }

                //перезаполняем список
                //удаляем Listbox 
                if (Directory.Exists(@"osc"))
                {
                    // Unlike the tick's rescan, this one runs right after the import, clears the
                    // list before rebuilding, and skips rather than deletes names that do not
                    // parse.
                    var files = Directory.GetFiles("osc");
                    if (files.Length != Oscils.Items.Count)
                    {
                        Oscils.Items.Clear();
                       
                        SortedList<DateTime, String> sortedFiles = new SortedList<DateTime, String>();

                        for (int i = 0; i < files.Length; i++)
                        {
                            var name = Path.GetFileName(files[i]);
                            if (!DateTime.TryParseExact(name, "HH_mm_ss#dd_MM_yy'.gra'", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                            {
                                continue;
                            }
                                
                            int Hhh = Convert.ToInt16(name.Substring(0, 2));
                            int mmm = Convert.ToInt16(name.Substring(3, 2));
                            int sss = Convert.ToInt16(name.Substring(6, 2));
                            int DD = Convert.ToInt16(name.Substring(9, 2));
                            int MM = Convert.ToInt16(name.Substring(12, 2));
                            int YY = Convert.ToInt16(name.Substring(15, 2)) + 2000;
                            DateTime date = new DateTime(YY, MM, DD, Hhh, mmm, sss);
                            sortedFiles.Add(date, name);
                        }
                        var sortedFileNames = sortedFiles
                            .Select(f => f.Value) // проецируем на имена файлов
                            .ToArray(); // получаем массив имен файлов

                        for (int i = 0; i < sortedFileNames.Length; i++)
                        {
                            Oscils.Items.Add(sortedFileNames[i]);
                        }
                    }
                }

            }
        }
    }
}
