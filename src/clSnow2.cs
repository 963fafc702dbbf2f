using System;
using System.Linq;

namespace Pelberia
{
    /// <summary>
    /// Falling-flake effect drawn into the bitmap and Graphics held by the form; at most viMaxFlake
    /// flakes exist at once, and a null slot is free for reuse.
    /// </summary>
    class clSnow2
    {
        const int viMaxFlake = 200;
        private int XposStart;
        private int YPosStart;
        /// <summary>
        /// Slots stay null until LineTick fills them; vNewSize empties them all again.
        /// </summary>
        private SnowFlake[] snowflake = new SnowFlake[viMaxFlake];
        protected Form1 myForm;
        private System.Drawing.Color colorFon;
        /// <summary>
        /// Width in radians of the random movement angle; with the -0.05 offset the angle lies in
        /// about pi/2 - 0.05 .. pi/2 + 0.05, so nearly straight down.
        /// </summary>
        const double max_engl = 0.1;

        /// <summary>
        /// One flake, star or dot; viGde picks the shape and stays fixed for the life of the flake.
        /// </summary>
        private class SnowFlake
        {
            /// <summary>
            /// A 16x16 scratch bitmap; the cross-shaped flake is drawn here first and then copied
            /// onto the main bitmap.
            /// </summary>
            System.Drawing.Bitmap bmsmoll = new System.Drawing.Bitmap(16, 16);
            System.Drawing.Graphics grsmoll;
            private Form1 myForm;
            // Координата
            public int viX { get; private set; }
            // Координата
            public int viY { get; private set; }
            // Диаметр
            private double vfDiam = 10;
            // Позиция
            public int viI = 0;
            // Скорость
            private double vdSpeed = 10;
            // Угол к вертикали
            private double vdAngle = 10;
            private int viGde = 0;

            /// <summary>
            /// Конструктор SnowFlake
            /// </summary>
            /// <param name="d">Диаметр</param>
            /// <param name="sp">скорость точки</param>
            /// <param name="an">угол</param>
            /// <param name="x">координата точки Х</param>
            /// <param name="y">координата точки У</param>
            /// <param name="myF">класс</param>
            public SnowFlake(double d, double sp, double an, int x, int y, Form1 myF, int vigde)
            {
                grsmoll = System.Drawing.Graphics.FromImage(bmsmoll);
                myForm = myF;
                vfDiam = d;
                vdSpeed = sp;
                vdAngle = an;
                viX = x;
                viY = y;
                viGde = vigde;
            }

            /// <summary>
            /// Перерисовать точку
            /// </summary>
            public void Paint()
            {
                // Нарисовать 
                if (viGde % 3 == 0) // Звезда
                {
                    // viI % 360 turns the star by one degree per frame, because it is used as the
                    // start angle in degrees.
                    vDravStar(viX, viY, System.Drawing.Color.White, vfDiam, viI % 360);
                }
                else if (viGde % 3 == 1) // сложная фигура
                {
                    // A new 2-pixel pen is built on every call to Paint.
                    using (System.Drawing.Pen penCross = new System.Drawing.Pen(System.Drawing.Brushes.White, 2))
                        DrawSnow(System.Drawing.Brushes.White, penCross);
                }
                else // Просто точка
                {
                    myForm.graph.FillEllipse(System.Drawing.Brushes.White, viX - (int)(vfDiam / 2), viY - (int)(vfDiam / 2), (int)(vfDiam), (int)(vfDiam));
                }
                // The frame counter counts before the move, so the flake only shifts on every
                // second frame.
                viI++;
                // Нарисовали, приращение точки
                if (viI % 2 == 0)
                {
                    // The angle is in radians near pi/2, so cos gives a small sideways drift and
                    // sin gives a downward step of about the full speed; a speed of 4 moves about
                    // 0 in x and 4 in y.
                    viX += (int)Math.Round((vdSpeed * Math.Cos(vdAngle)));
                    viY += (int)Math.Round((vdSpeed * Math.Sin(vdAngle)));
                }
                // Keeps the counter small; the reset to 0 keeps the even/odd pattern and the star
                // only jumps its rotation once.
                if (viI > 10000) viI = 0;
            }

            /// <summary>
            /// Возвращяет True, если не дошло до нижнего края
            /// </summary>
            /// <returns></returns>
            internal bool Update()
            {
                // Only the bottom edge counts; a flake that drifts off the left or right side
                // stays in its slot until it passes the height.
                if (viY > myForm.pictureBox1.Height)
                {
                    // The flake leaves its slot, and its template goes with it.
                    grsmoll.Dispose();
                    bmsmoll.Dispose();
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Нарисовать снежинку
            /// </summary>
            /// <param name="b">цвет заливки снежинки</param>
            /// <param name="pen">цвет линиий</param>
            private void DrawSnow(System.Drawing.Brush b, System.Drawing.Pen pen)
            {
                // Рисуем фигуру на отдельном небольшом шаблоне
                grsmoll.Clear(System.Drawing.Color.Transparent);
                // Two diagonals and two axis lines through the centre (8,8) of the 16-pixel
                // template.
                grsmoll.DrawLine(pen, 2, 2, 14, 14);
                grsmoll.DrawLine(pen, 2, 14, 14, 2);
                grsmoll.DrawLine(pen, 0, 8, 16, 8);
                grsmoll.DrawLine(pen, 8, 0, 8, 16);
                grsmoll.FillEllipse(b, 4, 4, 8, 8);
                // The rotation is set up after the shape is drawn, so it only affects what is
                // drawn on the next call; the transforms also add up from call to call because
                // they are never reset.
                grsmoll.TranslateTransform(8, 8);
                // NextDouble() * PI gives 0..pi, but RotateTransform reads the value as degrees,
                // so the turn is at most about 3 degrees.
                grsmoll.RotateTransform((float)myForm.r.NextDouble() * (float)Math.PI);
                grsmoll.TranslateTransform(-8, -8);
                grsmoll.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                // The template's top-left corner is placed at (viX, viY), not its centre, unlike
                // the star and the dot.
                myForm.graph.DrawImage(bmsmoll, viX, viY);
            }

            /// <summary>
            /// Рисовать звездочку
            /// </summary>
            /// <param name="x0">центральная координата Х</param>
            /// <param name="y0">центральная координата У</param>
            /// <param name="cl">Цвет</param>
            /// <param name="rad">Размеры</param>
            /// <param name="startangle">Угол</param>
            private void vDravStar(int x0, int y0, System.Drawing.Color cl,
            double rad, int startangle)
            {
                // Eleven vertices plus one extra point that repeats points[1], so the curve closes
                // smoothly.
                System.Drawing.Point[] points = new System.Drawing.Point[12];
                System.Drawing.Pen pen = new System.Drawing.Pen(cl, (float)rad);
                int i_angle = -1 * startangle;
                // Even indices are inner points at rad/2 and odd indices are outer points at rad;
                // the angle goes up 36 degrees each time, so the five tips lie 72 degrees apart.
                for (int i = 0; i < 11; i++)
                {
                    if (i % 2 == 0)
                    {
                        points[i].X = x0 + (int)Math.Round((rad / 2 * Math.Cos(
                            i_angle * 2.0 * Math.PI / 360.0)));
                        points[i].Y = y0 - (int)Math.Round((rad / 2 * Math.Sin(
                            i_angle * 2.0 * Math.PI / 360.0)));
                    }
                    else
                    {
                        points[i].X = x0 + (int)Math.Round((rad * Math.Cos(
                            i_angle * 2.0 * Math.PI / 360.0)));
                        points[i].Y = y0 - (int)Math.Round((rad * Math.Sin(
                            i_angle * 2.0 * Math.PI / 360.0)));
                    }
                    i_angle += 36;
                }
                points[11].X = points[1].X;
                points[11].Y = points[1].Y;
                // A tension of 0 makes DrawCurve draw straight segments, and the pen is as wide as
                // rad, so small stars look like filled blobs.
                myForm.graph.DrawCurve(pen, points, 0f);
                pen.Dispose();
            }
        }

        /// <summary>
        /// Конструктор 
        /// </summary>
        /// <param name="form1"></param>
        public clSnow2(Form1 form1)
        {
            this.myForm = form1;
        }

        /// <summary>
        /// Действия при смене размера
        /// </summary>
        public void vNewSize()
        {
            try
            {
                // Below 100 pixels on either side the old bitmap, Graphics and flakes are left as
                // they are.
                if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100) return;

                if (myForm.graph != null) myForm.graph.Dispose();
                //We will draw on a bitmap class and than display that
                myForm.bitmap = new System.Drawing.Bitmap(myForm.pictureBox1.Width, myForm.pictureBox1.Height);
                //Create graphics class to add 
                myForm.graph = System.Drawing.Graphics.FromImage(myForm.bitmap);
                myForm.graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                //Clear it 
                myForm.graph.Clear(myForm.backColor);
                // Used later as the exclusive upper bound for random x positions; the second
                // branch in LineTick also uses it for y.
                this.XposStart = myForm.pictureBox1.Width;
                this.YPosStart = myForm.pictureBox1.Height;
                for (int vi = 0; vi < viMaxFlake; vi++)
                {
                    snowflake[vi] = null;
                }
                // Forces alpha 255 so that Clear fully covers the last frame.
                colorFon = System.Drawing.Color.FromArgb(255, myForm.backColor);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// рекомендуемый период вызова - 50 мс.
        /// </summary>
        public void LineTick()
        {
            // Any exception, for example when the form fields are not yet set up, quietly skips
            // the frame.
            try
            {
                // on average every 10 ticks the snow flakes below the bottom edge are removed:
                if (myForm.r.Next(10) == 0) for (int i = 0; i < viMaxFlake; i++) if (snowflake[i] != null && snowflake[i].Update() == false) snowflake[i] = null; // remove the snow flake

                // at each frame 1 snow flake is added:
                for (int no1 = 0; no1 < viMaxFlake; no1++)
                {
                    // look for an empty space (i.e. a space containing a null value) to create a new snow flake in the array:
                    if (snowflake[no1] == null)
                    {
                        // Next(0,3) returns 0..2, so each shape has one chance in three; 0 and 1
                        // give small stars and crosses.
                        int vigde = myForm.r.Next(0,3);
                        if (vigde % 3 == 0 || vigde % 3 == 1)
                        {
                            // Diameter 1..3.2, speed 2..6 pixels per move, start 1..19 pixels
                            // below the top.
                            snowflake[no1] = new SnowFlake(myForm.r.NextDouble() * 2.2 + 1, // diameter
                                                                                            // movement speed:
                                                    myForm.r.Next(2, 7),
                                                    // movement angle (a tiny drift to the right should be added):
                                                    myForm.r.NextDouble() * max_engl + Math.PI / 2 - 0.05,
                                                    // x axis position
                                                    myForm.r.Next(XposStart),
                                // y axis position near the top:
                                                myForm.r.Next(1, 20), myForm, vigde);
                        // Only the first free slot from the front is filled on each tick.
                        break;
                        }
                        else
                        {
                            // Dots are 1..9 in diameter and start anywhere from 1 to half the
                            // height down, not only near the top.
                            snowflake[no1] = new SnowFlake(myForm.r.Next(1, 10), // diameter
                                                                                 // movement speed:
                                                    myForm.r.Next(2, 7),
                                                    // movement angle (a tiny drift to the right should be added):
                                                    myForm.r.NextDouble() * max_engl + Math.PI / 2 - 0.05,
                                                    // x axis position
                                                    myForm.r.Next(XposStart),
                                // y axis position
                                                myForm.r.Next(1, myForm.pictureBox1.Height / 2), myForm, vigde);
                        break;
                        }
                    }
                }


                // one more snow flake is added, looking for an empty space from the end of the array:
                for (int no2 = viMaxFlake - 1; no2 > 0; no2--)
                {
                    if (snowflake[no2] == null)
                    {
                        int vigde = myForm.r.Next(0, 3);
                        if (vigde % 3 == 0 || vigde % 3 == 1)
                        {
                            snowflake[no2] = new SnowFlake(myForm.r.NextDouble() * 2.2 + 1, // diameter
                                                                                            // movement speed:
                                                    myForm.r.Next(2, 7),
                                                    // movement angle (a tiny drift to the right should be added):
                                                    myForm.r.NextDouble() * max_engl + Math.PI / 2 - 0.05,
                                                    // x axis position
                                                    myForm.r.Next(XposStart),
                                // y axis position near the top:
                                                myForm.r.Next(1, 20), myForm, vigde);
                            break;
                        }
                        else
                        {
                            snowflake[no2] = new SnowFlake(myForm.r.Next(1, 10), // diameter
                                                                                 // movement speed:
                                                    myForm.r.Next(2, 7),
                                                    // movement angle (a tiny drift to the right should be added):
                                                    myForm.r.NextDouble() * max_engl + Math.PI / 2 - 0.05,
                                                    // x axis position
                                                    myForm.r.Next(XposStart),
                                // y axis position near the top:
                                                myForm.r.Next(1, 20), myForm, vigde);
                            break;
                        }
                    }
                }

                // The whole frame is drawn again from scratch on every tick, so the flakes leave
                // no trail.
                myForm.graph.Clear(this.colorFon);
                vDrawFon();
                foreach (SnowFlake s in snowflake)
                {
                    if (s != null) s.Paint();
                }

                // Display the bitmap in the picture box
                myForm.pictureBox1.Image = myForm.bitmap;
            
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Draws under the flakes, after the clear; plain snow draws nothing here.
        /// </summary>
        protected virtual void vDrawFon() { }
    }
}
