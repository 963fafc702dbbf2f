/*
 * Animates a checkerboard centered on the form's bitmap, one frame per LineTick call, with a
 * square size that swells from 40 to about 200 pixels and shrinks back. vNewSize must run before
 * the first tick: it builds the bitmap and Graphics held by the form, centers the start cell, and
 * resets the size, direction and background brush. LineTick then changes the size one step,
 * repaints every visible square onto that bitmap and hands the bitmap to the picture box. The
 * center square is green, and the others alternate between white and the form's background color.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;


namespace Pelberia
{
    class clChessBoard
    {
        private Form1 myForm;
        private int viI;
        private int viJ;
        private int viStartX;
        private int viStartY;
        private int viSX;
        private int viSY1;
        private Rectangle rect1, rect2;
        private int viWidth = 800;
        private int viHeight = 600;
        private Brush brush1 = Brushes.Black;
        private Brush brush2 = Brushes.White;
        /// <summary>
        /// Current square size in pixels. Drawing truncates it to an int, so the squares on screen
        /// change by a whole pixel only every one or two ticks.
        /// </summary>
        private double vfDelta = 40;
        /// <summary>
        /// Direction flag: 0 grows the squares and 1 shrinks them. LineTick flips it at the 200 and
        /// 40 limits.
        /// </summary>
        private int viKuda = 0;
        public clChessBoard(Form1 form1)
        {
            myForm = form1;
            myForm.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
        }

        public void LineTick()
        {
            viSY1 = viStartY;
            // From 40 the size rises by 0.6 a tick, so about 267 ticks take it past 200. The next
            // tick sets viKuda to 1, and the size then falls by 0.6 a tick until it drops below
            // 40, where it turns and climbs by 0.4.
            if (vfDelta >= 40 && vfDelta < 200)
            {
                if (viKuda == 0)
                    vfDelta += 0.6;
                else
                    vfDelta -= 0.6;
            }
            else if (vfDelta >= 200)
            {
                viKuda = 1;
                vfDelta -= 0.6;
            }
            else if (vfDelta < 40)
            {
                viKuda = 0;
                vfDelta += 0.4;
            }

            // Each pass draws one row below the center row and the mirror of that row above it, so
            // rows spread outward from the center. With height 600 and size 40 the test is viI*40
            // < 340, giving viI from 0 to 8.
            for (viI = 0; viI * vfDelta < viHeight / 2 + vfDelta; viI++)
            {
                // Odd rows start one square to the right, which shifts the color sequence by one
                // square and produces the checker pattern.
                if (viI % 2 == 0)
                    viSX = viStartX;
                else
                    viSX = viStartX + (int)vfDelta;
                viSY1 = viStartY + viI * (int)vfDelta;
                // Squares go out to the right (rect1) and to the left (rect2) of viSX. For width
                // 800 and size 40 the test is viJ*40 < 480, so viJ runs from 0 to 11.
                for (viJ = 0; viJ * (int)vfDelta < viWidth / 2 + 2 * (int)vfDelta; viJ++)
                {
                    rect1 = new Rectangle(viSX + viJ * (int)vfDelta, viSY1, (int)vfDelta, (int)vfDelta);
                    rect2 = new Rectangle(viSX - viJ * (int)vfDelta, viSY1, (int)vfDelta, (int)vfDelta);
                    // Only the first square of the center row is green. Other squares get white on
                    // even columns and the background brush on odd ones; right and left squares
                    // share a parity, so the colors match.
                    if (viJ == 0 && viI == 0)
                    {
                        myForm.graph.FillRectangle(Brushes.Green, rect1);
                        myForm.graph.FillRectangle(Brushes.Green, rect2);
                    }
                    else if (viJ % 2 == 0)
                    {
                        myForm.graph.FillRectangle(brush2, rect1);
                        myForm.graph.FillRectangle(brush2, rect2);
                    }
                    else
                    {
                        myForm.graph.FillRectangle(brush1, rect1);
                        myForm.graph.FillRectangle(brush1, rect2);
                    }
                }

                // The same columns are drawn again for the mirrored row above the center.
                viSY1 = viStartY - viI * (int)vfDelta;
                for (viJ = 0; viJ * (int)vfDelta < viWidth / 2 + 2 * (int)vfDelta; viJ++)
                {
                    rect1 = new Rectangle(viSX + viJ * (int)vfDelta, viSY1, (int)vfDelta, (int)vfDelta);
                    rect2 = new Rectangle(viSX - viJ * (int)vfDelta, viSY1, (int)vfDelta, (int)vfDelta);
                    if (viJ == 0 && viI == 0)
                    {
                        myForm.graph.FillRectangle(Brushes.Green, rect1);
                        myForm.graph.FillRectangle(Brushes.Green, rect2);
                    }
                    else if (viJ % 2 == 0)
                    {
                        myForm.graph.FillRectangle(brush2, rect1);
                        myForm.graph.FillRectangle(brush2, rect2);
                    }
                    else
                    {
                        myForm.graph.FillRectangle(brush1, rect1);
                        myForm.graph.FillRectangle(brush1, rect2);
                    }
                }
            }
            myForm.pictureBox1.Image = myForm.bitmap;
        }

        public void vNewSize(int x, int y)
        {
            // A picture box under 100 pixels either way leaves the old bitmap and state unchanged.
            if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100)
                return;
            viWidth = x;
            viHeight = y;
            if (myForm.graph != null) myForm.graph.Dispose();
            // After the first rebuild brush1 is a SolidBrush created here. Only that created brush
            // is disposed; the shared Brushes.Black is left alone.
            if (brush1 != Brushes.Black) brush1.Dispose();
            myForm.bitmap = new Bitmap(viWidth, viHeight);
            myForm.graph = Graphics.FromImage(myForm.bitmap);
            myForm.graph.Clear(myForm.backColor);
            vfDelta = 40;
            // The start point places a 40-pixel cell with its center on the bitmap's center, for
            // example at (380, 280) for 800 by 600.
            viStartX = viWidth / 2 - (int)vfDelta / 2;
            viStartY = viHeight / 2 - (int)vfDelta / 2;
            viKuda = 0;
            brush1 = new SolidBrush(myForm.backColor);
        }

    }
}
