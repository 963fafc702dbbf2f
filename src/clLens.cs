using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Pelberia
{
    /// <summary>
    /// The current summer picture, fitted to the picture box, with a round magnifying lens at the
    /// mouse (viMoseX, viMoseY). The untouched picture stays in myForm.bmHideWorkImage and every
    /// tick builds the frame from it again, so the lens leaves no trace where it was.
    /// </summary>
    class clLens
    {
        private Form1 myForm;
        /// <summary>
        /// Radius of the lens in pixels.
        /// </summary>
        private int viRadius = 80;
        /// <summary>
        /// How many times the part under the lens is enlarged.
        /// </summary>
        private int viZoom = 2;

        public clLens(Form1 form1)
        {
            myForm = form1;
        }

        public void vNewSize()
        {
            try
            {
                if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100)
                {
                    return;
                }
                if (myForm.viImageSummer < 0 || myForm.viImageSummer > myForm.srgFilesSummer.Length - 1)
                {
                    return;
                }
                int viWidth = myForm.pictureBox1.Width;
                int viHeight = myForm.pictureBox1.Height;
                using (Bitmap bmpTemp = new Bitmap(myForm.srgFilesSummer[myForm.viImageSummer]))
                {
                    myForm.bmHideWorkImage = new Bitmap(viWidth, viHeight);
                    using (Graphics g = Graphics.FromImage(myForm.bmHideWorkImage))
                    {
                        g.DrawImage(bmpTemp, new Rectangle(0, 0, viWidth, viHeight), 0, 0, bmpTemp.Width, bmpTemp.Height, GraphicsUnit.Pixel);
                    }
                }
                myForm.bitmap = new Bitmap(viWidth, viHeight);
                myForm.graph = Graphics.FromImage(myForm.bitmap);
                myForm.graph.SmoothingMode = SmoothingMode.HighQuality;
            }
            catch (Exception)
            {
            }
        }

        public void LineTick()
        {
            try
            {
                if (myForm.viImageSummer < 0 || myForm.viImageSummer > myForm.srgFilesSummer.Length - 1) return;
                int x = myForm.viMoseX;
                int y = myForm.viMoseY;
                Rectangle rcLens = new Rectangle(x - viRadius, y - viRadius, 2 * viRadius, 2 * viRadius);
                myForm.graph.DrawImageUnscaled(myForm.bmHideWorkImage, 0, 0);
                using (GraphicsPath path = new GraphicsPath())
                {
                    path.AddEllipse(rcLens);
                    myForm.graph.SetClip(path);
                    // The square of side 2 * viRadius / viZoom around the mouse fills the lens.
                    int viPart = viRadius / viZoom;
                    myForm.graph.DrawImage(myForm.bmHideWorkImage, rcLens,
                        new Rectangle(x - viPart, y - viPart, 2 * viPart, 2 * viPart), GraphicsUnit.Pixel);
                    myForm.graph.ResetClip();
                }
                myForm.graph.DrawEllipse(new Pen(Color.Silver, 3), rcLens);
                myForm.pictureBox1.Image = myForm.bitmap;
            }
            catch (Exception)
            {
            }
        }
    }
}
