/*
 * Animates fireworks on the form's bitmap from a fixed set of 12 slots, each holding a firework
 * that moves through its stages tick by tick. LineTick drops finished fireworks, starts a new one
 * in the first free slot with a one-in-ten chance, clears the frame and lets every live firework
 * paint itself. A firework flies as a red dot from the bottom edge to its burst point, flickers
 * there, grows as a colored ring and then fades as a circle of shrinking stars before reporting
 * itself finished. vNewSize sets the drawing surface and spawn area and empties every slot.
 */
using System;
using System.Drawing;

namespace Pelberia
{
    internal class clSalute2
    {
        private Form1 myForm;
        private const int viMaxFire = 12;
        private FireWork[] fireworks = new FireWork[viMaxFire];
        private class FireWork
        {
            private DateTime dt;
            private double beginFlugX;
            private double beginFlugY;
            private double delaX;
            private double delaY;
            private SolidBrush brush;
            private SolidBrush brush2;
            private int cx;
            private int cy;
            private Form1 myForm;
            private int viTempColor;
            private int viI;
            private int viJ;
            private int viK;
            private int viM;
            private int viKMax;
            private bool f;
            private double vdR;
            private double vdL;
            private double vdLGr;
            private bool fF;
            private int viRocketX;
            private int viRocketY;
            private double alpha = 1d;
            private Color[] clrs = new Color[] { Color.Red, Color.Blue, Color.Yellow, Color.Magenta, Color.Green, Color.Orange, Color.LightPink, Color.Cyan, Color.White };
            private TimeSpan ts = new TimeSpan();

            /// <summary>
            /// Keeps the firework while f is set (rocket flying); otherwise it is dropped, and its
            /// brushes disposed, once fF marks the fade as finished.
            /// </summary>
            public bool Update()
            {
                if (f) return true;
                if (fF) { brush.Dispose(); brush2.Dispose(); return false; }
                return true;
            }

            public void Paint()
            {
                // Stage 1, viJ 0 to 79: the rocket moves 1/80 of the way to (cx, cy) each tick and
                // arrives on the 80th step; dt is renewed every step, so it ends as the arrival
                // time.
                if (viJ < 80)
                {
                    f = true;
                    viRocketX = (int)(beginFlugX + delaX * (viJ + 1));
                    viRocketY = (int)(beginFlugY + delaY * (viJ + 1));
                    myForm.graph.FillEllipse(Brushes.Red, viRocketX - 4, viRocketY - 4, 8, 8);
                    viJ += 1;
                    dt = DateTime.Now;
                }
                else
                {
                    viJ += 1;

                    // Stage 2, viJ 80 to 124: among the 15 passes, those where viI is a multiple
                    // of 5 draw a small red star at the burst point, about three per tick, while
                    // the Seconds part of the time since arrival is 0.
                    if (viJ < 125)
                    {
                        for (int i = 0; i < 15; i++)
                        {
                            ts = DateTime.Now - dt;
                            if (viI % 5 == 0 && ts.Seconds < 1)
                            {
                                vDravStar(cx, cy, clrs[0], myForm.r.Next(2, 4), myForm.r.Next(360));
                            }
                            viI += 1;
                            if (viI > 10000) viI = 0;
                        }
                        // Resetting viK makes the ring start at its smallest size.
                        viM = 0;
                        viK = 0;
                    }
                    else
                    {
                        // From here on f stays false, so Update may drop the firework once fF is
                        // set.
                        f = false;

                        // Stage 3: a disk in the firework's color with a background-colored disk
                        // inside forms a ring, e.g. viK = 4 gives outer diameter 80 and inner 52;
                        // the inner diameter grows 24 pixels per tick, and viKMax is even, so viK
                        // lands on it exactly.
                        if (viK < viKMax)
                        {
                            myForm.graph.FillEllipse(brush, cx - 16 - 6 * viK, cy - 16 - 6 * viK, 32 + 12 * viK, 32 + 12 * viK);
                            myForm.graph.FillEllipse(brush2, cx - 2 - 6 * viK, cy - 2 - 6 * viK, 4 + 12 * viK, 4 + 12 * viK);
                            viK += 2;
                        }
                        else
                        {
                            // Runs once, on the first tick after the ring: the star circle's
                            // radius is the last inner diameter times √2 / 2 and the star count is
                            // its circumference / 32. For viKMax 10 that is diameter 124, radius
                            // about 87.7 and 17 stars about 20.9 degrees apart.
                            if (viK == viKMax)
                            {
                                myForm.graph.FillEllipse(brush2, cx - 2 - 6 * viK, cy - 2 - 6 * viK, 4 + 12 * viK, 4 + 12 * viK);

                                vdR = (Math.Sqrt(2 * ((4 + 12 * viK) * (4 + 12 * viK))) / 2);
                                vdL = 2 * Math.PI * vdR / 32;
                                vdLGr = (360 / vdL);
                                viM = 0;
                            }
                            // Stage 4: each tick draws the star circle in the firework's color at
                            // the current alpha; its centre lies vdR above the burst point plus
                            // viK, so it sinks one pixel per tick.
                            for (int k = 0; k < Math.Round(vdL); k++)
                            {
                                int vx = (int)(cx + Math.Cos(vdLGr * k * Math.PI / 180) * vdR);
                                int vy = (int)(cy - vdR + viK + Math.Sin(vdLGr * k * Math.PI / 180) * vdR);
                                Color c2 = Color.FromArgb(Convert.ToInt32(Math.Round(alpha * 255)), brush.Color);
                                vDravStar(vx, vy, c2, 5 - viM, myForm.r.Next(360));

                                // alpha falls 0.001 per star on ticks where viI is a multiple of
                                // 8, until it is no longer above 0.01.
                                if (viI % 8 == 0 && alpha > 0.01) alpha -= 0.001;
                            }
                            viI += 1;
                            if (viI > 10000) viI = 0;
                            viK += 1;

                            // Every 20 ticks the star size 5 - viM shrinks by one; when viM
                            // reaches 5, fF is set and the next Update removes the firework before
                            // a zero-size star is drawn.
                            if (viI % 20 == 0)
                            {
                                if (viM < 5) viM += 1;
                                if (viM == 5) fF = true;                                
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// The burst point lies at least 10 pixels from the left and top and 20 and 50 pixels
            /// in from the right and bottom; the rocket starts at a random x on the bottom edge.
            /// </summary>
            public FireWork(int xsize, int ysize, Form1 myF)
            {
                myForm = myF;
                cx = myForm.r.Next(10, xsize - 20);
                cy = myForm.r.Next(10, ysize - 50);
                viTempColor = myForm.r.Next(9);
                brush = new SolidBrush(clrs[viTempColor]);
                brush2 = new SolidBrush(myForm.backColor);
                beginFlugX = myForm.r.Next(10, xsize - 20);
                beginFlugY = ysize;
                delaX = (cx - beginFlugX) / 80;
                delaY = (cy - beginFlugY) / 80;
                ts = DateTime.Now - DateTime.Now;
                f = false;
                viI = 0;
                viJ = 0;
                // Next(8, 20) gives 8 to 19, rounded up to even, so 8 to 20.
                viKMax = myForm.r.Next(8, 20);
                if (viKMax % 2 != 0) viKMax += 1;
            }

            /// <summary>
            /// Draws a five-pointed star: even points sit at radius rad/2 and odd points at rad, 36
            /// degrees apart; point 10 repeats point 0's angle, point 11 copies point 1, and
            /// DrawCurve with tension 0 joins them with straight lines. rad also sets the pen
            /// width, and the array length viMaxFire is 12, matching the point count.
            /// </summary>
            private void vDravStar(int x0, int y0, Color cl, float rad, int startangle)
            {
                Point[] points = new Point[viMaxFire];
                Pen pn = new Pen(cl, rad);
                int angle = -startangle;
                for (int j = 0; j < 11; j++)
                {
                    if (j % 2 == 0)
                    {
                        points[j].X = x0 + (int)Math.Round(rad / 2f * Math.Cos(angle * 2 * Math.PI / 360));
                        points[j].Y = y0 - (int)Math.Round(rad / 2f * Math.Sin(angle * 2 * Math.PI / 360));
                    }
                    else
                    {
                        points[j].X = x0 + (int)Math.Round(rad * Math.Cos(angle * 2 * Math.PI / 360));
                        points[j].Y = y0 - (int)Math.Round(rad * Math.Sin(angle * 2 * Math.PI / 360));
                    }
                    angle += 36;
                }
                points[11].X = points[1].X;
                points[11].Y = points[1].Y;
                myForm.graph.DrawCurve(pn, points, 0f);
                pn.Dispose();
            }
        }

        public clSalute2(Form1 form1)
        {
            myForm = form1;
        }

        public void vNewSize()
        {
            try
            {
                if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100) return;
                if (myForm.graph != null) myForm.graph.Dispose();
                myForm.bitmap = new Bitmap(myForm.pictureBox1.Width, myForm.pictureBox1.Height);
                myForm.graph = Graphics.FromImage(myForm.bitmap);
                myForm.graph.Clear(myForm.backColor);
                // Spawn area for new fireworks, kept until the next resize.
                Xtemp = myForm.pictureBox1.Width;
                Ytemp = myForm.pictureBox1.Height;
                // Clearing the slots drops every firework in flight, since its coordinates belong
                // to the old size.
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
                    if (fireworks[i] != null)
                    {
                        if (!fireworks[i].Update()) fireworks[i] = null;
                    }
                }

                if (myForm.r.Next(10) == 0)
                {
                    for (int j = 0; j < viMaxFire; j++)
                    {
                        if (fireworks[j] == null)
                        {
                            fireworks[j] = new FireWork(Xtemp, Ytemp, myForm);
                            break;
                        }
                    }
                }

                // Clearing each tick means every stage redraws its whole look; nothing carries
                // over between frames.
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
