using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Pelberia;
using Xunit;

// Form1 shares the registry key, the picture folders and the X display: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Relaxation.Tests
{
    /// <summary>
    /// Drives Form1 as Program.Main creates it and as its events do: handlers and controls are
    /// private, so they are reached by reflection (../shared/NOTES.md).
    /// </summary>
    static class Drive
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        public const string Key = "Software\\draralin\\Relaxation";

        // Form1 scans <StartupPath>\Images\Winter and \Summer, and under a test host that is the
        // host's folder: the pictures are put there, named with capitals.
        public static readonly string Images = Path.Combine(Application.StartupPath, "Images");
        public static readonly string Winter = Path.Combine(Images, "Winter", "WinterPicture.png");
        public static readonly string Summer = Path.Combine(Images, "Summer", "SummerPicture.png");

        /// <summary>
        /// The first run: no saved settings, one picture in each folder.
        /// </summary>
        public static void Reset()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            foreach (string s in new[] { "Winter", "Summer" })
            {
                Directory.CreateDirectory(Path.Combine(Images, s));
                foreach (string f in Directory.GetFiles(Path.Combine(Images, s))) File.Delete(f);
            }
            Picture(Winter, Color.Navy);
            Picture(Summer, Color.Red);
        }

        /// <summary>
        /// A 400 x 300 picture: the left half in the colour, the right half green.
        /// </summary>
        public static void Picture(string path, Color left)
        {
            using (Bitmap b = new Bitmap(400, 300))
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.Lime);
                g.FillRectangle(new SolidBrush(left), 0, 0, 200, 300);
                b.Save(path);
            }
        }

        public static Form1 Start()
        {
            Form1 f = new Form1();
            f.Show();
            Application.DoEvents();
            return f;
        }

        public static T Get<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, All).GetValue(o);
        }

        public static void Set(object o, string name, object value)
        {
            o.GetType().GetField(name, All).SetValue(o, value);
        }

        public static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, All).Invoke(o, args);
        }

        public static ToolStripComboBox Box(Form1 f)
        {
            return Get<ToolStripComboBox>(f, "cb1");
        }

        /// <summary>
        /// Picks the effect in "Choose Figure", which raises cb1_SelectedIndexChanged.
        /// </summary>
        public static void Choose(Form1 f, string name)
        {
            Box(f).SelectedIndex = Box(f).Items.IndexOf(name);
            Application.DoEvents();
        }

        public static void Tick(Form1 f, int n)
        {
            for (int i = 0; i < n; i++) Call(f, "timer1_Tick", f, EventArgs.Empty);
        }

        public static void Click(Form1 f, string item)
        {
            Get<ToolStripItem>(f, item).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// A copy of what the picture box shows now.
        /// </summary>
        public static Bitmap Shown(Form1 f)
        {
            return new Bitmap(f.pictureBox1.Image);
        }

        /// <summary>
        /// How many pixels of the bitmap are not the colour, sampled every 4 pixels.
        /// </summary>
        public static int Count(Bitmap b, Func<Color, bool> match)
        {
            int n = 0;
            for (int x = 0; x < b.Width; x += 4)
                for (int y = 0; y < b.Height; y += 4)
                    if (match(b.GetPixel(x, y))) n++;
            return n;
        }

        public static bool Near(Color a, Color b)
        {
            return Math.Abs(a.R - b.R) < 40 && Math.Abs(a.G - b.G) < 40 && Math.Abs(a.B - b.B) < 40;
        }

        /// <summary>
        /// Runs act and answers each window it opens (a file dialog, a colour dialog, a message
        /// box) in turn: the next of names goes in the file name box, then Open, Save or OK is
        /// pressed. Returns the titles of the windows answered.
        /// </summary>
        public static List<string> Answer(Action act, params string[] names)
        {
            List<string> titles = new List<string>();
            HashSet<Form> answered = new HashSet<Form>();
            Timer t = new Timer { Interval = 200 };
            t.Tick += delegate
            {
                foreach (Form w in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (w is Form1 || !w.Visible || !answered.Add(w) || titles.Count > names.Length) continue;
                    string name = titles.Count < names.Length ? names[titles.Count] : null;
                    titles.Add(w.Text);
                    foreach (ComboBox c in Controls(w).OfType<ComboBox>())
                        if (name != null && c.DropDownStyle == ComboBoxStyle.DropDown) c.Text = name;
                    // Pressed after this tick returns, so that a window the press opens (the save
                    // dialog's overwrite question) is answered by a later tick.
                    Button press = Controls(w).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save" || b.Text == "OK");
                    w.BeginInvoke(new Action(press.PerformClick));
                }
            };
            t.Start();
            act();
            t.Stop();
            return titles;
        }

        static IEnumerable<Control> Controls(Control c)
        {
            foreach (Control k in c.Controls)
            {
                yield return k;
                foreach (Control q in Controls(k)) yield return q;
            }
        }
    }
}
