/*
 * Animates fireworks on the form's shared bitmap. On each tick, LineTick frees finished fireworks,
 * launches a new one into the first free slot of a fixed 20-slot array with a chance of 1 in 10,
 * clears the bitmap and repaints every live firework. vNewSize must run first, because it creates
 * the bitmap and Graphics for the current size and empties all slots. Each FireWork moves through
 * phases counted by viJ: a dot flies from the bottom edge to a random point for 200 ticks, a
 * flickering star is drawn, and then 75 sparks spread, drift and fade. Update is called before
 * Paint and decides when a slot is freed.
 */
namespace Pelberia
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    class clSalute4
    {
        /// <summary>
        /// Maximum number of fireworks at once. The same value serves as a pixel margin for launch
        /// positions and as part of the random factor for spark angles.
        /// </summary>
        const int viMaxFire = 20;
        // Массив фейерверков
        private FireWork[] fireworks = new FireWork[viMaxFire];
        // ссылка
        private Form1 myForm;
        // Количество искр на фейерверке
        const int viMaxSpars = 75;

        public clSalute4(Form1 form1)
        {
            myForm = form1;
        }

        /// <summary>
        /// Действия при смене размера
        /// </summary>
        public void vNewSize()
        {
            // Any exception here is caught and ignored, so a failed resize simply returns.
            try
            {
                if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100) return;

                if (myForm.graph != null) myForm.graph.Dispose();
                //We will draw on a bitmap class and than display that
                myForm.bitmap = new Bitmap(myForm.pictureBox1.Width, myForm.pictureBox1.Height);
                //Create graphics class to add 
                myForm.graph = Graphics.FromImage(myForm.bitmap);

                //Clear it 
                myForm.graph.Clear(myForm.backColor);

                // Пообнуляем фейерверки
                for (int i = 0; i < viMaxFire; i++) fireworks[i] = null;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Таймер
        /// </summary>
        public void LineTick()
        {
            try
            {
                // Если фейерверк отгорел, то удаляем 
                for (int i = 0; i < viMaxFire; i++)
                {
                    // Update runs before Paint, so each firework is judged on the state its last
                    // paint left. A false result frees the slot.
                    if (fireworks[i] != null && !fireworks[i].Update()) fireworks[i] = null;
                }

                // Взрываем по новой 1 фейерверк
                if (myForm.r.Next(10) == 0) for (int i = 0; i < viMaxFire; i++)
                    {
                        // Only the first empty slot is filled, so there is at most one launch per
                        // tick and none while all 20 slots are busy.
                        if (fireworks[i] == null)
                        {
                            fireworks[i] = new FireWork(myForm);
                            fireworks[i].viJ = 0;
                            break;
                        }
                    }

                // Заливка всего экрана
                myForm.graph.Clear(myForm.backColor);

                // Перерисовка всех фейерверков
                foreach (FireWork f in fireworks)
                {
                    if (f != null) f.Paint();
                }

                // Отобразить в picturebox
                myForm.pictureBox1.Image = myForm.bitmap;
            }
            catch (Exception) { }
        }

        /// <summary>
        ///Один фейерверк
        /// </summary>
        private class FireWork
        {

            // массив искр
            public Sparks[] stars;
            ///step fly
            private double vdFromBeginFlugX = 0.0;
            private double vdFromBeginFlugY = 0.0;
            private double vdStepFlugX = 0.0;
            private double vdStepFlugY = 0.0;
            private double vdStartSparks = 0.0;
            private double vdStopSparks = 0.0;
            private double vdMaxLengthSparks = 0.0;
            //color
            public System.Drawing.Color[] clrs = new Color[]
            {
                Color.Red,
                Color.Blue,
                Color.Yellow,
                Color.Magenta,
                Color.Green,
                Color.Orange,
                Color.LightPink,
                Color.Cyan,
                Color.White
            };
            /// <summary>
            /// Brush for the flying dot and the star colour. Update disposes it when it returns
            /// false.
            /// </summary>
            System.Drawing.SolidBrush brushWork;
            // прозрачность в начале
            private double alpha = 255.0;
            // Координаты конца
            private int viEndFlugX = 0;
            private int viEndFlugY = 0;
            private Form1 myForm;
            // Цвет фейерверка
            private int viTempColor = 0;
            // Счетчик кадров взрыва
            private int viI;
            // Количество тиков
            public int viJ;
            // Идет полет
            private bool f;

            public FireWork(Form1 myF)
            {
                myForm = myF;
                // Путь полета
                if (myForm.pictureBox1.Width - viMaxFire < viMaxFire) return;
                vdFromBeginFlugX = myForm.r.Next(10, myForm.pictureBox1.Width - viMaxFire);
                vdFromBeginFlugY = myForm.pictureBox1.Height;
                viEndFlugX = myForm.r.Next(10, myForm.pictureBox1.Width - viMaxFire);
                viEndFlugY = myForm.r.Next(10, myForm.pictureBox1.Height - 50);
                // Шаг полета:
                vdStepFlugX = (viEndFlugX - vdFromBeginFlugX) / 200;
                // Each step is one two-hundredth of the distance, so after 200 ticks of flight the
                // dot reaches the end point. For example, flying from x 110 to x 310 gives a step
                // of 1.0 pixel per tick.
                vdStepFlugY = (viEndFlugY - vdFromBeginFlugY) / 200;
                vdStartSparks = myForm.r.Next(1, 10) + viMaxFire;
                vdStopSparks = myForm.r.Next(1, 50) + 50;
                vdMaxLengthSparks = myForm.r.Next(50, 150);
                // цвет фейерверка
                viTempColor = myForm.r.Next(clrs.Length);
                // задать кисть
                brushWork = new System.Drawing.SolidBrush(clrs[viTempColor]);
                f = false;
                viI = 0;
                viJ = 0;
            }


            /// <summary>
            /// Перерисовать фейерверк
            /// </summary>
            public void Paint()
            {

                // Полет
                if (viJ < 200)
                {
                    // f is true only during flight, and this stops Update from freeing the slot.
                    f = true;
                    // Полет
                    int x = (int)(vdFromBeginFlugX + (vdStepFlugX * viJ));
                    int y = (int)(vdFromBeginFlugY + (vdStepFlugY * viJ));

                    myForm.graph.FillEllipse(
                        brushWork,
                        x, y, // Координаты столбца
                        2, 2); // Размеры

                    viJ++;
                    return;
                }

                // Взрыв
                f = false;
                // viJ is incremented before the checks. The star is therefore drawn for viJ 201
                // through 224, and the sparks are created when viJ reaches 225.
                viJ++;
                // Вывести звездочку. 25 тиков
                if (viJ < 200 + 25)
                {
                    // A random size of 2 or 3 and a random rotation on every tick make the star
                    // flicker at the end point.
                    vDravStar(viEndFlugX, viEndFlugY, clrs[viTempColor],
                        myForm.r.Next(2, 4),
                        myForm.r.Next(360));
                    return;
                }
                else if (viJ == 200 + 25)
                {
                    // Начинаем взрывать:
                    // Инициализация массива
                    stars = new Sparks[viMaxSpars];
                    // Each spark gets an angle of i times a random 10..19, modulo 360 degrees, and
                    // a starting distance of 2 to 34 pixels. Both are turned into x and y offsets
                    // from the burst point.
                    for (int i = 0; i < viMaxSpars; i++)
                    {
                        // Случайные угол и расстояние от центра
                        int vi = (i * myForm.r.Next(10, viMaxFire))%360;
                        double vd = myForm.r.NextDouble() * 32 + 2.0;
                        stars[i].deltacenterX = (int)Math.Round(Math.Cos(vi * Math.PI / 180.0) * vd);
                        stars[i].deltacenterY = (int)Math.Round(Math.Sin(vi * Math.PI / 180.0) * vd);
                        stars[i].pointX = viEndFlugX;
                        stars[i].pointY = viEndFlugY;
                        stars[i].angle = vi;
                        stars[i].deltacenter = vd;
                    }
                    // Opacity starts again at full for the spark fade.
                    alpha = 255;
                }
                for (int i = 0; i < viMaxSpars; i++)
                {

                    // Полет искр
                    if (viJ < 200 + 75)
                    {
                        stars[i].pointY -= 0.5;
                    }
                    else if (viJ <= 200 + 85 + 25)
                    {
                        stars[i].pointY += 0.05f;
                    }
                    else if (viJ < 200 + 100 + 25)
                    {
                        stars[i].pointY += 0.2;
                    }
                    else if (viJ > 200 + 125 + 25)
                    {
                        stars[i].pointY += 0.4;
                    }
                    // Растягивание
                    // Увеличение центра
                    stars[i].deltacenter += 0.2f;
                    // Пересчет
                    stars[i].deltacenterX = (int)Math.Round(Math.Cos(stars[i].angle * Math.PI / 180.0) * stars[i].deltacenter);
                    stars[i].deltacenterY = (int)Math.Round(Math.Sin(stars[i].angle * Math.PI / 180.0) * stars[i].deltacenter);
                    // Цвет прозрачности
                    System.Drawing.Color tempColor = System.Drawing.Color.FromArgb((int)alpha, clrs[viTempColor]);
                    // Рэндом
                    int temp = myForm.r.Next(2, 5);
                    // Прорисовать
                    using (System.Drawing.SolidBrush brushStar = new System.Drawing.SolidBrush(tempColor))
                        myForm.graph.FillEllipse(brushStar,
                            stars[i].pointX + stars[i].deltacenterX, // Координаты столбца
                            (int)stars[i].pointY + stars[i].deltacenterY, // Координаты столбца
                            temp, temp); // Размеры
                }
                // Уменьшаем прозрачность
                if (alpha > 0) alpha -= 0.4;
                viI++;
                if (viI == 100000) viI = 0;
            }

            /// <summary>
            /// Возвращяет False, если фейерверк отгорел
            /// </summary>
            /// <returns></returns>
            public bool Update()
            {
                // A firework in flight is never removed.
                if (f) return true;
                // After the explosion, alpha falls by 0.4 per tick from 255. The slot is freed
                // once alpha drops to or below a random threshold of 30..59, about 490 to 560
                // ticks later. During the star phase alpha is still 255, so the firework is kept.
                if (alpha > myForm.r.Next(30, 60)) return true;
                // The burst is over and its slot is freed.
                if (brushWork != null) brushWork.Dispose();
                return false;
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
            float rad, int startangle)
            {
                // Eleven points alternate between radius rad/2 (even i) and rad (odd i), every 36
                // degrees from −startangle. Point 11 copies point 1 to close the outline. Tension
                // 0 makes DrawCurve join the points with straight segments. Y is subtracted
                // because screen y grows downward.
                System.Drawing.Point[] points = new System.Drawing.Point[12];
                System.Drawing.Pen pen = new System.Drawing.Pen(cl, rad);
                int i_angle = -1 * startangle;
                for (int i = 0; i < 11; i++)
                {
                    if (i % 2 == 0)
                    {
                        points[i].X = x0 + (int)Math.Round((rad / 2f * Math.Cos(
                            i_angle * 2.0 * Math.PI / 360.0)));
                        points[i].Y = y0 - (int)Math.Round((rad / 2f * Math.Sin(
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
                myForm.graph.DrawCurve(pen, points, 0f);
                pen.Dispose();
            }

            /// <summary>
            /// Описание искор
            /// </summary>
            public struct Sparks
            {
                /// <summary>
                /// Pixel offsets from the burst point, recalculated every tick from angle (in
                /// degrees) and deltacenter.
                /// </summary>
                public int deltacenterX;
                public int deltacenterY;
                public int pointX;
                /// <summary>
                /// A double, so drifts as small as 0.05 per tick add up over many ticks. It is
                /// truncated to an int only when drawn.
                /// </summary>
                public double pointY;
                public int angle;
                public double deltacenter;
            }
        }
    }
}
