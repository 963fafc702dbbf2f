/*
 * Simulates rain running down a window over a background picture. vNewSize scales the chosen
 * picture, keeps its sharp pixels in brgPixels and prepares a blurred, slightly darker copy; it
 * also clears the drops. On each LineTick, up to 100 Rains objects first trace a slanted streak
 * and then become drops that grow and slide down. Each one writes its state into the static
 * virgPoints grid, which LineTick scans to draw streak marks, rare specks, and drops that show the
 * sharp picture over the blurred one. fBlock keeps ticks from running during a rebuild or before
 * one has finished.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Pelberia
{
    class clRains2
    {
        /// <summary>
        /// Number of drop slots. It is also the smallest picture box width or height that gets
        /// drawn, and it bounds the start X range.
        /// </summary>
        const int viMaxRains = 100;
        /// <summary>
        /// Static so the nested Rains class can read the picture box size. The constructor sets it,
        /// so Rains objects need a clRains2 to exist first.
        /// </summary>
        public static Form1 myForm;
        private static Random rand = new Random(DateTime.Now.Millisecond);
        public Color[] clrs = new Color[] { Color.LightBlue, Color.LightYellow, Color.LightGray, Color.LightGreen };
        public Color[] clrs1 = new Color[] { Color.Yellow, Color.LightGreen, Color.LightPink, Color.Orange, Color.LightPink, Color.Cyan, Color.White };
        /// <summary>
        /// One drop. viJ holds its phase: below 80 it is still drawing its streak, at 80 it settles
        /// into a drop, and from 100 on it grows and slides. viI counts ticks since the drop
        /// settled.
        /// </summary>
        class Rains
        {
            int viDiametr;
            int viX;
            int viY;

            int viJ;   // линия
            int viI;   // Время жизни капли
            int viWidth;
            int viHeight;
            int viRepeat;
            /// <summary>
            /// Streak start in pixels. The streak advances in steps of vdStepFlugX and vdStepFlugY
            /// and stops early once it passes viEndFlugY.
            /// </summary>
            double vdBeginFlugX;
            double vdBeginFlugY;
            double vdStepFlugY;
            double vdStepFlugX;
            int viEndFlugX;
            int viEndFlugY;
            float vfStreakX;
            float vfStreakY;
            
            public Rains()
            {
                viWidth = myForm.pictureBox1.Width;
                viHeight = myForm.pictureBox1.Height;
                // Start X lies between 100 and width+99, so a streak can begin to the right of the
                // window and slant into it.
                vdBeginFlugX = rand.Next(viMaxRains, viWidth + viMaxRains);
                
                // The streak leans 30 degrees from vertical. For height 600 it shifts left by
                // (int)(600*0.577) = 346 pixels, about -4.33 per step, while vdStepFlugY is 600/80
                // = 7 after integer division.
                double X = Math.Tan(30*(Math.PI/180.0));
                viEndFlugX = (int)vdBeginFlugX - (int)(viHeight * X);
                vdBeginFlugY = 0;
                vdStepFlugX = (viEndFlugX - vdBeginFlugX) / 80;
                vdStepFlugY = viHeight / 80;
                // rand.Next(0,25) % 6 is 0 for 0, 6, 12, 18 and 24, so one drop in five stops at a
                // random height from 5 to height-101. The rest run to the bottom.
                if (rand.Next(0, 25) % 6 == 0)
                    viEndFlugY = rand.Next(5, viHeight - viMaxRains);
                else
                    viEndFlugY = viHeight;
                viRepeat = 0;
                viJ = 0;
            }

            /// <summary>
            /// A drop is finished once it slides below the bottom edge. viY stays 0 during the
            /// streak, so streaking drops are kept.
            /// </summary>
            public bool Update()
            {
                if (viY > viHeight || viX < 0)
                    return false;
                return true;
            }

            public void Paint()
            {
                // Each tick marks the streak points from viJ up to a random point fewer than 10
                // steps ahead with the value 1. A draw equal to viJ marks none.
                int Frq = rand.Next(viJ, viJ + 10);
                
                if (viJ < 80)
                {
                    for (int i = viJ; i < Frq; i++)
                    {
                        vfStreakX = (float)(vdBeginFlugX + vdStepFlugX * i);
                        vfStreakY = (float)(vdBeginFlugY + vdStepFlugY * i);

                        if (vfStreakX > 0 && vfStreakX < viWidth && vfStreakY > 0 && vfStreakY <= viEndFlugY && vfStreakY < viHeight)
                            virgPoints[(int)vfStreakX, (int)vfStreakY,0] = 1;
                    }
                    // Once the streak passes its end height, the phase jumps to 80 so the next
                    // tick settles the drop. Otherwise the phase grows by 2, reaching 80 after 40
                    // ticks.
                    if (vfStreakY > viEndFlugY)
                    {
                        viJ = 80;
                        return;
                    }
                    viJ = viJ + 2;
                    return;
                }
                else if (viJ >= 80 && viJ <= 90)
                {
                    // The drop starts where the streak ended, kept inside the grid, with diameter
                    // 1 or 2. viJ moves to 100 so this step runs once, and control falls through
                    // to the growth step in the same tick.
                    viY = (int)vfStreakY;
                    viX = (int)vfStreakX;
                    if (viX < 0)
                        viX = 0;
                    if (viX >= viWidth - 1)
                        viX = viWidth - 2;
                    if (viY < 0)
                        viY = 1;
                    if (viY < viHeight)
                    {
                        viDiametr = rand.Next(1, 3);
                        virgPoints[viX, viY, 0] = viDiametr;
                    }
                    viJ = viJ + 20;
                    viI = 0;
                }

                viI++;
                // Growth is one step per 8 ticks until the diameter reaches 10, then one step per
                // 2 ticks. Larger drops slide faster: half the diameter at 4..6 gives 1 pixel per
                // tick, 7..12 gives 3 or 5, and 13 or more gives 10.
                if (viDiametr < 10)
                {
                    if (viI % 8 == 0)
                        viDiametr = viDiametr + 1;
                }
                else if(viI % 2 == 0)
                        viDiametr = viDiametr + 1;
                switch (viDiametr / 2)
                {
                    case 4:
                    case 5:
                    case 6:
                        viY = viY + 1;
                        break;
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                        viY = viY + 3;
                        break;
                    case 11:
                    case 12:
                        viY = viY + 5;
                        break;
                    case 0:
                    case 1:
                    case 2: 
                    case 3: break;
                    default: viY = viY + 10; break;
                }

                // The diameter stops at 28. After that viRepeat climbs to 20, and LineTick draws
                // the drop narrower and taller by that amount, so a fully stretched drop is 8 wide
                // and 48 tall.
                if (viDiametr >= 28)
                {
                    viDiametr = 28;
                    if (viRepeat < 20)
                        viRepeat = viRepeat + 1;
                }
                
                // While the drop fits above the bottom edge it writes its diameter and stretch
                // into its cell. If several drops share a cell, the later one in the array wins.
                if (viY < viHeight - viDiametr)
                {
                    virgPoints[viX, viY, 0] = viDiametr;
                    virgPoints[viX, viY, 1] = viRepeat;
                }
                else if (viY < viHeight)
                {
                    virgPoints[viX, viY, 0] = 0;
                    virgPoints[viX, viY, 1] = 0;
                }
            }
        }
        /// <summary>
        /// Overlay the size of the window. Drops are filled into it, its pixels are overwritten
        /// with sharp picture pixels, and then it is drawn over the frame.
        /// </summary>
        private Bitmap bmpStart;
        private Bitmap bmpSource;
        private BitmapData bmStartData;
        private int stridebmStar;
        private IntPtr ScanStart;
        /// <summary>
        /// Sharp, scaled copy of the background picture as 32-bit rows, read by LineTick to show
        /// through the drops.
        /// </summary>
        private byte[] brgPixels;
        private Rains[] rains = new Rains[viMaxRains];
        private byte r, g, b;

        private Graphics grTransparent;

        public Graphics graph;
        /// <summary>
        /// Per-pixel state for the current tick. [x, y, 0] is read as a streak mark when 1 and as a
        /// drop's diameter when 2 to 99, and [x, y, 1] holds the drop's stretch.
        /// </summary>
        public static int[,,] virgPoints;
        /// <summary>
        /// Set while a rebuild or a tick is in progress and until the first rebuild completes.
        /// LineTick returns at once while it is set.
        /// </summary>
        private bool fBlock = true;
        private int viWidth = 800;
        private int viHeight = 600;

        /// <summary>
        /// Frame shown in the picture box. During vNewSize it is also the scratch space for the
        /// blur.
        /// </summary>
        private Bitmap bitmap { get; set; }
        /// <summary>
        /// Blurred, darker background copied onto the frame at the start of every tick.
        /// </summary>
        private Bitmap bmHideWorkImage { get; set; }

        public clRains2(Form1 form1)
        {
            myForm = form1;
        }

        /// <summary>
        /// The finalizer only drops the reference to the lock data; it disposes no bitmap.
        /// </summary>
        ~clRains2()
        {
            if (bmStartData != null)
            {
                bmStartData = null;
            }
        }

        public void vNewSize()
        {
            try
            {
                fBlock = true;
                viWidth = myForm.pictureBox1.Width;
                viHeight = myForm.pictureBox1.Height;
                // Returning here leaves fBlock set, so ticks do nothing until a later rebuild
                // succeeds.
                if (viWidth < viMaxRains || viHeight < viMaxRains)
                    return;

                // The previous rebuild's Graphics and bitmaps go; the picture box shows the old
                // bitmap until the next tick, so that one stays.
                if (grTransparent != null) grTransparent.Dispose();
                if (graph != null) graph.Dispose();
                if (bmpStart != null) bmpStart.Dispose();
                if (bmHideWorkImage != null) bmHideWorkImage.Dispose();

                // A viImageSummer of -1 means no background picture is selected.
                if (myForm.viImageSummer != -1)
                {
                    if (bmStartData != null)
                    {
                        bmStartData = null;
                    }

                    bmpStart = new Bitmap(viWidth, viHeight);
                    grTransparent = Graphics.FromImage(bmpStart);
                    bmpSource = new Bitmap(myForm.srgFilesSummer[myForm.viImageSummer]);
                    grTransparent.DrawImage(bmpSource, new Rectangle(0, 0, viWidth, viHeight),
                       0, 0, bmpSource.Width, bmpSource.Height, GraphicsUnit.Pixel);

                    // Locking as 32bppRgb lays each pixel out as blue, green, red and an unused
                    // byte, which is the order LineTick reads from brgPixels.
                    bmStartData = bmpStart.LockBits(new Rectangle(0, 0, viWidth, viHeight),
                     ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);
                    stridebmStar = bmStartData.Stride;
                    ScanStart = bmStartData.Scan0;

                    brgPixels = new byte[bmStartData.Stride * bmStartData.Height]; // 4 канала для каждого пискселя (ARGB)
                    Marshal.Copy(ScanStart, brgPixels, 0, brgPixels.Length);

                    bmpStart.UnlockBits(bmStartData);

                    // Once its pixels are copied, the overlay is cleared so drops are drawn onto
                    // an empty layer.
                    grTransparent.Clear(Color.Transparent);
                }
                
                bitmap = new Bitmap(viWidth, viHeight);
                graph = Graphics.FromImage(bitmap);
                graph.SmoothingMode = SmoothingMode.HighQuality;

                // All drops are discarded on a rebuild, since their coordinates belong to the old
                // size.
                for (int i = 0; i < viMaxRains; i++)
                {
                    rains[i] = null;
                }

                virgPoints = new int[viWidth, viHeight, 2];

                if (myForm.viImageSummer != -1)
                {
                    try
                    {
                        String fullRath = myForm.srgFilesSummer[myForm.viImageSummer];
                        if (!String.IsNullOrEmpty(fullRath))
                        {
                            ImageAttributes imgAttr;
                            ColorMatrix clrMtx;
                            float[][] mtxRow;
                            mtxRow = new float[5][];
                            // Each color channel is scaled to 95%, so the blurred background is
                            // drawn slightly darker. (A negative offset row would do the same in
                            // GDI+, but libgdiplus does not clamp it: black wraps round to light.)
                            mtxRow[0] = new float[] { 0.95f, 0f, 0f, 0f, 0.0f };
                            mtxRow[1] = new float[] { 0f, 0.95f, 0f, 0f, 0.0f };
                            mtxRow[2] = new float[] { 0f, 0f, 0.95f, 0f, 0.0f };
                            mtxRow[3] = new float[] { 0f, 0f, 0f, 1f, 0.0f };
                            mtxRow[4] = new float[] { 0f, 0f, 0f, 1f, 1f }; //прозрачность 

                            clrMtx = new ColorMatrix(mtxRow);
                            imgAttr = new ImageAttributes();
                            //назначили свою матрицу
                            imgAttr.SetColorMatrix(clrMtx);

                            // The picture is drawn onto the frame and then blurred in place.
                            // bmpSource is disposed only after this last use.
                            graph.DrawImage(bmpSource, new Rectangle(0, 0, viWidth, viHeight),
                               0, 0, bmpSource.Width, bmpSource.Height, GraphicsUnit.Pixel);
                            bmpSource.Dispose();

                            // The blur is 20 pixels horizontally; vBlurVertical then uses 15
                            // vertically.
                            vSetBlur(20);

                            // The blurred frame passes through the color matrix into
                            // bmHideWorkImage.
                            bmHideWorkImage = new Bitmap(viWidth, viHeight);
                            Graphics grawTransp = Graphics.FromImage(bmHideWorkImage);
                            grawTransp.DrawImage(bitmap, new Rectangle(0, 0, viWidth, viHeight),
                                    0, 0, viWidth, viHeight, GraphicsUnit.Pixel, imgAttr);
                            imgAttr.Dispose();
                            grawTransp.Dispose();
                            
                        }
                        else
                        {
                            // An empty path turns the picture off, so later rebuilds skip it.
                            myForm.viImageSummer = -1;
                        }
                    }
                    catch (Exception) { }
                }
                fBlock = false;
            }
            catch (Exception) { }
        }

        public void LineTick()
        {
            try
            {
                // Ticks that arrive during a rebuild or during another tick are skipped. Every
                // exit below clears fBlock, including the exit after an exception.
                if (fBlock)
                    return;

                fBlock = true;
                if (myForm.pictureBox1.Width < viMaxRains || myForm.pictureBox1.Height < viMaxRains)
                {
                    fBlock = false;
                    return;
                }

                // Finished drops free their slots. Then at most one new drop is added per tick, in
                // the first free slot, so the window fills gradually.
                for (int i = 0; i < viMaxRains; i++)
                {
                    if (rains[i] != null)
                    {
                        if (!rains[i].Update())
                        {
                            rains[i] = null;
                        }
                    }
                }
                
                for (int i = 0; i < viMaxRains; i++)
                {
                    if (rains[i] == null)
                    {
                        rains[i] = new Rains();
                        break;
                    }
                }

                int viDlna = 0, viPovt = 0;
                // The grid is fresh and zeroed each tick, so only what the drops write now gets
                // drawn.
                virgPoints = new int[viWidth, viHeight, 2];


                foreach (Rains r in rains)
                {
                    if (r != null)
                        r.Paint();
                }

                // Each frame starts from the blurred background, which covers the previous frame.
                graph.DrawImage(bmHideWorkImage, 0, 0);
                grTransparent.Clear(Color.Transparent);

                Color clr;
                int viPocaz = 0, viCount = 0;
                // The scan goes column by column, and viCount numbers the cells in that order.
                for (int i = 0; i < viWidth; i++)
                {
                    for (int j = 0; j < viHeight; j++)
                    {
                        viCount++;
                        viPocaz = 0; //  Пересечения отображаем как 1 каплю чтобы не было потери производительности
                        viDlna = virgPoints[i, j,0];
                        viPovt = virgPoints[i, j,1];
                        if (viDlna == 1) //  Отображаем векторы
                        {
                            using (Pen penStreak = new Pen(clrs[rand.Next(clrs.Length)], rand.Next(2, 4)))
                                graph.DrawLine(penStreak, i, j, i + 2, j + 2);
                            continue;
                        }
                        
                        // A cell whose running count divides by a new random value from 5900 to
                        // 5998 gets a light gray speck, roughly one cell in six thousand.
                        if (viCount % rand.Next(5900, 5999) == 0)
                            using (Pen penSpeck = new Pen(Color.LightGray, rand.Next(1,3)))
                                graph.DrawLine(penSpeck, i, j, i + 2, j + 2);
                        
                        // The drop's box is viDlna - viPocaz wide and viDlna + viPocaz tall, so
                        // stretching makes it narrower and taller. A box that would reach the
                        // right or bottom edge is skipped.
                        if (viDlna > 1 && viDlna < viMaxRains)   //Капли
                        {
                            if (viPovt >= 1)
                                viPocaz = viPovt;
                            try
                            {
                                if (i + viDlna - viPocaz >= viWidth || j + viDlna + viPocaz >= viHeight)
                                    continue;
                                
                                // The ellipse is filled in red on the overlay. Each pixel of its
                                // bounding box whose overlay red channel is not zero is then set,
                                // opaque, to the sharp picture pixel from brgPixels.
                                using (SolidBrush brushDrop = new SolidBrush(Color.Red))
                                    grTransparent.FillEllipse(brushDrop, i, j, viDlna - viPocaz, viDlna + viPocaz);   // Капля
                                for (int y1 = i; y1 < i + (viDlna - viPocaz); y1++)
                                {
                                    for (int x1 = j; x1 < j + (viDlna + viPocaz); x1++)
                                    {
                                        clr = bmpStart.GetPixel(y1, x1);
                                        if (clr.R != 0)
                                        {
                                            // Here y1 is the column and x1 the row. Each row of
                                            // brgPixels is viWidth*4 bytes long, which matches the
                                            // stride of a 32-bit bitmap.
                                            b = brgPixels[y1 * 4 + x1 * (viWidth * 4)];
                                            g = brgPixels[y1 * 4 + x1 * (viWidth * 4) + 1];
                                            r = brgPixels[y1 * 4 + x1 * (viWidth * 4) + 2];
                                            bmpStart.SetPixel(y1, x1, Color.FromArgb(r, g, b));
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            { }
                        }
                    }
                }

                try
                {
                    // The overlay, with the drops filled in, is drawn over the blurred frame.
                    graph.DrawImage(bmpStart, 0, 0);
                }
                catch (Exception)
                { }

                myForm.pictureBox1.Image = bitmap;
                fBlock = false;
            }
            catch (Exception)
            {
                fBlock = false;
            }
        }

        /// <summary>
        /// Horizontal box blur, done in place on the frame: each pixel becomes the average of
        /// itself and the next blurSize-1 pixels to its right, which have not been overwritten yet.
        /// The window shrinks near the right edge; for width 800 and size 20 it is 19 at x = 780
        /// and 0 at x = 799. There the pixel is averaged with the First and Last values kept from
        /// earlier windows. blurSize is reset for each row.
        /// </summary>
        private void vSetBlur(int blurSize)
        {
            int blurSizeOriginal = blurSize;
            BitmapData bmData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);
            int stride = bmData.Stride;
            IntPtr Scan0 = bmData.Scan0;

            {
                int posBlue = 0;
                int posGreen = 0;
                int posRed = 0;
                int posAlpha = 0;
                int posBlueFirst = 0;
                int posGreenFirst = 0;
                int posRedFirst = 0;
                int posAlphaFirst = 0;
                int posBlueLast = 0;
                int posGreenLast = 0;
                int posRedLast = 0;
                int posAlphaLast = 0;

                unsafe
                {
                    byte* imagePrt = (byte*)(void*)Scan0;
                    // Padding bytes at the end of each row, skipped so the pointer lands on the
                    // next row.
                    int bytePerWidth = stride - bitmap.Width * 4;
                    int iterator = blurSize;

                    for (int indexY = 0; indexY < viHeight; indexY++)
                    {
                        blurSize = iterator;
                        for (int indexX = 0; indexX < viWidth; indexX++)
                        {
                            if (indexX + blurSize >= viWidth)
                            {
                                blurSize = viWidth - 1 - indexX;
                            }
                            if (blurSize <= 0)
                            {
                                posBlue = (imagePrt[0] + posBlueFirst + posBlueLast) / 3;
                                posGreen = (imagePrt[1] + posGreenFirst + posGreenLast) / 3;
                                posRed = (imagePrt[2] + posRedFirst + posRedLast) / 3;
                                posAlpha = (imagePrt[3] + posAlphaFirst + posAlphaLast) / 3;

                                imagePrt[0] = (byte)posBlue;
                                imagePrt[1] = (byte)posGreen;
                                imagePrt[2] = (byte)posRed;
                                imagePrt[3] = (byte)posAlpha;
                                imagePrt += 4;
                            }
                            else
                            {
                                posRed = 0;
                                posGreen = 0;
                                posBlue = 0;
                                posAlpha = 0;

                                for (int y = 0; y < blurSize; y++)
                                {
                                    if (y == 0)
                                    {
                                        posBlueFirst = imagePrt[y * 4 + 0];
                                        posGreenFirst = imagePrt[y * 4 + 1];
                                        posRedFirst = imagePrt[y * 4 + 2];
                                        posAlphaFirst = imagePrt[y * 4 + 3];
                                    }
                                    if (y == 1)
                                    {
                                        posBlueLast = imagePrt[y * 4 + 0];
                                        posGreenLast = imagePrt[y * 4 + 1];
                                        posRedLast = imagePrt[y * 4 + 2];
                                        posAlphaLast = imagePrt[y * 4 + 3];
                                    }

                                    posBlue += imagePrt[y * 4 + 0];
                                    posGreen += imagePrt[y * 4 + 1];
                                    posRed += imagePrt[y * 4 + 2];
                                    posAlpha += imagePrt[y * 4 + 3];
                                }
                                posAlpha /= blurSize;
                                posRed /= blurSize;
                                posGreen /= blurSize;
                                posBlue /= blurSize;

                                imagePrt[0] = (byte)posBlue;
                                imagePrt[1] = (byte)posGreen;
                                imagePrt[2] = (byte)posRed;
                                imagePrt[3] = (byte)posAlpha;

                                imagePrt += 4;
                            }
                        }
                        imagePrt += bytePerWidth;
                    }
                }
            }
            bitmap.UnlockBits(bmData);
            vBlurVertical(blurSizeOriginal);
        }

        /// <summary>
        /// Vertical box blur, done in place: each pixel becomes the average of itself and the
        /// pixels below it, blurSize pixels in all, where blurSize is blurS - 5. Near the bottom
        /// the window shrinks to the rows left; for height 600 it is 14 at row 585. The last row is
        /// not changed. The pointer moves down one row by widthInByte.
        /// </summary>
        private void vBlurVertical(int blurS)
        {
            int blurSize = blurS - 5;
            BitmapData bmData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            int stride = bmData.Stride;
            IntPtr Scan0 = bmData.Scan0;

            {
                int posBlue = 0;
                int posGreen = 0;
                int posRed = 0;
                int posAlpha = 0;

                // A zero window becomes 1, which keeps the division below from dividing by zero.
                if (blurSize >= bitmap.Height)
                    blurSize = blurSize / 2;
                if (blurSize == 0)
                    blurSize = 1;

                unsafe
                {
                    byte* imagePrt = (byte*)(void*)Scan0;
                    int bytePerWidth = stride - bitmap.Width * 4;
                    int widthInByte = bitmap.Width * 4;

                    for (int indexY = 0; indexY < bitmap.Height - 1; indexY++)
                    {
                        if (indexY + blurSize > bitmap.Height - 1)
                            blurSize = bitmap.Height - indexY - 1;
                        for (int indexX = 0; indexX < widthInByte; indexX += 4)
                        {
                            {
                                posRed = 0;
                                posGreen = 0;
                                posBlue = 0;
                                posAlpha = 0;
                                {
                                    for (int y = 0; y < blurSize; y++)
                                    {
                                        posBlue += imagePrt[y * widthInByte + 0];
                                        posGreen += imagePrt[y * widthInByte + 1];
                                        posRed += imagePrt[y * widthInByte + 2];
                                        posAlpha += imagePrt[y * widthInByte + 3];
                                    }
                                    //вычисление средних значений цветов
                                    posAlpha /= blurSize;
                                    posRed /= blurSize;
                                    posGreen /= blurSize;
                                    posBlue /= blurSize;
                                    //установка цвета пикселя смазанным цветом
                                    imagePrt[0] = (byte)posBlue;
                                    imagePrt[1] = (byte)posGreen;
                                    imagePrt[2] = (byte)posRed;
                                    imagePrt[3] = (byte)posAlpha;
                                    imagePrt += 4;
                                }
                            }
                        }
                        imagePrt += bytePerWidth;
                    }
                }
            }
            bitmap.UnlockBits(bmData);
        }
    }
}
