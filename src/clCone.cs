/*
 * Wraps a picture around a cone and turns it. vNewSize loads and shrinks the current picture,
 * splits its pixels into per-channel arrays, and works out, for each of radius slanted lines,
 * which column of a 2·radius-wide frame the line crosses on every row. On every fifth call,
 * LineTick fills a fresh byte buffer by sampling the source at those crossings, mirrors each
 * sample into the right half, and copies the result into bitmapWork, which the picture box shows.
 * viI moves one source column per shown frame, so the picture appears to rotate. Both methods
 * return at once while fBlock is set, and LineTick needs one finished vNewSize first.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Pelberia
{
  /// <summary>
  /// Builds a cone: a cut off and rotated piece of the picture.
  /// </summary>
  class clCone
  {
    /// <summary>
    /// The source picture split into blue, green, red and fourth-byte planes, indexed [x, y], so
    /// LineTick can read one channel of a pixel without offset arithmetic.
    /// </summary>
    byte[,] brgPixelsB;
    byte[,] brgPixelsG;
    byte[,] brgPixelsR;
    byte[,] brgPixelsL;
    /// <summary>
    /// For slanted line i and row j, the column where that line crosses the row in the left half of
    /// bitmapWork; 0 means no crossing was found.
    /// </summary>
    int[,] virgPoints;
    /// <summary>
    /// For each column distance from the apex column, the row of the arc's lowest pixel; viLength
    /// holds the straight distance from the apex at the top to that pixel.
    /// </summary>
    int[] virgPointsL;
    int[] viLength;
    /// <summary>
    /// viI is the rotation offset added to every source column; viJ counts calls so that only every
    /// fifth one draws.
    /// </summary>
    int viI;
    int viJ;
    int pointMittingX;
    int viLengthP;
    double koefX;
    double koefX1;
    double koefY;
    int viFromX;
    int viFromY;
    int viTo1;

    int radius;

    System.Drawing.Bitmap bitmapWorkFore { get; set; }
    System.Drawing.Bitmap bitmapWork { get; set; }

    Form1 myForm;
    public bool fBlock;
    int viWidth;
    int viHeight;

    public System.Drawing.Graphics graphWork;
    public System.Drawing.Graphics graph;

    byte[] bmpBytesSource;
    byte[] bmpBytesFore;

    static System.Drawing.Bitmap bmpStart;

    public clCone(Form1 form1)
    {
      myForm = form1;
    }
    /// <summary>
    /// Rebuilds every lookup table for the current picture and box size. fBlock is cleared on any
    /// early return or exception, so that a later call can load a picture.
    /// </summary>
    internal void vNewSize()
    {
      try
      {
        if (fBlock)
          return;
        fBlock = true;
        // An out-of-range index returns before anything is loaded; the animation waits for a valid
        // picture index.
        if (myForm.viImageSummer < 0 || myForm.viImageSummer > myForm.srgFilesSummer.Length - 1) { fBlock = false; return; }
        string fileName = myForm.srgFilesSummer[myForm.viImageSummer];
        System.Drawing.Bitmap myBitmap = new System.Drawing.Bitmap(fileName);
        myForm.pictureBox1.Dock = DockStyle.Fill;

        viWidth = myBitmap.Width;
        viHeight = myBitmap.Height;
        if (viWidth < 20 || viHeight < 20)
        {
          myBitmap.Dispose();
          fBlock = false;
          return;
        }
        // Example: with a 600-pixel-high box and a 1000 by 800 picture, 800 exceeds 500, so flK is
        // 0.625 and the size becomes 625 by 500; it shrinks further if 625 is wider than the box.
        float flK = 0;
        if (viHeight > myForm.pictureBox1.Height - 100 && (myForm.pictureBox1.Height - 100) > 0)
        {
          flK = (myForm.pictureBox1.Height - 100) / (float)viHeight;
          viHeight = (int)(viHeight * flK);
          viWidth = (int)(viWidth * flK);
        }
        if (viWidth > myForm.pictureBox1.Width)
        {
          flK = (float)myForm.pictureBox1.Width / (float)viWidth;
          viHeight = (int)(viHeight * flK);
          viWidth = (int)(viWidth * flK);
        }
        myForm.pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
        // Both sizes are made even, so 625 becomes 624.
        while (viWidth % 2 != 0)
          viWidth--;
        while (viHeight % 2 != 0)
          viHeight--;
        // The previous picture goes; the picture box shows the old bitmapWork until the next
        // tick, so that one stays.
        if (bmpStart != null) bmpStart.Dispose();
        bmpStart = new System.Drawing.Bitmap(viWidth, viHeight);
        graphWork = System.Drawing.Graphics.FromImage(bmpStart);
        graphWork.DrawImage(myBitmap, new System.Drawing.Rectangle(0, 0, viWidth, viHeight), 0, 0, myBitmap.Width,
            myBitmap.Height, System.Drawing.GraphicsUnit.Pixel);
        graphWork.Dispose();
        myBitmap.Dispose();
        // In a 32-bit format each row is exactly width × 4 bytes, so this buffer and the index i*4
        // + j*viWidth*4 below need no stride padding; each pixel's bytes come in blue, green, red,
        // fourth-byte order.
        bmpBytesSource = new byte[viWidth * viHeight * 4];
        BitmapData bmpData =
                    bmpStart.LockBits(
                        new Rectangle(0, 0, viWidth, viHeight),
                        ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);
        try
        {
          // If the copy fails, the error is ignored and the buffer stays zero, while finally still
          // unlocks the bitmap.
          Marshal.Copy(bmpData.Scan0, bmpBytesSource, 0, viWidth * viHeight * 4);
        }
        catch (Exception)
        {
        }
        finally
        {
          bmpStart.UnlockBits(bmpData);
        }
        //======= Distinguish colors =============
        brgPixelsB = new byte[viWidth, viHeight];
        brgPixelsG = new byte[viWidth, viHeight];
        brgPixelsR = new byte[viWidth, viHeight];
        brgPixelsL = new byte[viWidth, viHeight];
        //
        int i, j;
        for (i = 0; i < viWidth; i++)
          for (j = 0; j < viHeight; j++)
          {
            brgPixelsB[i, j] = bmpBytesSource[i * 4 + j * viWidth * 4];
            brgPixelsG[i, j] = bmpBytesSource[i * 4 + j * viWidth * 4 + 1];
            brgPixelsR[i, j] = bmpBytesSource[i * 4 + j * viWidth * 4 + 2];
            brgPixelsL[i, j] = bmpBytesSource[i * 4 + j * viWidth * 4 + 3];
          }
        //
        double dRadius = viWidth / (2 * Math.PI);
        // This is the radius whose circumference equals the picture width, rounded down to an even
        // number: a width of 624 gives 99.3, so the radius is 98.
        radius = (int)dRadius;
        while (radius % 2 != 0)
          radius--;
        // Here bitmapWork is a scratch canvas: red shapes are drawn on black and read back with
        // GetPixel to build the tables. Later it holds each frame.
        bitmapWork = new System.Drawing.Bitmap(2 * radius, viHeight);
        graphWork = System.Drawing.Graphics.FromImage(bitmapWork);
        graphWork.Clear(Color.FromArgb(0, 0, 0));
        // GDI+ measures angles clockwise, so 0 to 180 degrees draws the lower half of an ellipse
        // whose box sits at the bottom of the picture.
        graphWork.DrawArc(new System.Drawing.Pen(Color.FromArgb(255, 0, 0), 1f),
          0, bmpStart.Height - radius, 2 * radius - 1, radius - 1, 0, 180);
        virgPointsL = new int[radius];
        viLength = new int[radius];
        System.Drawing.Color color1;
        // Each column is scanned upward from the bottom, so the first red pixel is the arc's
        // lowest point there; radius-1-i counts columns outward from the apex column at radius-1.
        for (i = radius - 1; i >= 0; i--)
        {
          for (j = bitmapWork.Height - 1; j >= 0; j--)
          {
            color1 = bitmapWork.GetPixel(i, j);
            if (color1.R == 255)
            {
              virgPointsL[radius - 1 - i] = j;
              viLength[radius - 1 - i] = (int)Math.Sqrt((radius - 1 - i) * (radius - 1 - i) + j * j);
              break;
            }
          }
        }
        graphWork.Clear(Color.FromArgb(0, 0, 0));
        virgPoints = new int[radius, bitmapWork.Height];
        // For each line i, one red segment from the apex at the top centre to its arc point is
        // drawn on a cleared canvas. Each row is then scanned from the left for its first red
        // pixel.
        for (i = 0; i < radius; i++)
        {
          graphWork.Clear(System.Drawing.Color.FromArgb(0, 0, 0));
          graphWork.DrawLine(new System.Drawing.Pen(Color.FromArgb(255, 0, 0), 1f),
            radius - 1, 0, radius - 1 - i, virgPointsL[i]);
          for (j = 0; j < bitmapWork.Height; j++)
          {
            for (int ii = 0; ii < bitmapWork.Width / 2 + 1; ii++)
            {
              color1 = bitmapWork.GetPixel(ii, j);
              if (color1.R == 255)
              {
                virgPoints[i, j] = ii;
                break;
              }
            }
          }
        }
        // Under libgdiplus a bitmap with a live Graphics does not show what LockBits writes
        // into it, and LineTick writes every frame that way.
        graphWork.Dispose();
        myForm.pictureBox1.BackColor = myForm.backColor;
        myForm.pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
        // The rotation and frame counters restart with each new picture.
        viI = 0;
        viJ = 0;
        fBlock = false;
      }
      catch (Exception) { fBlock = false; }
    }
    internal void LineTick()
    {
      try
      {
        if (fBlock) return;
        viJ++;
        if (viJ % 5 != 0) return;
        // Set before drawing, so a call that arrives during vNewSize or during another frame
        // returns at once.
        fBlock = true;
        //******************************************
        bmpBytesFore = new byte[2 * radius * bitmapWork.Height * 4];
        double dViLevel, dViLevel1;
        for (int i = 0; i < radius; i++)
        {
          viLengthP = viLength[i];
          koefX = (double)radius / ((double)viWidth / 2);
          koefY = 1.0;
          for (int j = 0; j < bitmapWork.Height; j++)
          {
            pointMittingX = virgPoints[i, j];
            // Zero means line i does not cross row j.
            if (pointMittingX == 0) continue;
            // The loop stops at the first ii at or past pointMittingX, so when pointMittingX is at
            // most radius it writes exactly that pixel and its mirror.
            for (int ii = 0; ii <= radius; ii++)
            {
              if (ii >= pointMittingX)
              {
                dViLevel = viLengthP == 0 ? 1 : (double)j / (double)viLengthP;
                dViLevel1 = 1.0 - dViLevel;
                // Byte offset of column ii in row j of the 2·radius-wide frame.
                viTo1 = j * (2 * radius) * 4 + ii * 4;
                koefX = (double)radius / (double)viHeight;
                koefX1 = ((double)(radius - ii)) / (double)radius;
                // The sample shifts right by an amount that grows with the row and with distance
                // from the apex column. With radius 100, viHeight 400, j 200 and ii 40, koefX is
                // 0.25 and koefX1 is 0.6, so the shift is (int)(0.6 × 50) = 30 and viFromX is 70
                // before viI is added.
                viFromX = ii + (int)(koefX1 * (j * koefX));
                viFromY = j;
                try
                {
                  // Adding viI and taking the remainder by viWidth wraps the sample around the
                  // picture, shifting it one column per frame.
                  viFromX = (viFromX + viI) % viWidth;
                  bmpBytesFore[viTo1] = brgPixelsB[viFromX, viFromY];
                  bmpBytesFore[viTo1 + 1] = brgPixelsG[viFromX, viFromY];
                  bmpBytesFore[viTo1 + 2] = brgPixelsR[viFromX, viFromY];
                  bmpBytesFore[viTo1 + 3] = brgPixelsL[viFromX, viFromY];
                  // The mirror target is column 2·radius − 1 − ii of the same row; in the example
                  // above it samples column 200 − 40 − 30 = 130.
                  viTo1 = (j + 1) * (2 * radius) * 4 - ii * 4 - 4;
                  viFromX = 2 * radius - ii - (int)(koefX1 * (j * koefX));
                  viFromX = (viFromX + viI) % viWidth;
                  bmpBytesFore[viTo1] = brgPixelsB[viFromX, viFromY];
                  bmpBytesFore[viTo1 + 1] = brgPixelsG[viFromX, viFromY];
                  bmpBytesFore[viTo1 + 2] = brgPixelsR[viFromX, viFromY];
                  bmpBytesFore[viTo1 + 3] = brgPixelsL[viFromX, viFromY];
                  break;
                }
                catch (Exception exc)
                {
                  // Any failure shows its message as the form's title and ends the scan of this
                  // row.
                  myForm.Text = exc.Message;
                  break;
                }
              }
            }
          }
        }
        // WriteOnly means the old pixels are not read first; the whole frame goes in with one
        // block copy.
        System.Drawing.Imaging.BitmapData bmpData = bitmapWork.LockBits(new Rectangle
                (0, 0, bitmapWork.Width, bitmapWork.Height), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
        Marshal.Copy(bmpBytesFore, 0, bmpData.Scan0, bmpBytesFore.Length);
        bitmapWork.UnlockBits(bmpData);
        //*******************************************
        myForm.pictureBox1.Image = bitmapWork;
        // Rotate by one source column for the next frame.
        viI++;
        fBlock = false;
      }
      catch (Exception) { fBlock = false; }
    }
  }
}
