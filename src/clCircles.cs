/*
 * Animates a trail of ellipses on the form's bitmap. It keeps the last MaxLines of them in a ring
 * buffer, so each tick erases the oldest before it draws the newest. LineTick drives each frame:
 * it erases the slot at CurrentLine, renews the colour and step sizes when their counters run out,
 * moves the two points X1,Y1 and X2,Y2 with bouncing, then records and draws them. Positions,
 * counters, colours and the Graphics all live on Form1 and are shared with it. vNewSize must run
 * first, because it builds the bitmap and Graphics, picks step sizes and, through ScaleTo, fills
 * the buffer.
 */
using System;
using System.Linq;
using System.Drawing;

namespace Pelberia
{
  class clCircles
  {
    /// <summary>
    /// One remembered ellipse. LX1,LY1 less the Sdvig offsets give the corner of its bounding box,
    /// LX2,LY2 are passed as its width and height, and color is the colour it was drawn with.
    /// </summary>
    struct LineRec
    {
      public int LX1;
      public int LY1;
      public int LX2;
      public int LY2;
      public int SdvigX1;
      public int SdvigY1;
      public Color color;
    }

    Form1 myForm;
    /// <summary>
    /// Ring buffer sized by MaxLineCount, while the loops run to MaxLines. LineTick wraps
    /// CurrentLine back to 1, so once CurrentLine is 1 or more, slot 0 is only filled by ResetLines
    /// and rescaled by ScaleTo.
    /// </summary>
    LineRec[] Line;
    //******************
    public clCircles(Form1 FThis)
    {
      myForm = FThis;
      Line = new LineRec[myForm.MaxLineCount];
    }
    //******************
    public void LineTick()
    {
      // Erasing first removes the oldest ellipse from the ring before its slot is overwritten;
      // without it, old ellipses would pile up on the bitmap.
      EraseLine(myForm.CurrentLine);

      // ColorDuration drops by one per tick, and a new colour is picked only after it goes below
      // zero, so each colour lasts MaxColorDuration + 1 ticks.
      if (myForm.ColorDuration < 0)
        SelectNewColor();

      // IncrementCount drops by one per tick from an even start, and all four steps are chosen
      // afresh when it reaches zero.
      if (myForm.IncrementCount == 0)
        SelectNewDeltaValues();

      // Each coordinate bounces inside 1..Xmax or 1..Ymax; the ref parameters let a bounce flip
      // the shared delta on the form.
      AdjustX(ref myForm.X1, ref myForm.DeltaX1);
      AdjustX(ref myForm.X2, ref myForm.DeltaX2);
      AdjustY(ref myForm.Y1, ref myForm.DeltaY1);
      AdjustY(ref myForm.Y2, ref myForm.DeltaY2);
      // Points that leave their band, one eighth to three eighths of the width for X1 and one
      // eighth to three quarters for X2, are snapped back to a quarter and a half of the width.
      if (myForm.X1 < myForm.pictureBox1.Width / 8 || myForm.X1 > (3 * myForm.pictureBox1.Width) / 8 ||
          myForm.X2 < myForm.pictureBox1.Width / 8 || myForm.X2 > (3 * myForm.pictureBox1.Width) / 4)
      {
        // Example: a width of 800 gives bands of 100..300 for X1 and 100..600 for X2, and a point
        // outside them resets X1 to 200 and X2 to 400.
        myForm.X1 = myForm.pictureBox1.Width / 4;
        myForm.X2 = myForm.pictureBox1.Width / 2;
      }
      if (myForm.Y1 < myForm.pictureBox1.Height / 8 || myForm.Y1 > (3 * myForm.pictureBox1.Height) / 8 ||
          myForm.Y2 < myForm.pictureBox1.Height / 8 || myForm.Y2 > (3 * myForm.pictureBox1.Height) / 4)
      {
        myForm.Y1 = myForm.pictureBox1.Height / 4;
        myForm.Y2 = myForm.pictureBox1.Height / 2;
      }

      Line[myForm.CurrentLine].LX1 = myForm.X1;
      Line[myForm.CurrentLine].LX2 = myForm.X2;
      Line[myForm.CurrentLine].LY1 = myForm.Y1;
      Line[myForm.CurrentLine].LY2 = myForm.Y2;
      // The offsets stored are the current quarter width and height; ScaleTo leaves them as they
      // are, so older slots keep the offsets from the size they were drawn at.
      Line[myForm.CurrentLine].SdvigX1 = myForm.pictureBox1.Width / 4;
      Line[myForm.CurrentLine].SdvigY1 = myForm.pictureBox1.Height / 4;
      Line[myForm.CurrentLine].color = myForm.PenColor;
      myForm.PenColorTemp = Color.FromArgb(255 - myForm.PenColor.R, 255 - myForm.PenColor.G, 255 - myForm.PenColor.B);
      // Draws the new ellipse once, at its unmirrored position, with a fresh pen that vLineDraw
      // disposes.
      vLineDraw(new System.Drawing.Pen(myForm.PenColor), myForm.X1, myForm.Y1, myForm.X2, myForm.Y2, myForm.pictureBox1.Width / 4, myForm.pictureBox1.Height / 4);
      myForm.CurrentLine++;
      // Wraps to 1 rather than 0, so slots 1..MaxLines-1 are the ones cycled.
      if (myForm.CurrentLine >= myForm.MaxLines)
        myForm.CurrentLine = 1;
      myForm.ColorDuration--;
      myForm.IncrementCount--;
      // Reassigning the image lets the picture box show what was drawn into the bitmap this tick.
      myForm.pictureBox1.Image = myForm.bitmap;
    }
    //******************
    void ResetLines()
    {
      // Any exception ends the reset quietly and leaves the later slots and the four points
      // unchanged.
      try
      {
        // All slots collapse to the centre with the background colour, so Redraw and EraseLine
        // paint them in the background until LineTick overwrites them.
        int x0 = myForm.Xmax / 2;
        int y0 = myForm.Ymax / 2;
        for (int i = 0; i < myForm.MaxLines; i++)
        {
          Line[i].LX1 = x0;
          Line[i].LX2 = x0;
          Line[i].LY1 = y0;
          Line[i].LY2 = y0;
          Line[i].color = myForm.backColor;

        }
        myForm.X1 = x0;
        myForm.X2 = x0;
        myForm.Y1 = y0;
        myForm.Y2 = y0;
      }
      catch (Exception) { }
    }
    //******************
    public void Redraw()
    {
      // Repaints every slot in its own colour, four times each: as stored, then with X, Y or both
      // replaced by Xmax or Ymax minus the stored value.
      for (int index = 0; index < myForm.MaxLines; index++)
      {
        Color penColor = Line[index].color;
        myForm.PenColorTemp = Color.FromArgb(255 - penColor.R, 255 - penColor.G, 255 - penColor.B);
        vLineDraw(new System.Drawing.Pen(penColor), Line[index].LX1, Line[index].LY1, Line[index].LX2, Line[index].LY2, Line[index].SdvigX1, Line[index].SdvigY1);
        vLineDraw(new System.Drawing.Pen(penColor), myForm.Xmax - Line[index].LX1, Line[index].LY1, myForm.Xmax - Line[index].LX2, Line[index].LY2, Line[index].SdvigX1, Line[index].SdvigY1);
        vLineDraw(new System.Drawing.Pen(penColor), Line[index].LX1, myForm.Ymax - Line[index].LY1, Line[index].LX2, myForm.Ymax - Line[index].LY2, Line[index].SdvigX1, Line[index].SdvigY1);
        vLineDraw(new System.Drawing.Pen(penColor), myForm.Xmax - Line[index].LX1, myForm.Ymax - Line[index].LY1, myForm.Xmax - Line[index].LX2, myForm.Ymax - Line[index].LY2, Line[index].SdvigX1, Line[index].SdvigY1);
      }
    }
    /// <summary>
    /// Later calls rescale proportionally with integer division, rounding down; for example, X1 =
    /// 200 at Xmax 800 becomes 100 at a new Xmax of 400.
    /// </summary>
    public void ScaleTo(int newXmax, int newYmax)
    {
      // Scales all the lines if newXmax by newYmax is different
      // from the current sizes, Xmax by Ymax.
      if (myForm.Xmax == 0 || myForm.Ymax == 0)
      {
        // Just set the max values
        myForm.Xmax = newXmax;
        myForm.Ymax = newYmax;

        // Fill the array with initial values
        ResetLines();

      }
      else
      {
        // scale everything to the new sizes
        myForm.X1 = (myForm.X1 * newXmax) / myForm.Xmax;
        myForm.Y1 = (myForm.Y1 * newYmax) / myForm.Ymax;
        myForm.X2 = (myForm.X2 * newXmax) / myForm.Xmax;
        myForm.Y2 = (myForm.Y2 * newYmax) / myForm.Ymax;
        for (int index = 0; index < myForm.MaxLines; index++)
        {
          Line[index].LX1 = (Line[index].LX1 * newXmax) / myForm.Xmax;
          Line[index].LX2 = (Line[index].LX2 * newXmax) / myForm.Xmax;
          Line[index].LY1 = (Line[index].LY1 * newYmax) / myForm.Ymax;
          Line[index].LY2 = (Line[index].LY2 * newYmax) / myForm.Ymax;
        }
      }
      // Set on both paths; the scaling branch needs the old values, so this must come after the
      // loop.
      myForm.Xmax = newXmax;
      myForm.Ymax = newYmax;
    }
    //*******************************************************
    void AdjustX(ref int x, ref int deltaX)
    {
      // When the step would leave 1..Xmax, x stays put for this tick and only the direction flips,
      // so the point moves back on the next tick.
      int NewX = x + deltaX;
      if (NewX < 1 || NewX > myForm.Xmax)
      {
        NewX = x; // Don't let it go off the screen     
        deltaX = -deltaX;
      }
      x = NewX;  // OK, it's on the screen, so change the value    
    }
    //*******************************************************
    void AdjustY(ref int y, ref int deltaY)
    {
      // Unlike AdjustX, a bounce still moves the point this tick with the flipped step. For
      // example, y = 5 with deltaY = -6 gives -1, which is out of range, so deltaY becomes 6 and y
      // becomes 11.
      int NewY = y + deltaY;

      if (NewY < 1 || NewY > myForm.Ymax)
      {
        NewY = y;    // Don't let it go off the screen               
        deltaY = -deltaY;
      }
      NewY = y + deltaY;     // OK, it's on the screen, so change the value    
      y = NewY;
    }
    //*******************************************************
    void SelectNewDeltaValues()
    {
      // Next(MaxDelta) yields 0..MaxDelta-1, so with MaxDelta 10 a step runs from -5 to 4; a zero
      // step is replaced by 2 or -2, so no coordinate gets a zero step.
      myForm.DeltaX1 = myForm.r.Next(myForm.MaxDelta) - myForm.MaxDelta / 2;     // Select a value between -MaxDelta/2 and +MaxDelta/2
      if (myForm.DeltaX1 == 0)
        myForm.DeltaX1 = 2;
      myForm.DeltaX2 = myForm.r.Next(myForm.MaxDelta) - myForm.MaxDelta / 2;     // Select a value between -MaxDelta/2 and +MaxDelta/2
      if (myForm.DeltaX2 == 0)
        myForm.DeltaX2 = -2;
      myForm.DeltaY1 = myForm.r.Next(myForm.MaxDelta) - myForm.MaxDelta / 2;     // Select a value between -MaxDelta/2 and +MaxDelta/2
      if (myForm.DeltaY1 == 0)
        myForm.DeltaY1 = 2;
      myForm.DeltaY2 = myForm.r.Next(myForm.MaxDelta) - myForm.MaxDelta / 2;     // Select a value between -MaxDelta/2 and +MaxDelta/2
      if (myForm.DeltaY2 == 0)
        myForm.DeltaY2 = -2;
      myForm.IncrementCount = 2 * (1 + myForm.r.Next(10));  // Select an even value between 2 and 20   
    }
    //*******************************************************
    void EraseLine(int index)
    {
      // Repaints in the background colour the same four copies that Redraw would paint, which
      // hides them wherever nothing else overlaps.
      myForm.PenColorTemp = myForm.backColor;
      vLineDraw(new System.Drawing.Pen(myForm.backColor), Line[index].LX1, Line[index].LY1, Line[index].LX2, Line[index].LY2, Line[index].SdvigX1, Line[index].SdvigY1);
      vLineDraw(new System.Drawing.Pen(myForm.backColor), myForm.Xmax - Line[index].LX1, Line[index].LY1, myForm.Xmax - Line[index].LX2, Line[index].LY2, Line[index].SdvigX1, Line[index].SdvigY1);
      vLineDraw(new System.Drawing.Pen(myForm.backColor), Line[index].LX1, myForm.Ymax - Line[index].LY1, Line[index].LX2, myForm.Ymax - Line[index].LY2, Line[index].SdvigX1, Line[index].SdvigY1);
      vLineDraw(new System.Drawing.Pen(myForm.backColor), myForm.Xmax - Line[index].LX1, myForm.Ymax - Line[index].LY1, myForm.Xmax - Line[index].LX2, myForm.Ymax - Line[index].LY2, Line[index].SdvigX1, Line[index].SdvigY1);
    }
    //*******************************************************
    void vLineDraw(System.Drawing.Pen pen, float x1, float y1, float x2, float y2, int SdvigX1, int SdvigY1)
    {
      // The first two coordinates, less the offsets, give the top-left corner of the bounding box,
      // and the last two are used directly as its width and height. The pen is disposed here, so
      // each call needs a new one.
      myForm.graph.DrawEllipse(pen, x1 - SdvigX1, y1 - SdvigY1, x2, y2);
      pen.Dispose();
    }
    //*******************************************************
    void SelectNewColor()
    {
      // Each channel comes from Next(1, 255), so 1..254. When neither of the first two values is
      // above 200, the third is forced into 200..254, so at least one channel is always above 200.
      myForm.ColorDuration = myForm.MaxColorDuration;
      int R = myForm.r.Next(1, 255);
      int G = 0;
      int B = 0;
      if (R > 200)
      { G = myForm.r.Next(1, 255); B = myForm.r.Next(1, 255); }
      else
      {
        G = myForm.r.Next(1, 255);
        if (G > 200)
          B = myForm.r.Next(1, 255);
        else
          B = myForm.r.Next(200, 255);
      }
      // FromArgb takes red, green, blue in that order, so B fills red and R fills blue.
      myForm.PenColor = Color.FromArgb(B, G, R);
    }
    //*******************************************************
    public void vNewSize()
    {
      // Will set the size of the background bitmap
      if (myForm.pictureBox1.Width < 100 || myForm.pictureBox1.Height < 100)
        return;
      // A width or height of exactly 100 passes the check above but fails this one, so nothing is
      // rebuilt.
      if (myForm.pictureBox1.Width > 100 && myForm.pictureBox1.Height > 100)
      {
        // Order matters here. The old Graphics is disposed before its bitmap is replaced, MaxDelta
        // is set before SelectNewDeltaValues reads it, and ScaleTo runs last so the buffer is
        // rescaled to, or centred in, the new box.
        myForm.CurrentLine = 1;
        myForm.IncrementCount = 0;
        if (myForm.graph != null) myForm.graph.Dispose();
        myForm.bitmap = new Bitmap(myForm.pictureBox1.Width, myForm.pictureBox1.Height);
        myForm.graph = Graphics.FromImage(myForm.bitmap);
        myForm.graph.Clear(myForm.backColor);
        myForm.MaxDelta = 10;
        SelectNewDeltaValues();
        ScaleTo(myForm.pictureBox1.Width, myForm.pictureBox1.Height);
      }
    }
  }
}
