/*
 * Tests Form1 end to end by reaching its private fields and event handlers through reflection,
 * with a GameServer.GameServer answering on a free loopback port. xUnit builds a new instance for
 * each test: the constructor writes a three-name players file, starts the server on a background
 * thread and shows the form, and Dispose closes the form and deletes the file. Tests act through
 * paste, drop and the button handlers, and check listed text, icon Tag state and sampled screen
 * colours.
 */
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
        /// <summary>
        /// GetTempFileName creates an empty file, which the constructor fills and each test may
        /// rewrite, because the server reads it again on every request.
        /// </summary>
        private readonly string playersFile = Path.GetTempFileName();
        private readonly GameServer.GameServer gameServer;
        private readonly Form1 form = new Form1();

        public Form1Tests()
        {
            File.WriteAllLines(playersFile, new[] { "Alice", "Bob", "Carol" });
            // Port 0 lets the operating system choose a free port; tests read it back through
            // Port.
            gameServer = new GameServer.GameServer("Test Server", playersFile, 0);
            // Serve never returns, so the thread is a background one and does not keep the test
            // process alive.
            new Thread(gameServer.Serve) { IsBackground = true }.Start();
            // The form is shown so its controls have screen positions for PointToScreen and
            // CopyFromScreen.
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
            File.Delete(playersFile);
        }

        private T get<T>(string field)
        {
            // Reads a non-public instance field by name. A wrong name makes GetField return null
            // and the call throw; a wrong T fails the cast.
            return (T)typeof(Form1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private void call(string handler, object sender, EventArgs e)
        {
            // Exceptions thrown by the handler arrive wrapped in a TargetInvocationException from
            // Invoke.
            typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new[] { sender, e });
        }

        private string[] listed()
        {
            // Compares the displayed text of each item, e.g. "Bob   [Scout #1]" once a class is
            // assigned.
            return get<ListBox>("listBox1").Items.Cast<object>().Select(item => item.ToString()).ToArray();
        }

        private void paste(int port)
        {
            // Puts a host:port address on the clipboard and then sends Ctrl+V to the form's
            // KeyDown handler.
            Clipboard.SetText("127.0.0.1:" + port);
            call("Form1_KeyDown", form, new KeyEventArgs(Keys.Control | Keys.V));
        }

        //A drop of a class icon on the screen point of a list item, as a drag from pictureBox_MouseDown ends.
        private void drop(PictureBox icon, int item)
        {
            ListBox list = get<ListBox>("listBox1");
            Rectangle r = list.GetItemRectangle(item);
            // DragEventArgs takes screen coordinates, so a point 5 pixels in from the item's left
            // edge and at its vertical middle is converted with PointToScreen.
            Point p = list.PointToScreen(new Point(r.X + 5, r.Y + r.Height / 2));
            call("listBox1_DragDrop", list, new DragEventArgs(new DataObject(icon), 0, p.X, p.Y, DragDropEffects.Move, DragDropEffects.Move));
        }

        private static bool draggable(PictureBox icon)
        {
            // The tests treat 1 in the second Tag element as draggable; after a drop they expect
            // it to change until the icon is freed.
            return ((int[])icon.Tag)[1] == 1;
        }

        //The colour on the screen at the middle of a class icon.
        private Color shown(PictureBox icon)
        {
            // Pumps messages for about 200 ms so the icon repaints before its pixel is sampled.
            for (int i = 0; i < 10; i++) { Application.DoEvents(); Thread.Sleep(20); }
            using (Bitmap pixel = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(pixel))
            {
                // Samples the real screen, so the window must be visible and uncovered at the
                // icon's centre.
                g.CopyFromScreen(icon.PointToScreen(new Point(icon.Width / 2, icon.Height / 2)), Point.Empty, new Size(1, 1));
                return pixel.GetPixel(0, 0);
            }
        }

        [Fact]
        public void StartShowsTheClassIconsTheWindowIconAndTheTip()
        {
            List<PictureBox> icons = get<List<PictureBox>>("pictureBoxes");

            Assert.Equal("No server loaded.", get<Label>("Tip").Text);
            // All 12 class icons are expected on the form with an image.
            Assert.Equal(12, icons.Count(pb => pb.Parent == form && pb.Image != null));
            Assert.Equal(((Icon)new ComponentResourceManager(typeof(Form1)).GetObject("$this.Icon")).Size, form.Icon.Size);

            call("pictureBox_MouseHover", icons[0], EventArgs.Empty);
            Assert.Equal("Drag class icon to assign it to a player", get<ToolTip>("pictip").GetToolTip(icons[0]));
        }

        [Fact]
        public void PastingAnAddressListsTheServersPlayersAndReplacesTheFirstServers()
        {
            paste(gameServer.Port);

            Assert.Equal("Test Server", get<Label>("Tip").Text);
            Assert.Equal(new[] { "Alice", "Bob", "Carol" }, listed());

            string otherFile = Path.GetTempFileName();
            File.WriteAllLines(otherFile, new[] { "Dave", "Eve" });
            GameServer.GameServer other = new GameServer.GameServer("Other Server", otherFile, 0);
            new Thread(other.Serve) { IsBackground = true }.Start();
            paste(other.Port);
            // This drop lands on item 0 after the second paste, so "Dave   [Scout #1]" confirms
            // that the list now holds only the other server's players.
            drop(get<List<PictureBox>>("pictureBoxes")[0], 0);

            Assert.Equal(new[] { "Dave   [Scout #1]", "Eve" }, listed());
            File.Delete(otherFile);
        }

        [Fact]
        public void DroppingAClassIconAssignsItAndGreysItUntilThePlayerGetsAnother()
        {
            List<PictureBox> icons = get<List<PictureBox>>("pictureBoxes");
            paste(gameServer.Port);
            Color active = shown(icons[0]);

            drop(icons[0], 1);
            Assert.Equal(new[] { "Alice", "Bob   [Scout #1]", "Carol" }, listed());
            // Icon 0 gives Scout #1 on BLU; icon 9 below gives Soldier #2 on RED.
            Assert.Equal("BLU", get<List<Player>>("players")[1].Team);
            Assert.False(draggable(icons[0]));
            Assert.NotEqual(active, shown(icons[0]));

            drop(icons[9], 1);
            Assert.Equal(new[] { "Alice", "Bob   [Soldier #2]", "Carol" }, listed());
            Assert.Equal("RED", get<List<Player>>("players")[1].Team);
            // Giving the player another icon frees icon 0 again and restores its colour.
            Assert.True(draggable(icons[0]));
            Assert.Equal(active, shown(icons[0]));
        }

        [Fact]
        public void ReloadAddsJoinedPlayersDropsDepartedOnesAndKeepsTheOthersAssignments()
        {
            List<PictureBox> icons = get<List<PictureBox>>("pictureBoxes");
            paste(gameServer.Port);
            drop(icons[2], 0);
            drop(icons[0], 1);
            // Alice leaves and Dave joins before the reload; Bob keeps his Scout, and Alice's icon
            // 2 is freed.
            File.WriteAllLines(playersFile, new[] { "Bob", "Carol", "Dave" });
            call("button1_Click", form, EventArgs.Empty);

            Assert.Equal(new[] { "Bob   [Scout #1]", "Carol", "Dave" }, listed());
            Assert.True(draggable(icons[2]));
        }

        [Fact]
        public void ClearResetsTheSelectedPlayerAndFreesItsIcon()
        {
            List<PictureBox> icons = get<List<PictureBox>>("pictureBoxes");
            paste(gameServer.Port);
            drop(icons[5], 1);
            // The clear handler acts on the selected item, so index 1 (Bob) is selected first.
            get<ListBox>("listBox1").SelectedIndex = 1;
            call("button2_Click", form, EventArgs.Empty);

            Assert.Equal(new[] { "Alice", "Bob", "Carol" }, listed());
            Assert.True(draggable(icons[5]));
            Assert.Null(get<List<Player>>("players")[1].Class);
        }

        [Fact]
        public void SaveWritesTheSpectatorConfigsIntoTheWorkingFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string before = Directory.GetCurrentDirectory();
            Directory.CreateDirectory(folder);
            // The quote in Bo"b stays in playerNames.txt but is left out of the spec_player line
            // in RED_Scout_2.cfg.
            File.WriteAllLines(playersFile, new[] { "Alice", "Bo\"b", "Carol" });
            List<PictureBox> icons = get<List<PictureBox>>("pictureBoxes");
            paste(gameServer.Port);
            drop(icons[7], 1);
            drop(icons[4], 2);
            try
            {
                // The save handler writes into the working folder, so the test switches into a
                // fresh folder and restores the previous one in finally.
                Directory.SetCurrentDirectory(folder);
                call("button3_Click", form, EventArgs.Empty);
            }
            finally
            {
                Directory.SetCurrentDirectory(before);
            }

            Assert.Equal("spec_player \"Bob\"\n", File.ReadAllText(Path.Combine(folder, "RED_Scout_2.cfg")));
            Assert.Equal("spec_player \"Carol\"\n", File.ReadAllText(Path.Combine(folder, "BLU_Demoman.cfg")));
            Assert.EndsWith("Alice\nBo\"b\nCarol\n", File.ReadAllText(Path.Combine(folder, "playerNames.txt")));
            Assert.Contains("bind Q  \"exec RED_Medic; spec_mode 4\"", File.ReadAllText(Path.Combine(folder, "redteam.cfg")));
            Assert.Contains("bind Q  \"exec BLU_Medic; spec_mode 4\"", File.ReadAllText(Path.Combine(folder, "bluteam.cfg")));
            Assert.StartsWith("bind Q lastinv", File.ReadAllText(Path.Combine(folder, "undo.cfg")));
            Assert.Contains("alias +modred \"exec redteam\"", File.ReadAllText(Path.Combine(folder, "stvkeybinds.cfg")));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AServerThatDoesNotAnswerHasNoPlayers()
        {
            // A bound socket that never replies makes each Receive time out, so the Address setter
            // returns after about 2000 ms with no players.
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
