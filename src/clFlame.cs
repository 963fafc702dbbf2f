/*
 * Draws rising flame in a fixed 320 by 180 eight-bit indexed bitmap stretched over the picture
 * box. vNewSize builds the buffer and its black-red-yellow-white palette, and it must run before
 * LineTick. Each LineTick seeds the bottom row with random values and blends every pixel from its
 * neighbours and the one below. It then copies all but the last four rows into a new bitmap for
 * display.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;


namespace Pelberia
{
    class clFlame
    {
        private Form1 myForm;
        private Bitmap workBmp;
        private Bitmap bmpShown;
        private BitmapData bmpLook;
        /// <summary>
        /// 320 is a multiple of 4, so an 8bpp row has no padding and LineTick's pointer arithmetic
        /// treats the rows as one contiguous run; the width has to stay a multiple of 4.
        /// </summary>
        int viWidth = 320;
        int viHeight = 180;
           
        public clFlame(Form1 fThis)
        {
            myForm = fThis;            
        }

        public void vNewSize(int x, int y)
        {
            if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100) return;
            myForm.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            if (workBmp != null) workBmp.Dispose();
            workBmp = new Bitmap(viWidth, viHeight, PixelFormat.Format8bppIndexed);
            // Palette hands back a copy; edits take effect only when assigned back at the end.
            ColorPalette pal = workBmp.Palette;

            // Four bands of 64, with w << 2 running 0..252: black to red, red to yellow, yellow to
            // white, then solid white. Entry 100, for example, is (255, 144, 0).
            for (int w = 0; w < 64; w++)
            {
                pal.Entries[w] = Color.FromArgb(w << 2, 0, 0);
                pal.Entries[w + 64] = Color.FromArgb(255, w << 2, 0);
                pal.Entries[w + 128] = Color.FromArgb(255, 255, w << 2);
                pal.Entries[w + 192] = Color.FromArgb(255, 255, 255);
            }

            // Each pass moves a block of 16 down one entry and borrows the next block's first
            // entry, so entry k takes the old entry k + 1 for k = 0..239 and entries 240..255
            // stay. Entry 63, for example, becomes (255, 0, 0).
            for (int w = 0; w < 240; w += 16)
            {
                pal.Entries[w] = pal.Entries[w + 1];
                pal.Entries[w + 1] = pal.Entries[w + 2];
                pal.Entries[w + 2] = pal.Entries[w + 3];
                pal.Entries[w + 3] = pal.Entries[w + 4];
                pal.Entries[w + 4] = pal.Entries[w + 5];
                pal.Entries[w + 5] = pal.Entries[w + 6];
                pal.Entries[w + 6] = pal.Entries[w + 7];
                pal.Entries[w + 7] = pal.Entries[w + 8];
                pal.Entries[w + 8] = pal.Entries[w + 9];
                pal.Entries[w + 9] = pal.Entries[w + 10];
                pal.Entries[w + 10] = pal.Entries[w + 11];
                pal.Entries[w + 11] = pal.Entries[w + 12];
                pal.Entries[w + 12] = pal.Entries[w + 13];
                pal.Entries[w + 13] = pal.Entries[w + 14];
                pal.Entries[w + 14] = pal.Entries[w + 15];
                pal.Entries[w + 15] = pal.Entries[w + 16];   
            }
            workBmp.Palette = pal;
        }

        public unsafe void LineTick()
        {
            try
            {
                this.bmpLook = this.workBmp.LockBits(new Rectangle(Point.Empty, this.workBmp.Size), ImageLockMode.ReadWrite, PixelFormat.Format8bppIndexed);
                byte* ptFirstLineByte = (byte*)this.bmpLook.Scan0;
                // Start of the bottom row, which holds the random seed and is never blended.
                byte* ptFinalLineByte = ptFirstLineByte + (viHeight - 1) * viWidth;
                byte* ptCurrentByte = null;
                int viSummDots = 0;
                for (int i = 0;i<viWidth;i++)
                    *(ptFinalLineByte+i) = (byte)myForm.r.Next(0, 255);
                ptCurrentByte = ptFirstLineByte;
                // Each pixel becomes (left + right + 3 * below) / 5, e.g. 100, 50 and 200 give
                // 150. The left pixel is already updated and the one below is not, so values climb
                // one row per tick. Row ends read the adjacent row's edge, the very first byte is
                // skipped, and the maximum of 1275 / 5 = 255 still fits a byte.
                while (ptCurrentByte < ptFinalLineByte)
                {
                    if (ptCurrentByte != ptFirstLineByte)
                    {
                        viSummDots = ( *(ptCurrentByte-1) + *(ptCurrentByte+1) + *(ptCurrentByte+viWidth) * 3)/5;
                        if (viSummDots < 0) viSummDots = 0;
                        *ptCurrentByte = (byte)viSummDots;
                    }
                    ptCurrentByte++;
                }
            }
            catch (Exception exc)
            {
            }

            try
            {
                // Its own try, so the unlock still runs after a failure in the loop above.
                this.workBmp.UnlockBits(this.bmpLook);
                this.bmpLook = null;
            }
            catch (Exception exc) 
            {
            }
            try
            {
                // The four bottom rows, seed row included, are dropped; drawing into a default
                // bitmap turns the indexed pixels into colours the picture box can stretch.
                Bitmap bmpWork = new Bitmap(viWidth, viHeight-4);                
                Graphics gtr = Graphics.FromImage(bmpWork);
                gtr.DrawImage(this.workBmp, 0, 0);
                gtr.Dispose();
                myForm.pictureBox1.Image = bmpWork;
                // The frame shown until now is no longer needed.
                if (bmpShown != null) bmpShown.Dispose();
                bmpShown = bmpWork;
            }
            catch (Exception exc)
            {
            }
        }
    }
}
