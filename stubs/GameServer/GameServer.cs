// A stand-in for the game's dedicated server, which is not rebuilt here. It answers the
// Source engine server query protocol over UDP on 127.0.0.1: A2S_INFO with the name given on
// the command line, and A2S_PLAYER (after a challenge) with the names in a text file, one a
// line, read again at each request, so that editing the file makes players join and leave.
// Usage: mono GameServer.exe NAME PLAYERS_FILE [PORT]   (port 27015 when left out)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace GameServer
{
    public class GameServer
    {
        private readonly UdpClient udp;
        private readonly string name;
        private readonly string playersFile;
        private readonly byte[] challenge = BitConverter.GetBytes(new Random().Next());

        public GameServer(string name, string playersFile, int port)
        {
            this.name = name;
            this.playersFile = playersFile;
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
        }

        public int Port
        {
            get { return ((IPEndPoint)udp.Client.LocalEndPoint).Port; }
        }

        public static void Main(string[] args)
        {
            GameServer server = new GameServer(args[0], args[1], (args.Length > 2) ? int.Parse(args[2]) : 27015);
            Console.WriteLine("Answering on 127.0.0.1:" + server.Port);
            server.Serve();
        }

        public void Serve()
        {
            while (true)
            {
                IPEndPoint client = null;
                byte[] reply = answer(udp.Receive(ref client));
                if (reply != null) udp.Send(reply, reply.Length, client);
            }
        }

        private byte[] answer(byte[] request)
        {
            if (request.Length < 5) return null;

            string[] players = File.ReadAllLines(playersFile).Where(l => l.Trim() != "").ToArray();
            MemoryStream reply = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(reply);
            writer.Write(-1);

            if (request[4] == 0x54) //A2S_INFO: protocol, name, map, folder, game, id, players, max players, bots, type, environment, visibility, VAC, version
            {
                writer.Write((byte)0x49);
                writer.Write((byte)17);
                foreach (string s in new[] { name, "stand-in", "stand-in", "stand-in" }) writeString(writer, s);
                writer.Write((short)0);
                writer.Write(new byte[] { (byte)players.Length, 24, 0, (byte)'d', (byte)'l', 0, 0 });
                writeString(writer, "1.0");
            }
            else if (request[4] == 0x55 && request.Skip(5).SequenceEqual(challenge)) //A2S_PLAYER: index, name, score, seconds connected
            {
                writer.Write((byte)0x44);
                writer.Write((byte)players.Length);
                for (int i = 0; i < players.Length; i++)
                {
                    writer.Write((byte)i);
                    writeString(writer, players[i]);
                    writer.Write(0);
                    writer.Write(60f * (i + 1));
                }
            }
            else if (request[4] == 0x55) //A2S_PLAYER without this server's challenge: send the challenge
            {
                writer.Write((byte)0x41);
                writer.Write(challenge);
            }
            else return null;

            return reply.ToArray();
        }

        private static void writeString(BinaryWriter writer, string s)
        {
            writer.Write(Encoding.UTF8.GetBytes(s + "\0"));
        }
    }
}
