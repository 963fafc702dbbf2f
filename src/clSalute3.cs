/*
 * Runs a fireworks show in up to twelve slots, drawn into the form's shared bitmap and shown in
 * its picture box. vNewSize rebuilds that bitmap and its Graphics at the picture box size, records
 * the size and empties every slot. Each LineTick first asks every live firework through Update
 * whether it is finished, and frees its slot if so. With a one-in-ten chance it then puts a new
 * firework in the first free slot, clears the bitmap and has each firework Paint its next frame.
 * One Paint advances a firework one step: 80 frames of rocket flight, a star burst, then a sinking
 * ring of fading circles.
 */
namespace Pelberia
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    internal class clSalute3
    {
        private const int viMaxFire = 12; // фейервера

        private Form1 myForm;
        /// <summary>
        /// A null entry is a free slot, and a firework is added only into a free slot, so at most
        /// twelve run at once.
        /// </summary>
        private FireWork[] fireworks = new FireWork[viMaxFire];

        private int Xtemp;
        private int Ytemp;

        public clSalute3(Form1 form1)
        {
            myForm = form1;
        }

        public void vNewSize()
        {
            // задание размера экрана
            try
            {
                if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100)
                {
                    return;
                }

                if (myForm.graph != null) myForm.graph.Dispose();
                myForm.bitmap = new Bitmap(myForm.pictureBox1.Width, myForm.pictureBox1.Height);
                myForm.graph = Graphics.FromImage(myForm.bitmap);
                myForm.graph.Clear(myForm.backColor);
                Xtemp = myForm.pictureBox1.Width;
                Ytemp = myForm.pictureBox1.Height;
                for (int viI = 0; viI < viMaxFire; viI++)
                {
                    fireworks[viI] = null;
                }
            }
            catch (Exception ex)
            {
            }
        }

        public void LineTick()
        {
            try
            {
                for (int i = 0; i < viMaxFire; i++)
                {
                    if (fireworks[i] != null)
                    {
                        // функция update  —  возвращает false, когда фейерверк завершен
                        if (!fireworks[i].Update())
                        {
                            // Update runs before Paint in a tick, so a firework leaves on the tick
                            // after the Paint that marked it finished. A firework created this
                            // tick gets its first Paint without an Update.
                            fireworks[i] = null;
                        }
                    }
                }

                if (myForm.r.Next(10) == 0)
                {
                    // если случайная величина равна нулю 
                    // то попытаться создать новый фейерверк

                    for (int j = 0; j < viMaxFire; j++)
                    {
                        if (fireworks[j] == null)
                        {
                            fireworks[j] = new FireWork(Xtemp, Ytemp, myForm);
                            break; // разорвали цикл
                        }
                    }
                }

                // закраска изображениия фоновым цветом(стереть рисунки)
                myForm.graph.Clear(myForm.backColor);

                // перерисовка
                foreach (FireWork f in fireworks)
                {
                    if (f != null)
                    {
                        f.Paint();
                    }
                }

                myForm.pictureBox1.Image = myForm.bitmap;
            }
            catch (Exception ex)
            {
            }
        }

        // класс  —  один фейерверк
        private class FireWork
        {
            /// <summary>
            /// Time of the last rocket frame. The star burst draws stars only during the first
            /// second after it.
            /// </summary>
            private DateTime dt;
            private TimeSpan ts = new TimeSpan();
            private double beginFlugX;
            private double beginFlugY;
            /// <summary>
            /// Per-frame rocket step, one eightieth of the distance from launch point to burst
            /// point.
            /// </summary>
            private double delaX;
            private double delaY;
            private SolidBrush brush;
            private SolidBrush brush2;

            private Color[] clrs = new Color[] { Color.Red, Color.Blue, Color.Yellow, Color.Magenta, Color.Green, Color.Orange, Color.LightPink, Color.Cyan, Color.White };
            /// <summary>
            /// Opacity of the ring circles. It drops by 0.002 per circle on steps where viM is a
            /// multiple of 4, and stops dropping once it is no longer above 0.01.
            /// </summary>
            private double alpha = 1;

            private int cx;
            private int cy;
            private Form1 myForm;
            private int viTempColor;
            private int viI; // счетчик для первого взрыва
            private int viJ; 
            private int viK;
            private int viM;
            private int viKMax;

            /// <summary>
            /// f is true during flight and burst. fF turns true after viKMax ring steps, and Update
            /// then disposes both brushes and returns false.
            /// </summary>
            private bool f;
            private double vdR;
            private double vdL;
            private double vdLGr;
            private bool fF;
            private int viRocketX;
            private int viRocketY;

            public bool Update()
            {
                // если true  —  отобразить на поверхности
                if (f)
                {
                    return true;
                }

                // если false  —  готов к удалению
                if (fF)
                {
                    brush.Dispose();
                    brush2.Dispose();
                    return false;
                }

                return true;
            }

            public void Paint()
            {
                // фаза 1  —  полет ракеты
                if (viJ < 80)
                {
                    f = true;

                    // Position after viJ + 1 steps. On the last flight frame, viJ 79, this is the
                    // launch point plus 80 steps, which is exactly cx, cy.
                    viRocketX = (int)(beginFlugX + (delaX * (viJ + 1)));
                    viRocketY = (int)(beginFlugY + (delaY * (viJ + 1)));
                    myForm.graph.FillEllipse(Brushes.Red, viRocketX - 4, viRocketY - 4, 8, 8);

                    viJ++;

                    dt = DateTime.Now;

                    return;
                }

                // Counts on past the flight, so the burst runs for viJ 81 to 124, which is 44
                // frames.
                viJ++;

                // фаза 2 - взрыв в виде круга
                if (viJ < 125)
                {
                    // рисуем мелкие звездочки для внутреннего круга, который разлетается
                    for (int count = 0; count < 15; count++)
                    {
                        ts = DateTime.Now - dt;
                        // Any 15 consecutive values of viI hold three multiples of 5. Each burst
                        // frame therefore adds three small red stars at the burst point, each of
                        // size 2 or 3 and random rotation, while less than a second has passed
                        // since dt.
                        if (viI % 5 == 0 && ts.Seconds < 1)
                        {
                            vDravStar(cx, cy, clrs[0], myForm.r.Next(2, 4), myForm.r.Next(360));
                        }

                        viI++;
                        if (viI > 10000)
                        {
                            viI = 0;
                        }
                    }

                    // сбрасываем параметры разлета огней
                    viM = 0;
                    viK = 0;

                    return;
                }

                f = false;

                // фаза 3  —  расширение сфер 
                if (viK < viKMax)
                {
                    // вычисляем радиус
                    vdR = Math.Sqrt(2 * ((4 + (8 * viK)) * (4 + (8 * viK))));
                    vdR = vdR / 2; /* это радиус сфер вокруг центра */

                    // считаем, что наш фейерверк является многогранной окружностью
                    vdL = 40; // кол-во углов у многогранника

                    // длина дуги в градусах
                    vdLGr = 360 / vdL;

                    // нарисуем наш фейерверк в виде кружков
                    for (int count = 0; count < Math.Round(vdL); count++)
                    {
                        // вычисляем для каждого градуса 
                        int centerX = (int)(cx + (Math.Cos(vdLGr * count * Math.PI / 180) * vdR));
                        // The ring's centre moves down 8 pixels per step, so the ring sinks as it
                        // grows.
                        int centerY = (int)(cy + (8 * viK) + (Math.Sin(vdLGr * count * Math.PI / 180) * vdR));

                        {
                            Color color = Color.FromArgb(Convert.ToInt32(Math.Round(255 * alpha)), clrs[viTempColor]);
                            using (Brush tempBrush = new SolidBrush(color))
                            {
                                // Circle size 20 - viM falls from 20 to 2, since viM rises by one
                                // on steps where viK is a multiple of 4, up to 18.
                                myForm.graph.FillEllipse(tempBrush, centerX - 10, centerY - 10, 20 - viM, 20 - viM);
                            }
                        }

                        if ((viM % 4 == 0) && (alpha > 0.01))
                        {
                            alpha -= 0.002;
                        }
                    }

                    if (viK % 4 == 0 && viM < 18)
                    {
                        viM++;
                    }

                    viK++;

                    return;
                }

                // Reached on the Paint after the last ring step, which draws nothing for this
                // firework.
                fF = true;
            }

            public FireWork(int xsize, int ysize, Form1 myF)
            {
                myForm = myF;
                // инициализация целевых параметров рандомное
                cx = myForm.r.Next(10, xsize - 20); // конечная координата
                cy = myForm.r.Next(10, ysize - 50); // конечная координата
                // Index 0 to 8 into the nine colours of clrs.
                viTempColor = myForm.r.Next(9);  // цвет фейерверка
                brush = new SolidBrush(clrs[viTempColor]);
                brush2 = new SolidBrush(myForm.backColor);

                // рандомные стартовые координаты
                beginFlugX = myForm.r.Next(10, xsize - 20);
                // The rocket launches from the bottom edge at a random x.
                beginFlugY = ysize;

                // вычислим прирост пути
                delaX = (cx - beginFlugX) / 80;
                delaY = (cy - beginFlugY) / 80;
                ts = DateTime.Now - DateTime.Now;  // выводим 0

                f = false;
                fF = false;
                viI = 0; // это счетчик, для манипуляций фейерверком
                viJ = 0; // контроллер времени (фазы отображения), а также счетчик полета
                viKMax = myForm.r.Next(30, 60); // максимальная амплитуда взрыва
                // Next(30, 60) gives 30 to 59, and odd values are raised by one, so the ring runs
                // an even 30 to 60 steps.
                if (viKMax % 2 != 0) // делаем четным
                {
                    viKMax++;
                }
            }

            // функция рисует мелкие звездочки разброса фейерверка
            private void vDravStar(int x0, int y0, Color cl, float rad, int startangle)
            {
                int count;
                // Twelve points. Points 0 to 10 circle once in 36-degree steps, at half radius on
                // even indices and full radius on odd ones, and point 10 lands on point 0. Point
                // 11 repeats point 1, closing a five-pointed star. Y is subtracted because screen
                // y grows downward.
                Point[] rad1 = new Point[viMaxFire];
                int angle = -startangle;

                Pen tempPen = new Pen(cl, rad);
                for (count = 0; count < 11; count++)
                {
                    if ((count == 0) || (count == 2) || (count == 4) || (count == 6) || (count == 8) || (count == 10))
                    {
                        rad1[count].X = x0 + (int)Math.Round(rad / 2 * Math.Cos((angle * 2 * Math.PI) / 360));
                        rad1[count].Y = y0 - (int)Math.Round(rad / 2 * Math.Sin((angle * 2 * Math.PI) / 360));
                    }
                    else
                    {
                        rad1[count].X = x0 + (int)Math.Round(rad * Math.Cos((angle * 2 * Math.PI) / 360));
                        rad1[count].Y = y0 - (int)Math.Round(rad * Math.Sin((angle * 2 * Math.PI) / 360));
                    }

                    angle = angle + 36;
                }

                rad1[11].X = rad1[1].X;
                rad1[11].Y = rad1[1].Y;

                // Tension 0 makes DrawCurve join the points with straight segments.
                myForm.graph.DrawCurve(tempPen, rad1, 0);
                tempPen.Dispose();
            }
        }
    }
}
