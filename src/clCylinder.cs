/*
 * Wraps one picture from the form's summer list around a turning cylinder drawn with a flattened
 * elliptical outline. vNewSize loads and scales the picture and splits it into per-channel arrays.
 * It also traces an ellipse to get a vertical offset for each column and sizes the three work
 * bitmaps and the picture box. LineTick then fills a mirrored back face and a front face into byte
 * buffers, composites them with the corner colour keyed out, and advances the scroll offsets.
 * fBlock, shared by both methods, keeps either from starting while the other runs; each clears it
 * on every exit after taking it, exceptions included.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Pelberia
{
    class clCylinder
    {
        /// <summary>
        /// Raw copy of the scaled picture, four bytes per pixel in B, G, R, fourth-byte order, one
        /// row after another.
        /// </summary>
        byte[] bmpBytesSource;
        byte[] bmpBytesFore;
        byte[] bmpBytesBack;
        Bitmap bmpTemp
        {
            get;
            set;
        }
        /// <summary>
        /// Channel planes indexed [x, y], so LineTick can fetch any source pixel by column and row;
        /// L holds the fourth byte.
        /// </summary>
        byte[,] brgPixelsB;
        byte[,] brgPixelsG;
        byte[,] brgPixelsR;
        byte[,] brgPixelsL;

        Bitmap bitmapWorkFore
        {
            get;
            set;
        }
        Bitmap bitmapWorkBack
        {
            get;
            set;
        }
        Bitmap bitmapWork    
        {
            get;
            set;
        }
        static Bitmap bmpStart;
        /// <summary>
        /// viI is the front-face column offset, raised by 2 per tick; viJ is the back-face offset,
        /// raised by 1 per tick and reset when the back would read a negative column.
        /// </summary>
        int viI;
        int viJ;
        double radB;
        double radA;
        int radB1;
        /// <summary>
        /// Per-column row offsets taken from the outline and indexed by x: front values are radB
        /// minus the outline row, so zero or negative, and back values are positive; columns
        /// without an outline point keep 0.
        /// </summary>
        Point[] ptEllipceFore;
        Point[] ptEllipceBack;

        Form1 myForm;  
        public bool fBlock;
        int viWidth;
        int viHeight;

        public Graphics graphFore;
        public Graphics graphBack;
        public Graphics graph;
        //------------------------
        public clCylinder(Form1 form1)
        {
            myForm = form1;
            fBlock = false;
        }

        internal void vNewSize()
        {
            try
            {
                // fBlock guards against re-entry between ticks; every early return below clears it,
                // so that a later vNewSize can load a picture.
                if (fBlock) return;
                fBlock = true;
                myForm.pictureBox1.Dock = DockStyle.Fill;
                // An index outside the list leaves the current picture and state in place.
                if (myForm.viImageSummer < 0 || myForm.viImageSummer > myForm.srgFilesSummer.Length - 1) { fBlock = false; return; }

                //Прочитали очередную картинку
                String sqFile = myForm.srgFilesSummer[myForm.viImageSummer];
                bmpTemp = new Bitmap(sqFile);

                //Размер картинки 
                viWidth = bmpTemp.Width;
                viHeight = bmpTemp.Height;
                
                //следим за размерами картинки  - картинка должна влезать в рабочее поле
                float flK = 0;
                // Worked scaling: a 1600x1200 picture in an 800x600 box gets flK = 500/1200,
                // giving 666x500; 666 fits the width, so the second step is skipped.
                if (viHeight > myForm.pictureBox1.Height - 100 && myForm.pictureBox1.Height-100 > 0)
                {
                    flK = (myForm.pictureBox1.Height - 100.0f) / viHeight;
                    viHeight = (int)(viHeight * flK);
                    viWidth = (int)(viWidth * flK);
                }
                if (viWidth > myForm.pictureBox1.Width)
                {
                    flK = (float)myForm.pictureBox1.Width / viWidth;
                    viHeight = (int)(viHeight * flK);
                    viWidth = (int)(viWidth * flK);
                }
                //Ширина должна делиться на 2
                while(viWidth %2 !=0)
                    viWidth--;      
                // Below 40 pixels radB falls to zero and the ellipse bitmap would have no height.
                if (viWidth < 40 || viHeight < 20)
                {
                    bmpTemp.Dispose();
                    fBlock = false;
                    return;
                }
                ////Определить радиусы эллипса
                radB = viWidth / 2 / 20;
                // radB uses integer division first: width 400 gives 400/2/20 = 10. radA makes the
                // ellipse perimeter, by the approximation 2π·sqrt((a²+b²)/2), equal the picture
                // width, so the picture wraps exactly once around; 400 gives radA ≈ 89.5 and a
                // work width of 178.
                radA = Math.Sqrt((double)viWidth * (double)viWidth / (2 * Math.PI * Math.PI) - radB * radB);

                bmpStart = new Bitmap(viWidth, viHeight);
                graphFore = Graphics.FromImage(bmpStart);
                graphFore.DrawImage(bmpTemp, new Rectangle(0, 0, viWidth, viHeight), 0, 0, bmpTemp.Width, bmpTemp.Height, GraphicsUnit.Pixel);
                bmpTemp.Dispose();

                bmpBytesSource = new Byte[viWidth * viHeight * 4];       
                // A 32bpp row is exactly width*4 bytes, so the whole image copies as one block and
                // the index i*4 + j*viWidth*4 addresses pixel (i, j).
                BitmapData bmpLock = bmpStart.LockBits(new Rectangle(0, 0, viWidth, viHeight), ImageLockMode.ReadWrite,System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                try
                { Marshal.Copy(bmpLock.Scan0, bmpBytesSource, 0, viWidth * viHeight * 4); }
                catch (Exception excThis)
                { }
                finally { bmpStart.UnlockBits(bmpLock); }

                brgPixelsB = new Byte[viWidth, viHeight];
                brgPixelsG = new Byte[viWidth, viHeight];
                brgPixelsR = new Byte[viWidth, viHeight];
                brgPixelsL = new Byte[viWidth, viHeight];
                for(int i =0;i<viWidth;i++)
                    for (int j = 0; j < viHeight; j++)
                    {
                        brgPixelsB[i,j] = bmpBytesSource[i*4 + j*viWidth*4 ];
                        brgPixelsG[i,j] = bmpBytesSource[i*4 + j*viWidth*4 + 1];
                        brgPixelsR[i,j] = bmpBytesSource[i*4 + j * viWidth * 4 + 2];
                        brgPixelsL[i,j] = bmpBytesSource[i*4 + j * viWidth * 4 + 3];
                 }     
                graphFore.Dispose();

                //--- сохраняем контур (он нужен только 1 раз)---------
                radB1 = (int)radB;
                Bitmap bmpEllipce = new Bitmap(2 * (int)radA, 2 * radB1);
                graphFore = Graphics.FromImage(bmpEllipce);
                // The blue fill leaves red at 0, so only the outline drawn in pure red has R =
                // 255; rows above radB1 go to the back list and the rest to the front.
                graphFore.Clear(Color.Blue);

                graphFore.DrawEllipse(new Pen(Color.FromArgb(255, 0, 0), 1), 0, 0, 2 * (int)radA - 1, 2 * radB1-1);
                List<int> pointXBack = new List<int>();
                List<int> pointYBack = new List<int>();
                List<int> pointXFore = new List<int>();
                List<int> pointYFore = new List<int>();
                for (int w = 0; w < bmpEllipce.Width; w++)
                    for (int h = 0; h < bmpEllipce.Height; h++)
                    {
                        Color clPix = bmpEllipce.GetPixel(w, h);
                        if (clPix.R == 255)
                        {
                            if (h < radB1)
                            {
                                pointXBack.Add(w);
                                pointYBack.Add(h);
                            }
                            else
                            {
                                pointXFore.Add(w);
                                pointYFore.Add(h);
                            }
                        }
                    }

                // One point per column, indexed by x: where a column holds several outline points,
                // the outermost one (the lowest of the front, the highest of the back) is kept.
                ptEllipceFore = new Point[bmpEllipce.Width];

                for (int u = 0; u < pointXFore.Count; u++)
                {
                    ptEllipceFore[pointXFore[u]].X = pointXFore[u];
                    // With radB = 10, a front outline point on row 19 gives Y = -9 and a back
                    // point on row 0 gives Y = 10.
                    ptEllipceFore[pointXFore[u]].Y = -(pointYFore[u] - (int)radB);
                }

                ptEllipceBack = new Point[bmpEllipce.Width];

                for (int u = pointXBack.Count-1; u >= 0; u--)
                {
                    try{
                        ptEllipceBack[pointXBack[u]].X = pointXBack[u];
                        ptEllipceBack[pointXBack[u]].Y = ((int)radB - pointYBack[u]);
                    }
                    catch (Exception excThis){}
                }

                bmpBytesFore = new Byte[2 * (int)radA * (viHeight + radB1) * 4];
     
                // The work bitmaps are as wide as the ellipse and radB1 rows taller at top and
                // bottom, so faces shifted by the outline offsets still fit.
                bitmapWorkFore = new Bitmap(2 * (int)radA, viHeight + 2 * radB1);
                bitmapWorkBack = new Bitmap(2 * (int)radA, viHeight + 2 * radB1);
                bitmapWork = new Bitmap(2 * (int)radA, viHeight + 2 * radB1);

                graphFore = Graphics.FromImage(bitmapWorkFore);
                graphBack = Graphics.FromImage(bitmapWorkBack);
                graph = Graphics.FromImage(bitmapWork);

                // The box takes the work bitmap's size and is centred in the form.
                myForm.pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
                myForm.pictureBox1.Dock = DockStyle.None;
                myForm.pictureBox1.Width = bitmapWorkFore.Width;
                myForm.pictureBox1.Height = bitmapWorkFore.Height;
                myForm.pictureBox1.Left = (myForm.Width - bitmapWorkFore.Width) / 2;
                myForm.pictureBox1.Top = (myForm.Height - bitmapWorkFore.Height) / 2;
                // Both faces start again from the first columns of the new picture.
                viI = 0;
                viJ = 0;

                fBlock = false;
            }
            catch (Exception exc)
            {
                fBlock = false;
            }
        }

        internal void LineTick()
        {
            try
            {
                if (fBlock) return;
                fBlock = true;

                //-----------очистить--------------------
                graphFore.Clear(myForm.backColor);
                int viWorkWidth = 2 * (int)radA;
                // Fresh zero-filled buffers each tick: any pixel left unwritten stays 0, which is
                // black in this format and becomes the colour key below.
                bmpBytesFore = new Byte[viWorkWidth * 4 * (viHeight + 2 * radB1)];
                bmpBytesBack = new Byte[viWorkWidth * 4 * (viHeight + 2 * radB1)];
                int viCorrection = 0;
                int viIndex = 0;

                // Destination row h + radB1 takes source row h + offset. Where the offset is radB
                // (say 10, with radB1 = 10), source and destination rows match. Where it is 0, the
                // picture sits 10 rows lower, so the back face rises toward its middle columns.
                for (int w = viWorkWidth - 1; w >= 0; w--)
                {
                    // The first w tested is the largest and gives the smallest source column; once
                    // that would be negative, viJ restarts. For width 400 and work width 178, viJ
                    // runs 0..222.
                    if ((viWidth - 1) - w - viJ < 0) viJ = 0;
                    for (int h = viHeight - 1 + radB1; h >= -radB1; h--)
                    {
                        try
                        {
                            // The back face is written mirrored, with column w going to
                            // viWorkWidth - 1 - w, so it looks like the far side of the cylinder.
                            viIndex = (viWorkWidth - 1 - w) * 4 + (h + radB1) * viWorkWidth * 4;
                            // Each column w uses the back outline point of column w. Index errors
                            // are swallowed and that pixel stays zero.
                            viCorrection = h + ptEllipceBack[w].Y;
                            
                            if (viCorrection < 0) continue;
                            if( viCorrection >= (bitmapWorkBack.Height-2*radB1))continue;
                            // As viJ grows, each destination column shows a lower source column,
                            // so the back content drifts rightward, opposite to the front face.
                            bmpBytesBack[viIndex] = brgPixelsB[(viWidth - 1) - w - viJ, viCorrection];
                            bmpBytesBack[viIndex + 1] = brgPixelsG[(viWidth - 1) - w - viJ, viCorrection];
                            bmpBytesBack[viIndex + 2] = brgPixelsR[(viWidth - 1) - w - viJ, viCorrection];
                            bmpBytesBack[viIndex + 3] = brgPixelsL[(viWidth - 1) - w - viJ, viCorrection];
                        }
                        catch(Exception excThis)
                        {}
                    }
                 }

                // Destination column w shows source column (w + viI) mod viWidth, so the front
                // wraps around the picture and moves two columns left per tick. Its offsets are
                // zero or negative, pushing the picture down by radB1 at the ends and by about
                // twice that in the middle.
                for (int w = 0; w < viWorkWidth; w++)
                    for (int h = 0; h < viHeight + radB1; h++)
                    {
                        try
                        {
                            viIndex = w * 4 + (h + radB1) * viWorkWidth * 4;
                            viCorrection = h + ptEllipceFore[w].Y;
                            // Rows that fall outside the picture are skipped and stay zero.
                            if (viCorrection < 0) continue;
                            if (viCorrection >= (bitmapWorkFore.Height-2*radB1)) continue;
                            bmpBytesFore[viIndex] = brgPixelsB[(w + viI) % viWidth, viCorrection];
                            bmpBytesFore[viIndex + 1] = brgPixelsG[(w + viI) % viWidth, viCorrection];
                            bmpBytesFore[viIndex + 2] = brgPixelsR[(w + viI) % viWidth, viCorrection];
                            bmpBytesFore[viIndex + 3] = brgPixelsL[(w + viI) % viWidth, viCorrection];
                        }
                        catch (Exception excThis)
                        { }
                    }

                // Both buffers have the bitmaps' exact layout, width*4 bytes per row, so each
                // copies in a single call.
                BitmapData bmpLock =  bitmapWorkBack.LockBits(new Rectangle(0, 0, bitmapWorkBack.Width, bitmapWorkBack.Height), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                Marshal.Copy(bmpBytesBack, 0, bmpLock.Scan0, bmpBytesFore.Length);
                bitmapWorkBack.UnlockBits(bmpLock);

                bmpLock = bitmapWorkFore.LockBits(new Rectangle(0, 0, bitmapWorkFore.Width, bitmapWorkFore.Height), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                Marshal.Copy(bmpBytesFore, 0, bmpLock.Scan0, bmpBytesFore.Length);
                bitmapWorkFore.UnlockBits(bmpLock);

                // Row 0 of the front buffer is never written, because front rows start at radB1,
                // so the key is the zero fill. Keying it on both layers lets the back show through
                // the front's empty areas; picture pixels of exactly that colour turn see-through
                // as well.
                Color clTransp = bitmapWorkFore.GetPixel(0, 0);
                ImageAttributes imageAttr = new ImageAttributes();
                imageAttr.SetColorKey(clTransp, clTransp);

                // Back first, then front over it, so the front face covers the back where they
                // overlap.
                graph.DrawImage(bitmapWorkBack, new Rectangle(0, 0, bitmapWorkBack.Width, bitmapWorkBack.Height), 0, 0, bitmapWorkBack.Width, bitmapWorkBack.Height, GraphicsUnit.Pixel, imageAttr);
                graph.DrawImage(bitmapWorkFore, new Rectangle(0, 0, bitmapWorkBack.Width, bitmapWorkFore.Height), 0, 0, bitmapWorkFore.Width, bitmapWorkFore.Height, GraphicsUnit.Pixel, imageAttr);
                myForm.pictureBox1.BackColor = bitmapWorkFore.GetPixel(0,0);
                myForm.pictureBox1.SizeMode = PictureBoxSizeMode.Normal;
                myForm.pictureBox1.Image = bitmapWork;
                  
                viI = viI + 2;
                viJ++;
                // viI rises by 2 and viWidth is even, so it reaches 1000 * viWidth exactly; that
                // value is 0 mod viWidth, so the reset does not jump the picture. For width 400 it
                // happens every 200000 ticks.
                if (viI == 1000 * viWidth) viI = 0;
                fBlock = false;
            }
            catch (Exception exc)
            {
                fBlock = false;
            }
        }
    }
}
