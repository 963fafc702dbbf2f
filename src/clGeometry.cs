/*
 * Draws animated geometric patterns onto the form's shared off-screen bitmap, one frame per timer
 * tick. vNewSize must run before the first tick: it rebuilds the bitmap and its Graphics for the
 * current picture box size, clears it, and works out the centre (Xtemp, Ytemp) and the
 * half-diagonal (Ctemp) that every pattern draws from. LineTick maps the selected pattern name to
 * one of the vGeometry methods. Each of those draws one step, advances the shared counter viI,
 * switches direction or colour when it reaches its bound, and assigns the bitmap to pictureBox1 so
 * the frame is shown. viI, viKuda and color are shared by all patterns, so switching patterns
 * mid-run continues from the current step instead of starting over.
 */
using System;

namespace Pelberia
{
    class clGeometry
    {
        private Form1 myForm;
        /// <summary>
        /// Pen width in pixels. It is also the unit for viI: most patterns advance by 2 * viLine (4
        /// pixels) per tick, and the ray and diagonal patterns by viLine (2 pixels).
        /// </summary>
        int viLine = 2;
        private int Xtemp;
        private int Ytemp;
        private int Ctemp;
        /// <summary>
        /// Direction flag for the patterns that grow and then shrink. 1 means viI is increasing and
        /// drawing in colour; 0 means viI is decreasing while color holds the background colour, so
        /// each redraw erases.
        /// </summary>
        private int viKuda = 1;
        /// <summary>
        /// Current step of the running pattern: the half-side of a square, the radius of a ring, or
        /// the offset of a line end. vNewSize does not reset it.
        /// </summary>
        private int viI;
        int viGde = 0;

        /// <summary>
        /// Current drawing colour. Random colours take each component from 50..254, so they never
        /// come close to black.
        /// </summary>
        private System.Drawing.Color color = System.Drawing.Color.Blue;

        /// <summary>
        /// Конструктор графики
        /// </summary>
        /// <param name="FThis"></param>
        public clGeometry(Form1 FThis)
        {
            myForm = FThis;
        }

        /// <summary>
        /// Обработчик изменения размера формы
        /// </summary>
        public void vNewSize()
        {
            // Процедура, выполняющаяся при изменении размера формы
            if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100) return;
            // Если форма заметно урезана, то ничего не делать
            if (myForm.pictureBox1.Width > 100 && myForm.pictureBox1.Height > 100)
            {
                myForm.CurrentLine = 1;
                myForm.IncrementCount = 0;
                // The old Graphics draws onto the previous bitmap, so it is disposed and a new one
                // is created for a bitmap of the new size.
                if (myForm.graph != null) myForm.graph.Dispose();
                myForm.bitmap = new System.Drawing.Bitmap(myForm.pictureBox1.Width, myForm.pictureBox1.Height);
                myForm.graph = System.Drawing.Graphics.FromImage(myForm.bitmap);
                myForm.graph.Clear(myForm.backColor);
                myForm.MaxDelta = 10;
                // Подготовить служебные переменные
                Xtemp = myForm.pictureBox1.Width / 2;
                Ytemp = myForm.pictureBox1.Height / 2;
                // Distance from the centre to a corner. For example, an 800x600 box gives Xtemp
                // 400, Ytemp 300 and Ctemp sqrt(160000 + 90000) = 500.
                Ctemp = (int)Math.Sqrt(Xtemp * Xtemp + Ytemp * Ytemp);
                color = System.Drawing.Color.FromArgb(myForm.r.Next(50, 255), myForm.r.Next(50, 255), myForm.r.Next(50, 255));
                // The next grow/shrink cycle starts by growing with the new random colour.
                viKuda = 1;
            }
        }

        /// <summary>
        /// обработчик тика
        /// </summary>
        public void LineTick(string sFigures)
        {
            // A name that matches no case draws nothing and leaves the picture unchanged. The
            // argument chooses the variant: 1 picks a fresh random colour on each growing tick,
            // and 0 keeps one colour for the whole cycle.
            switch (sFigures)
            {
                case "Square 1":
                    viGde = 0;
                    vGeometry0(0);
                    break;
                case "Square 2":
                    viGde = 1;
                    vGeometry0(1);
                    break;
                case "Square 3":
                    viGde = 2;
                    vGeometry1(0);
                    break;
                case "Square 4":
                    viGde = 3;
                    vGeometry1(1);
                    break;
                case "Cirkle 1":
                    viGde = 4;
                    vGeometry2(0);
                    break;
                case "Cirkle 2":
                    viGde = 5;
                    vGeometry2(1);
                    break;
                case "Cirkle 3":
                    viGde = 6;
                    vGeometry3(0);
                    break;
                case "Cirkle 4":
                    viGde = 7;
                    vGeometry3(1);
                    break;
                case "Figure 1":
                    viGde = 8;
                    vGeometry4(0);
                    break;
                case "Figure 2":
                    viGde = 9;
                    vGeometry4(1);
                    break;
                case "Figure 3":
                    viGde = 10;
                    vGeometry5(0);
                    break;
                case "Figure 4":
                    viGde = 11;
                    vGeometry5(1);
                    break;
                case "Figure 5":
                    viGde = 12;
                    vGeometry6();
                    break;
            }

        }

        /// <summary>
        /// Одна из геометрических фигур
        /// </summary>
        private void vGeometry6()
        {
            // Eight rays from the centre, where Ytemp * 2 / 2 is just Ytemp in integer arithmetic.
            // Four rays end on the bottom and top edges at x = Xtemp ± viI. Four end on the left
            // and right edges at y = viI and y = 2·Ytemp − viI. As viI grows, the ends slide along
            // the edges.
            vLineDraw(new System.Drawing.Pen(color, viLine),
            Xtemp, Ytemp * 2/ 2, Xtemp + viI, Ytemp * 2);
            vLineDraw(new System.Drawing.Pen(color, viLine),
            Xtemp, Ytemp * 2/ 2, Xtemp - viI, Ytemp * 2);
            vLineDraw(new System.Drawing.Pen(color, viLine),
            Xtemp, Ytemp * 2/ 2, Xtemp + viI, 0);
            vLineDraw(new System.Drawing.Pen(color, viLine),
            Xtemp, Ytemp * 2/ 2, Xtemp - viI, 0);

            vLineDraw(new System.Drawing.Pen(color, viLine),
            Xtemp, Ytemp * 2/ 2, 0, viI);
            vLineDraw(new System.Drawing.Pen(color, viLine),
            Xtemp, Ytemp * 2/ 2, 0, Ytemp*2 - viI);
            vLineDraw(new System.Drawing.Pen(color, viLine),
            Xtemp, Ytemp * 2/ 2, Xtemp*2, viI);
            vLineDraw(new System.Drawing.Pen(color, viLine),
            Xtemp, Ytemp * 2/ 2, Xtemp*2 , Ytemp*2 - viI);


            viI += viLine;
            //Display the bitmap in the picture box
            myForm.pictureBox1.Image = myForm.bitmap;
            // The sweep restarts once viI reaches Xtemp, which is when the top and bottom rays
            // reach the corners. With Xtemp 400 and a step of 2, that takes 200 ticks; then a new
            // colour is chosen and the new rays are drawn over the old ones.
            if (Xtemp + viI >= Xtemp * 2)
            {
                viI = 0;
                color = System.Drawing.Color.FromArgb(myForm.r.Next(50, 255), myForm.r.Next(50, 255), myForm.r.Next(50, 255));
            }
        }

        /// <summary>
        /// Одна из геометрических фигур
        /// </summary>
        private void vGeometry5(int gde)
        {
            if (gde == 1)
            {
                color = System.Drawing.Color.FromArgb(myForm.r.Next(50, 255), myForm.r.Next(50, 255), myForm.r.Next(50, 255));
            }
            // One diagonal runs from (viI, viI) to (2·Xtemp − viI, 2·Ytemp − viI). The next draws
            // its mirror image in the RGB inverse of color, so a component of 50 becomes 205 and
            // the two lines always contrast.
            vLineDraw(new System.Drawing.Pen(color, viLine),
            viI,
            viI,
            Xtemp*2 - viI, Ytemp*2 - viI);

            System.Drawing.Color colorMinus = System.Drawing.Color.FromArgb(
                255 - color.R,
                255 - color.G,
                255 - color.B);
            vLineDraw(new System.Drawing.Pen(colorMinus, viLine),
                Xtemp*2 - viI, viI, viI, Ytemp*2 - viI);
            viI += viLine;
            //Display the bitmap in the picture box
            myForm.pictureBox1.Image = myForm.bitmap;
            // This pattern only grows. At Xtemp it returns to 0 with a new colour and draws over
            // the earlier lines.
            if (viI >= Xtemp)
            {
                color = System.Drawing.Color.FromArgb(myForm.r.Next(50, 255), myForm.r.Next(50, 255), myForm.r.Next(50, 255));
                viI = 0;
            }
        }

        /// <summary>
        /// Одна из геометрических фигур
        /// </summary>
        private void vGeometry4(int gde)
        {
            // Works like vGeometry5 but turns back at Xtemp. It then sets color to the background
            // and walks viI back down, redrawing both diagonals to erase them. With gde 1 the
            // colour changes only on growing ticks.
            if (gde == 1 && viKuda == 1)
            {
                color = System.Drawing.Color.FromArgb(myForm.r.Next(50, 255), myForm.r.Next(50, 255), myForm.r.Next(50, 255));
            }
            vLineDraw(new System.Drawing.Pen(color, viLine),
            viI,
            viI,    
            Xtemp*2 - viI, Ytemp*2 - viI);

            if (viKuda == 1)
            {
                System.Drawing.Color colorMinus = System.Drawing.Color.FromArgb(
                    255 - color.R,
                    255 - color.G,
                    255 - color.B);
                vLineDraw(new System.Drawing.Pen(colorMinus, viLine),
                    Xtemp*2 - viI, viI, viI, Ytemp*2 - viI);
            }
            else
            {
                // While shrinking, the mirror line also uses color, which now holds the background
                // colour, so both diagonals are erased. The inverse colour is used only while
                // growing.
                vLineDraw(new System.Drawing.Pen(
                    color, viLine),
                    Xtemp*2 - viI, viI, viI, Ytemp*2 - viI);
            }

            if (viKuda == 1)
            {
                viI += viLine;
            }
            else
            {
                viI -= viLine;
            }
            myForm.pictureBox1.Image = myForm.bitmap;
            if (viI >= Xtemp)
            {
                viKuda = 0;
                color = myForm.backColor ;
            }
            // When viI reaches 0, growth starts again with a new random colour.
            if (viI <= 0)
            {
                viKuda = 1;
                color = System.Drawing.Color.FromArgb(myForm.r.Next(50, 255), myForm.r.Next(50, 255), myForm.r.Next(50, 255));
            }
        }

        /// <summary>
        /// Одна из геометрических фигур
        /// </summary>
        private void vGeometry2(int gde)
        {
            // A ring of radius zero is skipped. The radius changes by 4 pixels per tick. On the
            // way out each ring is drawn in color; on the way back the background colour erases
            // the rings one by one.
            if (viI > 0)
            {
                using (System.Drawing.Pen pen = new System.Drawing.Pen(color, viLine))
                    myForm.graph.DrawEllipse(pen,
                    Xtemp - viI, Ytemp - viI,
                    2*viI, 2*viI);
            }

            // Модификация переменных
            if (viKuda == 1)
            {
                viI += 2 * viLine;
                if (gde == 1)
                {
                    color = System.Drawing.Color.FromArgb(myForm.r.Next(50, 255), myForm.r.Next(50, 255), myForm.r.Next(50, 255));
                }
            }
            else
            {
                viI -= 2 * viLine;
            }
            // Границы
            if (viI >= Ctemp + 20)
            {
                // Turning back at Ctemp + 20 puts the outermost ring beyond every corner. With
                // Ctemp 500, the turn happens once the radius reaches 520.
                viKuda = 0;
                color = myForm.backColor;
            }
            if (viI <= 0)
            {
                viKuda = 1;
                color = System.Drawing.Color.FromArgb(myForm.r.Next(50, 255), myForm.r.Next(50, 255), myForm.r.Next(50, 255));

            }
            myForm.pictureBox1.Image = myForm.bitmap;



        }

        /// <summary>
        /// Одна из геометрических фигур
        /// </summary>
        private void vGeometry3(int gde)
        {
            // With gde 1 every ring gets its own colour, because the colour changes before each
            // draw.
            if (gde == 1)
            {
                color = System.Drawing.Color.FromArgb(myForm.r.Next(50, 255), myForm.r.Next(50, 255), myForm.r.Next(50, 255));
            }

            if (viI > 0)
            {
                using (System.Drawing.Pen pen = new System.Drawing.Pen(color, viLine))
                    myForm.graph.DrawEllipse(pen,
                        Xtemp - viI, Ytemp - viI, 2 * viI, 2 * viI);
            }

            viI += 2 * viLine;
            // Rings only grow. At Ctemp + 50 the radius returns to 0 with a new colour, and new
            // rings cover the old ones.
            if (viI >= Ctemp + 50)
            {
                viI = 0;
                color = System.Drawing.Color.FromArgb(myForm.r.Next(50, 255), myForm.r.Next(50, 255), myForm.r.Next(50, 255));
            }
            myForm.pictureBox1.Image = myForm.bitmap;
        }

        /// <summary>
        /// Одна из геометрических фигур
        /// </summary>
        private void vGeometry1(int gde)
        {
            // Concentric squares that only grow. With gde 1 each square gets its own colour.
            if (gde == 1)
            {
                color = System.Drawing.Color.FromArgb(myForm.r.Next(50, 255), myForm.r.Next(50, 255), myForm.r.Next(50, 255));
            }
            if (viI > 0)
            {
                // The four sides of a square of half-side viI around the centre: top, right,
                // bottom, left. The viLine/2, −1 and −viLine terms shift the line ends and the
                // left side by parts of the pen width so the thick strokes meet at the corners.
                vLineDraw(new System.Drawing.Pen(color, viLine), Xtemp - viI + viLine / 2, Ytemp - viI, Xtemp + viI, Ytemp - viI);
                vLineDraw(new System.Drawing.Pen(color, viLine), Xtemp + viI, Ytemp - viI - 1, Xtemp + viI, Ytemp + viI);
                vLineDraw(new System.Drawing.Pen(color, viLine), Xtemp + viI + viLine / 2, Ytemp + viI, Xtemp - viI - viLine, Ytemp + viI);
                vLineDraw(new System.Drawing.Pen(color, viLine), Xtemp - viI - viLine, Ytemp + viI + viLine / 2,
                    Xtemp - viI - viLine, Ytemp - viI - 2 * viLine);
            }
            // Модификация переменных

            viI += 2 * viLine;
            // When the half-side reaches half the width, the squares restart at 0 with a new
            // colour.
            if (viI >= Xtemp)
            {
                viI = 0;
                color = System.Drawing.Color.FromArgb(myForm.r.Next(50, 255), myForm.r.Next(50, 255), myForm.r.Next(50, 255));
            }
            // Отобразить
            myForm.pictureBox1.Image = myForm.bitmap;

        }

        /// <summary>
        /// Одна из геометрических фигур
        /// </summary>
        private void vGeometry0(int gde)
        {
            // Same square as vGeometry1, skipped while viI is 0.
            if (viI > 0)
            {
                vLineDraw(new System.Drawing.Pen(color, viLine), Xtemp - viI + viLine / 2, Ytemp - viI, Xtemp + viI, Ytemp - viI);
                vLineDraw(new System.Drawing.Pen(color, viLine), Xtemp + viI, Ytemp - viI - 1, Xtemp + viI, Ytemp + viI);
                vLineDraw(new System.Drawing.Pen(color, viLine), Xtemp + viI + viLine / 2, Ytemp + viI, Xtemp - viI - viLine, Ytemp + viI);
                vLineDraw(new System.Drawing.Pen(color, viLine), Xtemp - viI - viLine, Ytemp + viI + viLine / 2,
                    Xtemp - viI - viLine, Ytemp - viI - 2 * viLine);
            }
            // Модификация переменных
            if (viKuda == 1)
            {
                // Growing ticks enlarge the square by 4 pixels of half-side. With gde 1 each
                // growing tick also changes colour.
                viI += 2 * viLine;
                if (gde == 1)
                {
                    color = System.Drawing.Color.FromArgb(myForm.r.Next(50, 255), myForm.r.Next(50, 255), myForm.r.Next(50, 255));
                }
            }
            else
            {
                viI -= 2 * viLine;
            }
            // Проверка границ
            if (viI >= Xtemp)
            {
                // At Xtemp the square turns back. It is then redrawn in the background colour on
                // each shrinking tick, erasing from the outside in until viI reaches 0 and a new
                // colour is picked.
                viKuda = 0;
                color = myForm.backColor;
            }
            if (viI <= 0)
            {
                viKuda = 1;
                color = System.Drawing.Color.FromArgb(myForm.r.Next(50, 255), myForm.r.Next(50, 255), myForm.r.Next(50, 255));

            }
            // Отобразить
            myForm.pictureBox1.Image = myForm.bitmap;
        }

        /// <summary>
        /// Линия из точки в точку
        /// </summary>
        /// <param name="pen">перо (цвет и ширина линии)</param>
        /// <param name="x1">начальная точка X</param>
        /// <param name="y1">начальная точка Y</param>
        /// <param name="x2">конечная точка X</param>
        /// <param name="y2">конечная точка Y</param>
        private void vLineDraw(System.Drawing.Pen pen, float x1, float y1, float x2, float y2)
        {
            // Disposes the pen it receives, so each caller passes a new Pen and must not use it
            // after this call.
            myForm.graph.DrawLine(pen, x1, y1, x2, y2);
            pen.Dispose();
        }
    }
}
