/*
 * Queries a game server over UDP with the Source engine query protocol and publishes its name and
 * player list through change-notifying properties. Assigning Address runs query at once on the
 * caller's thread. query sends an info request and then a player request through request, and
 * reads each zero-terminated string with readString. Title and Players are set only after both
 * replies are parsed; on any exception they are set to a "didn't answer" text and an empty list
 * instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace stv_keybinds.Server_Browser
{
    /// <summary>
    /// A game server asked over UDP with the Source engine server query protocol (A2S_INFO, A2S_PLAYER).
    /// Setting Address queries the server.
    /// </summary>
    public class Server : NotifyPropertyChangedItem
    {
        private string _address;
        private string _title;
        private List<Player> _players = new List<Player>();

        public string Address
        {
            get { return _address; }
            // query runs after the change notification, so listeners see the new address before
            // Title and Players change, and the setter blocks while the server is asked.
            set { this._address = value; OnPropertyChanged("Address"); query(); }
        }
        public string Title
        {
            get { return _title; }
            set { this._title = value; OnPropertyChanged("Title"); }
        }
        public List<Player> Players
        {
            get { return _players; }
            set { this._players = value; OnPropertyChanged("Players"); }
        }
        public int NumPlayers
        {
            // Derived from the current list, so it raises no change notification of its own;
            // listeners learn of it through Players.
            get { return _players.Count; }
        }

        private void query()
        {
            try
            {
                string[] hostPort = _address.Split(':');

                using (UdpClient udp = new UdpClient())
                {
                    // Each Receive on a silent server throws after 2000 ms, and the catch below
                    // turns that into the unanswered state.
                    udp.Client.ReceiveTimeout = 2000;
                    udp.Connect(hostPort[0], (hostPort.Length > 1) ? int.Parse(hostPort[1]) : 27015);

                    BinaryReader info = request(udp, Encoding.ASCII.GetBytes("TSource Engine Query\0"), new byte[0]);
                    // After the type byte, the info reply holds a protocol byte and then the
                    // server name.
                    info.ReadByte(); //protocol
                    string title = readString(info);

                    // The player request first carries four 0xFF bytes as its challenge, so the
                    // server can reply with a real challenge, which request then sends back.
                    BinaryReader reply = request(udp, new byte[] { 0x55 }, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF });
                    List<Player> players = new List<Player>();

                    // The first byte is the player count. Each entry is an index byte, a name, a
                    // 4-byte score and a 4-byte connection time; a reply that is cut short makes a
                    // later read throw.
                    for (int i = reply.ReadByte(); i > 0; i--)
                    {
                        reply.ReadByte(); //index
                        Player p = new Player();
                        p.Name = readString(reply);
                        reply.ReadBytes(8); //score, seconds connected
                        players.Add(p);
                    }

                    // Nothing is published until both replies are parsed, so a failure never
                    // leaves a new title beside an old player list.
                    Title = title;
                    Players = players;
                }
            }
            catch (Exception)
            {
                // A timeout, a bad port number or a short reply all end here, so NumPlayers then
                // reads 0.
                Title = "The server at " + _address + " didn't answer.";
                Players = new List<Player>();
            }
        }

        //Sends a request and answers a challenge (0x41) by sending it again with the challenge. Returns the reply after its type byte.
        private static BinaryReader request(UdpClient udp, byte[] query, byte[] challenge)
        {
            byte[] header = { 0xFF, 0xFF, 0xFF, 0xFF };
            IPEndPoint from = null;
            byte[] packet = header.Concat(query).Concat(challenge).ToArray();

            udp.Send(packet, packet.Length);
            byte[] reply = udp.Receive(ref from);

            // Byte 4 is the reply type after the four 0xFF header bytes. A 0x41 reply carries a
            // challenge in bytes 5 to 8, so FF FF FF FF 41 c0 c1 c2 c3 leads to resending the
            // query followed by c0 c1 c2 c3.
            if (reply[4] == 0x41)
            {
                packet = header.Concat(query).Concat(reply.Skip(5).Take(4)).ToArray();
                udp.Send(packet, packet.Length);
                reply = udp.Receive(ref from);
            }

            // The reader skips the header and the type byte, so callers start reading at the
            // payload.
            return new BinaryReader(new MemoryStream(reply, 5, reply.Length - 5));
        }

        private static string readString(BinaryReader reader)
        {
            List<byte> bytes = new List<byte>();
            // The zero terminator is consumed but not kept. A missing terminator makes ReadByte
            // throw at the end of the stream.
            for (byte b = reader.ReadByte(); b != 0; b = reader.ReadByte()) bytes.Add(b);
            return Encoding.UTF8.GetString(bytes.ToArray());
        }
    }
}
