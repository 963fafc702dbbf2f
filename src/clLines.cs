/*
 * Draws a trail of moving lines whose two endpoints bounce around the picture box, erasing the
 * oldest stored line as each new one is added. The form holds the shared state: the bitmap and
 * Graphics, the ring index CurrentLine, the pen color, and the counters that decide when LineTick
 * picks a new color or new speeds. vNewSize must run before ticking; it rebuilds the bitmap, picks
 * speeds and calls ScaleTo. On first use ScaleTo centers every stored line, and on later calls it
 * rescales the lines to the new size. EraseLine and Redraw also work on three reflections of each
 * line across the bitmap's vertical and horizontal midlines.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Pelberia
{
    class clLines
    {
        private Form1 myForm;
        /// <summary>
        /// One stored line: its endpoints and the color it was drawn in, kept so it can be erased
        /// or redrawn later.
        /// </summary>
        private struct LineRec
        {
            public int LX1;
            public int LY1;
            public int LX2;
            public int LY2;
            public Color color;
        }
        private int X1;
        private int Y1;
        private int X2;
        private int Y2;
        /// <summary>
        /// Per-tick step of each coordinate. AdjustX and AdjustY flip its sign at an edge.
        /// </summary>
        private int DeltaX1;
        private int DeltaX2;
        private int DeltaY1;
        private int DeltaY2;
        /// <summary>
        /// Ring buffer of past lines, indexed by myForm.CurrentLine.
        /// </summary>
        private LineRec[] Line;

        public clLines(Form1 FThis)
        {
            myForm = FThis;
            Line = new LineRec[myForm.MaxLineCount];
        }

        public void LineTick()
        {
            // The slot about to be reused still holds an old line, so that line is painted over in
            // the background color before the new line replaces it.
            EraseLine(myForm.CurrentLine);
            // ColorDuration counts down once per tick, and a new color is chosen only after it
            // goes negative. IncrementCount works the same way for the speeds.
            if (myForm.ColorDuration < 0)
                SelectNewColor();
            if (myForm.IncrementCount == 0)
                SelectNewDeltaValues();
            AdjustX(ref X1, ref DeltaX1);
            AdjustX(ref X2, ref DeltaX2);
            AdjustY(ref Y1, ref DeltaY1);
            AdjustY(ref Y2, ref DeltaY2);
            // When both endpoints drift into the left quarter they jump to the horizontal center,
            // and the top quarter works the same way for Y. For example, width 800 gives a limit
            // of 200.
            if ((((X1 < (myForm.pictureBox1.Width / 4)) && (X2 < (myForm.pictureBox1.Width / 4)))))
            {
                X1 = myForm.pictureBox1.Width / 2;
                X2 = myForm.pictureBox1.Width / 2;
            }
            if ((((Y1 < (myForm.pictureBox1.Height / 4)) && (Y2 < (myForm.pictureBox1.Height / 4)))))
            {
                Y1 = myForm.pictureBox1.Height / 2;
                Y2 = myForm.pictureBox1.Height / 2;
            }
            Line[myForm.CurrentLine].LX1 = X1;
            Line[myForm.CurrentLine].LX2 = X2;
            Line[myForm.CurrentLine].LY1 = Y1;
            Line[myForm.CurrentLine].LY2 = Y2;
            Line[myForm.CurrentLine].color = myForm.PenColor;
            // The new line is drawn once, without reflections, and vLineDraw disposes its pen.
            vLineDraw(new Pen(myForm.PenColor), X1, Y1, X2, Y2);
            // Wrapping goes to 1, not 0, so LineTick does not return to slot 0 after a wrap.
            myForm.CurrentLine += 1;
            if (myForm.CurrentLine >= myForm.MaxLines)
                myForm.CurrentLine = 1;
            --myForm.ColorDuration;
            --myForm.IncrementCount;
            myForm.pictureBox1.Image = myForm.bitmap;
        }

        /// <summary>
        /// Puts every slot and both current endpoints at the bitmap center in the background color,
        /// so the first erasures paint nothing visible. Any exception is swallowed.
        /// </summary>
        private void ResetLines()
        {
            try
            {
                int HalfX = myForm.Xmax / 2;
                int HalfY = myForm.Ymax / 2;
                for (int Itr = 0; Itr < myForm.MaxLines; Itr++)
                {
                    Line[Itr].LX1 = HalfX;
                    Line[Itr].LX2 = HalfX;
                    Line[Itr].LY1 = HalfY;
                    Line[Itr].LY2 = HalfY;
                    Line[Itr].color = myForm.backColor;
                }
                X1 = HalfX;
                X2 = HalfX;
                Y1 = HalfY;
                Y2 = HalfY;
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Repaints every stored line and its three reflections, using a new pen per line that is
        /// disposed after its four lines.
        /// </summary>
        public void Redraw()
        {
            Pen RedrawPen;
            Color PenColor;
            for (int Itr = 0; Itr < myForm.MaxLines; Itr++)
            {
                PenColor = Line[Itr].color;
                RedrawPen = new Pen(PenColor);
                myForm.graph.DrawLine(RedrawPen, Line[Itr].LX1, Line[Itr].LY1, Line[Itr].LX2, Line[Itr].LY2);
                myForm.graph.DrawLine(RedrawPen, myForm.Xmax - Line[Itr].LX1, Line[Itr].LY1, myForm.Xmax - Line[Itr].LX2, Line[Itr].LY2);
                myForm.graph.DrawLine(RedrawPen, Line[Itr].LX1, myForm.Ymax - Line[Itr].LY1, Line[Itr].LX2, myForm.Ymax - Line[Itr].LY2);
                myForm.graph.DrawLine(RedrawPen, myForm.Xmax - Line[Itr].LX1, myForm.Ymax - Line[Itr].LY1, myForm.Xmax - Line[Itr].LX2, myForm.Ymax - Line[Itr].LY2);
                RedrawPen.Dispose();
            }
        }

        public void ScaleTo(int newXmax, int newYmax)
        {
            // A zero Xmax or Ymax means there is no earlier size to scale from, so the lines are
            // reset to the center instead.
            if ((myForm.Xmax == 0) || (myForm.Ymax == 0))
            {
                myForm.Xmax = newXmax;
                myForm.Ymax = newYmax;
                ResetLines();
            }
            else
            {
                // Multiplying before dividing keeps integer precision. For example, X1 = 300 going
                // from width 600 to 800 gives 300*800/600 = 400.
                X1 = X1 * newXmax / myForm.Xmax;
                Y1 = Y1 * newYmax / myForm.Ymax;
                X2 = X2 * newXmax / myForm.Xmax;
                Y2 = Y2 * newYmax / myForm.Ymax;
                for (int Itr = 0; Itr < myForm.MaxLines; Itr++)
                {
                    Line[Itr].LX1 = Line[Itr].LX1 * newXmax / myForm.Xmax;
                    Line[Itr].LX2 = Line[Itr].LX2 * newXmax / myForm.Xmax;
                    Line[Itr].LY1 = Line[Itr].LY1 * newYmax / myForm.Ymax;
                    Line[Itr].LY2 = Line[Itr].LY2 * newYmax / myForm.Ymax;
                }
            }
            myForm.Xmax = newXmax;
            myForm.Ymax = newYmax;
        }

        /// <summary>
        /// Moves x by deltaX unless that would leave the range 1..Xmax. In that case x stays put
        /// for this tick and the step reverses, so x = 5 with deltaX = -6 gives x = 5 and deltaX =
        /// 6.
        /// </summary>
        private void AdjustX(ref int x, ref int deltaX)
        {
            int test = x + deltaX;
            if ((test < 1) || (test > myForm.Xmax))
            {
                test = x;
                deltaX = -deltaX;
            }
            x = test;
        }

        /// <summary>
        /// Unlike AdjustX, a bounce takes the reversed step in the same tick: y = 5 with deltaY =
        /// -6 gives deltaY = 6 and y = 11.
        /// </summary>
        private void AdjustY(ref int y, ref int deltaY)
        {
            int test = y + deltaY;
            if ((test < 1) || (test > myForm.Ymax))
            {
                test = y;
                deltaY = -deltaY;
            }
            test = y + deltaY;
            y = test;
        }

        /// <summary>
        /// Each step is Next(MaxDelta) - MaxDelta/2, which is -5..4 for MaxDelta 10. A zero step
        /// would freeze the coordinate, so it becomes 2 or -2. The steps last IncrementCount ticks,
        /// an even count from 2 to 20.
        /// </summary>
        private void SelectNewDeltaValues()
        {
            DeltaX1 = myForm.r.Next(myForm.MaxDelta) - (myForm.MaxDelta / 2);
            if (DeltaX1 == 0)
                DeltaX1 = 2;
            DeltaX2 = myForm.r.Next(myForm.MaxDelta) - (myForm.MaxDelta / 2);
            if (DeltaX2 == 0)
                DeltaX2 = -2;
            DeltaY1 = myForm.r.Next(myForm.MaxDelta) - (myForm.MaxDelta / 2);
            if (DeltaY1 == 0)
                DeltaY1 = 2;
            DeltaY2 = myForm.r.Next(myForm.MaxDelta) - (myForm.MaxDelta / 2);
            if (DeltaY2 == 0)
                DeltaY2 = -2;
            myForm.IncrementCount = 2 * (1 + myForm.r.Next(10));
        }

        /// <summary>
        /// Paints the stored line and its three reflections in the background color. Each vLineDraw
        /// call gets its own pen.
        /// </summary>
        private void EraseLine(int index)
        {
            vLineDraw(new Pen(myForm.backColor), Line[index].LX1, Line[index].LY1, Line[index].LX2, Line[index].LY2);
            vLineDraw(new Pen(myForm.backColor), myForm.Xmax - Line[index].LX1, Line[index].LY1, myForm.Xmax - Line[index].LX2, Line[index].LY2);
            vLineDraw(new Pen(myForm.backColor), Line[index].LX1, myForm.Ymax - Line[index].LY1, Line[index].LX2, myForm.Ymax - Line[index].LY2);
            vLineDraw(new Pen(myForm.backColor), myForm.Xmax - Line[index].LX1, myForm.Ymax - Line[index].LY1, myForm.Xmax - Line[index].LX2, myForm.Ymax - Line[index].LY2);
        }

        /// <summary>
        /// Draws with the given pen and then disposes it, so callers pass a new pen each time.
        /// </summary>
        void vLineDraw(Pen pen, float x1, float y1, float x2, float y2)
        {
            myForm.graph.DrawLine(pen, x1, y1, x2, y2);
            pen.Dispose();
        }
        
        /// <summary>
        /// The color lasts 10 to 99 ticks. Color.FromArgb takes red, green and blue in that order,
        /// so the value in Green becomes the red channel and Red becomes the green one. Unless blue
        /// or the green channel is above 200, the red channel is drawn from 200..254, so at least
        /// one channel is always 200 or more.
        /// </summary>
        private void SelectNewColor()
        {
            int Red, Green, Blue;

            myForm.ColorDuration = myForm.r.Next(10, 100);
            Blue = myForm.r.Next(1, 255);
            if (Blue > 200)
            {
                Red = myForm.r.Next(1, 255);
                Green = myForm.r.Next(1, 255);
            }
            else
            {
                Red = myForm.r.Next(1, 255);
                if (Red > 200)
                    Green = myForm.r.Next(1, 255);
                else
                    Green = myForm.r.Next(200, 255);
            }
            myForm.PenColor = Color.FromArgb(Green, Red, Blue);
        }

        /// <summary>
        /// Rebuilds only when the picture box is over 100 pixels each way. MaxDelta is set before
        /// SelectNewDeltaValues reads it. ScaleTo runs last, so it still sees the old Xmax and Ymax
        /// when it rescales.
        /// </summary>
        public void vNewSize()
        {
            if (myForm.pictureBox1.Width > 100 && myForm.pictureBox1.Height > 100)
            {
                myForm.CurrentLine = 1;
                myForm.IncrementCount = 0;
                if (myForm.graph != null) myForm.graph.Dispose();
                myForm.bitmap = new Bitmap(myForm.pictureBox1.Width, myForm.pictureBox1.Height);
                myForm.graph = Graphics.FromImage(myForm.bitmap);
                myForm.graph.Clear(myForm.backColor);
                myForm.MaxDelta = 10;
                SelectNewDeltaValues();
                ScaleTo(myForm.pictureBox1.Width, myForm.pictureBox1.Height);
            }
        }
    }
}
