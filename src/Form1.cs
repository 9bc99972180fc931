/*
 * Lists the players reported for a pasted server address and lets the user assign each one a team
 * slot by dragging one of twelve class icons onto that player's list entry. Save then writes
 * console config files built from those assignments. The handlers treat list entry i and
 * players[i] as the same player, so the list and the player collection must be rebuilt together.
 * Each icon's Tag holds its slot index and an active flag: dropping an icon greys it and clears
 * the flag so it cannot be dragged again, while reassigning, resetting or a disconnect lights it
 * again. Ctrl+V starts a fresh list, and Reload merges a new poll into the existing assignments.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using stv_keybinds.Server_Browser;
using System.IO;

namespace stv_keybinds
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Kept in the same order as listBox1's items. Drag-drop, reset and drawing all use a list
        /// index directly as an index into this collection.
        /// </summary>
        List<Player> players = new List<Player>();

        private Button button2;
        private Button button1;
        private Button button3;
        /// <summary>
        /// Slots 0 to 5 are the BLU icons and 6 to 11 the RED ones. Each box's Tag is an int[] of
        /// {slot index, active flag}.
        /// </summary>
        private List<PictureBox> pictureBoxes;
        /// <summary>
        /// Filled in InitializeComponent as six columns by two rows. For example, slot 7 gets x =
        /// 21 + 38 * (7 % 6) = 59 and y = 100, because it is in the second half.
        /// </summary>
        private List<int[]> picCoords; //(x, y) for each pic
        private ListBox listBox1;
        private Label Tip;

        /// <summary>
        /// Set to 12 in InitializeComponent before any boxes are created. Every slot switch and
        /// both the greying and the icon setup only handle the 12-slot layout.
        /// </summary>
        private int playercount; //12 (6v6)

        private Server server;

        private ToolTip pictip;

        public Form1()
        {
            // InitializeComponent must run first, because it sets playercount and fills
            // pictureBoxes, and the loop below needs both.
            InitializeComponent();

            for (int i = 0; i < playercount; i++)
            {
                pictureBoxes[i].MouseDown += pictureBox_MouseDown;
                pictureBoxes[i].DragOver += pictureBox_DragOver;
                pictureBoxes[i].MouseHover += pictureBox_MouseHover;
            }

            listBox1.DragEnter += listBox1_DragEnter;
            listBox1.DragDrop += listBox1_DragDrop;
            listBox1.DragOver += listBox1_DragOver;
            listBox1.DrawItem += listBox1_DrawItem;

            server = new Server();
        }

        /// <summary>
        /// Throws away all earlier assignments and rebuilds players and the list side by side. This
        /// keeps entry i matched to players[i].
        /// </summary>
        private void onNewServer() //Use on New Server polls
        {
            Tip.Text = server.Title;

            listBox1.Items.Clear();
            players.Clear();

            Player p;
            string name;

            // With no players, AllowDrop stays as it was, which is false on a fresh form, so icons
            // cannot be dropped onto an empty list.
            if (server.NumPlayers > 0)
            {
                listBox1.AllowDrop = true;

                for (int i = 0; i < server.NumPlayers; i++)
                {
                    name = server.Players[i].Name;

                    p = new Player();
                    p.Name = name;
                    p.StillConnected = true;

                    players.Add(p);
                    listBox1.Items.Add(name);
                }

                // Running the setup again resets each of the first playercount boxes to its
                // coloured image, its base name and an active Tag. This lights again every icon
                // that the cleared assignments had greyed.
                initPictureBoxes();
            }
        }

        /// <summary>
        /// Merges a new poll into the existing players by name, so a player who stays connected
        /// keeps their class, team, number and icon.
        /// </summary>
        private void onUpdateServer() //Use for continuing polls of the same server. Existing class assignments are remembered.
        {
            if (server.NumPlayers > 0)
            {
                string name;
                int index;

                // Marks every player as gone first. Only names found in this poll are marked back,
                // so whoever is left unmarked has disconnected.
                for (int i = 0; i < players.Count; i++) { players[i].StillConnected = false; }

                listBox1.AllowDrop = true;

                //1. Create list of connected players
                for (int i = 0; i < server.NumPlayers; i++)
                {
                    name = server.Players[i].Name;
                    // Names are matched exactly and case-sensitively. If two players share a name,
                    // both map to the first entry.
                    index = getPlayerIndex(name);
                    
                    if (index == -1)
                    {
                        Player p = new Player();
                        p.Name = name;
                        p.StillConnected = true;

                        players.Add(p);
                    }
                    else
                    {
                        players[index].StillConnected = true;
                    }
                }
                //2. Remove disconnected players from list and light up assigned icons.
                for (int i = 0; i < players.Count; i++)
                {
                    // RemoveAt shifts the later players down one place, so i is decremented to
                    // look at the same position again.
                    if (!players[i].StillConnected)
                    {
                        // A departing player's icon is lit again so the slot can be dragged onto
                        // someone else.
                        if (!string.IsNullOrEmpty(players[i].Class) && !string.IsNullOrEmpty(players[i].Team))
                        {
                            displayActiveIcon(players[i].IconIndex);
                        }

                        players.RemoveAt(i);
                        i--;
                    }
                }
                //3. Clear listbox and redraw list of current players (save assignment if player assignment still exists, otherwise add name back). This is for backwards closing piority in the GUI.
                listBox1.Items.Clear();
                
                // After step 2 every remaining player is connected, so each one is added and its
                // list position equals i. That is why Items.Count - 1 can stand in for the player
                // index passed to addClassText.
                for (int i = 0; i < players.Count; i++)
                {
                    if (players[i].StillConnected)
                    {
                        listBox1.Items.Add(players[i].Name);

                        if (!string.IsNullOrEmpty(players[i].Class) &&
                            !string.IsNullOrEmpty(players[i].Team))
                        {
                            int li = listBox1.Items.Count - 1;
                            addClassText(li);
                        }
                    }
                }
            }
        }

        private int getPlayerIndex(string playerName)
        {
            for (int i = 0; i < players.Count; i++)
            {
                if (playerName.Equals(players[i].Name)) { return i; }
            }

            return -1;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
        }

        /***     TIP ICON DISPLAYS     ***/
        private void displayActiveIcon(int iconIndex)
        {
            // Slots 0 to 5 take the BLU images and 6 to 11 the RED ones, in the order two scouts,
            // two soldiers, demoman and medic, matching initPictureBoxes.
            switch (iconIndex)
            {
                case 0:
                case 1: pictureBoxes[iconIndex].Image = Properties.Resources.sc_blu; break;
                case 2:
                case 3: pictureBoxes[iconIndex].Image = Properties.Resources.sol_blu; break;
                case 4: pictureBoxes[iconIndex].Image = Properties.Resources.dem_blu; break;
                case 5: pictureBoxes[iconIndex].Image = Properties.Resources.med_blu; break;
                case 6:
                case 7: pictureBoxes[iconIndex].Image = Properties.Resources.sc_red; break;
                case 8:
                case 9: pictureBoxes[iconIndex].Image = Properties.Resources.sol_red; break;
                case 10: pictureBoxes[iconIndex].Image = Properties.Resources.dem_red; break;
                case 11: pictureBoxes[iconIndex].Image = Properties.Resources.med_red; break;
            }

            (pictureBoxes[iconIndex].Tag as int[])[1] = 1;
        }

        /// <summary>
        /// Also adds the class word to the box name again. Later drops still work because they only
        /// look for the class word as a substring of the name.
        /// </summary>
        private void displayGreyedIcon(int iconIndex)
        {
            switch (iconIndex)
            {
                case 0:
                case 1: 
                case 6:
                case 7: pictureBoxes[iconIndex].Image = Properties.Resources.sc_empty;
                        pictureBoxes[iconIndex].Name += " Scout"; 
                        break;
                case 2:
                case 3: 
                case 8:
                case 9: pictureBoxes[iconIndex].Image = Properties.Resources.sol_empty; 
                        pictureBoxes[iconIndex].Name += " Soldier"; 
                        break;
                case 4:
                case 10: pictureBoxes[iconIndex].Image = Properties.Resources.dem_empty; 
                        pictureBoxes[iconIndex].Name += " Demoman"; 
                        break;
                case 5:
                case 11: pictureBoxes[iconIndex].Image = Properties.Resources.med_empty; 
                        pictureBoxes[iconIndex].Name += " Medic"; 
                        break;
            }

            (pictureBoxes[iconIndex].Tag as int[])[1] = 0;
        }

        /// <summary>
        /// Uses the same number for the player and the list row, so it only works while the two are
        /// aligned. It produces, for example, "Name   [Soldier #2]", and leaves out the "#n" part
        /// when Number is 0 or below.
        /// </summary>
        private void addClassText(int playerIndex)
        {
            string s = players[playerIndex].Name;
            string number = "";
            if(players[playerIndex].Number > 0) number = " #" + players[playerIndex].Number;

            s += "   " + "[" + players[playerIndex].Class + number + "]";

            listBox1.Items.RemoveAt(playerIndex);
            listBox1.Items.Insert(playerIndex, s);
        }

        /***     LISTBOX DRAG AND DROP     ***/
        private void listBox1_DragDrop(object sender, DragEventArgs e)
        {
            // e.X and e.Y are in screen coordinates, so they are converted to client coordinates
            // before the list row under the drop point is looked up.
            ListBox lb = sender as ListBox;
            Point point = new Point(e.X, e.Y);
            point = lb.PointToClient(point);
            int s = lb.IndexFromPoint(point);

            if (s != ListBox.NoMatches)
            {
                String team = players[s].Team;
                // The old slot is read before it is overwritten, so the icon this player held can
                // be lit again below.
                int iiprev = players[s].IconIndex;

                PictureBox pb = e.Data.GetData(typeof(PictureBox)) as PictureBox;
                
                // Tag[0] is the slot index that initPictureBoxes stored.
                int ii = ((int[])pb.Tag)[0];
                players[s].IconIndex = ii;

                if (playercount == 12)
                {
                    displayGreyedIcon(ii);
                }

                // The old icon is only lit again if the player already had a team and a valid
                // slot. A player reset or newly added has IconIndex -1 and skips this.
                if (team != null && iiprev >= 0) //Prevents crash when new players join while class icons are being swapped
                {
                    displayActiveIcon(iiprev);
                }

                // Box names start with "BLU" or "RED", so a case-insensitive search for "red"
                // decides the team.
                if (!(pb.Name.IndexOf("red", 0, StringComparison.CurrentCultureIgnoreCase) == -1)) { players[s].Team = "RED"; } else { players[s].Team = "BLU"; }

                if (!(pb.Name.IndexOf("scout", 0, StringComparison.CurrentCultureIgnoreCase) == -1))
                {
                    players[s].Class = "Scout";
                    // The second scout or soldier of each team sits at an odd slot. For example,
                    // slot 3 gives 3 % 2 = 1, so Number 2, and slot 8 gives Number 1. These
                    // numbers become the _1 or _2 part of the cfg file names.
                    players[s].Number = ((ii % 2) != 0) ? 2 : 1;
                }
                else if (!(pb.Name.IndexOf("soldier", 0, StringComparison.CurrentCultureIgnoreCase) == -1))
                {
                    players[s].Class = "Soldier";
                    players[s].Number = ((ii % 2) != 0) ? 2 : 1;
                }
                else if (!(pb.Name.IndexOf("demoman", 0, StringComparison.CurrentCultureIgnoreCase) == -1))
                {
                    players[s].Class = "Demoman";
                    // A Number of 0 means the file name and list label carry no number suffix.
                    players[s].Number = 0;
                }
                else if (!(pb.Name.IndexOf("medic", 0, StringComparison.CurrentCultureIgnoreCase) == -1))
                {
                    players[s].Class = "Medic";
                    players[s].Number = 0;
                }

                addClassText(s);
                listBox1.ClearSelected();
            }
        }

        private void resetPlayerData(int index)
        {
            // Restores the unassigned state. Team null is what the drop handler checks, and
            // IconIndex -1 stops reset or removal from lighting a slot.
            players[index].Class = null;
            players[index].Team = null;
            players[index].Number = -1;
            players[index].IconIndex = -1;
        }

        private void pictureBox_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        private void listBox1_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        private void pictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            PictureBox pb = sender as PictureBox;
            // Only icons whose active flag is 1 can be dragged. The PictureBox itself is the drag
            // data, which listBox1_DragDrop reads back by type.
            int b = ((int[])pb.Tag)[1];

            if (b == 1) pb.DoDragDrop(sender, DragDropEffects.Move);
        }

        /***     TIPS     ***/
        private void pictureBox_MouseHover(object sender, EventArgs e)
        {
            pictip.SetToolTip(sender as PictureBox, "Drag class icon to assign it to a player");
        }

        /***     MAIN APP CLICK EVENTS     ***/
        private void button1_Click(object sender, EventArgs e)
        {
            if (server.Address != null)
            {
                // Assigns the current address to itself, through the Server.Address setter, before
                // onUpdateServer reads NumPlayers and Players.
                server.Address = server.Address;
                onUpdateServer();
            }
        }

        private void button2_Click(object sender, EventArgs e) //Reset Item UI and data
        {
            if (listBox1.SelectedIndices.Count > 0)
            {
                // The selected indices are copied first, because removing and inserting items
                // changes SelectedIndices while it is being looped over.
                foreach (int d in listBox1.SelectedIndices.Cast<int>().ToList())
                {
                    try
                    {
                        // Frees the player's icon before resetPlayerData clears IconIndex.
                        if (players[d].IconIndex >= 0) displayActiveIcon(players[d].IconIndex);
                        resetPlayerData(d);
                        listBox1.Items.RemoveAt(d);
                        listBox1.Items.Insert(d, players[d].Name);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        MessageBox.Show("Please select a player to reset.");
                    }
                }
            }
            else
            {
                MessageBox.Show("Please select a player to reset.");
            }
        }

        private void button3_Click(object sender, EventArgs e)
        {
            writeConfigs();
        }

        private void listBox1_DragOver(object sender, DragEventArgs e)
        {
            ListBox lb = sender as ListBox;
            Point point = new Point(e.X, e.Y);
            point = lb.PointToClient(point);
            int s = lb.IndexFromPoint(point);

            if (s > -1) listBox1.SetSelected(s, true);
        }

        private void listBox1_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index != -1)
            {
                e.DrawBackground();
                // Gray is only used when there are no players, which is the case for the starting
                // hint line.
                Brush brush = Brushes.Gray;

                if (players.Count != 0)
                {
                    // Assigned players are drawn in their team colour and unassigned ones in
                    // black.
                    switch (players[e.Index].Team)
                    {
                        case "RED": brush = Brushes.Red; break;
                        case "BLU": brush = Brushes.Blue; break;
                        default: brush = Brushes.Black; break;
                    }
                }

                e.Graphics.DrawString(
                            ((ListBox)sender).Items[e.Index].ToString(),
                            e.Font, brush, e.Bounds, StringFormat.GenericDefault);

                e.DrawFocusRectangle();
            }
        }

        /***     LISTBOX KEY HANDLER     ***/
        private void Form1_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is turned on in InitializeComponent, so Ctrl+V reaches the form even
            // while the list or a button has focus.
            if (e.KeyCode == Keys.V && e.Modifiers == Keys.Control) //Paste detection
            {
                // The trimmed clipboard text becomes the server address, and the list is rebuilt
                // from scratch.
                server.Address = Clipboard.GetText().Trim();
                onNewServer();
            }
        }

        private void initPictureBoxes()
        {
            // Adds a new box on each pass but configures pictureBoxes[i]. On the first run this is
            // the new box. On later runs it is the existing box at that slot.
            for (int i = 0; i < playercount; i++)
            {
                pictureBoxes.Add(new PictureBox());
                ((ISupportInitialize)(pictureBoxes[i])).BeginInit();

                // The team prefix comes from the first half or the second half of the slots, and
                // the class word is appended below. The drop handler reads team and class back out
                // of this name.
                pictureBoxes[i].Name = ((i < playercount / 2) ? "BLU" : "RED");

                if (playercount == 12)
                {
                    switch (i)
                    {
                        case 0:
                        case 1: pictureBoxes[i].Image = Properties.Resources.sc_blu;
                            pictureBoxes[i].Name += " Scout";
                            break;
                        case 2:
                        case 3: pictureBoxes[i].Image = Properties.Resources.sol_blu;
                            pictureBoxes[i].Name += " Soldier";
                            break;
                        case 4: pictureBoxes[i].Image = Properties.Resources.dem_blu;
                            pictureBoxes[i].Name += " Demoman";
                            break;
                        case 5: pictureBoxes[i].Image = Properties.Resources.med_blu;
                            pictureBoxes[i].Name += " Medic";
                            break;
                        case 6:
                        case 7: pictureBoxes[i].Image = Properties.Resources.sc_red;
                            pictureBoxes[i].Name += " Scout";
                            break;
                        case 8:
                        case 9: pictureBoxes[i].Image = Properties.Resources.sol_red;
                            pictureBoxes[i].Name += " Soldier";
                            break;
                        case 10: pictureBoxes[i].Image = Properties.Resources.dem_red;
                            pictureBoxes[i].Name += " Demoman";
                            break;
                        case 11: pictureBoxes[i].Image = Properties.Resources.med_red;
                            pictureBoxes[i].Name += " Medic";
                            break;
                    }
                }

                pictureBoxes[i].Location = new Point(picCoords[i][0], picCoords[i][1]);
                pictureBoxes[i].Size = new Size(32, 32);
                pictureBoxes[i].TabIndex = 3 + playercount;
                pictureBoxes[i].TabStop = false;
                // Tag[1] = 1 marks the icon as active, which allows dragging it.
                pictureBoxes[i].Tag = new int[] { i, 1 }; //first element is the index located for that given item in PictureBoxes array
                ((ISupportInitialize)(pictureBoxes[i])).EndInit();
            }
        }

        /// <summary>
        /// Removes double quotes and control characters so a player name can sit inside the quoted
        /// spec_player argument without ending it early. For example, a"b followed by a newline
        /// becomes ab, and null becomes empty.
        /// </summary>
        private static string consoleArgument(string value)
        {
            if (value == null) return "";
            return new string(value.Where(c => c != '"' && !char.IsControl(c)).ToArray());
        }

        private void writeConfigs()
        {
            String spec = "";
            // Each key runs the per-slot file for one class of this team and then sets spec_mode
            // 4. The exec targets match the file names built below, such as RED_Soldier_2.
            String redteam = @"bind Q  ""exec RED_Medic; spec_mode 4""
bind A  ""exec RED_Demoman; spec_mode 4""
bind W  ""exec RED_Soldier_1; spec_mode 4""
bind S  ""exec RED_Soldier_2; spec_mode 4""
bind E  ""exec RED_Scout_1; spec_mode 4""
bind D  ""exec RED_Scout_2; spec_mode 4""";
            // The BLU version is made by swapping every "RED" in the text, so bluteam.cfg runs the
            // BLU_ files.
            String bluteam = redteam.Replace("RED", "BLU");
            // Holding shift runs bluteam and holding alt runs redteam. Releasing either runs undo,
            // which puts the movement and other keys back.
            String stvbinds = @"//BLU team binds
bind shift +modblu
alias +modblu ""exec bluteam""
alias -modblu ""exec undo""
";
            String redstvbinds = @"//RED team binds
bind alt +modred
alias +modred ""exec redteam""
alias -modred ""exec undo""
";
            String undo = @"bind Q lastinv
bind W +forward
bind A +moveleft
bind S +back
bind E ""voicemenu 0 0""
bind D +moveright";
            String areafile = "";
            String compfile = "// A list of all player names connected to the server. \n" +
                "// If you ever need to edit the player names of one of the .cfg files manually this file will hopefully help!\n\n\n";

            for (int i = 0; i < players.Count; i++)
            {
                compfile += players[i].Name + "\n";

                // Drops always set Class and Team together. A player with neither gets no file.
                if (!string.IsNullOrEmpty(players[i].Class) || !string.IsNullOrEmpty(players[i].Team))
                {
                    spec = "spec_player \"" + consoleArgument(players[i].Name) + "\"\n";

                    // For example, Team RED, Class Soldier and Number 2 give RED_Soldier_2.cfg,
                    // which the S key in redteam.cfg runs. A medic with Number 0 gives
                    // RED_Medic.cfg.
                    areafile = players[i].Team + "_" + players[i].Class;

                    areafile += (players[i].Number != 0) ? ("_" + players[i].Number + ".cfg") : ".cfg";

                    // Relative paths are written into the current working directory, and an
                    // existing file is overwritten.
                    using (StreamWriter outputFile = new StreamWriter(areafile))
                    {
                        outputFile.Write(spec);
                    }
                }

                // Rewritten on every pass with the names collected so far, so the last pass leaves
                // the full list. When there are no players, this file is not written at all.
                using (StreamWriter outputFile = new StreamWriter("playerNames.txt"))
                {
                    outputFile.Write(compfile);
                }
            }

            using (StreamWriter outputFile = new StreamWriter("redteam.cfg"))
            {
                outputFile.Write(redteam);
            }

            using (StreamWriter outputFile = new StreamWriter("bluteam.cfg"))
            {
                outputFile.Write(bluteam);
            }

            using (StreamWriter outputFile = new StreamWriter("undo.cfg"))
            {
                outputFile.Write(undo);
            }

            using (StreamWriter outputFile = new StreamWriter("stvkeybinds.cfg"))
            {
                outputFile.Write(stvbinds + redstvbinds + undo);
            }
        }

    }

    public class NotifyPropertyChangedItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // The handler is copied into a local first, so an unsubscribe between the null check
            // and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

namespace stv_keybinds.Server_Browser
{
    /// <summary>
    /// Only Name, Score and Time raise PropertyChanged. Class, Team, Number, StillConnected and
    /// IconIndex hold the assignment and the poll state without notifying anyone.
    /// </summary>
    public class Player : NotifyPropertyChangedItem
    {
        /// <summary>
        /// -1 means the player holds no icon slot. The drop handler and the reset button both test
        /// for this value.
        /// </summary>
        private int _iconIndex = -1;
        private string _name;
        private int _score;
        private string _time;

        private string _class;
        private string _team;
        private int _number;
        private bool _stillConnected;

        public string Name
        {
            get { return _name; }
            set { this._name = value; OnPropertyChanged("Name"); }
        }
        public int Score
        {
            get { return _score; }
            set { this._score = value; OnPropertyChanged("Score"); }
        }
        public string Time
        {
            get { return _time; }
            set { this._time = value; OnPropertyChanged("Time"); }
        }

        public string Class
        {
            get { return _class; }
            set { this._class = value; }
        }

        public string Team
        {
            get { return _team; }
            set { this._team = value; }
        }

        public int Number
        {
            get { return _number; }
            set { this._number = value; }
        }

        public bool StillConnected
        {
            get { return _stillConnected; }
            set { _stillConnected = value; }
        }
        public int IconIndex
        {
            get { return _iconIndex; }
            set { this._iconIndex = value; }
        }
    }
}
