/*
 * Renders the selected picture in the top half of the form's bitmap with a water reflection
 * rippling below it. vNewSize loads the file, paints the top half and builds a tinted, upside-down
 * copy in bmp2; assigning it through ImageBitmap sizes a two-layer wave grid and snapshots the
 * copy's pixels. Each LineTick goes through Paint, which either drops a ripple into the grid or
 * advances it with ProcessWaves and lets WaterEffectPaint draw the copy, displaced by wave slopes,
 * into the bottom half. Until a rebuild has succeeded, ticks hit unset fields and the exceptions
 * are swallowed, so only frames are skipped.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace Pelberia
{
    class clReflection1
    {
        int realX;
        private Form1 myForm;
        /// <summary>
        /// Shift applied to pixel coordinates to find a wave cell: 2 means each cell covers 4×4
        /// pixels, so a 400×150 mirror gets a 100×37 grid.
        /// </summary>
        int scale = 2;
        private int waveWidth;
        private int waveHeight;
        /// <summary>
        /// Wave heights indexed [x, y, buffer]; the two buffers alternate as current and previous
        /// frame, with activeBuffer naming the current one.
        /// </summary>
        private short[,,] waves;
        private int activeBuffer = 0;
        /// <summary>
        /// Unchanged pixel bytes of bmp2, four per pixel, from which WaterEffectPaint samples the
        /// displaced pixels.
        /// </summary>
        private byte[] bmpBytes;
        /// <summary>
        /// Set by PutDrop and cleared by ProcessWaves once a step leaves every interior cell at
        /// zero; while false, WaterEffectPaint draws the mirror undisturbed.
        /// </summary>
        private bool weHaveWaves;
        private int bmpHeight;
        private int bmpWidth;
        private BitmapData bmpBitmapData;
        private Bitmap bmp2;
        private int viWidth;
        private int viHeight;
        private Bitmap bmpTemp;
        /// <summary>
        /// Tick counter that Paint uses to choose between placing a drop and animating.
        /// </summary>
        private int viI;

        /// <summary>
        /// Holds the reflection's color matrix; it is applied when bmp2 is built and again every
        /// time WaterEffectPaint draws the rippled copy.
        /// </summary>
        private ImageAttributes imageattributes = new ImageAttributes();

        public clReflection1(Form1 form1)
        {
            myForm = form1;
        }

        public void vNewSize()
        {
            try
            {
                // Below 100 pixels either way nothing is rebuilt and the earlier bitmaps stay in
                // use.
                if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100)
                {
                    return;
                }
                if (myForm.viImageSummer < 0 || myForm.viImageSummer > myForm.srgFilesSummer.Length - 1)
                {
                    return;
                }
                string fileName = myForm.srgFilesSummer[myForm.viImageSummer];
                if (!string.IsNullOrEmpty(fileName))
                {
                    bmpTemp = new Bitmap(fileName);
                    // The previous rebuild's Graphics and bitmaps go; the picture box shows the old
                    // myForm.bitmap until the next tick, so that one stays.
                    if (myForm.graph != null) myForm.graph.Dispose();
                    if (myForm.bmpStart != null) myForm.bmpStart.Dispose();
                    if (bmp2 != null) bmp2.Dispose();

                    viWidth = myForm.pictureBox1.Width;
                    viHeight = myForm.pictureBox1.Height;
                    // The picture is stretched to the box width and half its height, whatever its
                    // own aspect ratio.
                    myForm.bmpStart = new Bitmap(viWidth, viHeight / 2);
                    myForm.graph = Graphics.FromImage(myForm.bmpStart);
                    myForm.graph.DrawImage(bmpTemp, new Rectangle(0, 0, viWidth, viHeight / 2), 0, 0, bmpTemp.Width, bmpTemp.Height, GraphicsUnit.Pixel);
                    myForm.graph.Dispose();

                    bmp2 = new Bitmap(viWidth, viHeight / 2);
                    myForm.graph = Graphics.FromImage(bmp2);
                    imageattributes.Dispose();
                    imageattributes = new ImageAttributes();

                    // Scales red to 90% and alpha to 70% and leaves green and blue as they are, so
                    // the reflection is fainter and slightly less red.
                    ColorMatrix ownColorMatrix = new ColorMatrix(new float[][]
                     {
                     new float[] {.90f,     0,     0,     0,     0}, 
                     new float[] {   0,  1.0f,     0,     0,     0},
                     new float[] {   0,     0,  1.0f,     0,     0}, 
                     new float[] {   0f,    0,     0,  .70f,     0}, 
                     new float[] {   0f,    0,     0,    0,  1.0f}, 
                     });
                    imageattributes.SetColorMatrix(ownColorMatrix);
                    myForm.graph.DrawImage(bmpTemp, new Rectangle(0, 0, viWidth, viHeight / 2), 0, 0, bmpTemp.Width, bmpTemp.Height, GraphicsUnit.Pixel, imageattributes);
                    // Rotate180FlipX amounts to a vertical flip, turning the tinted copy upside
                    // down like a mirror image.
                    bmp2.RotateFlip(RotateFlipType.Rotate180FlipX);

                    myForm.graph.Dispose();
                    bmpTemp.Dispose();
                }

                // Runs even when the file name is empty, reusing bmpStart and bmp2 from an earlier
                // rebuild. myForm.graph is left pointing at this bitmap, which WaterEffectPaint
                // relies on for drawing the bottom half.
                myForm.bitmap = new Bitmap(viWidth, viHeight);
                myForm.graph = Graphics.FromImage(myForm.bitmap);
                myForm.graph.SmoothingMode = SmoothingMode.HighQuality;
                myForm.graph.Clear(myForm.backColor);
                myForm.graph.DrawImage(myForm.bmpStart, new Rectangle(0, 0, viWidth, viHeight / 2), 0, 0, myForm.bmpStart.Width, myForm.bmpStart.Height, GraphicsUnit.Pixel);

                // Going through the property setter resizes the wave grid and re-snapshots the
                // pixels for the new size.
                ImageBitmap = bmp2;
            }
            catch (Exception)
            {
            }
        }

        public Bitmap ImageBitmap
        {
            get { return bmp2; }
            set
            {
                bmp2 = value;
                bmpHeight = bmp2.Height;
                bmpWidth = bmp2.Width;
                waveWidth = bmpWidth >> scale;
                waveHeight = bmpHeight >> scale;

                // A fresh array discards all earlier ripples; both buffers start at zero.
                waves = new short[waveWidth, waveHeight, 2];
                bmpBytes = new byte[bmpWidth * bmpHeight * 4];
                // Locked as Format32bppArgb, each row is exactly width*4 bytes (blue, green, red,
                // alpha), so the copy fills bmpBytes row after row with no padding.
                bmpBitmapData = bmp2.LockBits(new Rectangle(0, 0, bmpWidth, bmpHeight),
                                             ImageLockMode.ReadWrite,
                                             PixelFormat.Format32bppArgb);

                Marshal.Copy(bmpBitmapData.Scan0, bmpBytes, 0, bmpWidth * bmpHeight * 4);
                bmp2.UnlockBits(bmpBitmapData);
            }
        }

        public void LineTick()
        {
            try
            {
                if (myForm.viImageSummer < 0 || myForm.viImageSummer > myForm.srgFilesSummer.Length - 1) return;
                Paint();                
            }
            catch (Exception)
            {
            }
        }

        private void Paint()
        {
            // On every 20th tick (viI 0, 20, 40, ...) only a drop is placed and the frame is not
            // redrawn; the other 19 ticks animate.
            if (viI % 20 == 0)
            {
                // Picks a random point at least 10 pixels inside the box (inside its upper half
                // for y) and converts it to a cell by its share of the size: x = 200 in a 400-wide
                // box with a 100-cell grid gives cell 50.
                int vx = (int)((double)myForm.r.Next(10, myForm.pictureBox1.Width - 10) / (double)myForm.pictureBox1.Width * waveWidth);
                int vy = (int)((double)myForm.r.Next(10, myForm.pictureBox1.Height/2 - 10) / (double)(myForm.pictureBox1.Height/2) * waveHeight);
                PutDrop(vx, vy, 200);
            }
            else
            {
                ProcessWaves();
                WaterEffectPaint();
            }
            viI += 1;
            // 100000 is a multiple of 20, so wrapping keeps the drop rhythm unbroken.
            if (viI == 100000) viI = 0;
            myForm.pictureBox1.Image = myForm.bitmap;
        }

        private void PutDrop(int x, int y, short height)
        {
            weHaveWaves = true;

            // Radius in cells; the bounds check also keeps writes off the last column and row.
            int r = 20;
            for (int ix = -r; ix <= r; ++ix)
                for (int iy = -r; iy <= r; ++iy)
                {
                    if (x + ix >= 0 && x + ix < waveWidth - 1 &&
                    y + iy >= 0 && y + iy < waveHeight - 1)
                    {
                        double rr = Math.Sqrt(ix * ix + iy * iy);
                        if (rr < r)
                        {
                            // The cosine gives a raised centre and a sunken ring: with height 200
                            // and r 20, distance 0 gives 200, distance 10 gives 0 and distance 15
                            // about -141. Cells are overwritten, not added to, and only in the
                            // current buffer.
                            waves[x + ix, y + iy, activeBuffer] = (short)(
                                       (Math.Cos(rr * Math.PI / r)) * height);
                        }
                    }
                }
        }

        public void WaterEffectPaint()
        {
            // Working on a clone leaves bmp2 and its snapshot unchanged for the next frame.
            using (Bitmap myWave = (Bitmap)this.ImageBitmap.Clone())
            {
                int FrameWidth = myWave.Width;
                int FrameHeight = myWave.Height;

                byte WaveOpacity = 100;

                if (weHaveWaves)
                {

                    BitmapData bmpData = myWave.LockBits(new Rectangle(0, 0,
                        myWave.Width, myWave.Height),
                        ImageLockMode.ReadWrite,
                        PixelFormat.Format32bppArgb);

                    // Starts as a copy of the clone, so pixels with no displacement keep their own
                    // bytes.
                    byte[] destBytes = new byte[FrameWidth * FrameHeight * 4];

                    Marshal.Copy(bmpData.Scan0, destBytes, 0, FrameWidth * FrameHeight * 4);
                    // Pixels on the frame's edge are skipped and keep their original values.
                    for (int x = 1; x < FrameWidth - 1; x++)
                    {
                        for (int y = 1; y < FrameHeight - 1; y++)
                        {
                            int wx = x >> scale;
                            int wy = y >> scale;

                            // Clamping to 1..waveWidth-2 (and the same for y) keeps the neighbour
                            // lookups below inside the grid.
                            if (wx <= 0) wx = 1;
                            if (wy <= 0) wy = 1;

                            if (wx >= waveWidth - 1) wx = waveWidth - 2;
                            if (wy >= waveHeight - 1) wy = waveHeight - 2;

                            // The height difference between neighbouring cells, divided by 8, is
                            // the pixel offset: left 100 and right 20 give ox = 10, so this pixel
                            // shows the one 10 columns to its right.
                            int ox = (waves[wx - 1, wy, activeBuffer] - waves[wx + 1, wy, activeBuffer]) >> 3;
                            int oy = (waves[wx, wy - 1, activeBuffer] - waves[wx, wy + 1, activeBuffer]) >> 3;
                            if ((ox != 0) || (oy != 0))
                            {
                                // Offsets are clamped so the sampled pixel stays inside the frame.
                                if (x + ox >= FrameWidth - 1)
                                    ox = FrameWidth - x - 1;
                                if (y + oy >= FrameHeight - 1)
                                    oy = FrameHeight - y - 1;
                                if (x + ox < 0) ox = -x;
                                if (y + oy < 0) oy = -y;

                                // set opacity according to refraction (cheap)
                                WaveOpacity = (byte)(200 - ox);
                                if (WaveOpacity < 0) WaveOpacity = 0;
                                if (WaveOpacity > 255) WaveOpacity = 254;

                                // Blue, green and red come from the displaced source pixel; alpha
                                // comes from WaveOpacity, so ox = 10 gives 190.
                                destBytes[(x + (y * FrameWidth)) * 4] =
                                    bmpBytes[((x + ox) + ((y + oy) * FrameWidth)) * 4];

                                destBytes[(x + (y * FrameWidth)) * 4 + 1] =
                                    bmpBytes[((x + ox) + ((y + oy) * FrameWidth)) * 4 + 1];

                                destBytes[(x + (y * FrameWidth)) * 4 + 2] =
                                    bmpBytes[((x + ox) + ((y + oy) * FrameWidth)) * 4 + 2];

                                destBytes[(x + (y * FrameWidth)) * 4 + 3] = WaveOpacity;
                            }
                        }
                    }
                    Marshal.Copy(destBytes, 0, bmpData.Scan0, FrameWidth * FrameHeight * 4);
                    myWave.UnlockBits(bmpData);
                }
                // Drawn at y = FrameHeight, the bottom half of the form bitmap, through
                // imageattributes, so the tint is applied a second time over the one already in
                // bmp2.
                myForm.graph.DrawImage(myWave, new Rectangle(0, FrameHeight, FrameWidth, FrameHeight), 0, 0, bmp2.Width, bmp2.Height, GraphicsUnit.Pixel, imageattributes);
            }
        }

        private void ProcessWaves()
        {
            int newBuffer = activeBuffer == 0 ? 1 : 0;
            bool weHaveThisFrame = false;
            unsafe
            {
                // Border cells are not recomputed; they keep whatever PutDrop last wrote there.
                for (int x = 1; x < waveWidth - 1; ++x)
                    for (int y = 1; y < waveHeight - 1; ++y)
                    {
                        // The eight neighbours' sum divided by 4, minus the value from two steps
                        // ago that this buffer still holds: a sum of 800 and an old value of 50
                        // give 150, and the damping below removes 150 >> 4 = 9, leaving 141.
                        waves[x, y, newBuffer] =
                            (short)(((
                            waves[x - 1, y - 1, activeBuffer] +
                            waves[x, y - 1, activeBuffer] +
                            waves[x + 1, y - 1, activeBuffer] +
                            waves[x - 1, y, activeBuffer] +
                            waves[x + 1, y, activeBuffer] +
                            waves[x - 1, y + 1, activeBuffer] +
                            waves[x, y + 1, activeBuffer] +
                            waves[x + 1, y + 1, activeBuffer]) >> 2) -
                            (waves[x, y, newBuffer]));
                        if (waves[x, y, newBuffer] != 0)
                        {
                            waves[x, y, newBuffer] -=
                                (short)(waves[x, y, newBuffer] >> 4);
                            weHaveThisFrame = true;
                        }
                    }
            }

            // Becomes false only after a step in which every interior cell came out zero.
            weHaveWaves = weHaveThisFrame;

            // The new frame becomes current, and the old current buffer serves as the
            // two-steps-ago values next time.
            activeBuffer = newBuffer;
        }
    }
}
