// Stand-in for the oscilloscope (a device, not rebuilt here): a plain program that lets
// TCPOscReader03's "read all oscillograms over TCP/IP" run on this machine.
// OscDevice.exe CARD_FOLDER listens on 127.0.0.1 port 5003 and serves a card folder laid out as
// the reader's "Создать файлы на Flash носителе" makes it: slot files 001..100 and FILEINFO,
// the ring-buffer index as three ASCII digits. Every message either way is 8 bytes:
//   "@FC     "      -> "@FC" + the index as three bytes 0..9, padded with spaces
//   "@READ" + d d d -> the same 8 bytes; slot file ddd becomes the current one
//   "@NEXTNXT"      -> the next 8 bytes of the current slot (fewer at its end), then "@END    "
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

static class OscDevice
{
    static void Main(string[] args)
    {
        var listener = new TcpListener(IPAddress.Loopback, 5003);
        listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        listener.Start();
        Console.WriteLine("OscDevice: 127.0.0.1:5003, card " + args[0]);

        // the reader reconnects after a timeout: one connection after another, each on its own thread
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client, args[0])) { IsBackground = true }.Start();
        }
    }

    static void Serve(TcpClient client, string card)
    {
        byte[] slot = new byte[0];
        int sent = 0;
        var command = new byte[8];
        try
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                while (ReadMessage(stream, command))
                {
                    string text = Encoding.ASCII.GetString(command);
                    byte[] answer;
                    if (text.StartsWith("@FC"))
                    {
                        string index = File.ReadAllText(Path.Combine(card, "FILEINFO")).Trim();
                        answer = Encoding.ASCII.GetBytes("@FC     ");
                        for (int i = 0; i < 3; i++)
                        {
                            answer[3 + i] = (byte)(index[i] - '0');
                        }
                    }
                    else if (text.StartsWith("@READ"))
                    {
                        slot = File.ReadAllBytes(Path.Combine(card, "" + command[5] + command[6] + command[7]));
                        sent = 0;
                        answer = (byte[])command.Clone();
                    }
                    else if (text.StartsWith("@NEXTNXT") && sent < slot.Length)
                    {
                        answer = new byte[Math.Min(8, slot.Length - sent)];
                        Array.Copy(slot, sent, answer, 0, answer.Length);
                        sent += answer.Length;
                    }
                    else if (text.StartsWith("@NEXTNXT"))
                    {
                        answer = Encoding.ASCII.GetBytes("@END    ");
                    }
                    else
                    {
                        continue;
                    }
                    stream.Write(answer, 0, answer.Length);
                }
            }
        }
        catch (IOException)
        {
            // the reader dropped the connection
        }
    }

    // reads one 8-byte message; false once the reader has closed the connection
    static bool ReadMessage(NetworkStream stream, byte[] message)
    {
        for (int got = 0, n; got < message.Length; got += n)
        {
            n = stream.Read(message, got, message.Length - got);
            if (n == 0)
            {
                return false;
            }
        }
        return true;
    }
}
