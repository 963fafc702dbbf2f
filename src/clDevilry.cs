using System.Drawing;

namespace Pelberia
{
  /// <summary>
  /// The night sky of clStars, moon included, with the figures of imageList1 crossing it one after
  /// another. imageList1 holds two frames per figure (sml1, margo, baba, vacula, dinozavr, Vii2).
  /// </summary>
  class clDevilry : clStars
  {
    /// <summary>
    /// Index in imageList1 of the first frame of the figure now in flight.
    /// </summary>
    int viFigure = 0;
    int viLastMove = -100;

    public clDevilry(Form1 FThis) : base(FThis)
    {
    }

    /// <summary>
    /// The figure flies the moon's way, right to left at X - viMove, a third of the way down.
    /// </summary>
    protected override void vDrawOver()
    {
      // viMove falls back to -100 once the moon has crossed the sky (or after a resize): the next
      // figure takes over.
      if (myForm.viMove < viLastMove)
        viFigure = (viFigure + 2) % myForm.imageList1.Images.Count;
      viLastMove = myForm.viMove;
      if (myForm.viMove < 0) return;
      // The two frames of a figure take turns every 10 pixels of flight.
      Image img = myForm.imageList1.Images[viFigure + (myForm.viMove / 10) % 2];
      myForm.graph.DrawImage(img, myForm.pictureBox1.Width - myForm.viMove, myForm.pictureBox1.Height / 3);
    }
  }
}
