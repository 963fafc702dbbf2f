/*
 * Runs a set of animated screen effects in one window. The name chosen in cb1 goes into
 * sNameEffect, and vChange clears every effect field through vSetNull and builds the one effect
 * that matches. timer1 ticks and pictureBox1 resizes are then sent to whichever effect field is
 * not null. Settings (window geometry, full-screen flag, speed, colour, chosen effect, picture
 * indexes and the last picture folder) are kept under a key in HKEY_CURRENT_USER through
 * iRegistry's numbered modes: they are read in Form1_Load and written on close and after each
 * change. Picture lists are scanned from Images\Winter and Images\Summer under the startup folder,
 * and are rescanned after the File menu copies in or deletes a picture. The public fields (buffer,
 * colours, counters, mouse position, bitmaps) are shared state for the effect objects, each of
 * which is constructed with this form.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;

using System.Windows.Forms.VisualStyles;
using System.Diagnostics;
using System.Resources;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Pelberia
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Starting folder for the Load Image open dialog. It is replaced by the saved registry
        /// value and by the folders picked in LImage_Click, and mode 7 of iRegistry stores it.
        /// </summary>
        private string sDirFiles = @"C:\";
        /// <summary>
        /// Key that vChange switches on. It must equal one of cb1's item texts after Trim, and the
        /// default matches the first item.
        /// </summary>
        private string sNameEffect = "Lines";
        /// <summary>
        /// Seeded from the current millisecond, so the seed is between 0 and 999. It is public so
        /// the effect objects can share one generator.
        /// </summary>
        public Random r = new Random(DateTime.Now.Millisecond);
        /// <summary>
        /// Reset to -100 each time Stars or Devilry is built or resized, always before vBuffereds
        /// runs.
        /// </summary>
        public int viMove = -100;
        public int MaxLineCount = 200; public int MaxLines = 200;
        public int MaxColorDuration = 100;
        /// <summary>
        /// Background applied to the form before every rebuild. It is saved as three separate R, G
        /// and B integers, so the alpha channel is not kept.
        /// </summary>
        public Color backColor = Color.Black;
        /// <summary>
        /// Timer interval in milliseconds, kept between 1 and 200 by vBigger and vSmaller. The menu
        /// readout shows 1000 / viSpeed, so the default of 1 reads "1000.0".
        /// </summary>
        private int viSpeed = 1;
        /// <summary>
        /// Normal-window geometry, as read and written by iRegistry and applied by vNorm.
        /// </summary>
        private int viWidth = 800, viHeight = 600, viTop = 200, viLeft = 400;

        /// <summary>
        /// Pointer position at the left-button press, in the client coordinates of the control that
        /// received the press.
        /// </summary>
        private Point start_point = new Point(0, 0);
        /// <summary>
        /// When true, OnControlAdded attaches the drag handlers to each child control as it is
        /// added.
        /// </summary>
        private bool draggable = true;
        private bool drag;
        /// <summary>
        /// Names of controls that must not get drag handlers. It is matched as a substring in
        /// OnControlAdded.
        /// </summary>
        private string exclude_list = "";

        /// <summary>
        /// Startup folder. The Images subfolders and readme.html are looked up under it.
        /// </summary>
        public string sCurDir = String.Empty;

        /// <summary>
        /// Index into srgFilesWinter, or -1 when that folder has no pictures. Form1_Load brings it
        /// into range and mode 5 persists it.
        /// </summary>
        public int viImageWinter = -1;
        /// <summary>
        /// Index into srgFilesSummer, or -1 when that folder has no pictures. It is kept in range
        /// the same way and persisted by mode 6.
        /// </summary>
        public int viImageSummer = -1;


        /// <summary>
        /// InitializeComponent adds pictureBox1 and menuStrip1 to Controls, so OnControlAdded hooks
        /// their drag handlers here. The folder scans also run here, before Form1_Load, so Load can
        /// check the saved indexes against real file counts.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            sCurDir = Application.StartupPath;
            vGetFiles(sCurDir + "\\Images\\Winter", 0);
            vGetFiles(sCurDir + "\\Images\\Summer", 1);
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // The timer is stopped while settings are read. iRegistry(0) sets cb1.SelectedIndex,
            // and that handler ends in vChange, which enables the timer again before the interval
            // below is applied.
            timer1.Enabled = false;
            // Mode 0 reads every saved value, applies the window mode and selects the saved
            // effect.
            iRegistry(0);

            if (srgFilesWinter != null)
            {
                // A missing (-1) or too-large saved index restarts at the first picture and is
                // written back. For example, a saved 7 with five files becomes 0.
                if (viImageWinter == -1 || viImageWinter >= srgFilesWinter.Length)
                {
                    viImageWinter = 0;
                    iRegistry(5);
                }
            }
            else
            {
                // No pictures in the folder: -1 is saved, so the next start also begins with no
                // picture chosen.
                viImageWinter = -1;
                iRegistry(5);
            }


            if (srgFilesSummer != null)
            {
                if (viImageSummer == -1 || viImageSummer >= srgFilesSummer.Length)
                {
                    viImageSummer = 0;
                    iRegistry(6);
                }
            }
            else
            {
                viImageSummer = -1;
                iRegistry(6);
            }

            // These hook the form's own surface. Child controls were already hooked through
            // OnControlAdded.
            this.MouseDown += new MouseEventHandler(Form_MouseDown);
            this.MouseUp += new MouseEventHandler(Form_MouseUp);
            this.MouseMove += new MouseEventHandler(Form_MouseMove);

            // Interval and readout both come from viSpeed. For example, 20 ms gives "50.0".
            this.timer1.Interval = viSpeed;
            tb2.Text = (1000F / viSpeed).ToString("00.0");

            // Ensures ticks run once loading is done, whatever state the steps above left the
            // timer in.
            timer1.Enabled = true;

        }

        /// <summary>
        /// Two passes over the folder. The first counts image files so the array is sized exactly,
        /// and the second fills it. viGde 0 fills srgFilesWinter and any other value fills
        /// srgFilesSummer. Stored paths are trimmed, keep their case and use the system's directory
        /// separator, so that Bitmap opens them on Windows and under Mono. Directory.GetFiles
        /// throws when the folder is missing, so Images\Winter and Images\Summer must exist under
        /// the startup folder.
        /// </summary>
        private void vGetFiles(string s, int viGde)
        {
            // Accepted extensions, each compared with the lowercased extension including its dot.
            string sFilt = @".jpg;.jpeg;.png;.bmp";
            int viI = 0;            
            // Only the folder itself is listed, with no subfolders. Every file name is tested
            // below.
            string[] srgf = Directory.GetFiles(s, @"*.*");

            foreach (string sFile in srgf)
            {
                // Example: "Photo.JPG" lowercases to "photo.jpg", gives ".jpg" and is counted,
                // while "notes.txt" gives ".txt" and is not.
                s = sFile.Trim().ToLower();
                s = Path.GetExtension(s);
                if (Array.IndexOf(sFilt.Split(';'), s) >= 0)
                {
                    viI++;
                }
            }

            // The second pass runs only when at least one picture was counted. Otherwise the
            // matching array is set to null, so callers test for null rather than for a zero
            // length.
            if (viI > 0)
            {
                if (viGde == 0)
                {
                    srgFilesWinter = new string[viI];
                }
                else
                {
                    srgFilesSummer = new string[viI];
                }
                // The counter is reused as the write position. Both passes apply the same test, so
                // the array is filled exactly to its length.
                viI = 0;


                foreach (string sFile in srgf)
                {
                    s = sFile.Trim().ToLower();
                    s = Path.GetExtension(s);
                    if (Array.IndexOf(sFilt.Split(';'), s) >= 0)
                    {
                        s = sFile.Trim().Replace('\\', Path.DirectorySeparatorChar);
                        if (viGde == 0)
                        {
                            srgFilesWinter[viI] = s;
                        }
                        else
                        {
                            srgFilesSummer[viI] = s;
                        }
                        viI++;
                    }
                }
            }
            else if (viGde == 0)
            {
                // Null means the folder has no pictures. Form1_Load and the image menu turn this
                // into index -1.
                srgFilesWinter = null;
            }
            else
            {
                srgFilesSummer = null;
            }
        }

        /// <summary>
        /// Full paths of the pictures in each folder, in the order Directory.GetFiles returned
        /// them. They are refilled by vGetFiles at start-up and after each copy or delete.
        /// </summary>
        public string[] srgFilesWinter;
        public string[] srgFilesSummer;



        /// <summary>
        /// A change in the box's client size resizes the live effect in place. Form1_SizeChanged,
        /// by contrast, rebuilds it.
        /// </summary>
        private void pictureBox1_ClientSizeChanged(object sender, EventArgs e)
        {
            vNewSize();
        }

        /// <summary>
        /// Hands the new size to the live effect. The first non-null field wins, and since only one
        /// is ever set, exactly that one is resized. Some effects receive pictureBox1's width and
        /// height as arguments, and the rest are called with none.
        /// </summary>
        private void vNewSize()
        {
            if (thisLines != null) { thisLines.vNewSize(); return; }
            if (thisCircles != null) { thisCircles.vNewSize(); return; }

            // Stars and Devilry draw into the back buffer, so it is reallocated at the new box
            // size before they resize. viMove is reset first, as when they are built.
            if (thisStars != null)
            { viMove = -100; vBuffereds(); thisStars.vNewSize(pictureBox1.Width, pictureBox1.Height); return; }
            if (thisDevilry != null)
            { viMove = -100; vBuffereds(); thisDevilry.vNewSize(pictureBox1.Width, pictureBox1.Height); return; }

            if (thisGeometry != null) { thisGeometry.vNewSize(); return; }
            if (thisBumbleBee != null) { thisBumbleBee.vNewSize(); return; }

            if (thisCandl != null) { thisCandl.vNewSize(pictureBox1.Width, pictureBox1.Height); return; }
            if (thisCandl1 != null) { thisCandl1.vNewSize(pictureBox1.Width, pictureBox1.Height); return; }

            if (thisAboveOcean != null) { thisAboveOcean.vNewSize(pictureBox1.Width, pictureBox1.Height); return; }
            if (thisChessBoard != null) { thisChessBoard.vNewSize(pictureBox1.Width, pictureBox1.Height); return; }

            if (thisSpiral != null) { thisSpiral.vNewSize(); return; }

            if (thisFireWork1 != null) { thisFireWork1.vNewSize(); return; }
            if (thisFireWork2 != null) { thisFireWork2.vNewSize(); return; }
            if (thisFireWork3 != null) { thisFireWork3.vNewSize(); return; }
            if (thisFireWork4 != null) { thisFireWork4.vNewSize(); return; }

            if (thisSnow1 != null) { thisSnow1.vNewSize(pictureBox1.Width, pictureBox1.Height); return; }
            if (thisSnow2 != null) { thisSnow2.vNewSize(); return; }
            if (thisSnow3 != null) { thisSnow3.vNewSize(); return; }
            if (thisRain1 != null) { thisRain1.vNewSize(); return; }
            if (thisRain2 != null) { thisRain2.vNewSize(); return; }
            if (thisReflection1 != null) { thisReflection1.vNewSize(); return; }
            if (thisReflection2 != null) { thisReflection2.vNewSize(); return; }
            if (thisReflection3 != null) { thisReflection3.vNewSize(); return; }
            if (thisLens != null) { thisLens.vNewSize(); return; }

            if (thisFlame != null) { thisFlame.vNewSize(pictureBox1.Width, pictureBox1.Height); return; }
            if (thisCylinder != null) { thisCylinder.vNewSize(); return; }
            if (thisSphere != null) { thisSphere.vNewSize(); return; }
            if (thisCone != null) { thisCone.vNewSize(); }
        }


        #region [ Drag to move borderless window ]
            /// <summary>
            /// Trimmed on read, so spaces around the list do not count.
            /// </summary>
            public string ExcludeList { get { return exclude_list.Trim(); } set { this.exclude_list = value; } }
            public bool Draggable { get { return this.draggable; } set { this.draggable = value; } }

            /// <summary>
            /// Each child added to the form gets the same three drag handlers as the form unless
            /// its Name occurs in ExcludeList. Because IndexOf is a substring test, a list such as
            /// "menuStrip1;tb" excludes menuStrip1. The base call keeps the normal ControlAdded
            /// behaviour.
            /// </summary>
            protected override void OnControlAdded(ControlEventArgs e)
            {
                if (Draggable && ExcludeList.IndexOf(e.Control.Name)==-1)
                {
                    e.Control.MouseDown += new MouseEventHandler(Form_MouseDown);
                    e.Control.MouseUp += new MouseEventHandler(Form_MouseUp);
                    e.Control.MouseMove += new MouseEventHandler(Form_MouseMove);
                }
                base.OnControlAdded(e);
            }
        
            /// <summary>
            /// Only the left button starts a drag, and it records where in the control the press
            /// happened. Any other button cancels a drag in progress.
            /// </summary>
            private void Form_MouseDown(object sender, MouseEventArgs e)
            {
                 if (e.Button == MouseButtons.Left)
                 {
                     this.drag = true;
                     this.start_point = new Point(e.X, e.Y);
                 }
                 else
                 {
                     this.drag = false;
                 }
            }

            /// <summary>
            /// Releasing any button ends the drag.
            /// </summary>
            private void Form_MouseUp(object sender, MouseEventArgs e)
            {
                 this.drag = false;
            }

            /// <summary>
            /// While dragging, moves the window so that the pressed spot stays under the pointer.
            /// </summary>
            private void Form_MouseMove(object sender, MouseEventArgs e)
            {
                 if (this.drag)
                 {
                     Point p = new Point(e.X, e.Y);
                     // The pointer's client position is turned into screen coordinates through the
                     // form, and the press offset is subtracted. Example: pressed at (50,40); the
                     // pointer later at client (70,45), which is screen (470,345), sets Location
                     // to (420,305).
                     Point client_point = this.PointToScreen(p);
                     Point loc = new Point(client_point.X - this.start_point.X, client_point.Y - this.start_point.Y);
                     this.Location = loc;
                 }
            }
        

        #endregion


        /// <summary>
        /// Public bitmaps for the effect objects. vSetNull clears bmpStart before every rebuild.
        /// </summary>
        public Bitmap bmpStart;
        public Bitmap bmHideWorkImage;

        /// <summary>
        /// One entry point for the settings key, chosen by viI: 0 reads everything (or seeds the
        /// key), 1 writes geometry, full-screen flag, speed and colour, 2 only closes, 3 writes the
        /// effect, 4 the speed, 5 and 6 the picture indexes, and 7 the picture folder. It returns 1
        /// when the key cannot be opened or a mode 1 or mode 2 step throws, and 0 otherwise.
        /// </summary>
        private int iRegistry(int viI)
        {
            RegistryKey rkApp;

            // Mode 0 opens the key read-only and creates it when absent. Every other mode opens it
            // writable and gets null when it does not exist, which ends in the return of 1 below.
            if (viI == 0)
            {
                rkApp = Registry.CurrentUser.OpenSubKey("Software\\draralin\\Relaxation");
                if (rkApp == null)
                {
                    rkApp = Registry.CurrentUser.CreateSubKey("Software\\draralin\\Relaxation");
                }
            }
            else
            {
                rkApp = Registry.CurrentUser.OpenSubKey("Software\\draralin\\Relaxation", true);
            }

            //залишаэмо останн  значення
            if (rkApp != null)
            {
                if (viI == 0) //Read
                {
                    string[] res = rkApp.GetValueNames();
                    // A key that already has values is read. A new or empty key takes the else
                    // branch, which seeds it.
                    if (res.Length != 0)
                    {
                        foreach (string x in res)
                        {
                            switch (x)
                            {
                                // Each stored value name is matched to its field. Names not listed
                                // are ignored, and fields with no stored value keep their
                                // defaults.
                                case "width": viWidth = (int)rkApp.GetValue(@"width"); break;

                                case "height": viHeight = (int)rkApp.GetValue(@"height"); break;

                                case "top": viTop = (int)rkApp.GetValue(@"top"); break;

                                case "left": viLeft = (int)rkApp.GetValue(@"left"); break;

                                case "viSpeed": viSpeed = (int)rkApp.GetValue(@"viSpeed"); break;

                                case "viFullScreen": viFullScreen = (int)rkApp.GetValue(@"viFullScreen"); break;

                                case "viNum": viNum = (int)rkApp.GetValue(@"viNum"); break;

                                case "sNameEffect": sNameEffect = (string)rkApp.GetValue(@"sNameEffect"); break;

                                case "viImageWinter": viImageWinter = (int)rkApp.GetValue(@"viImageWinter"); break;

                                case "viImageSummer": viImageSummer = (int)rkApp.GetValue(@"viImageSummer"); break;

                                case "sDirFiles": sDirFiles = (string)rkApp.GetValue(@"sDirFiles"); break;

                                // backColorR stands for the whole colour: its presence makes all
                                // three channels be read together.
                                case "backColorR":
                                           backColor = Color.FromArgb((int)rkApp.GetValue(@"backColorR"), 
                                                                      (int)rkApp.GetValue(@"backColorG"), 
                                                                      (int)rkApp.GetValue(@"backColorB")); break;

                                default: break;
                            }
                        }

                        // A saved window smaller than 800x600 is replaced by 1000x800 at
                        // (100,100). For example, a saved 640x480 gives that default.
                        if (viWidth < 800 || viHeight < 600)
                        {
                            viWidth = 1000; viHeight = 800; viTop = 100; viLeft = 100;
                        }

                        // Applies the saved window mode. vNorm uses the geometry just read.
                        if (viFullScreen == 1) { vHide(); vMax(); } else { vSHow(); vNorm(); }

                        // A saved index past the end of cb1's list falls back to the first effect.
                        // With 40 items, 45 becomes 0.
                        if (viNum >= cb1.Items.Count) { viNum = 0; }

                        // Set the selected index in the combobox
                        cb1.SelectedIndex = viNum; 

                        // Close the reading key.
                        rkApp.Close();

                        // Reading succeeded. Setting SelectedIndex above has already built the
                        // effect through cb1_SelectedIndexChanged.
                        return 0;
                    }
                    else
                    {
                        // First run: the current window geometry becomes the stored starting
                        // record.
                        rkApp.SetValue(@"width", this.Width);
                        rkApp.SetValue(@"height", this.Height);
                        rkApp.SetValue(@"top", this.Top);
                        rkApp.SetValue(@"left", this.Left);

                        rkApp.Close();

                        return 0;
                    }
                }
                else if (viI == 1) //write
                {
                    try
                    {
                        // Geometry is stored only for a normal window larger than 800x600. The
                        // test is strict, so an 800-wide window, or full-screen bounds, leave the
                        // previous values in place.
                        if (this.Width > 800 && this.Height > 600 && viFullScreen != 1)
                        {
                            rkApp.SetValue(@"width", this.Width);
                            rkApp.SetValue(@"height", this.Height);
                            rkApp.SetValue(@"top", this.Top);
                            rkApp.SetValue(@"left", this.Left);
                        }

                        // The full-screen flag is the viFullScreen field that vMax and vNorm set.
                        if (viFullScreen == 1)
                        {
                            rkApp.SetValue(@"viFullScreen", 1);
                        }
                        else
                        {
                            rkApp.SetValue(@"viFullScreen", 0);
                        }

                        rkApp.SetValue(@"viSpeed", viSpeed);

                        // The colour is split into channels. Mode 0 rebuilds it with
                        // Color.FromArgb from these three values.
                        rkApp.SetValue(@"backColorR", (int)backColor.R);
                        rkApp.SetValue(@"backColorG", (int)backColor.G);
                        rkApp.SetValue(@"backColorB", (int)backColor.B);
                        rkApp.Close();
                    }
                    catch (Exception)
                    {
                        // Any failure while writing is reported as 1 and nothing more is done.
                        return 1;
                    }

                    return 0;
                }
                else if(viI == 2)
                {
                    // Opens the key writable and only closes it again.
                    try
                    {
                        // Close the write key.
                        rkApp.Close();
                    }
                    catch (Exception)
                    {
                        return 1;
                    }

                    return 0;
                }
                else if (viI == 3)
                {
                    // Stores the index and the name together. Mode 0 reads both back, and the
                    // index then selects the cb1 item.
                    rkApp.SetValue(@"viNum", viNum);
                    rkApp.SetValue(@"sNameEffect", sNameEffect);
                    rkApp.Close();
                    return 0;
                }
                else if (viI == 4)
                {
                    // Written after every Bigger or Smaller step.
                    rkApp.SetValue(@"viSpeed", viSpeed);
                    rkApp.Close();
                    return 0;
                }
                else if (viI == 5)
                {
                    // Written whenever the winter index is reset or advanced.
                    rkApp.SetValue(@"viImageWinter", viImageWinter);
                    rkApp.Close();
                    return 0;
                }
                else if (viI == 6)
                {
                    // Written whenever the summer index is reset or advanced.
                    rkApp.SetValue(@"viImageSummer", viImageSummer);
                    rkApp.Close();
                    return 0;
                }
                else if (viI == 7)
                {
                    // Stores the folder of the picture just opened in LImage_Click.
                    rkApp.SetValue(@"sDirFiles", sDirFiles);
                    rkApp.Close();
                    return 0;
                }

                // Mode numbers above 7 write nothing and report success.
                return 0;
            }
            else
            {
                // The key could not be opened.
                return 1;
            }

        }


        /// <summary>
        /// Advances the live effect by one step. At most one effect field is non-null, because
        /// vSetNull clears every one before vChange creates one, and the image menu only replaces
        /// fields that are already set. When none is set, a tick does nothing.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (thisLines != null) { thisLines.LineTick(); return; }
            if (thisCircles != null) { thisCircles.LineTick(); return; }
            if (thisStars != null) { thisStars.LineTick(); return; }
            if (thisDevilry != null) { thisDevilry.LineTick(); return; }
            // One clGeometry serves all Square, Cirkle and Figure names, so it receives the
            // current name on every tick.
            if (thisGeometry != null) { thisGeometry.LineTick(sNameEffect); return; }

            if (thisFlame != null) { thisFlame.LineTick(); return; }
            if (thisBumbleBee != null) { thisBumbleBee.LineTick(); return; }

            if (thisCandl != null) { thisCandl.LineTick(); return; }
            if (thisCandl1 != null) { thisCandl1.LineTick(); return; }

            if (thisAboveOcean != null) { thisAboveOcean.LineTick(); return; }
            if (thisChessBoard != null) { thisChessBoard.LineTick(); return; }

            if (thisSpiral != null) { thisSpiral.LineTick(); return; }

            if (thisFireWork1 != null) { thisFireWork1.LineTick(); return; }
            if (thisFireWork2 != null) { thisFireWork2.LineTick(); return; }
            if (thisFireWork3 != null) { thisFireWork3.LineTick(); return; }
            if (thisFireWork4 != null) { thisFireWork4.LineTick(); return; }

            if (thisSnow1 != null) { thisSnow1.LineTick(); return; }
            if (thisSnow2 != null) { thisSnow2.LineTick(); return; }
            if (thisSnow3 != null) { thisSnow3.LineTick(); return; }
            if (thisRain1 != null) { thisRain1.LineTick(); return; }
            if (thisRain2 != null) { thisRain2.LineTick(); return; }
            if (thisReflection1 != null) { thisReflection1.LineTick(); return; }
            if (thisReflection2 != null) { thisReflection2.LineTick(); return; }
            if (thisReflection3 != null) { thisReflection3.LineTick(); return; }
            if (thisLens != null) { thisLens.LineTick(); return; }

            if (thisCylinder != null) { thisCylinder.LineTick(); return; }
            if (thisSphere != null) { thisSphere.LineTick(); return; }
            if (thisCone != null) { thisCone.LineTick(); }

        }

        /// <summary>
        /// Closing raises FormClosed, which saves the settings.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Mode 1 saves the geometry, full-screen flag, speed and colour at shutdown.
            iRegistry(1); //Save actual registry
        }

       
        /// <summary>
        /// Only an OK result changes anything. The new colour is applied to the form and the effect
        /// is rebuilt with it.
        /// </summary>
        private void backGrColorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                timer1.Enabled = false;

                backColor = colorDialog1.Color;

                this.BackColor = backColor;

                vChange();
            }
        }

        
        
        /// <summary>
        /// Index of the current effect in cb1's list. pictureBox1_Paint switches on it, and the
        /// Next and Back items step it.
        /// </summary>
        private int viNum = 0;
        
        public int Xmax; public int Ymax;
        
        /// <summary>
        /// One field per effect class. Only one is non-null at a time, and the tick and resize
        /// dispatchers test them in turn.
        /// </summary>
        private clLines thisLines;
        private clCircles thisCircles;
        
        private clStars thisStars;
        private clDevilry thisDevilry;

        private clGeometry thisGeometry;
        private clFlame thisFlame;
        private clBumbleBee thisBumbleBee;
        private clCandles thisCandl;
        private clCandles1 thisCandl1;
        private clAboveOcean thisAboveOcean;
        private clChessBoard thisChessBoard;
        private clSpiral thisSpiral;
        private clSalute1 thisFireWork1;
        private clSalute2 thisFireWork2;
        private clSalute3 thisFireWork3;
        private clSalute4 thisFireWork4;
        private clSnow1 thisSnow1;
        private clSnow2 thisSnow2;
        private clSnow3 thisSnow3;
        private clRain1 thisRain1;
        private clRains2 thisRain2;
        private clReflection1 thisReflection1;
        private clReflection2 thisReflection2;
        private clReflection3 thisReflection3;
        private clLens thisLens;
        
        private clCylinder thisCylinder;
        private clSphere thisSphere;
        private clCone thisCone;




        /// <summary>
        /// Same resize dispatch as vNewSize, but it applies backColor first and tests Flame before
        /// the candles.
        /// </summary>
        private void vSizeChanged()
        {
            this.BackColor = backColor;

            if (thisLines != null) { thisLines.vNewSize(); return; }
            if (thisCircles != null) { thisCircles.vNewSize(); return; }

            if (thisStars != null)
            { viMove = -100; vBuffereds(); thisStars.vNewSize(pictureBox1.Width, pictureBox1.Height); return; }
            if (thisDevilry != null)
            { viMove = -100; vBuffereds(); thisDevilry.vNewSize(pictureBox1.Width, pictureBox1.Height);  return; }

            if (thisGeometry != null) { thisGeometry.vNewSize(); return; }
            if (thisBumbleBee != null) { thisBumbleBee.vNewSize(); return; }

            if (thisFlame != null) { thisFlame.vNewSize(pictureBox1.Width, pictureBox1.Height); return; }
            if (thisCandl != null) { thisCandl.vNewSize(pictureBox1.Width, pictureBox1.Height); return; }
            if (thisCandl1 != null) { thisCandl1.vNewSize(pictureBox1.Width, pictureBox1.Height); return; }

            if (thisAboveOcean != null) { thisAboveOcean.vNewSize(pictureBox1.Width, pictureBox1.Height); return; }
            if (thisChessBoard != null) { thisChessBoard.vNewSize(pictureBox1.Width, pictureBox1.Height); return; }

            if (thisSpiral != null) { thisSpiral.vNewSize(); return; }

            if (thisFireWork1 != null) { thisFireWork1.vNewSize(); return; }
            if (thisFireWork2 != null) { thisFireWork2.vNewSize(); return; }
            if (thisFireWork3 != null) { thisFireWork3.vNewSize(); return; }
            if (thisFireWork4 != null) { thisFireWork4.vNewSize(); return; }

            if (thisSnow1 != null) { thisSnow1.vNewSize(pictureBox1.Width, pictureBox1.Height); return; }
            if (thisSnow2 != null) { thisSnow2.vNewSize(); return; }
            if (thisSnow3 != null) { thisSnow3.vNewSize(); return; }
            if (thisRain1 != null) { thisRain1.vNewSize(); return; }
            if (thisRain2 != null) { thisRain2.vNewSize(); return; }
            if (thisReflection1 != null) { thisReflection1.vNewSize(); return; }
            if (thisReflection2 != null) { thisReflection2.vNewSize(); return; }
            if (thisReflection3 != null) { thisReflection3.vNewSize(); return; }
            if (thisLens != null) { thisLens.vNewSize(); return; }

            if (thisCylinder != null) { thisCylinder.vNewSize(); return; }
            if (thisSphere != null) { thisSphere.vNewSize(); return; }
            if (thisCone != null) { thisCone.vNewSize(); }
        }

        private void Bigger_Click(object sender, EventArgs e)
        {
            vBigger();
        }

        /// <summary>
        /// Lowers the interval, which speeds up ticks. The step is 1 below 10 ms, 5 up to 100 ms
        /// and 10 above that, and nothing happens at 1. Example: 12 goes to 7, then 6, 5, 4 and so
        /// on down to 1.
        /// </summary>
        private void vBigger()
        {
            if (viSpeed > 1)
            {
                if (viSpeed < 10)
                {
                    viSpeed--;
                }
                else if (viSpeed <= 100)
                {
                    viSpeed = viSpeed - 5;
                }
                else
                {
                    viSpeed = viSpeed - 10;
                }
            }
            // Example: 5 ms shows "200.0".
            tb2.Text = (1000F / viSpeed).ToString("00.0");

            // Mode 4 persists the new speed.
            timer1.Interval = viSpeed;

            iRegistry(4);
        }

        private void Smaller_Click(object sender, EventArgs e)
        {
            vSmaller();
        }

        /// <summary>
        /// Raises the interval, which slows ticks. The step is 1 below 10 ms, 5 up to 100 ms and 10
        /// above, capped at 200. Example: 100 goes to 105, then 115, and a step from 195 to 205 is
        /// clipped to 200.
        /// </summary>
        private void vSmaller()
        {
            if (viSpeed < 200)
            {
                if (viSpeed < 10)
                {
                    viSpeed++;
                }
                else if (viSpeed <= 100)
                {
                    viSpeed = viSpeed + 5;
                }
                else
                {
                    viSpeed = viSpeed + 10;
                }

                // The cap is needed because the 10-ms step can pass 200.
                if (viSpeed > 200) { viSpeed = 200; }
            }

            tb2.Text = (1000F / viSpeed).ToString("00.0");

            timer1.Interval = viSpeed;

            iRegistry(4);
        }

        /// <summary>
        /// Opened modeless, so the animation keeps running behind it.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutBox1 frm = new AboutBox1();
            frm.Show();
        }

        /// <summary>
        /// Does nothing when readme.html is not in the startup folder.
        /// </summary>
        private void helpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (System.IO.File.Exists(sCurDir + "\\readme.html") == true)
            {
                System.Diagnostics.Process Proc = new System.Diagnostics.Process();
                Proc.StartInfo.FileName = Path.Combine(sCurDir, "readme.html");
                // Mono's shell execute first runs the file itself and, when that fails (a page is
                // not executable: Access denied), gives up without asking xdg-open. So on Unix the
                // desktop's opener is started directly.
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                {
                    Proc.StartInfo.Arguments = "\"" + Proc.StartInfo.FileName + "\"";
                    Proc.StartInfo.FileName = "xdg-open";
                }
                Proc.EnableRaisingEvents = true;
                Proc.Start();
            }
        }

        private void exitToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void HideMenu_Click(object sender, EventArgs e)
        {
            vHide();
        }

        /// <summary>
        /// Removes the border and the menu. The context menu on pictureBox1 (Show Menu) and the
        /// Space key still work without them.
        /// </summary>
        private void vHide()
        {
            FormBorderStyle = FormBorderStyle.None;
            menuStrip1.Visible = false;
        }

        private void showMenu_Click(object sender, EventArgs e)
        {
            vSHow();
        }

        /// <summary>
        /// Restores the sizable border and the menu bar.
        /// </summary>
        private void vSHow()
        {
            FormBorderStyle = FormBorderStyle.Sizable;
            menuStrip1.Visible = true;
        }

        private void fullScreenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            vMax();
        }

        /// <summary>
        /// Mono maximises only through a window manager and reports Normal all the same, so the
        /// window also takes the whole screen itself, and viFullScreen keeps the state.
        /// </summary>
        private void vMax()
        {
            WindowState = FormWindowState.Maximized;
            Bounds = Screen.FromControl(this).Bounds;
            viFullScreen = 1;
        }

        private void noFullScreenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            vNorm();
        }

        /// <summary>
        /// Returns to the geometry fields, which are set only from their defaults and from
        /// iRegistry's read. So the window goes back to the loaded position and size, not to where
        /// it was last dragged in this session.
        /// </summary>
        private void vNorm()
        {
            WindowState = FormWindowState.Normal;
            viFullScreen = 0;
            this.Width = viWidth;
            this.Height = viHeight;
            this.Top = viTop;
            this.Left = viLeft;
        }

        /// <summary>
        /// Stops the timer, clears all effects, builds the one named by sNameEffect at the current
        /// pictureBox1 size and starts the timer again. Stars and Devilry need viMove reset and a
        /// fresh back buffer before their first resize. The choice is stored where it is made, in
        /// cb1_SelectedIndexChanged: under Mono SizeChanged runs this before Form1_Load has read
        /// the saved choice.
        /// </summary>
        private void vChange()
        {
            timer1.Enabled = false;

            // Drops the previous effect and resets pictureBox1 before the new one is created.
            vSetNull();

            switch (sNameEffect)
            { 
                // Case labels must match cb1's item texts exactly, including spellings such as
                // "Cirkle 1" and "Candle Smoll".
                case "Lines": 
                    thisLines = new clLines(this);
                    thisLines.vNewSize();
                    break;

                case "Circles": 
                    thisCircles = new clCircles(this);
                    thisCircles.vNewSize();
                    break;
            
                case "Stars": 
                    thisStars = new clStars(this);
                    // Order matters: viMove is reset and the back buffer allocated before the
                    // effect's first resize.
                    viMove = -100; vBuffereds();
                    thisStars.vNewSize(pictureBox1.Width, pictureBox1.Height);
                    break;

                case "Devilry": 
                    thisDevilry = new clDevilry(this);
                    viMove = -100; vBuffereds();
                    thisDevilry.vNewSize(pictureBox1.Width, pictureBox1.Height);
                   break;

                case "Square 1":
                case "Square 2":
                case "Square 3":
                case "Square 4":

                case "Cirkle 1":
                case "Cirkle 2":
                case "Cirkle 3":
                case "Cirkle 4":

                case "Figure 1":
                case "Figure 2":
                case "Figure 3":
                case "Figure 4":
                case "Figure 5":

                    // Thirteen names share one class. The variant is picked by the name passed in
                    // each LineTick.
                    thisGeometry = new clGeometry(this);
                    thisGeometry.vNewSize();
                    break;

                case "Flame":
                    thisFlame = new clFlame(this);
                    thisFlame.vNewSize(pictureBox1.Width, pictureBox1.Height);
                    break;

                case "Flight Bumblebee":
                    thisBumbleBee = new clBumbleBee(this);
                    thisBumbleBee.vNewSize();
                    break;

                case "Candle Big":
                    thisCandl = new clCandles(this);
                    thisCandl.vNewSize(pictureBox1.Width, pictureBox1.Height);
                    break;

                case "Candle Smoll":
                    thisCandl1 = new clCandles1(this);
                    thisCandl1.vNewSize(pictureBox1.Width, pictureBox1.Height);
                    break;

                case "Above Ocean":
                    thisAboveOcean = new clAboveOcean(this);
                    thisAboveOcean.vNewSize(pictureBox1.Width, pictureBox1.Height);
                    break;

                case "Chess Board":
                    thisChessBoard = new clChessBoard(this);
                    thisChessBoard.vNewSize(pictureBox1.Width, pictureBox1.Height);
                    break;

                case "Spiral":
                    thisSpiral = new clSpiral(this);
                    thisSpiral.vNewSize();
                    break;

                case "Firework 1":
                    thisFireWork1 = new clSalute1(this);
                    thisFireWork1.vNewSize();
                    break;

                case "Firework 2":
                    thisFireWork2 = new clSalute2(this);
                    thisFireWork2.vNewSize();
                    break;

                case "Firework 3":
                    thisFireWork3 = new clSalute3(this);
                    thisFireWork3.vNewSize();
                    break;

                case "Firework 4":
                    thisFireWork4 = new clSalute4(this);
                    thisFireWork4.vNewSize();
                    break;

                case "Snow 1":
                    thisSnow1 = new clSnow1(this);
                    thisSnow1.vNewSize(pictureBox1.Width, pictureBox1.Height);
                    break;

                case "Snow 2":
                    thisSnow2 = new clSnow2(this);
                    thisSnow2.vNewSize();
                    break;


                case "Snow 3":
                    thisSnow3 = new clSnow3(this);
                    thisSnow3.vNewSize();
                    break;

                case "Rain 1":
                    thisRain1 = new clRain1(this);
                    thisRain1.vNewSize();
                    break;

                case "Rain 2":
                    thisRain2 = new clRains2(this);
                    thisRain2.vNewSize();
                    break;

                case "Reflection 1":
                    thisReflection1 = new clReflection1(this);
                    thisReflection1.vNewSize();
                    break;

                case "Reflection 2":
                    thisReflection2 = new clReflection2(this);
                    thisReflection2.vNewSize();
                    break;

                case "Reflection 3":
                    thisReflection3 = new clReflection3(this);
                    thisReflection3.vNewSize();
                    break;

                case "Lens":
                    thisLens = new clLens(this);
                    thisLens.vNewSize();
                    break;

                case "Cylinder":
                    thisCylinder = new clCylinder(this);
                    thisCylinder.vNewSize();
                    break;

                case "Sphere":
                    thisSphere = new clSphere(this);
                    thisSphere.vNewSize();
                    break;

                case "Cone":
                    thisCone = new clCone(this);
                    thisCone.vNewSize();
                    break;
            }

            // Also runs for a name with no case. In that case nothing is built and the ticks do
            // nothing.
            this.timer1.Enabled = true;
        }

        /// <summary>
        /// Sets every effect field, plus bmpStart, to null.
        /// </summary>
        private void vSetNull()
        {

            thisCylinder = null;
            thisSphere = null;
            thisCone = null;
            bmpStart = null;

            thisLines = null;
            thisCircles = null;
            thisStars = null;
            thisDevilry = null;
            thisGeometry = null;
            thisSnow1 = null;
            thisFlame = null;
            thisBumbleBee = null;
            thisCandl = null;
            thisCandl1 = null;
            thisAboveOcean = null;
            thisChessBoard = null;
            thisSpiral = null;
            thisFireWork1 = null;
            thisFireWork2 = null;
            thisFireWork3 = null;
            thisFireWork4 = null;
            thisSnow2 = null;
            thisSnow3 = null;
            thisRain1 = null;
            thisRain2 = null;
            thisReflection1 = null;
            thisReflection2 = null;
            thisReflection3 = null;
            thisLens = null;
            // Every new effect starts with a box that fills the form and stretches its image,
            // whatever the previous effect left.
            pictureBox1.Dock = DockStyle.Fill;
            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
        }


        /// <summary>
        /// Public working values for the effect objects, each of which holds this form. This file
        /// only initialises them.
        /// </summary>
        public int X1, Y1, X2, Y2;
        public int MaxDelta;
        public int ColorDuration, IncrementCount;
        public int DeltaX1, DeltaY1, DeltaX2, DeltaY2;
        public int CurrentLine = 0;

        public Color PenColor, PenColorTemp;

        /// <summary>
        /// graph is the back buffer's drawing surface, set by vBuffereds. It stays null until Stars
        /// or Devilry is first built.
        /// </summary>
        public Bitmap bitmap = null;
        public Graphics graph = null;

        /// <summary>
        /// Allocates a back buffer the size of pictureBox1 against the form's own Graphics. This is
        /// skipped when the box is 100 px wide or less, keeping the previous graph. The old graph,
        /// buffer and form Graphics are disposed first, so a reference kept from before cannot be
        /// used afterwards.
        /// </summary>
        private void vBuffereds()
        {
            // A box 100 px wide or less keeps the previous buffer. For example, at 80 px the old
            // graph stays in use.
            if (pictureBox1.Width > 100)
            {
                if (graph != null) graph.Dispose();
                if (bufferedGraphics != null) bufferedGraphics.Dispose();
                if (graphForm != null) graphForm.Dispose();
                context = BufferedGraphicsManager.Current;
                // The manager's maximum is set to the box size so the allocation below fits within
                // it.
                context.MaximumBuffer = new Size(pictureBox1.Width, pictureBox1.Height);
                graphForm = CreateGraphics();
                bufferedGraphics = context.Allocate(graphForm, new Rectangle(0, 0, pictureBox1.Width, pictureBox1.Height));
                // graph belongs to bufferedGraphics and is disposed with it at the next
                // reallocation.
                graph = bufferedGraphics.Graphics;
                graph.SmoothingMode = SmoothingMode.HighSpeed;
            }

        }

        /// <summary>
        /// Public so effects can render the buffer to the form.
        /// </summary>
        public BufferedGraphics bufferedGraphics = null;
        private Graphics graphForm = null;
        public BufferedGraphicsContext context = null;

        /// <summary>
        /// Repaints only for the first two cb1 entries, Lines and Circles: it redraws, then scales
        /// to the box size. Any other index paints nothing here.
        /// </summary>
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            switch (viNum)
            {
                case 0:
                    if (thisLines != null)
                    {
                        thisLines.Redraw();
                        thisLines.ScaleTo(pictureBox1.Width, pictureBox1.Height);
                    } return; 

                case 1:
                    if (thisCircles != null)
                    {
                        thisCircles.Redraw();
                        thisCircles.ScaleTo(pictureBox1.Width, pictureBox1.Height);
                    }  break; 

                default: break;
            }
        }


        /// <summary>
        /// 1 when vMax last ran, 0 after vNorm. The toggles read it and mode 1 saves it.
        /// </summary>
        private int viFullScreen = 0;

        /// <summary>
        /// Steps to the previous entry and wraps from 0 to the last (39 with the 40 items). Setting
        /// SelectedIndex to a different value raises cb1_SelectedIndexChanged, which stores and
        /// rebuilds, and then vChange runs once more.
        /// </summary>
        private void nextFigureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (viNum <= 0)
            {
                viNum = cb1.Items.Count - 1;
            }
            else
            {
                viNum--;
            }
            cb1.SelectedIndex = viNum;
            timer1.Enabled = false;
            this.BackColor = backColor;
            vChange();
        }

        /// <summary>
        /// Steps to the next entry and wraps from the last back to 0. The index is then applied the
        /// same way as in the handler above.
        /// </summary>
        private void backFigureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (viNum < (cb1.Items.Count - 1))
            {
                viNum++;
            }
            else
            {
                viNum = 0;
            }
            timer1.Enabled = false;
            cb1.SelectedIndex = viNum;
            this.BackColor = backColor;
            vChange();

        }

        /// <summary>
        /// Toggles between a normal window with menu and a borderless full screen.
        /// </summary>
        private void cangeFullScreenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (viFullScreen == 1)
            {
                vSHow(); vNorm();
            }
            else
            {
                vHide(); vMax();
            }

        }

        /// <summary>
        /// Space does the same toggle as the context menu item.
        /// </summary>
        private void Form1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                if (viFullScreen == 1)
                {
                    vSHow(); vNorm();
                }
                else
                {
                    vHide(); vMax();
                }
            }
        }

        /// <summary>
        /// Advances the winter picture with wrap-around. With three files, index 2 goes to 3 and
        /// wraps to 0, and -1 goes to 0. Each change is saved through mode 5.
        /// </summary>
        private void imagToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (srgFilesWinter != null && srgFilesWinter.Length > viImageWinter)
            {
                viImageWinter++;
                if (viImageWinter >= srgFilesWinter.Length)
                {
                    viImageWinter = 0;
                }
                iRegistry(5); //Записываем  картинку
            }
            else
            {
                // With no winter pictures, the index stays at -1 and that is saved.
                if (srgFilesWinter == null)
                {
                    viImageWinter = -1;
                    iRegistry(5);
                }
            }

            // Only these nine effects also advance the summer picture and are rebuilt. They are
            // replaced in place without vSetNull while the timer keeps running. Other effects only
            // get the new stored winter index.
            if (thisRain1 != null || thisRain2 != null || thisReflection1 != null || thisReflection2 != null ||
                thisReflection3 != null || thisLens != null || thisCylinder != null || thisSphere != null || thisCone != null)
            {
                // Same wrap rule as the winter index, saved through mode 6.
                if (srgFilesSummer != null && srgFilesSummer.Length > viImageSummer)
                {
                    viImageSummer++;
                    if (viImageSummer >= srgFilesSummer.Length)
                    {
                        viImageSummer = 0;
                    }
                    iRegistry(6); //Записываем  картинку
                }
                else
                {
                    if (srgFilesSummer == null)
                    {
                        viImageSummer = -1;
                        iRegistry(6);
                    }
                }

                // A new instance replaces the live one, and vNewSize sets it up at the current
                // size.
                if (thisRain1 != null)
                {
                    thisRain1 = new clRain1(this);
                    thisRain1.vNewSize();
                }

                if (thisRain2 != null)
                {
                    thisRain2 = new clRains2(this);
                    thisRain2.vNewSize();
                }

                if (thisReflection1 != null)
                {
                    thisReflection1 = new clReflection1(this);
                    thisReflection1.vNewSize();
                }

                if (thisReflection2 != null)
                {
                    thisReflection2 = new clReflection2(this);
                    thisReflection2.vNewSize();
                }

                if (thisReflection3 != null)
                {
                    thisReflection3 = new clReflection3(this);
                    thisReflection3.vNewSize();
                }

                if (thisLens != null)
                {
                    thisLens = new clLens(this);
                    thisLens.vNewSize();
                }

                if (thisCylinder != null)
                {
                    thisCylinder = new clCylinder(this);
                    thisCylinder.vNewSize();
                }

                if (thisSphere != null)
                {
                    thisSphere = new clSphere(this);
                    thisSphere.vNewSize();
                }

                if (thisCone != null)
                {
                    thisCone = new clCone(this);
                    thisCone.vNewSize();
                }
            }
        }


        /// <summary>
        /// Every size step rebuilds the whole effect with the current colour, so dragging an edge
        /// rebuilds it many times.
        /// </summary>
        private void Form1_SizeChanged(object sender, EventArgs e)
        {
            timer1.Enabled = false;

            this.BackColor = backColor;

            vChange();
        }

        /// <summary>
        /// Last pointer position over pictureBox1, in its client coordinates, public for the
        /// effects to read.
        /// </summary>
        public int viMoseX, viMoseY;
        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            viMoseX = e.X;
            viMoseY = e.Y;
        }

        /// <summary>
        /// Copies a picture chosen anywhere into a folder chosen in a save dialog, then rescans the
        /// picture lists and rebuilds the effect. Cancelling either dialog ends the method with
        /// nothing changed beyond the remembered folder.
        /// </summary>
        private void LImage_Click(object sender, EventArgs e)
        {
            openFileDialog1.InitialDirectory = sDirFiles;
            string filepath=  String.Empty;
            string downfilepath = String.Empty;

            string sExtension = String.Empty;

            // The first pair lists all four extensions, and the following pairs offer one format
            // each.
            openFileDialog1.Filter = @"All Image Files|*.bmp;*.jpeg;*.jpg;*.png;" + 
                @"|Windows Bitmap (*.bmp)|*.bmp" + @"|JPEG File Interchange Format (*.jpg)|*.jpg;*.jpeg;" + @"|Portable Network Graphics (*.png)|*.png";
            
            openFileDialog1.FileName = String.Empty;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // The picture's folder becomes the next starting folder and is saved through mode
                // 7.
                sDirFiles = Path.GetDirectoryName(openFileDialog1.FileName);
              
                iRegistry(7); //Записываем новый каталог

                filepath = openFileDialog1.FileName;
                
                sExtension = Path.GetExtension(filepath);
            }
            else
            {
                return;
            }

            // The dialog starts in the Images folder, but any folder can be chosen.
            saveFileDialog1.InitialDirectory = sCurDir + "\\Images";
            // Only files of the source's extension are offered. For example, ".png" gives "Image
            // Files|*.png".
            saveFileDialog1.Filter = @"Image Files|*" + sExtension;
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // sDirFiles now holds the save folder in memory, while the registry keeps the open
                // folder written above.
                sDirFiles = Path.GetDirectoryName(saveFileDialog1.FileName);
                downfilepath = sDirFiles + "\\" + Path.GetFileName(saveFileDialog1.FileName); 
                
                // An existing file of the same name is overwritten.
                File.Copy(filepath, downfilepath, true); // Копировать файл
                
                // A short pause before the existence check below.
                Thread.Sleep(200);
            }
            else
            {
                return;
            }

            // The copy counts as done when the target exists, and then an information box names
            // both paths.
            if (File.Exists(downfilepath) == true)
            {
                string s = @"Файл записан из " + filepath + @" в " + downfilepath;
                MessageBox.Show(s, "Информация", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                // Only the Winter and Summer subfolders are rescanned, so the copy is listed only
                // when saved into one of them. Both indexes restart at 0 (-1 for a folder left
                // without pictures) and the effect is rebuilt.
                vGetFiles(sCurDir + "\\Images\\Winter", 0);
                vGetFiles(sCurDir + "\\Images\\Summer", 1);
                viImageSummer = srgFilesSummer != null ? 0 : -1;
                viImageWinter = srgFilesWinter != null ? 0 : -1;
                timer1.Enabled = false;
                this.BackColor = backColor;
                vChange();
            }
            else
            {
                // Otherwise an error box names both paths and the lists are left as they were.
                string s = @"Ошибка при записи файла из " + filepath + @" в " + downfilepath;
                MessageBox.Show(s, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Deletes a picture chosen through the open dialog, then rescans, resets both indexes and
        /// rebuilds the effect.
        /// </summary>
        private void delFilesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string filepath = String.Empty;
            
            openFileDialog1.Filter = @"All Image Files|*.bmp;*.jpeg;*.jpg;*.png;" +
                @"|Windows Bitmap (*.bmp)|*.bmp" + @"|JPEG File Interchange Format (*.jpg)|*.jpg;*.jpeg;" + @"|Portable Network Graphics (*.png)|*.png";
            
            openFileDialog1.FileName = String.Empty;
            // Starts in Images, but a file in any folder can be picked and deleted.
            openFileDialog1.InitialDirectory = sCurDir + "\\Images";
            
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                filepath = openFileDialog1.FileName;

                // The file is deleted without a confirmation prompt.
                File.Delete(filepath);

                Thread.Sleep(200);

                // Success is judged by the file being gone after the short pause.
                if (File.Exists(filepath) == false)
                {
                    string s = @"Файл " + filepath + @" удалён!";
                    MessageBox.Show(s, "Информация", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                    vGetFiles(sCurDir + "\\Images\\Winter", 0);
                    vGetFiles(sCurDir + "\\Images\\Summer", 1);
                    // Both indexes restart at the first picture, or -1 for a folder now empty.
                    viImageSummer = srgFilesSummer != null ? 0 : -1;
                    viImageWinter = srgFilesWinter != null ? 0 : -1;
                    timer1.Enabled = false;
                    this.BackColor = backColor;
                    vChange();

                    return;
                }
                else
                {
                    string s = @"Ошибка при удалении файла " + filepath + @" !!";
                    MessageBox.Show(s, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Same toggle as the Space key, from the menu bar item.
        /// </summary>
        private void chFL_Click(object sender, EventArgs e)
        {
            if (viFullScreen == 1)
            {
                vSHow(); vNorm();
            }
            else
            {
                vHide(); vMax();
            }
        }

        /// <summary>
        /// Stores the new selection as both index and trimmed name, saves them through mode 3 and
        /// rebuilds. Setting SelectedIndex in code also lands here whenever the value changes.
        /// </summary>
        private void cb1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.timer1.Enabled = false;
            this.viNum = cb1.SelectedIndex;
            this.sNameEffect = cb1.Items[cb1.SelectedIndex].ToString().Trim();
            iRegistry(3); //Save actual registry
            vChange();
        }

      
    }
}
