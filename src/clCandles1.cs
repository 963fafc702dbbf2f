/*
 * Animates a flame in an 8-bit indexed buffer of viWidth by viHeight bytes. Each LineTick seeds
 * the middle of the bottom row with random bright values, recomputes the other bytes from their
 * neighbours and the byte below, then draws the buffer scaled and centred on a background-filled
 * bitmap shown in the form's picture box. vNewSize must run first, since it creates both bitmaps
 * and builds the fire palette that the byte values index; before that, LineTick's exception is
 * caught and nothing is drawn. The form's Random r, backColor and pictureBox1 are shared state.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Pelberia {
    class clCandles1 {

        /// <summary>
        /// Width in bytes of each flame buffer row; the pointer walk in LineTick treats rows as
        /// exactly this many bytes apart.
        /// </summary>
        private int viWidth = 100;

        private int viHeight = 180;

        /// <summary>
        /// How many times larger the flame is drawn than its buffer; Candle Big (clCandles) sets 2.
        /// </summary>
        protected int viScale = 1;

        private Form1 myForm;

        /// <summary>
        /// Output size used to centre the flame; it stays 800 by 600 until vNewSize supplies the
        /// real size.
        /// </summary>
        int viX = 800;

        int viY = 600;

        /// <summary>
        /// Indexed flame buffer whose byte values are palette indexes; workBmp1 is the full-size
        /// image it is drawn onto and that is shown.
        /// </summary>
        Bitmap workBmp;
        Bitmap workBmp1;

        public void vNewSize(int x, int y) {
            try {
                // Below 100 pixels in either dimension nothing is rebuilt, so the old bitmaps and
                // size stay in use.
                if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100) return;
                viX = x;
                viY = y;

                if (workBmp != null) workBmp.Dispose();
                workBmp1 = new Bitmap(x, y);

                workBmp = new Bitmap(viWidth, viHeight, PixelFormat.Format8bppIndexed);
                ColorPalette cp = workBmp.Palette;
                // Four 64-entry ramps: black to red, red to yellow, yellow to white, then solid
                // white. For example, i = 10 gives entry 10 = (40, 0, 0).
                for (int i = 0; i < 64; i++) {
                    cp.Entries[i +  0] = Color.FromArgb(i *  4, 0,        0);
                    cp.Entries[i + 64] = Color.FromArgb(255,    i *  4,   0);
                    cp.Entries[i +128] = Color.FromArgb(255,    255,      i * 4);
                    cp.Entries[i +192] = Color.FromArgb(255,    255,        255);
                }

                // Moves entries 0 to 239 down one place, so entry n takes the colour of n+1; entry
                // 63 becomes pure red from entry 64, and 240 to 255 stay white. Ascending order
                // reads each source before it is overwritten.
                for (int i = 0; i < 16 * 15; i += 16) {
                    cp.Entries[i+ 0] = cp.Entries[i+ 0+1];
                    cp.Entries[i+ 1] = cp.Entries[i+ 1+1];
                    cp.Entries[i+ 2] = cp.Entries[i+ 2+1];
                    cp.Entries[i+ 3] = cp.Entries[i+ 3+1];
                    cp.Entries[i+ 4] = cp.Entries[i+ 4+1];
                    cp.Entries[i+ 5] = cp.Entries[i+ 5+1];
                    cp.Entries[i+ 6] = cp.Entries[i+ 6+1];
                    cp.Entries[i+ 7] = cp.Entries[i+ 7+1];
                    cp.Entries[i+ 8] = cp.Entries[i+ 8+1];
                    cp.Entries[i+ 9] = cp.Entries[i+ 9+1];
                    cp.Entries[i+10] = cp.Entries[i+10+1];
                    cp.Entries[i+11] = cp.Entries[i+11+1];
                    cp.Entries[i+12] = cp.Entries[i+12+1];
                    cp.Entries[i+13] = cp.Entries[i+13+1];
                    cp.Entries[i+14] = cp.Entries[i+14+1];
                    cp.Entries[i+15] = cp.Entries[i+15+1];
                }

                // The palette must be assigned back, because the edited copy does not reach the
                // bitmap otherwise.
                workBmp.Palette = cp;
            } catch (Exception e) { }
        }

        public clCandles1(Form1 fThis) {
            myForm = fThis;
        }

        public unsafe void LineTick() {
            try {
                BitmapData bmd = workBmp.LockBits(new Rectangle(Point.Empty,
                       workBmp.Size), ImageLockMode.ReadWrite, PixelFormat.Format8bppIndexed);
                byte* p = (byte*)(void*)bmd.Scan0;
                // Start of the bottom row, where fresh heat is seeded each tick and which the
                // smoothing loop never rewrites.
                byte* pLast = p + (viHeight - 1) * viWidth;
                byte* pCurr = (byte*)0;

                // Seeds only the middle third: with width 100 that is columns 33 to 66, each set
                // to a value from 150 to 254.
                for (int i = viWidth / 3; i < viWidth - viWidth / 3; i++) {
                    pLast[i] = (byte)myForm.r.Next(150, 255);
                }

                int si;

                // Расчет по рекуррентной формуле
                pCurr = p;
                // Walks the buffer top to bottom in place, so the left neighbours already hold
                // this tick's values while the byte below still holds last tick's.
                while (pCurr < pLast) {
                    // Skips the first three bytes and the last two before pLast, so the reads two
                    // bytes to each side stay inside the buffer.
                    if (pCurr > p + 2 && pCurr < pLast-2) {
                        // The byte below counts five times and four horizontal neighbours once
                        // each, then the sum is divided by 9. For example, neighbours at 0 and 180
                        // below give 900 / 9 = 100, so heat rises while fading. Neighbours at row
                        // ends come from the adjacent row.
                        si = pCurr[-1] + pCurr[-2] + pCurr[1] + pCurr[2] + pCurr[viWidth] * 5;
                        si = si / 9;
                        if (si < 0) si = 0;
                        *pCurr = (byte)si;
                    }
                    pCurr++;
                }

                workBmp.UnlockBits(bmd);

                Graphics graph1 = Graphics.FromImage(workBmp1);
                graph1.Clear(myForm.backColor);
                // Centres the scaled buffer: at 800x600 with scale 1 it lands at (350, 210), and
                // with scale 2 at (300, 120).
                graph1.DrawImage(workBmp, (viX / 2 - workBmp.Width * viScale / 2), (viY / 2 - workBmp.Height * viScale / 2),
                    workBmp.Width * viScale, workBmp.Height * viScale);
                graph1.Dispose();

                myForm.pictureBox1.Image = workBmp1;
            } catch (Exception e) {
            }
        }
    }
}
