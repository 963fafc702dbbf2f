/*
 * Checks what a start leaves behind and what it restores. A first start after a reset writes the
 * settings key, lists the one winter and the one summer picture, and runs Lines. A second start
 * brings back the effect, speed, background colour and window that were saved when the first form
 * closed.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Pelberia;
using Xunit;

namespace Relaxation.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartCreatesTheKeyScansThePicturesAndRunsLines()
        {
            Drive.Reset();
            using (Form1 f = Drive.Start())
            {
                Assert.Equal("Relaxation", f.Text);
                Assert.True(Drive.Get<MenuStrip>(f, "menuStrip1").Visible);
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(Drive.Key))
                    Assert.NotNull(k.GetValue("width"));
                // The stored paths keep their capitals and open where libgdiplus reads them.
                Assert.Equal(new[] { Drive.Winter }, f.srgFilesWinter);
                Assert.Equal(new[] { Drive.Summer }, f.srgFilesSummer);
                // Constructing and disposing a Bitmap throws if the stored path cannot be opened.
                new Bitmap(f.srgFilesSummer[0]).Dispose();
                Assert.NotNull(Drive.Get<object>(f, "thisLines"));
            }
        }

        [Fact]
        public void TheNextStartBringsBackEffectSpeedColourAndWindow()
        {
            Drive.Reset();
            using (Form1 f = Drive.Start())
            {
                Drive.Choose(f, "Snow 2");
                Drive.Click(f, "Smaller");
                f.backColor = Color.FromArgb(10, 20, 30);
                // Closing the form is what saves the settings the second start reads.
                f.Close();
            }
            using (Form1 f = Drive.Start())
            {
                Assert.Equal("Snow 2", Drive.Box(f).Text);
                Assert.NotNull(Drive.Get<object>(f, "thisSnow2"));
                // Only the restored effect is built, so Lines, the first-start effect, has no
                // object.
                Assert.Null(Drive.Get<object>(f, "thisLines"));
                // Smaller raised the first-start interval from 1 to 2, and that interval comes
                // back on the second start.
                Assert.Equal(2, f.timer1.Interval);
                Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), f.backColor.ToArgb());
                // A remembered window under 800 x 600 comes back as 1000 x 800 at 100, 100.
                Assert.Equal(new Rectangle(100, 100, 1000, 800), new Rectangle(f.Left, f.Top, f.Width, f.Height));
            }
        }
    }
}
