/*
 * Animates falling snowflakes in the form's shared bitmap and shows it in the picture box.
 * vNewSize stores the area size and rebuilds that bitmap and its Graphics. Each LineTick may spawn
 * one flake above the top edge, moves every flake with a randomly wobbling sideways speed, drops
 * those below the bottom and redraws the rest. Every flake is drawn from one 32 by 32 sprite built
 * on first use, placed through its own scale, rotation and position.
 */
namespace Pelberia
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    internal class clSnow1
    {
        private class SnowFlake
        {
            public float Rotation;

            public float RotVelocity;

            public float Scale;

            public float X;

            public float XVelocity;

            public float Y;

            public float YVelocity;
        }

        private Bitmap bitmap;

        /// <summary>
        /// Tick counter. Flakes spawn only on even ticks.
        /// </summary>
        private int viI = 0;

        private int viWidth;
        private int viHeight;
        private Form1 myForm;

        // клас снег
        private readonly List<SnowFlake> SnowFlakes = new List<SnowFlake>();
        /// <summary>
        /// Built on first use and centred at 16, 16. The shape is drawn with a near-black 3-pixel
        /// pen, then a white 2-pixel pen, giving white strokes with a dark edge on transparency.
        /// </summary>
        private Bitmap Snow
        {
            get
            {
                if (bitmap == null)
                {
                    bitmap = new Bitmap(32, 32);
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.Clear(Color.Transparent);
                        g.TranslateTransform(16, 16, MatrixOrder.Append);
                        Color bgColor = Color.FromArgb(1, 1, 1);
                        Color fgColor = Color.FromArgb(255, 255, 255);
                        DrawSnow(g, new SolidBrush(bgColor), new Pen(bgColor, 3));
                        DrawSnow(g, new SolidBrush(fgColor), new Pen(fgColor, 2));
                        g.Save();
                    }
                }
                return bitmap;
            }
        }

        /// <summary>
        /// Two diagonals, a horizontal and a vertical stroke and a circle of radius 4, all within 8
        /// pixels of the origin.
        /// </summary>
        private static void DrawSnow(Graphics g, Brush b, Pen p)
        {
            g.DrawLine(p, -6, -6, 6, 6);
            g.DrawLine(p, -6, 6, 6, -6);
            g.DrawLine(p, -8, 0, 8, 0);
            g.DrawLine(p, 0, -8, 0, 8);
            g.FillEllipse(b, -4, -4, 8, 8);
        }
        public clSnow1(Form1 fThis)
        {
            myForm = fThis;
        }

        public void LineTick()
        {
            try
            {
                viI++;
                double rand = myForm.r.NextDouble();
                // Even ticks only, each with a 70% chance, so about 0.35 flakes are spawned per
                // tick.
                if (viI % 2 == 0 && rand < 0.7)
                {
                    SnowFlake flake = new SnowFlake();
                    // Start y is -20 to -8, and x reaches up to 25 pixels past either side.
                    // Sideways speed is -1 to under 1, and fall speed is 1 to under 4 per tick.
                    flake.X = myForm.r.Next(-25, viWidth + 25);
                    flake.Y = myForm.r.Next(-20, -7);
                    flake.XVelocity = (float)(myForm.r.NextDouble() - 0.5) * 2.0f;
                    flake.YVelocity = (float)(myForm.r.NextDouble() * 3) + 1.0f;

                    flake.Rotation = myForm.r.Next(0, 359);
                    // Next(-3, 3) gives -3 to 2, so spin is -6, -4, -2, 0, 2 or 4 degrees per
                    // tick. A spin of 0 becomes 3, so every flake turns.
                    flake.RotVelocity = myForm.r.Next(-3, 3) * 2;
                    if (flake.RotVelocity == 0.0f)
                    {
                        flake.RotVelocity = 3.0f;
                    }

                    flake.Scale = (float)(myForm.r.NextDouble() / 2) + 0.75f;
                    SnowFlakes.Add(flake);
                }

                // Finished flakes are removed after the loop, because the list cannot change while
                // it is being enumerated.
                List<SnowFlake> doneFlakes = new List<SnowFlake>();
                foreach (SnowFlake flake in SnowFlakes)
                {
                    flake.X += flake.XVelocity;
                    flake.Y += flake.YVelocity;
                    flake.Rotation += flake.RotVelocity;

                    // A random nudge of up to ±0.35 per tick, then clamped to the range -2 to 2.
                    flake.XVelocity += ((float)myForm.r.NextDouble() - 0.5f) * 0.7f;
                    flake.XVelocity = Math.Max(flake.XVelocity, -2.0f);
                    flake.XVelocity = Math.Min(flake.XVelocity, 2.0f);

                    if (flake.Y > viHeight + 10)
                    {
                        doneFlakes.Add(flake);
                    }
                }

                foreach (SnowFlake flake in doneFlakes)
                {
                    SnowFlakes.Remove(flake);
                }

                vRefrech();
            }
            catch (Exception ex)
            {
            }
        }

        private void vRefrech()
        {
            // перерисовывиание снега
            myForm.graph.SmoothingMode = SmoothingMode.HighSpeed;
            myForm.graph.Clear(myForm.backColor);
            foreach (SnowFlake flake in SnowFlakes)
            {
                // Appended in order: centre the sprite on the origin, scale, rotate about that
                // centre, then move it to the flake. The reset keeps transforms from stacking
                // across flakes.
                myForm.graph.ResetTransform();
                myForm.graph.TranslateTransform(-16, -16, MatrixOrder.Append);
                myForm.graph.ScaleTransform(flake.Scale, flake.Scale, MatrixOrder.Append);
                myForm.graph.RotateTransform(flake.Rotation, MatrixOrder.Append);
                myForm.graph.TranslateTransform(flake.X, flake.Y, MatrixOrder.Append);
                myForm.graph.DrawImage(Snow, 0, 0);
            }

            myForm.pictureBox1.Image = myForm.bitmap;
        }

        public void vNewSize(int x, int y)
        {
            // пересздача образа после установки размера экрана
            try
            {
                viWidth = x;
                viHeight = y;
                viI = 0;

                if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100)
                {
                    return;
                }
                if (myForm.pictureBox1.Width > 100 && myForm.pictureBox1.Height > 100)
                {
                    // The old Graphics is disposed before the shared bitmap is replaced at the
                    // picture box size.
                    if (myForm.graph != null) myForm.graph.Dispose();
                    myForm.bitmap = new Bitmap(myForm.pictureBox1.Width, myForm.pictureBox1.Height);
                    myForm.graph = Graphics.FromImage(myForm.bitmap);
                    myForm.graph.Clear(myForm.backColor);
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
