using System;
using System.Drawing;

namespace Pelberia
{
    /// <summary>
    /// The flakes of clSnow2 falling over the current winter picture, which is read from its file
    /// on every tick, so View > Change Image shows at once without a rebuild.
    /// </summary>
    class clSnow3 : clSnow2
    {
        public clSnow3(Form1 form1) : base(form1)
        {
        }

        /// <summary>
        /// Stretches the winter picture over the whole frame; with index -1 (no pictures) or a file
        /// that cannot be read only the flakes are drawn.
        /// </summary>
        protected override void vDrawFon()
        {
            if (myForm.viImageWinter == -1) return;
            try
            {
                using (Bitmap btm = new Bitmap(myForm.srgFilesWinter[myForm.viImageWinter]))
                {
                    myForm.graph.DrawImage(btm, new Rectangle(0, 0, myForm.bitmap.Width, myForm.bitmap.Height),
                        0, 0, btm.Width, btm.Height, GraphicsUnit.Pixel);
                }
            }
            catch (Exception) { }
        }
    }
}
