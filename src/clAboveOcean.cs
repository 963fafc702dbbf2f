/*
 * Animates a flame field behind a picture that flickers between two frames, and shows the result
 * in the form's picture box. vNewSize must run first, with a picture box of at least 100 by 100:
 * it loads the two frames from imageList2, builds their colour key and creates the offscreen
 * bitmaps. Each LineTick reseeds the top row of a small 8-bit indexed bitmap with random values
 * and blends the rows below it from their neighbours. It then stretches that bitmap over the
 * output bitmap and draws one of the two frames centred on top. Every failure is caught and
 * ignored, so a tick before setup shows nothing.
 */
namespace Pelberia
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    internal class clAboveOcean
    {
        // поверхность над океаном
        private Bitmap bitmap1;
        private Bitmap bitmap2;
        private Form1 myForm;
        private Bitmap workBmp;
        /// <summary>
        /// Tick counter. Even values draw bitmap1 and odd values draw bitmap2, and it is reset to 0
        /// on an even tick at 1000.
        /// </summary>
        private int viI = 0;
        /// <summary>
        /// Size in bytes of the 8-bit flame bitmap. The output size, viWidth by viHeight, comes
        /// from vNewSize.
        /// </summary>
        private int viX = 320;
        private int viY = 120;
        private int viWidth = 800;
        private int viHeight = 800;
        private Bitmap bmpB;
        private ImageAttributes imageattributes;
        private BitmapData bmpLook;
        private Color transparentcolor = Color.White;

        public clAboveOcean(Form1 form1)
        {
            myForm = form1;
        }

        public void vNewSize(int X, int Y)
        {
            // инициализация при задании размеров картинки
            try
            {
                if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100)
                {
                    return;
                }

                viWidth = X;
                viHeight = Y;

                bitmap1 = (Bitmap)myForm.imageList2.Images[0];
                bitmap2 = (Bitmap)myForm.imageList2.Images[1];
                transparentcolor = bitmap1.GetPixel(0, 0); // должны быть одинаковыми прозрачные цвета фона
                // One colour key, the top-left pixel of bitmap1, serves both frames. The previous
                // ImageAttributes is disposed before it is replaced.
                if (imageattributes != null) imageattributes.Dispose();
                imageattributes = new ImageAttributes();
                imageattributes.SetColorKey(transparentcolor, transparentcolor);

                vStartFlame(); // инициализируем огонь

                bmpB = new Bitmap(viWidth, viHeight);
            }
            catch (Exception ex)
            {
            }
        }

        private void vStartFlame()
        {
            try
            {
                if (workBmp != null) workBmp.Dispose();
                workBmp = new Bitmap(viX, viY, PixelFormat.Format8bppIndexed);
                ColorPalette cp = workBmp.Palette;
                // Palette entry i has no red, green i/2 and blue i, so each flame byte is an
                // intensity from 0 to 255.
                for (int i = 0; i < 256; i++)
                {
                    cp.Entries[i] = Color.FromArgb(0, i / 2, i);
                }

                workBmp.Palette = cp;
            }
            catch (Exception ex)
            {
            }
        }

        public unsafe void LineTick()
        {
            try
            {
                byte* scan0, row0, currPos;
                int bytesPerLine, tempInt;

                try
                {
                    // If the pixel work fails, the inner catch lets UnlockBits below still run.
                    bmpLook = workBmp.LockBits(new Rectangle(Point.Empty, workBmp.Size), ImageLockMode.ReadWrite, PixelFormat.Format8bppIndexed);
                    scan0 = (byte*)(void*)bmpLook.Scan0;
                    // Start of the last row, found by using viX as the row length in bytes.
                    row0 = scan0 + ((viY - 1) * viX);

                    for (int i = 0; i < viX; i++)
                    {
                        // первая строка - источник огня
                        *(scan0 + i) = (byte)myForm.r.Next(120, 255);
                    }

                    currPos = row0;
                    // Walks backwards from the start of the last row to the start of the second
                    // row; the first row, the source, is only read. Each pixel reads the row above
                    // before that row is updated this tick, and the rest of the last row is left
                    // as it is.
                    while (currPos >= scan0 + viX)
                    {
                        if (currPos != row0)
                        {
                            // Weighted mean of left, right and five times the pixel above, divided
                            // by seven. Example: left 100, right 120 and above 140 give 920 / 7 =
                            // 131, so values from the source row spread downward, smoothed.
                            tempInt = *(currPos - 1) + *(currPos + 1) + (*(currPos - viX) * 5);
                            tempInt = tempInt / 7;
                            if (tempInt < 0)
                            {
                                tempInt = 0;
                            }

                            *currPos = (byte)tempInt;
                        }

                        currPos--;
                    }

                }
                catch (Exception ex)
                {
                }

                workBmp.UnlockBits(bmpLook);
                bmpLook = null;

                Graphics workGraphics = Graphics.FromImage(bmpB);

                // Source rows 2 to 111 of the 120 are stretched over the whole output, so the top
                // two and bottom eight rows never show.
                workGraphics.DrawImage(workBmp, new Rectangle(0, 0, viWidth, viHeight), 0, 2, workBmp.Width, workBmp.Height - 10, GraphicsUnit.Pixel);

                // прорисовываем поверхность, попеременно переключая две картинки
                if (viI % 2 == 0)
                {
                    if (viI >= 1000)
                    {
                        viI = 0;
                    }

                    // Centred by subtracting half the frame size from half the output size. The
                    // colour key makes the frame's background transparent.
                    workGraphics.DrawImage(bitmap1, new Rectangle((viWidth / 2) - (bitmap1.Width / 2), (viHeight / 2) - (bitmap1.Height / 2), bitmap2.Width, bitmap1.Height), 0, 0, bitmap1.Width, bitmap1.Height, GraphicsUnit.Pixel, imageattributes);
                }
                else
                {
                    workGraphics.DrawImage(bitmap2, new Rectangle((viWidth / 2) - (bitmap2.Width / 2) + myForm.r.Next(0, 1), (viHeight / 2) - (bitmap2.Height / 2) + myForm.r.Next(0, 1), bitmap2.Width, bitmap1.Height), 0, 0, bitmap2.Width, bitmap2.Height, GraphicsUnit.Pixel, imageattributes);
                }

                viI++;

                workGraphics.Dispose();

                myForm.pictureBox1.Image = bmpB;
            }
            catch (Exception ex)
            {
            }
        }
    }
}
