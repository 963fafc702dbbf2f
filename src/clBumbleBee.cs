/*
 * Animates a white segment that wanders over a black canvas while 200 coloured segments chase it.
 * On each tick the current segments are drawn onto the form's bitmap, that bitmap is copied into a
 * second one for display, and the segments are painted over in black and moved on. vNewSize must
 * run before the first LineTick, because it sizes both bitmaps and their Graphics objects, creates
 * the segment arrays and seeds their positions. Until then every tick throws and the exception is
 * swallowed. Positions come from the form's shared random source and are kept to a 1024 by 768
 * field, whatever the size of the picture box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Pelberia
{
    class clBumbleBee
    {
        Form1 myForm;
        Bitmap bmpWork;
        Graphics graph;

        /// <summary>
        /// One drawn segment from (LX1, LY1) to (LX2, LY2); on each move the end point becomes the
        /// next start point, so successive segments join into a continuous trail.
        /// </summary>
        struct LineBee
        {
            public int LX1; 
            public int LY1;
            public int LX2;
            public int LY2;
            public Color color;
        }

        /// <summary>
        /// The 200 chasers, created in vNewSize; pointFly is the single segment they steer toward.
        /// </summary>
        LineBee[] pointBee; 
        LineBee pointFly;
        Color colorFly = Color.White;
        /// <summary>
        /// Twelve chaser colours; viNumColor indexes this array and LineTick moves it on every 100
        /// ticks, wrapping back to the first after the last.
        /// </summary>
        Color[] colorBee = {Color.Yellow,Color.LightYellow,Color.Purple, Color.Lime
                                                    , Color.LightPink, Color.LightBlue, Color.GreenYellow
                                                    , Color.Aqua, Color.Coral, Color.Green, Color.Red, Color.Cyan};
        int viNumColor;
        int viCicl;
        /// <summary>
        /// Heading of the fly on each axis, true meaning increasing coordinates; vNewPoints changes
        /// them only near the field edges.
        /// </summary>
        bool fForvardX = true;
        bool fForvardY = true;
       
        public clBumbleBee(Form1 FThis)
        {
            myForm = FThis;
            myForm.bitmap = new Bitmap(1024, 768);
        }

        /// <summary>
        /// The order of steps matters: segments are drawn, the whole form bitmap is copied into
        /// bmpWork and shown, and only then are they blacked out and moved. The displayed frame
        /// therefore always contains them while the form bitmap returns to plain black. vEraseAll
        /// has to come before vNewPoints because it redraws the old coordinates.
        /// </summary>
        public void LineTick()
        {
            try
            {
                using (Pen pen = new Pen(pointFly.color, 2))
                    myForm.graph.DrawLine(pen, pointFly.LX1, pointFly.LY1, pointFly.LX2, pointFly.LY2);
                for (int i = 0; i < pointBee.Length; i++)
                {
                    using (Pen pen = new Pen(pointBee[i].color, 1))
                        myForm.graph.DrawLine(pen, pointBee[i].LX1, pointBee[i].LY1, pointBee[i].LX2, pointBee[i].LY2);
                }
                // A full copy each tick, so the picture box never shows the form bitmap partway
                // through erasing.
                graph.DrawImage(myForm.bitmap, 0, 0,myForm.bitmap.Width, myForm.bitmap.Height);
                myForm.pictureBox1.Image = this.bmpWork;
                vEraseAll();
                vNewPoints();
                // With twelve colours the cycle repeats every 1200 ticks, and the modulo keeps
                // viNumColor a valid index.
                viCicl++;
                if (viCicl >= 100)
                {
                    viCicl = 0;
                    viNumColor++;
                    viNumColor %= colorBee.Length;
                }
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Fly starts at X 10..1013 and Y 10..757, since Next excludes its upper bound; Next(a, a +
        /// 3) + 2 puts its end 2 to 4 pixels further on each axis.
        /// </summary>
        private void vSetStartPoints()
        {
            pointFly.LX1 = myForm.r.Next(10, 1014);
            pointFly.LY1 = myForm.r.Next(10, 758);
            pointFly.LX2 = myForm.r.Next(pointFly.LX1, pointFly.LX1 + 3) +2;
            pointFly.LY2 = myForm.r.Next(pointFly.LY1, pointFly.LY1 + 3)+2;

            pointFly.color = colorFly;

            for (int i = 0; i < pointBee.Length; i++)
            {
                pointBee[i].LX1 = myForm.r.Next(10, 1014);
                pointBee[i].LY1 = myForm.r.Next(10, 758);
                pointBee[i].color = colorBee[viNumColor];
            }

            // Each end is aimed at the fly's start: a chaser at LX1 = 100 with the fly at 500 gets
            // Next(100, 104) + 3, i.e. 103..106, while one at or right of the fly gets LX1 - 8 ..
            // LX1 - 2.
            for (int i = 0; i < pointBee.Length; i++)
            {
                if (pointBee[i].LX1 < pointFly.LX1)
                    pointBee[i].LX2 = myForm.r.Next(pointBee[i].LX1, pointBee[i].LX1 + 4) + 3;
                else
                    pointBee[i].LX2 = myForm.r.Next((pointBee[i].LX1 - 8), pointBee[i].LX1 -1);
                if (pointBee[i].LY1 < pointFly.LY1)
                    pointBee[i].LY2 = myForm.r.Next(pointBee[i].LY1, pointBee[i].LY1 + 4) + 3;
                else
                    pointBee[i].LY2 = myForm.r.Next((pointBee[i].LY1 - 8), pointBee[i].LY1 - 1);
                pointBee[i].color = colorBee[viNumColor];
            }

        }

        /// <summary>
        /// Moves every segment one step, starting each new segment where the previous one ended.
        /// </summary>
        private void vNewPoints()
        {
            pointFly.LX1 = pointFly.LX2;
            pointFly.LY1 = pointFly.LY2;
            // The thresholds work as hysteresis: a fly at X = 1003 turns left and keeps going
            // left, 2 to 6 pixels per tick, until X falls below 24.
            if (pointFly.LX1 > 1000) fForvardX = false;
            else  if (pointFly.LX1 < 24) fForvardX = true;

            if (pointFly.LY1 > 735) fForvardY = false;
            else   if (pointFly.LY1 < 20) fForvardY = true;

            // Forward steps are 1..5 in X and 1..9 in Y, backward steps 2..6 and 2..10.
            if (fForvardX)
                pointFly.LX2 = myForm.r.Next(pointFly.LX1 + 1, pointFly.LX1 + 6);
            else
                pointFly.LX2 = myForm.r.Next(pointFly.LX1 - 6, pointFly.LX1 - 1);

            if (fForvardY)
                pointFly.LY2 = myForm.r.Next(pointFly.LY1 + 1, pointFly.LY1 + 10);
            else
                pointFly.LY2 = myForm.r.Next(pointFly.LY1 - 10, pointFly.LY1 - 1);

            for (int i = 0; i < pointBee.Length; i++)
            {
                pointBee[i].LX1 = pointBee[i].LX2;
                pointBee[i].LY1 = pointBee[i].LY2;
                pointBee[i].color = colorBee[viNumColor];
            }
            // Chasers step toward the fly's new start, +3..+8 on an axis where they are behind it
            // and -2..-6 otherwise.
            for (int i = 0; i < pointBee.Length; i++)
            {
                if (pointBee[i].LX1 < pointFly.LX1)
                    pointBee[i].LX2 = myForm.r.Next(pointBee[i].LX1, pointBee[i].LX1 + 6) + 3;
                else
                    pointBee[i].LX2 = myForm.r.Next((pointBee[i].LX1 - 6), pointBee[i].LX1 - 1);

                if (pointBee[i].LY1 < pointFly.LY1)
                    pointBee[i].LY2 = myForm.r.Next(pointBee[i].LY1, pointBee[i].LY1 + 6) + 3;
                else
                    pointBee[i].LY2 = myForm.r.Next((pointBee[i].LY1 - 6), pointBee[i].LY1 - 1);

                // && binds tighter than ||, so both ends within 24 pixels on X alone, or on Y
                // alone, count as close: X ends 10 apart trigger a push even with the Y distance
                // at 300. A close chaser is shoved 25..49 in X and 25..39 in Y against the fly's
                // current heading, each end by its own random amount, so its length and angle
                // change too.
                if (Math.Abs(pointBee[i].LX1 - pointFly.LX1) < 25 && Math.Abs(pointBee[i].LX2 - pointFly.LX2) < 25
                    || Math.Abs(pointBee[i].LY1 - pointFly.LY1) < 25 && Math.Abs(pointBee[i].LY2 - pointFly.LY2) < 25)
                {
                    if (fForvardX && fForvardY)
                    {
                        pointBee[i].LX1 -= myForm.r.Next(25, 50);
                        pointBee[i].LX2 -= myForm.r.Next(25, 50);
                        pointBee[i].LY1 -= myForm.r.Next(25, 40);
                        pointBee[i].LY2 -= myForm.r.Next(25, 40);
                    }
                    else if (fForvardX && !fForvardY)
                    {
                        pointBee[i].LX1 -= myForm.r.Next(25, 50);
                        pointBee[i].LX2 -= myForm.r.Next(25, 50);
                        pointBee[i].LY1 += myForm.r.Next(25, 40);
                        pointBee[i].LY2 += myForm.r.Next(25, 40);
                    }
                    else if (!fForvardX && fForvardY)
                    {
                        pointBee[i].LX1 += myForm.r.Next(25, 50);
                        pointBee[i].LX2 += myForm.r.Next(25, 50);
                        pointBee[i].LY1 -= myForm.r.Next(25, 40);
                        pointBee[i].LY2 -= myForm.r.Next(25, 40);
                    }
                    else if (!fForvardX && !fForvardY)
                    {
                        pointBee[i].LX1 += myForm.r.Next(25, 50);
                        pointBee[i].LX2 += myForm.r.Next(25, 50);
                        pointBee[i].LY1 += myForm.r.Next(25, 40);
                        pointBee[i].LY2 += myForm.r.Next(25, 40);
                    }
                }
                pointBee[i].color = colorBee[viNumColor];
            }
            // viStep is 40..69, and chasers whose index it divides are respawned: index 0 on every
            // tick, five chasers (0, 40, 80, 120, 160) when viStep is 40, three (0, 69, 138) when
            // it is 69.
            int viStep = myForm.r.Next(40, 70);
            for (int i = 0; i < pointBee.Length;i++ )
            {
                if (i % viStep == 0)
                {
                    pointBee[i].LX1 = myForm.r.Next(10, 1014);
                    pointBee[i].LY1 = myForm.r.Next(10, 758);
                    pointBee[i].color = colorBee[viNumColor]; 
                }
            }

            // Respawned chasers get their end aimed at the fly with the same ranges
            // vSetStartPoints uses.
            for (int i = 0; i < pointBee.Length; i++)
            {
                if (i%viStep == 0)
                {
                    if (pointBee[i].LX1 < pointFly.LX1)
                        pointBee[i].LX2 = myForm.r.Next(pointBee[i].LX1, pointBee[i].LX1 + 4) + 3;
                    else
                        pointBee[i].LX2 = myForm.r.Next((pointBee[i].LX1 - 8), pointBee[i].LX1 - 1);
                    if (pointBee[i].LY1 < pointFly.LY1)
                        pointBee[i].LY2 = myForm.r.Next(pointBee[i].LY1, pointBee[i].LY1 + 4) + 3;
                    else
                        pointBee[i].LY2 = myForm.r.Next((pointBee[i].LY1 - 8), pointBee[i].LY1 - 1);
                }
            }

        }

        /// <summary>
        /// Below 100 pixels in either dimension nothing changes. Otherwise both Graphics objects
        /// are released before their bitmaps are replaced, and the canvas is cleared black. All
        /// segments are then recreated and reseeded, so a resize restarts the animation.
        /// </summary>
        public void vNewSize()
        {
            if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100) return;
            if (myForm.graph != null) myForm.graph.Dispose();
            if (graph != null) graph.Dispose();
            myForm.bitmap = new Bitmap(myForm.pictureBox1.Width, myForm.pictureBox1.Height);
            myForm.graph = Graphics.FromImage(myForm.bitmap);

            bmpWork = new Bitmap(myForm.pictureBox1.Width, myForm.pictureBox1.Height);
            graph = Graphics.FromImage(bmpWork);
            myForm.graph.Clear(Color.Black);
            myForm.pictureBox1.Image = myForm.bitmap;

            pointBee = new LineBee[200];
            pointFly = new LineBee();

            vSetStartPoints();
        }

        /// <summary>
        /// Pen widths match LineTick's, 2 for the fly and 1 for chasers, so each black line covers
        /// exactly what was drawn, provided the coordinates are still the drawn ones.
        /// </summary>
        private void vEraseAll()
        {
            using (Pen pen = new Pen(Color.Black, 2))
                myForm.graph.DrawLine(pen, pointFly.LX1, pointFly.LY1, pointFly.LX2, pointFly.LY2);
            using (Pen pen = new Pen(Color.Black, 1))
                for (int i = 0; i < pointBee.Length; i++)
                {
                    myForm.graph.DrawLine(pen, pointBee[i].LX1, pointBee[i].LY1, pointBee[i].LX2, pointBee[i].LY2);
                }
        }

    }
}
