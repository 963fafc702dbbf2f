/*
 * Pins the numeric and file rules under the menus: the steps the speed methods take and their
 * limits, which files the picture scan keeps, and how indexes read from the registry are brought
 * into range. Each test resets and starts a form, sometimes after first seeding files or registry
 * values.
 */
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Pelberia;
using Xunit;

namespace Relaxation.Tests
{
    /// <summary>
    /// The rules the menus rest on: speed steps, the folder scan, stored indexes.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// The cases sit at each edge of the steps. Raising goes from 9 to 10 by 1, from 100 to 105
        /// by 5 and from 105 to 115 by 10, and stops at 200, so 195 gives 200 and 200 stays.
        /// Lowering stays at 1, goes from 10 to 5, and goes from 110 to 100.
        /// </summary>
        [Theory]
        [InlineData("vSmaller", 9, 10)]
        [InlineData("vSmaller", 100, 105)]
        [InlineData("vSmaller", 105, 115)]
        [InlineData("vSmaller", 195, 200)]
        [InlineData("vSmaller", 200, 200)]
        [InlineData("vBigger", 1, 1)]
        [InlineData("vBigger", 10, 5)]
        [InlineData("vBigger", 110, 100)]
        public void SpeedStepsBy1Then5Then10WithinTheBounds(string step, int from, int to)
        {
            Drive.Reset();
            using (Form1 f = Drive.Start())
            {
                Drive.Set(f, "viSpeed", from);
                // The step method is called directly by name rather than through a menu item.
                Drive.Call(f, step);
                Assert.Equal(to, f.timer1.Interval);
                // The rate box shows 1000 divided by the new interval in the format 00.0; for
                // example, 200 gives 05.0.
                Assert.Equal((1000F / to).ToString("00.0"), Drive.Get<System.Windows.Forms.ToolStripTextBox>(f, "tb2").Text);
            }
        }

        [Fact]
        public void TheScanKeepsPicturesOfAnyCaseAndNothingElse()
        {
            Drive.Reset();
            string folder = Path.GetDirectoryName(Drive.Summer);
            // Empty files are enough because the scan keeps files by extension alone: any case of
            // jpg, jpeg, png or bmp is kept, while gif and txt are dropped.
            foreach (string name in new[] { "A.JPG", "b.jpeg", "C.Png", "d.bmp", "e.gif", "f.txt" })
                File.WriteAllText(Path.Combine(folder, name), "");
            using (Form1 f = Drive.Start())
            {
                // Ordinal ordering puts capitals first, so SummerPicture.png falls between C.Png
                // and b.jpeg.
                Assert.Equal(new[] { "A.JPG", "C.Png", "SummerPicture.png", "b.jpeg", "d.bmp" },
                    f.srgFilesSummer.Select(Path.GetFileName).OrderBy(n => n, System.StringComparer.Ordinal));
                Assert.All(f.srgFilesSummer, s => Assert.True(File.Exists(s)));
            }
        }

        [Fact]
        public void AStoredIndexOutOfRangeStartsAtTheFirstPictureOrTheFirstEffect()
        {
            Drive.Reset();
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(Drive.Key))
            {
                // With one summer picture and one winter picture, 7 and -1 are both out of range,
                // and so is effect 99.
                k.SetValue("viImageSummer", 7);
                k.SetValue("viImageWinter", -1);
                k.SetValue("viNum", 99);
            }
            using (Form1 f = Drive.Start())
            {
                Assert.Equal(0, f.viImageSummer);
                Assert.Equal(0, f.viImageWinter);
                Assert.Equal("Lines", Drive.Box(f).Text);
            }
            // The corrected index is written back, so the next start reads 0.
            using (RegistryKey k = Registry.CurrentUser.OpenSubKey(Drive.Key))
                Assert.Equal(0, k.GetValue("viImageSummer"));
        }

        [Fact]
        public void WithoutWinterPicturesTheIndexStaysMinusOneAndSnow3ShowsOnlySnow()
        {
            Drive.Reset();
            // With the only winter picture gone, the winter list is empty, so its index is -1 and
            // changing the image leaves it there.
            File.Delete(Drive.Winter);
            using (Form1 f = Drive.Start())
            {
                Assert.Equal(-1, f.viImageWinter);
                Drive.Click(f, "imagToolStripMenuItem");
                Assert.Equal(-1, f.viImageWinter);
                Drive.Choose(f, "Snow 3");
                // Twenty timer ticks of Snow 3 must draw at least one pixel that differs from the
                // background, even with no winter picture to show.
                Drive.Tick(f, 20);
                Assert.True(Drive.Count(Drive.Shown(f), c => c.ToArgb() != f.backColor.ToArgb()) > 0);
            }
        }
    }
}
