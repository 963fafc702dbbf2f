/*
 * Renders the selected picture in the top half of its own bitmap with a blurred, rippling mirror
 * image beneath it. vNewSize loads the file, draws the top half and builds a tinted, upside-down
 * copy in bmpRotateStart, which vSetBlur and vBlurVertical soften in place. Each LineTick paints
 * the plain mirror into the bottom half and then lets Paint overlay a copy whose rows are shifted
 * by a sine wave whose phase advances with viJ. fBlock makes LineTick skip while a rebuild runs,
 * and every exception in either public method is swallowed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Pelberia
{
    class clReflection2
    {
        /// <summary>
        /// The mirror height is divided by this as an integer to give rippleRatio: 300 rows give 6,
        /// and a mirror under 50 rows gives 0 and no ripple.
        /// </summary>
        private int viRippleGranularity = 50;
        public Random r = new Random(DateTime.Now.Millisecond);
        private Bitmap bmpRotateStart;
        /// <summary>
        /// True while vNewSize runs; LineTick returns at once and vNewSize does not re-enter while
        /// it is set.
        /// </summary>
        public bool fBlock;
        /// <summary>
        /// Number of phase steps in one ripple cycle; Paint also leaves this many rows off the
        /// bottom of the rippled copy.
        /// </summary>
        private int viNumFrames = 24;
        /// <summary>
        /// Divides the ripple amplitude; vdWaveHeight is added to the row index so that rows near
        /// the top still move.
        /// </summary>
        private double vdDamping = 1;
        private double vdWaveHeight = 100;
        /// <summary>
        /// Static, so one bitmap is shared by all instances of this class.
        /// </summary>
        static Bitmap bmpStart { get; set; }
        private Bitmap bitmap { get; set; }
        ImageAttributes imageattributes = new ImageAttributes();
        /// <summary>
        /// Copy of the blurred mirror's bytes, taken at the end of vBlurVertical.
        /// </summary>
        private byte[] brgPixels;
        private Form1 myForm;
        private int viWidth;
        private int viHeight;
        private int viI { get; set; }
        private int viJ { get; set; }
        /// <summary>
        /// After a rebuild this draws into bitmap; LineTick and Paint depend on it pointing there.
        /// </summary>
        public Graphics graph;
        private Color[,] rgColor;
        public int stridebmRotate { get; set; }

        public clReflection2(Form1 form1)
        {
            myForm = form1;
        }

        public void vNewSize()
        {
            try
            {
                if (fBlock) return;
                fBlock = true;
                viWidth = myForm.pictureBox1.Width;
                viHeight = myForm.pictureBox1.Height;
                if (viWidth < 100 || viHeight < 100)
                {
                    fBlock = false;
                    return;
                }
                if (myForm.viImageSummer < 0 || myForm.viImageSummer > myForm.srgFilesSummer.Length - 1)
                {
                    fBlock = false;
                    return;
                }
                string fileName = myForm.srgFilesSummer[myForm.viImageSummer];
                if (!string.IsNullOrEmpty(fileName))
                {
                    Bitmap bmpTemp = new Bitmap(fileName);
                    // The previous rebuild's Graphics and bitmaps go; the picture box shows the old
                    // bitmap until the next tick, so that one stays.
                    if (graph != null) graph.Dispose();
                    if (bmpStart != null) bmpStart.Dispose();
                    if (bmpRotateStart != null) bmpRotateStart.Dispose();

                    bmpStart = new Bitmap(viWidth, viHeight / 2);
                    graph = Graphics.FromImage(bmpStart);
                    graph.DrawImage(bmpTemp, new Rectangle(0, 0, viWidth, viHeight / 2), 0, 0, bmpTemp.Width, bmpTemp.Height, GraphicsUnit.Pixel);
                    rgColor = new Color[viWidth, viHeight];
                    graph.Dispose();

                    bmpRotateStart = new Bitmap(viWidth, viHeight / 2);
                    graph = Graphics.FromImage(bmpRotateStart);
                    imageattributes.Dispose();
                    imageattributes = new ImageAttributes();

                    // Scales red to 70%, green to 90% and alpha to 70% and leaves blue unchanged,
                    // giving the mirror a faded bluish tint.
                    ColorMatrix ownColorMatrix = new ColorMatrix(new float[][]
                     {
                     new float[] {.70f,     0,     0,     0,     0}, 
                     new float[] {   0,  .90f,     0,     0,     0},
                     new float[] {   0,     0,  1.0f,     0,     0}, 
                     new float[] {   0f,    0,     0,  .70f,     0}, 
                     new float[] {   0f,    0,     0,    0,  1.0f}, 
                     });
                    imageattributes.SetColorMatrix(ownColorMatrix);
                    graph.DrawImage(bmpTemp, new Rectangle(0, 0, viWidth, viHeight / 2), 0, 0, bmpTemp.Width, bmpTemp.Height, GraphicsUnit.Pixel, imageattributes);
                    // Rotate180FlipX amounts to a vertical flip, so the copy hangs upside down
                    // below the picture.
                    bmpRotateStart.RotateFlip(RotateFlipType.Rotate180FlipX);

                    graph.Dispose();
                    bmpTemp.Dispose();

                    // The whole frame is cleared to white and gets the picture in its top half;
                    // the bottom half is painted on every tick.
                    bitmap = new Bitmap(viWidth, viHeight);
                    graph = Graphics.FromImage(bitmap);
                    graph.SmoothingMode = SmoothingMode.HighQuality;
                    graph.Clear(Color.White);
                    graph.DrawImage(bmpStart, new Rectangle(0, 0, viWidth, viHeight / 2), 0, 0, bmpStart.Width, bmpStart.Height, GraphicsUnit.Pixel);

                    try
                    {
                        // Blur failures are ignored so that the rebuild still finishes and clears
                        // fBlock.
                        vSetBlur(8);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Resetting viJ restarts the ripple at phase 0.
                viI = 0;
                viJ = 0;
                fBlock = false;
            }
            catch (Exception)
            {
                // Clearing the flag here keeps one failed rebuild from blocking every later tick.
                fBlock = false;
            }
        }

        public void LineTick()
        {
            try
            {
                if (fBlock) return;
                if (myForm.viImageSummer < 0 || myForm.viImageSummer > myForm.srgFilesSummer.Length - 1)
                {
                    return;
                }
                // Paints the unrippled mirror first, into the same rectangle Paint uses: it starts
                // one row above the half line and is one row taller.
                graph.DrawImage(bmpRotateStart, new Rectangle(0, viHeight / 2 - 1, viWidth, viHeight / 2 + 1), 0, 0, bmpRotateStart.Width, bmpRotateStart.Height, GraphicsUnit.Pixel);
                Paint();
                viJ += 1;
                // viJ runs 0 through 24 and then wraps; 24 gives an angle of 2π, the same phase as
                // 0, so that phase shows on two ticks in a row.
                if (viJ > viNumFrames) viJ = 0;
                myForm.pictureBox1.Image = bitmap;
            }
            catch (Exception)
            {

            }
        }

        private unsafe void Paint()
        {
            int width = bmpRotateStart.Width;
            int height = bmpRotateStart.Height;
            int pixelCount = width * height;
            // A new bitmap each tick, disposed once it has been drawn.
            Bitmap result = new Bitmap(width, height);
            int off = 0;
            int ripple;
            // The integer division happens before the conversion to double, so the ratio is always
            // a whole number.
            double rippleRatio = height / viRippleGranularity;
            // Both bitmaps are locked as 32-bit pixels, so a row is exactly width ints and the
            // pointers below advance width per row.
            BitmapData bitmapData = bmpRotateStart.LockBits(
              new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly,
              PixelFormat.Format32bppRgb);
            try
            {
                BitmapData data = result.LockBits(
                  new Rectangle(0, 0, width, result.Height), ImageLockMode.WriteOnly,
                  PixelFormat.Format32bppRgb);
                try
                {
                    // Phase for this tick: viJ 6 of 24 gives π/2.
                    double angle = 2 * Math.PI * viJ / viNumFrames;
                    int* dst = (int*)data.Scan0;
                    int* src = (int*)bitmapData.Scan0;

                    for (int y = 0; y < height; y++)
                    {
                        // The amplitude is rippleRatio / vdDamping scaled by (y + vdWaveHeight) /
                        // height, so shifts grow toward the bottom. For a 300-row mirror with
                        // ratio 6, the top row moves at most 2 rows and the bottom row at most 7.
                        // The y + 1 keeps the divisor above zero.
                        ripple = (int)((rippleRatio / vdDamping) * Math.Sin(rippleRatio * (height - y) / (y + 1) + angle) * (y + vdWaveHeight) / height);
                        // A row takes its pixels from ripple rows above it; when ripple exceeds
                        // the row index the row is copied unshifted, so y = 3 with ripple 5 reads
                        // row 3.
                        int srcIndex = (y < ripple) ? y : y - ripple;
                        srcIndex *= width;
                        srcIndex = srcIndex >= 0 ? srcIndex : y;
                        off = y * width;
                        for (int x = 0; x < width; x++)
                        {
                            // Source rows past the last row, which a negative ripple reaches near
                            // the bottom, are filled with 0xFFFFFF, white in this format, which
                            // ignores the top byte.
                            dst[off + x] = (srcIndex > pixelCount - width) ? 0xFFFFFF : src[srcIndex + x];
                        }
                    }
                }
                catch
                {

                }
                finally
                {
                    result.UnlockBits(data);
                }
            }
            finally
            {
                try
                {
                    bmpRotateStart.UnlockBits(bitmapData);
                }
                catch (Exception)
                {
                }
            }
            // The source rectangle stops viNumFrames rows short of the bottom and is stretched
            // over the lower half, so the bottom rows, where that white fill appears, are not
            // shown.
            graph.DrawImage(result, new Rectangle(0, viHeight / 2 - 1, width, viHeight / 2 + 1), 0, 0, result.Width, result.Height - viNumFrames, GraphicsUnit.Pixel);
            result.Dispose();
        }

        private unsafe void vSetBlur(int blurSize)
        {

            // k keeps the requested size for the vertical pass, because blurSize is changed per
            // row below.
            int k = blurSize;
            BitmapData bitm = bmpRotateStart.LockBits(new Rectangle(0, 0, bmpRotateStart.Width, bmpRotateStart.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            int stride = bitm.Stride;
            IntPtr Scan0 = bitm.Scan0;
            {
                int nAvgB = 0;
                int nAvgG = 0;
                int nAvgR = 0;
                int nAvgA = 0;
                int nOffset = 0;
                int B1 = 0;
                int G1 = 0;
                int R1 = 0;
                int A1 = 0;
                int B2 = 0;
                int G2 = 0;
                int R2 = 0;
                int A2 = 0;
                byte* p = (byte*)(void*)Scan0;
                int nWidth = bmpRotateStart.Width;
                int nHeight = bmpRotateStart.Height;
                int nRange = blurSize;
                // nOffset skips any bytes past a row's pixels; with 32-bit pixels it comes out
                // zero. It and the loop bound use bitmap and viWidth, which match bmpRotateStart's
                // width after a rebuild.
                nOffset = stride - bitmap.Width * 4;
                // Each pixel becomes the mean of itself and the next blurSize-1 pixels to its
                // right; since the pass runs left to right in place, those pixels are still
                // unblurred when read. With size 8, pixel x averages x through x+7.
                for (int y = 0; y < nHeight; ++y)
                {
                    blurSize = nRange;
                    for (int x = 0; x < viWidth; ++x)
                    {
                        // Near the right edge the window shrinks to fit, so at x = width-5 it
                        // covers 4 pixels; it stays shrunk for the rest of the row and is reset at
                        // the next row.
                        if (x + blurSize >= viWidth)
                        {
                            blurSize = viWidth - 1 - x;
                        }
                        // Only a row's last pixel gets here; it is averaged with the B1 and B2
                        // sets of samples kept from the row's earlier windows.
                        if (blurSize <= 0)
                        {
                            nAvgB = (p[0] + B1 + B2) / 3;
                            nAvgG = (p[1] + G1 + G2) / 3;
                            nAvgR = (p[2] + R1 + R2) / 3;
                            nAvgA = (p[3] + A1 + A2) / 3;
                            p[0] = (byte)nAvgB;
                            p[1] = (byte)nAvgG;
                            p[2] = (byte)nAvgR;
                            p[3] = (byte)nAvgA;
                            p += 4;
                        }
                        else
                        {
                            nAvgR = 0;
                            nAvgG = 0;
                            nAvgB = 0;
                            nAvgA = 0;
                            for (int nx = 0; nx < blurSize; ++nx)
                            {
                                // Keeps the window's first two samples for the row's last pixel.
                                if (nx == 0)
                                {
                                    B1 = p[nx * 4];
                                    G1 = p[1 + nx * 4];
                                    R1 = p[2 + nx * 4];
                                    A1 = p[3 + nx * 4];
                                }
                                if (nx == 1)
                                {
                                    B2 = p[nx * 4];
                                    G2 = p[1 + nx * 4];
                                    R2 = p[2 + nx * 4];
                                    A2 = p[3 + nx * 4];
                                }
                                nAvgB += p[nx * 4];
                                nAvgG += p[1 + nx * 4];
                                nAvgR += p[2 + nx * 4];
                                nAvgA += p[3 + nx * 4];
                            }
                            nAvgA /= blurSize;
                            nAvgR /= blurSize;
                            nAvgG /= blurSize;
                            nAvgB /= blurSize;
                            p[0] = (byte)nAvgB;
                            p[1] = (byte)nAvgG;
                            p[2] = (byte)nAvgR;
                            p[3] = (byte)nAvgA;
                            p += 4;
                        }
                    }
                    p += nOffset;
                }
            }
            bmpRotateStart.UnlockBits(bitm);
            vBlurVertical(k);
        }

        private unsafe void vBlurVertical(int blurS)
        {
            // With the size 8 from vNewSize this leaves a window of 3 rows.
            int blurSize = blurS - 5;
            BitmapData bitmapData = bmpRotateStart.LockBits(new Rectangle(0, 0, bmpRotateStart.Width, bmpRotateStart.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            int stride = bitmapData.Stride;
            IntPtr Scan0 = bitmapData.Scan0;
            {
                int nAvgB = 0;
                int nAvgG = 0;
                int nAvgR = 0;
                int nAvgA = 0;
                byte* p = (byte*)(void*)Scan0;
                int nOffset = stride - bitmap.Width * 4;
                int nWidth = bmpRotateStart.Width * 4;
                int nHeight = bmpRotateStart.Height;
                if (blurSize >= nHeight)
                {
                    blurSize /= 2;
                }
                if (blurSize == 0)
                {
                    blurSize = 1;
                }
                // The last row is left as is; each other row becomes the mean of itself and the
                // blurSize-1 rows below, which are still unblurred at that point.
                for (int y = 0; y < nHeight - 1; ++y)
                {
                    // Near the bottom the window shrinks so it never reads past the last row: with
                    // window 3 and 150 rows, row 147 averages 2 rows and row 148 only itself.
                    if (y + blurSize > nHeight - 1)
                    {
                        blurSize = nHeight - y - 1;
                    }
                    for (int x = 0; x < nWidth; x += 4)
                    {
                        nAvgR = 0;
                        nAvgG = 0;
                        nAvgB = 0;
                        nAvgA = 0;
                        for (int nx = 0; nx < blurSize; ++nx)
                        {
                            // nWidth is a row's length in bytes, so nx * nWidth steps down nx
                            // rows.
                            nAvgB += p[nx * nWidth];
                            nAvgG += p[1 + nx * nWidth];
                            nAvgR += p[2 + nx * nWidth];
                            nAvgA += p[3 + nx * nWidth];

                        }

                        nAvgA /= blurSize;
                        nAvgR /= blurSize;
                        nAvgG /= blurSize;
                        nAvgB /= blurSize;

                        p[0] = (byte)nAvgB;
                        p[1] = (byte)nAvgG;
                        p[2] = (byte)nAvgR;
                        p[3] = (byte)nAvgA;

                        p += 4;
                    }
                    p += nOffset;
                }
                // Copies the blurred pixels out while the bits are still locked.
                brgPixels = new byte[stride * bitmapData.Height];
                System.Runtime.InteropServices.Marshal.Copy(Scan0, brgPixels, 0, brgPixels.Length);
            }

            bmpRotateStart.UnlockBits(bitmapData);
        }
    }
}
