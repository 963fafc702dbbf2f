/*
 * Draws a scrolling night sky: three layers of small five-pointed stars slide left at different
 * speeds and wrap around, while a pale crescent moon crosses the box from right to left. vNewSize
 * must run first. It sizes a grid of star offsets and colours for each layer from the given width
 * and height, then resets the scroll offsets. LineTick clears the form's Graphics, draws the moon
 * and the three layers, calls the vDrawOver hook, then renders the form's bufferedGraphics onto
 * the picture box window.
 */
using System;
using System.Drawing;

namespace Pelberia
{
  class clStars
  {
    protected Form1 myForm;
    /// <summary>
    /// Scroll offsets of layers 1, 2 and 3; they advance 1, 1.5 and 2 pixels per tick and wrap to 0
    /// at the width X.
    /// </summary>
    float dNext1;
    float dNext2;
    float dNext3;
    /// <summary>
    /// Grid spacing in pixels of each layer; one star sits inside each cell.
    /// </summary>
    int MaxDelta1 = 100;
    int MaxDelta2 = 75;
    int MaxDelta3 = 50;

    int X;
    int Y;
    /// <summary>
    /// Column and row counts of each layer's grid.
    /// </summary>
    int Xmax1;
    int Ymax1;
    int Xmax2;
    int Ymax2;
    int Xmax3;
    int Ymax3;

    struct PointStar
    {
      public int X;
      public int Y;
      public Color cl;
    }
    PointStar[,] myPointStar1;
    PointStar[,] myPointStar2;
    PointStar[,] myPointStar3;

    public clStars(Form1 FThis)
    {
      myForm = FThis;
    }

    public void LineTick()
    {
      // With the decrement after the moon is drawn, viMove gains one per tick. Past the box width
      // plus 50 it jumps to -100, and the moon stays hidden until viMove climbs back to 0.
      myForm.viMove += 2;
      if (myForm.viMove > (myForm.pictureBox1.Width + 50))
        myForm.viMove = -100;
      System.Drawing.Pen p1 = new System.Drawing.Pen(myForm.backColor);

      myForm.graph.Clear(myForm.backColor);
      dNext1++;
      dNext2 += 1.5f;
      dNext3 += 2.0f;
      if (dNext3 >= X) dNext3 = 0;
      if (dNext2 >= X) dNext2 = 0;
      if (dNext1 >= X) dNext1 = 0;
      // The moon is built as a mask: a white disc with a background-coloured disc laid over it, 15
      // right and 10 down, leaves a crescent. The corner pixel supplies the background colour to
      // compare against.
      System.Drawing.Bitmap bitmapMove = new System.Drawing.Bitmap(50, 50);
      System.Drawing.Graphics graphMove = System.Drawing.Graphics.FromImage(bitmapMove);
      graphMove.Clear(myForm.backColor);
      graphMove.FillEllipse(System.Drawing.Brushes.White, 0, 0, 50, 50);
      using (System.Drawing.SolidBrush brushSky = new System.Drawing.SolidBrush(myForm.backColor))
        graphMove.FillEllipse(brushSky, 15, 10, 50, 50);
      graphMove.Dispose();
      System.Drawing.Color colorSky = bitmapMove.GetPixel(0, 0);
      // A new pale colour each tick, with red and green in 220..254 and blue in 200..254, makes
      // the moon flicker.
      System.Drawing.Color colorMove = Color.FromArgb(myForm.r.Next(220, 255), myForm.r.Next(220, 255), myForm.r.Next(200, 255));
      for (int i = 0; i < bitmapMove.Width; i++)
        for (int j = 0; j < bitmapMove.Height; j++)
        {
          Color cl1 = bitmapMove.GetPixel(i, j);
          if (cl1 != colorSky)
          {
            p1.Dispose();
            p1 = new System.Drawing.Pen(colorMove);
            // Each crescent pixel becomes a short diagonal line at X - viMove + i, so the moon
            // moves left as viMove grows.
            if(myForm.viMove>=0)
              vLineDraw(p1, X - myForm.viMove + i, 10 + j, X - myForm.viMove + i+1, 10 + j+1);
          }
        }
      p1.Dispose();
      bitmapMove.Dispose();
      myForm.viMove--;
      // Layer 3 is drawn first, so the larger stars of layers 2 and 1 paint over it; each star's
      // tilt comes from its grid position.
      for (int j = 0; j < Ymax3; j++)
        for (int i = 0; i < Xmax3; i++)
        {
          // A star that has moved left of the edge wraps by adding X: a star at 30 with an offset
          // of 45 gives −15 and is drawn at X − 15.
          float xx1 = i * MaxDelta3 + myPointStar3[j, i].X - dNext3;
          if (xx1 < 0)
            vDravStar(X + (int)xx1, j * MaxDelta3 + myPointStar3[j, i].Y,
              myPointStar3[j, i].cl, 2.6f, ((i * 5) + (j * 10)) % 360);
          else
            vDravStar((int)xx1, j * MaxDelta3 + myPointStar3[j, i].Y,
              myPointStar3[j, i].cl, 2.6f, ((i * 5) + (j * 10)) % 360);
        }

      // Layer 2 uses fixed tilts: 38 for wrapped stars and 36 otherwise.
      for (int j = 0; j < Ymax2; j++)
        for (int i = 0; i < Xmax2; i++)
        {
          float xx1 = i * MaxDelta2 + myPointStar2[j, i].X - dNext2;
          if (xx1 < 0)
            vDravStar(X + (int)xx1, j * MaxDelta2 + myPointStar2[j, i].Y,
              myPointStar2[j, i].cl, 3.5f, 38);
          else
            vDravStar((int)xx1, j * MaxDelta2 + myPointStar2[j, i].Y,
              myPointStar2[j, i].cl, 3.5f, 36);
        }

      for (int j = 0; j < Ymax1; j++)
        for (int i = 0; i < Xmax1; i++)
        {
          float xx1 = i * MaxDelta1 + myPointStar1[j, i].X - dNext1;
          if (xx1 < 0)
            vDravStar(X + (int)xx1, j * MaxDelta1 + myPointStar1[j, i].Y,
              myPointStar1[j, i].cl, 4.5f, ((i * 5) + (j * 10)) % 360);
          else
            vDravStar((int)xx1, j * MaxDelta1 + myPointStar1[j, i].Y,
              myPointStar1[j, i].cl, 4.5f, ((i * 5) + (j * 10)) % 360);
        }
      vDrawOver();
      // The Graphics on the box's window handle lives only for this render and is disposed right
      // after.
      using (System.Drawing.Graphics graphBox = System.Drawing.Graphics.FromHwnd(myForm.pictureBox1.Handle))
        myForm.bufferedGraphics.Render(graphBox);
    }
    /// <summary>
    /// Draws over the finished sky before the frame is shown; the stars alone draw nothing more.
    /// </summary>
    protected virtual void vDrawOver() { }
    void vLineDraw(System.Drawing.Pen pen, float x1, float y1, float x2, float y2)
    {
      // Drawing errors are swallowed, so a failing pixel does not stop the frame.
      try
      {
        myForm.graph.DrawLine(pen, x1, y1, x2, y2);
      }
      catch (Exception) { }
    }
    void vDravStar(int x0, int y0, Color cl, float rad, int startangle)
    {
      // Angles step by 36 degrees from −startangle, alternating between radius rad/2 at even i and
      // rad at odd i. Points 0 and 10 fall on the same inner point, and point 11 repeats point 1
      // to close the outline. DrawCurve with tension 0 joins the points with straight segments,
      // giving five tips, and the pen width is also rad.
      Point[] arrPoint = new Point[12];
      Pen pen1 = new Pen(cl, rad);
      int iGrad = 0 - startangle;
      for (int i = 0; i < 11; i++)
      {
        if (i % 2 == 0)
        {
          arrPoint[i].X = x0 + (int)Math.Round(rad / 2 * Math.Cos((((iGrad * 2) * Math.PI) / 360)));
          arrPoint[i].Y = y0 - (int)Math.Round(rad / 2 * Math.Sin((((iGrad * 2) * Math.PI) / 360)));
        }
        else
        {
          arrPoint[i].X = x0 + (int)Math.Round(rad * Math.Cos((((iGrad * 2) * Math.PI) / 360)));
          arrPoint[i].Y = y0 - (int)Math.Round(rad * Math.Sin((((iGrad * 2) * Math.PI) / 360)));
        }
        iGrad += 36;
      }
      arrPoint[11].X = arrPoint[1].X;
      arrPoint[11].Y = arrPoint[1].Y;
      // Рисуем линии
      myForm.graph.DrawCurve(pen1, arrPoint, 0);
      pen1.Dispose();
    }

    public void vNewSize(int x, int y)
    {
      // Will set the size of the background bitmap
      if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100)
        return;
      X = x; Y = y;
      if (X <= 0 || Y <= 0) return;
      myForm.graph.Clear(myForm.backColor);
      //*********
      Xmax1 = x / MaxDelta1 + 1;
      Ymax1 = y / MaxDelta1 + 1;
      myPointStar1 = new PointStar[Ymax1, Xmax1];
      //*********
      Xmax2 = x / MaxDelta2 + 1;
      Ymax2 = y / MaxDelta2 + 1;
      myPointStar2 = new PointStar[Ymax2, Xmax2];
      //*********
      Xmax3 = x / MaxDelta3 + 1;
      Ymax3 = y / MaxDelta3 + 1;
      myPointStar3 = new PointStar[Ymax3, Xmax3];
      //*********
      int ii = 0;
      int jj = 0;
      for (int i = 0; i < Ymax1; i++)
        for (int j = 0; j < Xmax1; j++)
        {
          // Each star's vertical offset inside its cell is 2..spacing−1. The horizontal offset is
          // used only in the first column and copied along the row, so the stars in a row are
          // evenly spaced.
          ii = myForm.r.Next(2, MaxDelta1);
          jj = myForm.r.Next(2, MaxDelta1);
          myPointStar1[i, j].X = j == 0 ? jj : myPointStar1[i, j - 1].X;
          myPointStar1[i, j].Y = ii;
          myPointStar1[i, j].cl = Color.FromArgb(myForm.r.Next(0, 255),
            myForm.r.Next(0, 255), myForm.r.Next(0, 255));
        }
      for (int i = 0; i < Ymax2; i++)
        for (int j = 0; j < Xmax2; j++)
        {
          ii = myForm.r.Next(2, MaxDelta2);
          jj = myForm.r.Next(2, MaxDelta2);
          myPointStar2[i, j].X = j == 0 ? jj : myPointStar2[i, j - 1].X;
          myPointStar2[i, j].Y = ii;
          myPointStar2[i, j].cl = Color.FromArgb(myForm.r.Next(0, 255),
            myForm.r.Next(0, 255), myForm.r.Next(0, 255));
        }
      for (int i = 0; i < Ymax3; i++)
        for (int j = 0; j < Xmax3; j++)
        {
          ii = myForm.r.Next(2, MaxDelta3);
          jj = myForm.r.Next(2, MaxDelta3);
          myPointStar3[i, j].X = j == 0 ? jj : myPointStar3[i, j - 1].X;
          myPointStar3[i, j].Y = ii;
          myPointStar3[i, j].cl = Color.FromArgb(myForm.r.Next(0, 255),
            myForm.r.Next(0, 255), myForm.r.Next(0, 255));
        }
      // Scrolling restarts from the unshifted grid.
      dNext1 = 0;
      dNext2 = 0;
      dNext3 = 0;
    }
  }
}
