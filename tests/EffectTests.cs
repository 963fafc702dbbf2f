/*
 * Tests each effect the way the user meets it. Drive.Reset clears the saved settings and leaves
 * one two-coloured picture in each folder, Form1 opens, the effect is picked in cb1, and
 * timer1_Tick is called directly a set number of times. The tests then read the frame the picture
 * box shows, as a copy from Drive.Shown, or private fields of Form1 and of its effect objects,
 * reached by reflection. Pixel checks sample every fourth pixel in each direction, so any count is
 * about a sixteenth of the real area.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Pelberia;
using Xunit;

namespace Relaxation.Tests
{
    /// <summary>
    /// Each effect as "Choose Figure" starts it and as timer1 advances it.
    /// </summary>
    public class EffectTests
    {
        /// <summary>
        /// The order matters. Reset comes before Start so Form1 loads the fresh pictures, and
        /// Choose comes before Tick because the selection builds the effect that the ticks advance.
        /// </summary>
        static Form1 Run(string name, int ticks)
        {
            Drive.Reset();
            Form1 f = Drive.Start();
            Drive.Choose(f, name);
            Drive.Tick(f, ticks);
            return f;
        }

        /// <summary>
        /// Fully transparent pixels count as unlit too, because a bitmap made with new Bitmap(w, h)
        /// starts transparent and some tests hand such a bitmap to the effect as its drawing
        /// surface.
        /// </summary>
        static int Lit(Bitmap b, Color back)
        {
            return Drive.Count(b, c => c.ToArgb() != back.ToArgb() && c.A != 0);
        }

        /// <summary>
        /// Both bitmaps must be at least as large as a, or GetPixel on b throws. Only the sampled
        /// grid is compared.
        /// </summary>
        static int Changed(Bitmap a, Bitmap b)
        {
            int n = 0;
            for (int x = 0; x < a.Width; x += 4)
                for (int y = 0; y < a.Height; y += 4)
                    if (a.GetPixel(x, y) != b.GetPixel(x, y)) n++;
            return n;
        }

        /// <summary>
        /// After 150 ticks of warm-up and 50 more, the effect must show something besides the
        /// background and must have changed at least one sampled pixel.
        /// </summary>
        [Theory]
        [InlineData("Lines")]
        [InlineData("Circles")]
        [InlineData("Flame")]
        [InlineData("Flight Bumblebee")]
        [InlineData("Candle Smoll")]
        [InlineData("Above Ocean")]
        [InlineData("Chess Board")]
        [InlineData("Firework 1")]
        [InlineData("Firework 2")]
        [InlineData("Firework 3")]
        [InlineData("Firework 4")]
        [InlineData("Snow 1")]
        [InlineData("Snow 2")]
        public void TheEffectDrawsAndMoves(string name)
        {
            using (Form1 f = Run(name, 150))
            {
                // Shown copies the image, so this snapshot stays as it is even if the effect keeps
                // drawing into the same bitmap.
                Bitmap before = Drive.Shown(f);
                Drive.Tick(f, 50);
                Bitmap after = Drive.Shown(f);
                Assert.NotEqual(0, Lit(after, f.backColor));
                Assert.NotEqual(0, Changed(before, after));
            }
        }

        /// <summary>
        /// X2 is a public field of Form1. Fifty single ticks that give more than one distinct value
        /// mean the point moved.
        /// </summary>
        [Fact]
        public void CirclesMoveTheSecondPointAcrossItsBand()
        {
            using (Form1 f = Run("Circles", 10))
            {
                var seen = new System.Collections.Generic.HashSet<int>();
                for (int i = 0; i < 50; i++)
                {
                    Drive.Tick(f, 1);
                    seen.Add(f.X2);
                }
                Assert.True(seen.Count > 1);
            }
        }

        /// <summary>
        /// Refresh repaints synchronously. The endpoint X2 of the private Lines object must be the
        /// same afterwards, so painting does not advance the figure.
        /// </summary>
        [Fact]
        public void LinesKeepTheirPointsWhenThePictureIsRepainted()
        {
            using (Form1 f = Run("Lines", 30))
            {
                object lines = Drive.Get<object>(f, "thisLines");
                int x2 = Drive.Get<int>(lines, "X2");
                f.pictureBox1.Refresh();
                Assert.Equal(x2, Drive.Get<int>(lines, "X2"));
            }
        }

        /// <summary>
        /// Once a Bitmap has been disposed, reading Width throws ArgumentException. So this checks
        /// that the tick released the frame that was shown before.
        /// </summary>
        [Fact]
        public void FlameLetsGoOfTheFrameItShowedBefore()
        {
            using (Form1 f = Run("Flame", 3))
            {
                Image before = f.pictureBox1.Image;
                Drive.Tick(f, 1);
                Assert.Throws<ArgumentException>(() => before.Width);
            }
        }

        /// <summary>
        /// With no ticks run, f.graph is pointed at a transparent bitmap the size of the picture
        /// box. One tick must draw more than 100 sampled pixels of stars into it.
        /// </summary>
        [Fact]
        public void StarsFillTheSkyOfTheBackBuffer()
        {
            using (Form1 f = Run("Stars", 0))
            {
                Bitmap sky = new Bitmap(f.pictureBox1.Width, f.pictureBox1.Height);
                f.graph = Graphics.FromImage(sky);
                Drive.Tick(f, 1);
                Assert.True(Lit(sky, f.backColor) > 100);
            }
        }

        /// <summary>
        /// This uses the same position rule as clDevilry.vDrawOver: X is Width - viMove and Y is
        /// Height / 3. The centre and the spot just inside the top-left corner must be white, while
        /// 2 pixels left of the figure must not be.
        /// </summary>
        [Fact]
        public void DevilryDrawsAFigureOfImageList1WhereViMovePutsIt()
        {
            using (Form1 f = Run("Devilry", 0))
            {
                Bitmap sky = new Bitmap(f.pictureBox1.Width, f.pictureBox1.Height);
                f.graph = Graphics.FromImage(sky);
                // The figure enters from the right once viMove, -100 after the start, turns positive.
                Drive.Tick(f, 300);
                Size figure = f.imageList1.ImageSize;
                Point at = new Point(f.pictureBox1.Width - f.viMove, f.pictureBox1.Height / 3);
                Assert.Equal(Color.White.ToArgb(), sky.GetPixel(at.X + figure.Width / 2, at.Y + figure.Height / 2).ToArgb());
                Assert.Equal(Color.White.ToArgb(), sky.GetPixel(at.X + 1, at.Y + 1).ToArgb());
                Assert.NotEqual(Color.White.ToArgb(), sky.GetPixel(at.X - 2, at.Y + figure.Height / 2).ToArgb());
            }
        }

        /// <summary>
        /// The mask turns every sampled non-background pixel white. The two effects are then
        /// compared by shape alone, not by colour.
        /// </summary>
        [Fact]
        public void EachGeometryEntryDrawsItsOwnPattern()
        {
            using (Form1 f = Run("Square 1", 40))
            {
                Bitmap square = Drive.Shown(f);
                Drive.Choose(f, "Cirkle 1");
                Drive.Tick(f, 40);
                Bitmap circle = Drive.Shown(f);
                Func<Bitmap, Bitmap> mask = b =>
                {
                    Bitmap m = new Bitmap(b.Width, b.Height);
                    for (int x = 0; x < b.Width; x += 4)
                        for (int y = 0; y < b.Height; y += 4)
                            if (b.GetPixel(x, y).ToArgb() != f.backColor.ToArgb()) m.SetPixel(x, y, Color.White);
                    return m;
                };
                Assert.NotEqual(0, Lit(square, f.backColor));
                Assert.True(Changed(mask(square), mask(circle)) > 50);
            }
        }

        /// <summary>
        /// Candle Big uses viScale 2, so its flame is twice as wide and twice as high, about four
        /// times the area of Candle Smoll. The test asks for more than three times as many reddish
        /// samples.
        /// </summary>
        [Fact]
        public void CandleBigIsLargerThanCandleSmoll()
        {
            using (Form1 f = Run("Candle Smoll", 100))
            {
                int small = Drive.Count(Drive.Shown(f), c => c.R > 100);
                Drive.Choose(f, "Candle Big");
                Drive.Tick(f, 100);
                int big = Drive.Count(Drive.Shown(f), c => c.R > 100);
                Assert.True(big > 3 * small, big + " against " + small);
            }
        }

        /// <summary>
        /// clSpiral gives r² / 2 + 24r ≈ 45.8 × ticks. After 30 ticks that puts the spiral's end at
        /// about 34 pixels, inside the 5..100 range checked below. Reach samples every second
        /// pixel.
        /// </summary>
        [Fact]
        public void SpiralGrowsFromTheCentreAndStartsAgainInANewColour()
        {
            using (Form1 f = Run("Spiral", 30))
            {
                Point centre = new Point(f.pictureBox1.Width / 2, f.pictureBox1.Height / 2);
                Func<double> reach = () =>
                {
                    Bitmap b = Drive.Shown(f);
                    double r = 0;
                    for (int x = 0; x < b.Width; x += 2)
                        for (int y = 0; y < b.Height; y += 2)
                            if (b.GetPixel(x, y).ToArgb() != f.backColor.ToArgb())
                                r = Math.Max(r, Math.Sqrt((x - centre.X) * (x - centre.X) + (y - centre.Y) * (y - centre.Y)));
                    return r;
                };
                double r1 = reach();
                Assert.InRange(r1, 5, 100);
                Bitmap start = Drive.Shown(f);
                // p walks right from the centre to the first pixel the first turns drew. Once the
                // spiral restarts in a new colour, that pixel must change.
                Point p = centre;
                while (start.GetPixel(p.X, p.Y).ToArgb() == f.backColor.ToArgb()) p.X++;
                Drive.Tick(f, 300);
                Assert.True(reach() > r1);
                // Past the corners it starts again from the centre, over the old turns.
                Drive.Tick(f, 6000);
                Assert.NotEqual(start.GetPixel(p.X, p.Y).ToArgb(), Drive.Shown(f).GetPixel(p.X, p.Y).ToArgb());
            }
        }

        /// <summary>
        /// The thresholds match the Color.Red half of Drive.Picture and leave room for scaling and
        /// blending.
        /// </summary>
        static bool Red(Color c) { return c.R > 150 && c.G < 100 && c.B < 100; }

        /// <summary>
        /// Matches the Color.Lime half of Drive.Picture, with the same tolerance.
        /// </summary>
        static bool Green(Color c) { return c.G > 150 && c.R < 100 && c.B < 100; }

        /// <summary>
        /// After 25 ticks, more than 500 samples of each summer effect must still show the red or
        /// green of the summer picture.
        /// </summary>
        [Theory]
        [InlineData("Rain 1")]
        [InlineData("Rain 2")]
        [InlineData("Reflection 1")]
        [InlineData("Reflection 2")]
        [InlineData("Reflection 3")]
        [InlineData("Cylinder")]
        [InlineData("Sphere")]
        [InlineData("Cone")]
        public void TheSummerPictureIsShown(string name)
        {
            // The picture is red on the left and green on the right.
            using (Form1 f = Run(name, 25))
            {
                Assert.True(Drive.Count(Drive.Shown(f), c => Red(c) || Green(c)) > 500);
            }
        }

        /// <summary>
        /// This assumes workBmp is 8 bits per pixel indexed. Locking the first row in that format
        /// reads its raw palette indices.
        /// </summary>
        [Fact]
        public void AboveOceanKeepsItsSeedRow()
        {
            using (Form1 f = Run("Above Ocean", 5))
            {
                // The first row of the glow is seeded with 120..254 each tick and only read after.
                Bitmap glow = Drive.Get<Bitmap>(Drive.Get<object>(f, "thisAboveOcean"), "workBmp");
                BitmapData d = glow.LockBits(new Rectangle(0, 0, glow.Width, 1), ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
                byte[] row = new byte[glow.Width];
                Marshal.Copy(d.Scan0, row, 0, row.Length);
                glow.UnlockBits(d);
                Assert.All(row, v => Assert.InRange(v, 120, 254));
            }
        }

        /// <summary>
        /// LockBits throws if bmp2 is still locked from a tick. Getting through the lock and unlock
        /// without an exception is the whole check.
        /// </summary>
        [Fact]
        public void Reflection1LeavesItsMirrorUnlockedForTheWaves()
        {
            using (Form1 f = Run("Reflection 1", 5))
            {
                Bitmap mirror = Drive.Get<Bitmap>(Drive.Get<object>(f, "thisReflection1"), "bmp2");
                mirror.UnlockBits(mirror.LockBits(new Rectangle(0, 0, 10, 10), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb));
            }
        }

        /// <summary>
        /// The resize handler is called directly. The old bmpRotateStart must then be disposed, and
        /// the next ticks must show the picture again at the new size.
        /// </summary>
        [Theory]
        [InlineData("Reflection 2")]
        [InlineData("Reflection 3")]
        public void AReflectionRebuiltAtANewSizeLetsGoOfItsOldMirror(string name)
        {
            using (Form1 f = Run(name, 5))
            {
                object reflection = Drive.Get<object>(f, "this" + name.Replace(" ", ""));
                Bitmap mirror = Drive.Get<Bitmap>(reflection, "bmpRotateStart");
                Drive.Call(f, "pictureBox1_ClientSizeChanged", f.pictureBox1, EventArgs.Empty);
                Assert.Throws<ArgumentException>(() => mirror.Width);
                Drive.Tick(f, 5);
                Assert.True(Drive.Count(Drive.Shown(f), c => Red(c) || Green(c)) > 500);
            }
        }

        /// <summary>
        /// The unreadable file is written to the temp folder, so the Summer folder that Reset fills
        /// stays untouched.
        /// </summary>
        [Theory]
        [InlineData("Cylinder")]
        [InlineData("Sphere")]
        [InlineData("Cone")]
        public void AShapeThatCouldNotLoadItsPictureLoadsTheNextOne(string name)
        {
            Drive.Reset();
            string unreadable = Path.Combine(Path.GetTempPath(), "Relaxation Unreadable.png");
            File.WriteAllText(unreadable, "no picture");
            using (Form1 f = Drive.Start())
            {
                string[] pictures = f.srgFilesSummer;
                // First an index past the list, then a file that is no picture, then the picture.
                f.viImageSummer = 5;
                Drive.Choose(f, name);
                object shape = Drive.Get<object>(f, "this" + name);
                f.viImageSummer = 0;
                f.srgFilesSummer = new[] { unreadable };
                Drive.Call(shape, "vNewSize");
                Drive.Tick(f, 5);
                f.srgFilesSummer = pictures;
                Drive.Call(shape, "vNewSize");
                Drive.Tick(f, 25);
                Assert.True(Drive.Count(Drive.Shown(f), c => Red(c) || Green(c)) > 500);
            }
        }

        /// <summary>
        /// Two winter pictures, navy and red, exist here, and which one Form1 starts on is read
        /// from viImageWinter. The white samples are the snowflakes. One tick after Change Image is
        /// enough, because clSnow3 reads its file on every tick.
        /// </summary>
        [Fact]
        public void Snow3FallsOverTheWinterPictureThatChangeImagePicks()
        {
            Drive.Reset();
            Drive.Picture(Drive.Winter.Replace("WinterPicture", "WinterPicture2"), Color.Red);
            using (Form1 f = Drive.Start())
            {
                Drive.Choose(f, "Snow 3");
                Drive.Tick(f, 5);
                // Drive.Picture draws with Color.Navy, which is 0, 0, 128.
                Func<Color, bool> navy = c => c.B > 90 && c.R < 40 && c.G < 40;
                Func<Color, bool> picked = f.viImageWinter == 0 && f.srgFilesWinter[0] == Drive.Winter ? navy : Red;
                Func<Color, bool> other = picked == navy ? (Func<Color, bool>)Red : navy;
                Assert.True(Drive.Count(Drive.Shown(f), picked) > 1000);
                Assert.True(Drive.Count(Drive.Shown(f), c => c.ToArgb() == Color.White.ToArgb()) > 0);
                Drive.Click(f, "imagToolStripMenuItem");
                Drive.Tick(f, 1);
                Assert.True(Drive.Count(Drive.Shown(f), other) > 1000);
            }
        }

        [Fact]
        public void LensEnlargesThePictureUnderTheMouse()
        {
            using (Form1 f = Run("Lens", 0))
            {
                // 30 pixels left of the border between red and green; 40 pixels right of the
                // mouse the picture itself is green, but the lens, twice enlarged, shows the red
                // from 20 pixels right of the mouse.
                Point m = new Point(f.pictureBox1.Width / 2 - 30, f.pictureBox1.Height / 2);
                // The mouse handler is invoked directly, so no real pointer is needed.
                // bmHideWorkImage keeps the picture without the lens.
                Drive.Call(f, "pictureBox1_MouseMove", f.pictureBox1, new MouseEventArgs(MouseButtons.None, 0, m.X, m.Y, 0));
                Drive.Tick(f, 1);
                Assert.True(Green(f.bmHideWorkImage.GetPixel(m.X + 40, m.Y)));
                Bitmap b = Drive.Shown(f);
                // With viZoom 2, the point 40 pixels right of the mouse shows the source 20 pixels
                // right of it. That is 10 pixels left of the red-green border, so it is red.
                Assert.True(Red(b.GetPixel(m.X + 40, m.Y)));
                // Outside the lens the picture is as it was.
                Assert.True(Green(b.GetPixel(m.X + 120, m.Y)));
            }
        }

        /// <summary>
        /// DoEvents lets the layout and the resize handler run. The picture box must lose the same
        /// 200 pixels, and the effect's bitmap and the frame shown afterwards must take the new
        /// width.
        /// </summary>
        [Fact]
        public void AResizeRebuildsTheEffectAtTheNewSize()
        {
            using (Form1 f = Run("Snow 2", 10))
            {
                int width = f.bitmap.Width;
                f.Width -= 200;
                Application.DoEvents();
                Assert.Equal(width - 200, f.pictureBox1.Width);
                Assert.Equal(f.pictureBox1.Width, f.bitmap.Width);
                Drive.Tick(f, 10);
                Assert.Equal(f.pictureBox1.Width, Drive.Shown(f).Width);
            }
        }
    }
}
