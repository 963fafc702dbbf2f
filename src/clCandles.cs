namespace Pelberia {
    /// <summary>
    /// Candle Big: the flame of clCandles1, drawn twice as wide and twice as high.
    /// </summary>
    class clCandles : clCandles1 {

        public clCandles(Form1 fThis) : base(fThis) {
            viScale = 2;
        }
    }
}
