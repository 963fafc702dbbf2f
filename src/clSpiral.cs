using System;

namespace Pelberia
{
    /// <summary>
    /// A line spiral that grows stroke by stroke from the centre of the picture box; nothing is
    /// cleared between ticks. Once it reaches the corners it starts again from the centre in a new
    /// colour, over the old turns.
    /// </summary>
    class clSpiral
    {
        private Form1 myForm;
        /// <summary>
        /// Pen width in pixels.
        /// </summary>
        int viLine = 2;
        /// <summary>
        /// Distance in pixels between two turns; one stroke is about twice as long.
        /// </summary>
        int viStep = 12;
        private int Xtemp;
        private int Ytemp;
        private int Ctemp;
        /// <summary>
        /// Angle in radians of the end of the spiral; the radius grows by viStep per turn.
        /// </summary>
        private double vdAngle;

        private System.Drawing.Color color = System.Drawing.Color.Blue;

        public clSpiral(Form1 FThis)
        {
            myForm = FThis;
        }

        public void vNewSize()
        {
            if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100) return;
            myForm.bitmap = new System.Drawing.Bitmap(myForm.pictureBox1.Width, myForm.pictureBox1.Height);
            myForm.graph = System.Drawing.Graphics.FromImage(myForm.bitmap);
            myForm.graph.Clear(myForm.backColor);
            Xtemp = myForm.pictureBox1.Width / 2;
            Ytemp = myForm.pictureBox1.Height / 2;
            // Half the diagonal: a turn of this radius reaches the corners.
            Ctemp = (int)Math.Sqrt(Xtemp * Xtemp + Ytemp * Ytemp);
            vdAngle = 0;
            // Each channel is 50..254, so a colour is never close to black.
            color = System.Drawing.Color.FromArgb(myForm.r.Next(50, 255), myForm.r.Next(50, 255), myForm.r.Next(50, 255));
        }

        public void LineTick()
        {
            double vdR = viStep * vdAngle / (2 * Math.PI);
            float x1 = (float)(Xtemp + vdR * Math.Cos(vdAngle));
            float y1 = (float)(Ytemp + vdR * Math.Sin(vdAngle));
            // The angle step shrinks as the radius grows, so every stroke is about 2 * viStep long.
            vdAngle += 2 * viStep / (vdR + 2 * viStep);
            vdR = viStep * vdAngle / (2 * Math.PI);
            myForm.graph.DrawLine(new System.Drawing.Pen(color, viLine),
                x1, y1, (float)(Xtemp + vdR * Math.Cos(vdAngle)), (float)(Ytemp + vdR * Math.Sin(vdAngle)));
            myForm.pictureBox1.Image = myForm.bitmap;
            if (vdR >= Ctemp)
            {
                vdAngle = 0;
                color = System.Drawing.Color.FromArgb(myForm.r.Next(50, 255), myForm.r.Next(50, 255), myForm.r.Next(50, 255));
            }
        }
    }
}
