using System;

namespace MivoZa
{
    /// <summary>
    /// Where a graph's cursor (the anchor) was moved to, in the chart's data units.
    /// </summary>
    public class CursorEventArgs : EventArgs
    {
        public CursorEventArgs(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; private set; }
        public double Y { get; private set; }
    }
}
