using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using stv_keybinds.Server_Browser;
using Xunit;

namespace stv_keybinds.Tests
{
    //Drives Form1 as Program creates it, through its private handlers, against the stand-in game server of stubs/.
    public class Form1Tests : IDisposable
    {
        private readonly string playersFile = Path.GetTempFileName();
        private readonly GameServer.GameServer gameServer;
        private readonly Form1 form = new Form1();

        public Form1Tests()
        {
            File.WriteAllLines(playersFile, new[] { "Alice", "Bob", "Carol" });
            gameServer = new GameServer.GameServer("Test Server", playersFile, 0);
            new Thread(gameServer.Serve) { IsBackground = true }.Start();
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
            File.Delete(playersFile);
        }

        private T get<T>(string field)
        {
            return (T)typeof(Form1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private void call(string handler, object sender, EventArgs e)
        {
            typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new[] { sender, e });
        }

        private string[] listed()
        {
            return get<ListBox>("listBox1").Items.Cast<object>().Select(item => item.ToString()).ToArray();
        }

        private void paste()
        {
            Clipboard.SetText("127.0.0.1:" + gameServer.Port);
            call("Form1_KeyDown", form, new KeyEventArgs(Keys.Control | Keys.V));
        }

        [Fact]
        public void StartShowsTheClassIconsTheWindowIconAndTheTip()
        {
            List<PictureBox> icons = get<List<PictureBox>>("pictureBoxes");

            Assert.Equal("No server loaded.", get<Label>("Tip").Text);
            Assert.Equal(12, icons.Count(pb => pb.Parent == form && pb.Image != null));
            Assert.Equal(((Icon)new ComponentResourceManager(typeof(Form1)).GetObject("$this.Icon")).Size, form.Icon.Size);

            call("pictureBox_MouseHover", icons[0], EventArgs.Empty);
            Assert.Equal("Drag class icon to assign it to a player", get<ToolTip>("pictip").GetToolTip(icons[0]));
        }

        [Fact]
        public void PastingAnAddressListsTheServersPlayers()
        {
            paste();

            Assert.Equal("Test Server", get<Label>("Tip").Text);
            Assert.Equal(new[] { "Alice", "Bob", "Carol" }, listed());
        }

        [Fact]
        public void ReloadAddsJoinedAndDropsDepartedPlayers()
        {
            paste();
            File.WriteAllLines(playersFile, new[] { "Bob", "Carol", "Dave" });
            call("button1_Click", form, EventArgs.Empty);

            Assert.Equal(new[] { "Bob", "Carol", "Dave" }, listed());
        }

        [Fact]
        public void AServerThatDoesNotAnswerHasNoPlayers()
        {
            using (UdpClient silent = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                Server server = new Server();
                server.Address = "127.0.0.1:" + ((IPEndPoint)silent.Client.LocalEndPoint).Port;

                Assert.Equal(0, server.NumPlayers);
                Assert.Contains("didn't answer", server.Title);
            }
        }
    }
}
