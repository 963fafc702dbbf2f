/*
 * Drives Form1 through its menu items, key handler and mouse handlers the way their events would,
 * then checks the form's state, the files it writes and the values it saves under Drive.Key in the
 * current user's registry. Each test gets its form from Start, and Saved reads one stored value
 * back afterwards. Dialogs are answered through Drive.Answer, which runs a click with the given
 * responses and hands back the titles of the windows that came up, in order. Mouse raises the
 * protected Control mouse methods by reflection, so the picture box handlers run without real
 * input.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Pelberia;
using Xunit;

namespace Relaxation.Tests
{
    /// <summary>
    /// The menus, keys and mouse of Form1, each as its event runs it.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Reset comes before Start so the form starts as on a first run, which the 800 x 600
        /// geometry checks below depend on.
        /// </summary>
        static Form1 Start()
        {
            Drive.Reset();
            return Drive.Start();
        }

        /// <summary>
        /// Opens the settings key read-only and disposes it after one read. Registry DWORDs come
        /// back boxed as int, so callers compare against int values, and a missing name gives null.
        /// The key itself must exist, which a started form ensures.
        /// </summary>
        static object Saved(string name)
        {
            using (RegistryKey k = Registry.CurrentUser.OpenSubKey(Drive.Key))
                return k.GetValue(name);
        }

        [Fact]
        public void NextAndBackFigureStepThroughTheListAndWrap()
        {
            using (Form1 f = Start())
            {
                Drive.Click(f, "nextFigureToolStripMenuItem");
                Assert.Equal("Cone", Drive.Box(f).Text);
                Assert.NotNull(Drive.Get<object>(f, "thisCone"));
                Drive.Click(f, "backFigureToolStripMenuItem");
                Assert.Equal("Lines", Drive.Box(f).Text);
                Drive.Click(f, "backFigureToolStripMenuItem");
                Assert.Equal("Circles", Drive.Box(f).Text);
                Assert.NotNull(Drive.Get<object>(f, "thisCircles"));
                // After Circles is reached, the saved effect index reads 1.
                Assert.Equal(1, Saved("viNum"));
            }
        }

        [Fact]
        public void LoadImageCopiesThePictureAndRemembersItsFolder()
        {
            // The source sits in its own temp folder so the test can tell that this folder, not
            // the picture folder, is what gets saved as sDirFiles.
            string folder = Path.Combine(Path.GetTempPath(), "Relaxation Load");
            Directory.CreateDirectory(folder);
            string source = Path.Combine(folder, "New Picture.png");
            Drive.Picture(source, Color.Blue);
            // The copy goes into the summer picture folder, where the rescan has to pick it up for
            // it to appear in srgFilesSummer.
            string copy = Path.Combine(Path.GetDirectoryName(Drive.Summer), "Loaded Picture.png");
            using (Form1 f = Start())
            {
                // Reflection 1 is chosen first so the load happens under a picture effect, and
                // that effect's object must still exist afterwards.
                Drive.Choose(f, "Reflection 1");
                // Answer feeds source to the Open dialog and copy to the Save As dialog; the
                // titles come back as the two file dialogs followed by the closing message box.
                var titles = Drive.Answer(() => Drive.Click(f, "LImage"), source, copy);
                Assert.Equal(new[] { "Open", "Save As", "Информация" }, titles);
                Assert.True(File.Exists(copy));
                Assert.Equal(folder, Saved("sDirFiles"));
                Assert.Contains(copy, f.srgFilesSummer);
                Assert.Equal(0, f.viImageSummer);
                Assert.NotNull(Drive.Get<object>(f, "thisReflection1"));
                // Loading onto a picture that is there already replaces it once the dialog's
                // question is answered.
                Drive.Picture(source, Color.Yellow);
                // The third answer, null, goes to the window that asks about the existing copy,
                // and the message box still ends the sequence.
                titles = Drive.Answer(() => Drive.Click(f, "LImage"), source, copy, null);
                Assert.Equal("Информация", titles.Last());
                // Pixel 10, 10 of the copy is yellow, so the blue file was overwritten. The bitmap
                // is disposed so the file is not left open.
                using (Bitmap b = new Bitmap(copy))
                    Assert.Equal(Color.Yellow.ToArgb(), b.GetPixel(10, 10).ToArgb());
            }
        }

        [Fact]
        public void DeleteImageRemovesThePictureAndRescans()
        {
            string second = Drive.Summer.Replace("SummerPicture", "SummerPicture2");
            using (Form1 f = Start())
            {
                // The second picture is made after the form has started, so only the rescan that
                // follows the delete decides the list.
                Drive.Picture(second, Color.Blue);
                // The Open dialog is answered with the file to delete; no save dialog follows,
                // only the message box.
                var titles = Drive.Answer(() => Drive.Click(f, "delFilesToolStripMenuItem"), second);
                Assert.Equal(new[] { "Open", "Информация" }, titles);
                Assert.False(File.Exists(second));
                Assert.Equal(new[] { Drive.Summer }, f.srgFilesSummer);
            }
        }

        [Theory]
        [InlineData("exitToolStripMenuItem")]
        [InlineData("exitToolStripMenuItem1")]
        public void ExitClosesAndSavesSpeedAndColour(string item)
        {
            // The form is not in a using block because the exit item must dispose it itself, which
            // IsDisposed then checks.
            Form1 f = Start();
            // viSpeed is set directly by reflection, so the saved 40 can only have come from the
            // exit path.
            Drive.Set(f, "viSpeed", 40);
            f.backColor = Color.FromArgb(1, 2, 3);
            Drive.Click(f, item);
            Assert.True(f.IsDisposed);
            Assert.Equal(40, Saved("viSpeed"));
            // The colour is stored as three separate components, each as an int.
            Assert.Equal(new object[] { 1, 2, 3 }, new[] { Saved("backColorR"), Saved("backColorG"), Saved("backColorB") });
        }

        [Fact]
        public void SpeedStepsTheTimerShowsTheRateAndIsSaved()
        {
            using (Form1 f = Start())
            {
                // From the first-start interval of 1, Smaller raises it to 2, and the rate box
                // shows 1000 / 2 as 500.0; Bigger then takes the interval back to 1.
                Drive.Click(f, "Smaller");
                Assert.Equal(2, f.timer1.Interval);
                Assert.Equal("500.0", Drive.Get<ToolStripTextBox>(f, "tb2").Text);
                Assert.Equal(2, Saved("viSpeed"));
                Drive.Click(f, "Bigger");
                Assert.Equal(1, f.timer1.Interval);
            }
        }

        [Fact]
        public void BackGroundColorRestartsTheEffectOnTheColourAndExitSavesIt()
        {
            Form1 f = Start();
            // Presetting colorDialog1 makes Teal the colour the dialog gives back when it is
            // accepted unchanged.
            Drive.Get<ColorDialog>(f, "colorDialog1").Color = Color.Teal;
            Drive.Answer(() => Drive.Click(f, "backGrColorToolStripMenuItem"));
            Assert.Equal(Color.Teal.ToArgb(), f.backColor.ToArgb());
            // Pixel 0, 0 of the bitmap already holds Teal right after the click, and the timer is
            // running, which shows the effect was restarted on the new colour.
            Assert.Equal(Color.Teal.ToArgb(), f.bitmap.GetPixel(0, 0).ToArgb());
            Assert.True(f.timer1.Enabled);
            f.Close();
            // Color.B is a byte while the registry returns a boxed int, so without the cast the
            // two values would not compare equal.
            Assert.Equal((int)Color.Teal.B, Saved("backColorB"));
        }

        [Fact]
        public void ChangeImageStepsWinterAlwaysAndSummerOnlyUnderAPictureEffect()
        {
            Drive.Reset();
            // Two winter and two summer pictures exist before the form starts, so each list holds
            // two entries and each index has somewhere to step to.
            Drive.Picture(Drive.Winter.Replace("WinterPicture", "WinterPicture2"), Color.Blue);
            Drive.Picture(Drive.Summer.Replace("SummerPicture", "SummerPicture2"), Color.Blue);
            using (Form1 f = Drive.Start())
            {
                // Under the first-start effect Lines, the click steps only the winter index, from
                // 0 to 1, and saves it.
                Drive.Click(f, "imagToolStripMenuItem");
                Assert.Equal(1, f.viImageWinter);
                Assert.Equal(0, f.viImageSummer);
                Assert.Equal(1, Saved("viImageWinter"));
                Drive.Choose(f, "Sphere");
                object sphere = Drive.Get<object>(f, "thisSphere");
                // Under Sphere the winter index steps again and wraps from 1 back to 0, and the
                // summer index goes from 0 to 1. The Sphere object is also replaced, which NotSame
                // checks against the instance taken before the click.
                Drive.Click(f, "imagToolStripMenuItem");
                Assert.Equal(0, f.viImageWinter);
                Assert.Equal(1, f.viImageSummer);
                Assert.Equal(1, Saved("viImageSummer"));
                Assert.NotSame(sphere, Drive.Get<object>(f, "thisSphere"));
            }
        }

        [Theory]
        [InlineData("chFL")]
        [InlineData("cangeFullScreenToolStripMenuItem")]
        [InlineData("Space")]
        public void FullScreenSwitchesToABorderlessMaximisedWindowAndBack(string how)
        {
            using (Form1 f = Start())
            {
                // Each way of switching is wrapped in one action, so the same two toggles test the
                // menu item, the context item and the Space key. DoEvents lets the window apply
                // its new bounds and border before the asserts run.
                Action change = () =>
                {
                    // Space is handled on key up, so Form1_KeyUp is called by name with a Space
                    // KeyEventArgs.
                    if (how == "Space") Drive.Call(f, "Form1_KeyUp", f, new KeyEventArgs(Keys.Space));
                    else Drive.Click(f, how);
                    Application.DoEvents();
                };
                change();
                // Full screen covers the whole screen the form is on, drops the border and hides
                // the menu.
                Assert.Equal(Screen.FromControl(f).Bounds, f.Bounds);
                Assert.Equal(FormBorderStyle.None, f.FormBorderStyle);
                Assert.False(Drive.Get<MenuStrip>(f, "menuStrip1").Visible);
                change();
                Assert.True(Drive.Get<MenuStrip>(f, "menuStrip1").Visible);
                Assert.Equal(FormBorderStyle.Sizable, f.FormBorderStyle);
                // The first start has no saved window: the normal geometry is 800 x 600 at 400, 200.
                Assert.Equal(new Rectangle(400, 200, 800, 600), new Rectangle(f.Left, f.Top, f.Width, f.Height));
            }
        }

        [Fact]
        public void ContextFullScreenAndNoFullScreen()
        {
            using (Form1 f = Start())
            {
                // The context menu has a separate item for each direction rather than one toggle,
                // and leaving full screen restores the first-start bounds.
                Drive.Click(f, "fullScreenToolStripMenuItem");
                Assert.Equal(Screen.FromControl(f).Bounds, f.Bounds);
                Drive.Click(f, "noFullScreenToolStripMenuItem");
                Assert.Equal(new Rectangle(400, 200, 800, 600), f.Bounds);
            }
        }

        [Fact]
        public void HideMenuAndShowMenu()
        {
            using (Form1 f = Start())
            {
                // Hiding the menu also drops the border, and showing it brings back a sizable
                // border.
                Drive.Click(f, "HideMenu");
                Assert.False(Drive.Get<MenuStrip>(f, "menuStrip1").Visible);
                Assert.Equal(FormBorderStyle.None, f.FormBorderStyle);
                Drive.Click(f, "showMenuToolStripMenuItem");
                Assert.True(Drive.Get<MenuStrip>(f, "menuStrip1").Visible);
                Assert.Equal(FormBorderStyle.Sizable, f.FormBorderStyle);
            }
        }

        static void Mouse(Control c, string on, MouseButtons button, int x, int y)
        {
            // OnMouseDown, OnMouseMove and OnMouseUp are protected on Control, so they are looked
            // up by name and invoked by reflection. Each one raises the matching event and so runs
            // the form's handlers on the picture box. The arguments carry one click and no wheel
            // delta.
            typeof(Control).GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(c, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        [Fact]
        public void ALeftDragOnThePictureMovesTheWindow()
        {
            using (Form1 f = Start())
            {
                // Pressing at 10, 10 sets the grab point in picture box coordinates.
                Mouse(f.pictureBox1, "OnMouseDown", MouseButtons.Left, 10, 10);
                // The target is taken before the move, because PointToScreen gives a different
                // point once the window has moved. The window should land with the grabbed point
                // under the cursor, at the screen point of 60, 30 less the 10, 10 offset.
                Point p = f.PointToScreen(new Point(60, 30));
                Mouse(f.pictureBox1, "OnMouseMove", MouseButtons.Left, 60, 30);
                Assert.Equal(new Point(p.X - 10, p.Y - 10), f.Location);
                Mouse(f.pictureBox1, "OnMouseUp", MouseButtons.Left, 60, 30);
                Point stay = f.Location;
                // After release, a move with no button pressed leaves the window where it was.
                Mouse(f.pictureBox1, "OnMouseMove", MouseButtons.None, 90, 90);
                Assert.Equal(stay, f.Location);
                // The right button opens the context menu and drags nothing.
                Mouse(f.pictureBox1, "OnMouseDown", MouseButtons.Right, 10, 10);
                Mouse(f.pictureBox1, "OnMouseMove", MouseButtons.Right, 90, 90);
                Assert.Equal(stay, f.Location);
            }
        }

        [Fact]
        public void HelpOpensReadmeThroughXdgOpen()
        {
            // readme.html lies beside the program; under a test host that is the host's folder.
            string page = Path.Combine(Application.StartupPath, "readme.html");
            // The page is copied from the test output folder so the help item finds one at the
            // startup path.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "readme.html"), page, true);
            // xdg-open's choice for text/html, and its fallback, is a script that writes down
            // what it was asked to open (in a folder without spaces: xdg-open splits at them).
            string home = Path.Combine(Path.GetTempPath(), "relaxation-help");
            string asked = Path.Combine(home, "asked.txt");
            string script = Path.Combine(home, "browser.sh");
            Directory.CreateDirectory(Path.Combine(home, "applications"));
            // Any file left by an earlier run is deleted so the wait below only sees this run's
            // answer.
            File.Delete(asked);
            // The script writes its first argument to asked.txt, and chmod makes it executable.
            File.WriteAllText(script, "#!/bin/sh\necho \"$1\" > \"" + asked + "\"\n");
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            // The desktop entry and mimeapps.list make the script the default handler for
            // text/html.
            File.WriteAllText(Path.Combine(home, "applications", "test-browser.desktop"),
                "[Desktop Entry]\nType=Application\nName=Test Browser\nExec=" + script + " %f\nMimeType=text/html;\n");
            File.WriteAllText(Path.Combine(home, "mimeapps.list"), "[Default Applications]\ntext/html=test-browser.desktop\n");
            // Both XDG variables point xdg-open's config and data lookups at this folder, and
            // BROWSER names the same script for the fallback.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            Environment.SetEnvironmentVariable("BROWSER", script);
            using (Form1 f = Start())
            {
                Drive.Click(f, "helpToolStripMenuItem");
                // The page opens in another process, so the test polls up to 100 times at 100 ms,
                // about ten seconds, for the answer file before reading it.
                for (int i = 0; i < 100 && !File.Exists(asked); i++) Thread.Sleep(100);
                // Trim removes the newline that echo adds.
                Assert.Equal(page, File.ReadAllText(asked).Trim());
            }
        }

        [Fact]
        public void AboutOpensAWindowThatOkCloses()
        {
            using (Form1 f = Start())
            {
                Drive.Click(f, "aboutToolStripMenuItem");
                // The about window is found among the open forms by its type name; Single fails if
                // none is open or if more than one is.
                Form about = Application.OpenForms.Cast<Form>().Single(w => w.GetType().Name == "AboutBox1");
                Assert.Equal("About Relaxation", about.Text);
                Assert.Contains(about.Controls.Cast<Control>(), c => c.Text == "Version 1.0.0.0");
                // The window has a single button; clicking it and pumping messages must close and
                // dispose it.
                about.Controls.OfType<Button>().Single().PerformClick();
                Application.DoEvents();
                Assert.True(about.IsDisposed);
            }
        }
    }
}
