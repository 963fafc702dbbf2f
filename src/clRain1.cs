/*
 * Animates fading streaks of coloured dots falling along a slanted line over the form's background
 * colour and an optional summer image. A pool of 200 Rains slots is kept. Each LineTick removes
 * drops whose Update returns false, fills up to four empty slots, clears the shared form bitmap,
 * draws the image, and has each live drop Paint itself onto it. vNewSize must run before LineTick,
 * because it creates the form's bitmap and Graphics that Paint uses and empties the pool. All
 * randomness comes from the form's shared Random r.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Pelberia {
    class clRain1 {

        /// <summary>
        /// Pool size; it also widens the range of start positions and is the fallback fade depth.
        /// </summary>
        private const int viMaxRains = 200;

        Rains[] rains = new Rains[viMaxRains];

        private Form1 myForm;

        int XposStart;
        int YPosStart;
        Color colorFon;
        int viI;

        /// <summary>
        /// One drop: a streak of dots along a fixed slanted path that advances one index per Paint
        /// and fades by deltaAlpha each time.
        /// </summary>
        private class Rains {

            private Form1 myForm;
            public int viI;
            public int viJ;
            public int viK;

            public Color[] clrs = new Color[]{
                Color.Yellow,
                Color.LightGray,
                Color.LightGreen,
                Color.LightPink,
                Color.Orange,
                Color.LightPink,
                Color.Cyan,
                Color.White
            };

            double vdDiam = 10.0;
            /// <summary>
            /// Slant of the path in degrees from vertical; 30 makes the horizontal run half the box
            /// height.
            /// </summary>
            int viGrad = 30;
            float vfDotX = 1;
            float vfDotY = 1;
            float vfDotSize = 1;
            float vfDotsEnd = 1;
            double alpha = 1;
            double deltaAlpha = 0.1;

            SolidBrush brushWork;

            public int viX { get; private set; }
            public int viY { get; private set; }

            double vdFromBeginFlugX = 0;
            double vdFromBeginFlugY = 0;
            double vdStepFlugY;
            double vdStepFlugX;
            int viEndFlugX;
            int viEndFlugY;

            /// <summary>
            /// Vertical limit in pixels; once a dot is painted below it, Update ends the drop.
            /// </summary>
            int viDown;

            public Rains(double d, Form1 myF, int i) {
                this.myForm = myF;
                vdDiam = d;
                // Start x runs from 0 to Width + 199, so drops can begin right of the box and
                // drift left into it.
                vdFromBeginFlugX = myForm.r.Next(0, myForm.pictureBox1.Width+viMaxRains);
                // With height 400 the path goes 400 * sin 30° = 200 pixels left, for example from
                // x 500 to x 300.
                viEndFlugX =(int)(vdFromBeginFlugX - (int)(myForm.pictureBox1.Height * Math.Sin(viGrad*Math.PI/180.0)));
                vdFromBeginFlugY = 0;

                viEndFlugY = myForm.r.Next(100, (int)Math.Sqrt(myForm.pictureBox1.Height * myForm.pictureBox1.Height
                    + (vdFromBeginFlugX - viEndFlugX) * (vdFromBeginFlugX - viEndFlugX)) + 100);
                
                // The path is split into 40 steps: in the example that is -5 in x and 400 / 40 =
                // 10 in y, where y uses integer division.
                vdStepFlugX = (viEndFlugX -  vdFromBeginFlugX) /40.0;
                vdStepFlugY = myForm.pictureBox1.Height / 40;

                brushWork = new SolidBrush(clrs[myForm.r.Next(0, clrs.Length)]);

                // Fade depth is random, from a third of the height up to just under the full
                // height; below 100 it becomes 200.
                viDown = myForm.r.Next(myForm.pictureBox1.Height / 3, myForm.pictureBox1.Height);
                if (viDown < 100) viDown = viMaxRains;
            
                // Alpha reaches 0 after viDown + 20 Paint calls, for example 220 calls for viDown
                // 200.
                deltaAlpha = 1.0 / (viDown + 20);
            }

            public bool Update() {
                // vfDotY holds the last drawn vertical position, so a drop expires once it has
                // painted below viDown.
                if (vfDotY > viDown) { brushWork.Dispose(); return false; }
                return true;
            }

            public void Paint() {
                // The alpha byte comes from the fading factor; 0.5 gives 255 * 0.5 = 127.5, which
                // rounds to 128.
                Color c = Color.FromArgb( Convert.ToInt32(Math.Round(255.0 * alpha)), brushWork.Color);
                using (Brush br = new SolidBrush(c)) {
                    // Streak length is 0 to 9 dots, since Next excludes its upper bound.
                    vfDotsEnd = myForm.r.Next(viJ, viJ + 10);
                    for (int i = viJ; i < vfDotsEnd; i++) {
                        // Dots sit at half-step spacing; with viJ at 4 and steps of -5 and 10, the
                        // first dot is 10 pixels left of the start at y 20.
                        vfDotX = (float)(vdFromBeginFlugX + vdStepFlugX * i / 2.0);

                        vfDotY = (float)(vdFromBeginFlugY + (vdStepFlugY * i)/2.0);
                        
                        vfDotSize = myForm.r.Next(2, 5);
                        myForm.graph.FillEllipse(br, (int)vfDotX, (int)vfDotY, vfDotSize, vfDotSize);
                    }
                }
                // Advancing viJ moves the streak one index further along the path each tick.
                viJ++;
                alpha -= deltaAlpha;
            }
        }

        public clRain1(Form1 form1) {
            myForm = form1;
        }

        /// <summary>
        /// Rebuilds the shared drawing surface at the picture box size and empties the pool;
        /// LineTick relies on this having run.
        /// </summary>
        public void vNewSize() {
            try {
                if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100) return;
                if (myForm.graph != null) myForm.graph.Dispose();
                myForm.bitmap = new Bitmap(myForm.pictureBox1.Width, myForm.pictureBox1.Height);
                myForm.graph = Graphics.FromImage(myForm.bitmap);
                myForm.graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                myForm.graph.Clear(myForm.backColor);

                XposStart = myForm.pictureBox1.Width;
                YPosStart = myForm.pictureBox1.Height;

                // Clearing every slot makes LineTick start fresh drops whose paths fit the new box
                // size.
                for (int i = 0; i < viMaxRains; i++) rains[i] = null;
                colorFon = Color.FromArgb(255, myForm.backColor);
                viI = 0;
            }catch(Exception e) { }

        }

        public void LineTick() {
            try {
                if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100) return;
                // Tick counter that wraps to 0 after 10000; it is handed to each new drop.
                viI++;
                if (viI > 10000) viI = 0;

                // Expired drops are removed before refilling, so their slots can be reused in the
                // same tick.
                for (int i = 0; i < viMaxRains; i++) {
                    if (rains[i] != null) {
                        if (!rains[i].Update()) {
                            rains[i] = null;
                        }
                    }

                }

                // Takes the first empty slot from the front.
                for (int i = 0; i < viMaxRains; i++) {
                    if (rains[i] == null) {
                        // The first argument is a random value from 1 up to just under 3.
                        rains[i] = new Rains(myForm.r.NextDouble() * 2.0 + 1, myForm, viI);
                        rains[i].viJ = 0;
                        break;
                    }
                }
                
                // Repeats the search, taking the next empty slot from the front.
                for (int i = 0; i < viMaxRains; i++) {
                    if (rains[i] == null) {
                        rains[i] = new Rains(myForm.r.NextDouble() * 2.0 + 1, myForm, viI);
                        rains[i].viJ = 0;
                        break;
                    }
                }

                // Two searches from the back follow; together the four loops add at most four
                // drops per tick, and fewer when the pool is nearly full.
                for (int i = viMaxRains - 1; i >= 0; i--) {
                    if (rains[i] == null) {
                        rains[i] = new Rains(myForm.r.NextDouble() * 2.0 + 1, myForm, viI);
                        rains[i].viJ = 0;
                        break;
                    }
                }

                for (int i = viMaxRains - 1; i >= 0; i--) {
                    if (rains[i] == null) {
                        rains[i] = new Rains(myForm.r.NextDouble() * 2.0 + 1, myForm, viI);
                        rains[i].viJ = 0;
                        break;
                    }
                }

                // The frame is repainted from scratch each tick, so only the current streaks show.
                myForm.graph.Clear(myForm.backColor);

                // A value of -1 means no summer image; otherwise the file is loaded each tick and
                // stretched over the whole bitmap.
                if (myForm.viImageSummer != -1) {
                    Bitmap btm = null;
                    try {
                        string strF = myForm.srgFilesSummer[myForm.viImageSummer];
                        if (!String.IsNullOrEmpty(strF)) {
                            btm = new Bitmap(myForm.srgFilesSummer[myForm.viImageSummer]);
                            using (ImageAttributes imA = new ImageAttributes())
                                myForm.graph.DrawImage(btm, new Rectangle(0, 0, myForm.bitmap.Width, myForm.bitmap.Height),
                                    0, 0, btm.Width, btm.Height, GraphicsUnit.Pixel, imA);
                        }
                    } catch (Exception e) { }
                    // The loaded image is disposed whether drawing succeeded or not, since
                    // failures are swallowed above.
                    if (btm != null) btm.Dispose();
                }

                // Paint draws on myForm.graph, so every drop renders onto the shared bitmap
                // created in vNewSize.
                foreach (Rains rs in rains) {
                    if (rs != null) rs.Paint();
                }

                // Assigning the bitmap hands the finished frame to the picture box.
                myForm.pictureBox1.Image = myForm.bitmap;
            } catch (Exception ex) { }

        }
    }
}
