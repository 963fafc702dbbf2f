using System;
using System.Drawing;

namespace Pelberia
{
    /// <summary>
    /// The plainest of the fireworks: up to viMaxFire rockets in fixed slots. Each rises from the
    /// bottom edge to a random point and bursts into sparks that fly apart, sink and fade. Each
    /// tick frees finished slots, sometimes fills one, clears the shared frame and repaints every
    /// live firework.
    /// </summary>
    internal class clSalute1
    {
        private Form1 myForm;
        private const int viMaxFire = 12;
        private FireWork[] fireworks = new FireWork[viMaxFire];

        /// <summary>
        /// The rocket rises for viRise ticks, then its sparks fly for viBurst ticks.
        /// </summary>
        private class FireWork
        {
            private const int viRise = 60;
            private const int viBurst = 60;
            private const int viSparks = 36;
            private Form1 myForm;
            private double beginFlugX;
            private double beginFlugY;
            private double delaX;
            private double delaY;
            private int cx;
            private int cy;
            private int viJ;
            private double[] vdSpeed = new double[viSparks];
            private Color color;
            private Color[] clrs = new Color[] { Color.Red, Color.Blue, Color.Yellow, Color.Magenta, Color.Green, Color.Orange, Color.LightPink, Color.Cyan, Color.White };

            /// <summary>
            /// False once the sparks have faded out.
            /// </summary>
            public bool Update()
            {
                return viJ < viRise + viBurst;
            }

            public void Paint()
            {
                if (viJ < viRise)
                {
                    // After viRise steps of delaX and delaY the rocket reaches exactly cx, cy.
                    int viRocketX = (int)(beginFlugX + delaX * (viJ + 1));
                    int viRocketY = (int)(beginFlugY + delaY * (viJ + 1));
                    myForm.graph.FillEllipse(Brushes.White, viRocketX - 2, viRocketY - 4, 4, 8);
                }
                else
                {
                    // The sparks spread evenly round the burst point, each at its own speed, sink
                    // a little more every tick and fade to nothing by the last one.
                    int t = viJ - viRise;
                    using (SolidBrush br = new SolidBrush(Color.FromArgb(255 - 255 * t / viBurst, color)))
                    {
                        for (int k = 0; k < viSparks; k++)
                        {
                            double vdAngle = 2 * Math.PI * k / viSparks;
                            float x = (float)(cx + Math.Cos(vdAngle) * vdSpeed[k] * t);
                            float y = (float)(cy + Math.Sin(vdAngle) * vdSpeed[k] * t + 0.02 * t * t);
                            myForm.graph.FillEllipse(br, x - 2, y - 2, 4, 4);
                        }
                    }
                }
                viJ += 1;
            }

            public FireWork(int xsize, int ysize, Form1 myF)
            {
                myForm = myF;
                // Random.Next throws unless xsize is at least 30 and ysize at least 60; LineTick
                // swallows the exception.
                cx = myForm.r.Next(10, xsize - 20);
                cy = myForm.r.Next(10, ysize - 50);
                beginFlugX = myForm.r.Next(10, xsize - 20);
                beginFlugY = ysize;
                delaX = (cx - beginFlugX) / viRise;
                delaY = (cy - beginFlugY) / viRise;
                color = clrs[myForm.r.Next(clrs.Length)];
                for (int k = 0; k < viSparks; k++)
                {
                    vdSpeed[k] = 1.0 + myForm.r.NextDouble() * 1.5;
                }
                viJ = 0;
            }
        }

        public clSalute1(Form1 form1)
        {
            myForm = form1;
        }

        public void vNewSize()
        {
            try
            {
                if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100) return;
                myForm.bitmap = new Bitmap(myForm.pictureBox1.Width, myForm.pictureBox1.Height);
                myForm.graph = Graphics.FromImage(myForm.bitmap);
                myForm.graph.Clear(myForm.backColor);
                // New fireworks are placed within these sizes.
                Xtemp = myForm.pictureBox1.Width;
                Ytemp = myForm.pictureBox1.Height;
                for (int j = 0; j < viMaxFire; j++)
                {
                    fireworks[j] = null;
                }
            }
            catch (Exception)
            {
            }
        }

        private int Xtemp;
        private int Ytemp;

        public void LineTick()
        {
            try
            {
                for (int i = 0; i < viMaxFire; i++)
                {
                    if (fireworks[i] != null && !fireworks[i].Update()) fireworks[i] = null;
                }

                // One launch every ten ticks on average, into the first free slot.
                if (myForm.r.Next(10) == 0)
                {
                    int j = Array.IndexOf(fireworks, null);
                    if (j >= 0) fireworks[j] = new FireWork(Xtemp, Ytemp, myForm);
                }

                myForm.graph.Clear(myForm.backColor);
                foreach (FireWork f in fireworks)
                {
                    if (f != null) f.Paint();
                }

                myForm.pictureBox1.Image = myForm.bitmap;
            }
            catch (Exception)
            {
            }
        }
    }
}
