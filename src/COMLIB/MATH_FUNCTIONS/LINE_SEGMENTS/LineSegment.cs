using System;
using System.Globalization;

namespace COMLIB.MATH_FUNCTIONS.LINE_SEGMENTS
{
    /// <summary>
    ///  Container for a static line segment defined y mx+b for x between Xstart and Xend
    /// </summary>
    public class LineSegment : IComparable
    {
        /// <summary>
        /// X value where the segment starts
        /// </summary>
        public readonly double SegmentStart = 0.0;
        /// <summary>
        /// X value where the segment ends
        /// </summary>
        public readonly double SegmentEnd = 0.0;
        /// <summary>
        /// slope of the line segment, where y = m*x+b
        /// </summary>
        public readonly double M = 1.0;
        /// <summary>
        /// intercept of the line segment.  where y=mx+b
        /// </summary>
        public readonly double b = 0.0;

        /// <summary>
        /// Default ctor
        /// </summary>
        public LineSegment() { }

        /// <summary>
        /// reconstructs a line segment from its serialized form
        /// </summary>
        /// <param name="Segment">The segment makes much more sense if this is the return value from calling LineSegment.ToString</param>
        public LineSegment(string Segment)
        {
            //The result will make more sense if Segment is the return from a LineSegment.ToString call
            string[] Strs = Segment.Split(new char[] { ',' });
            // Any other field count leaves the defaults: start 0, end 0, slope 1, intercept 0.
            if (4 == Strs.Length)
            {
                SegmentStart = TryParse(Strs[0]);
                SegmentEnd = TryParse(Strs[1]);
                M = TryParse(Strs[2]);
                b = TryParse(Strs[3]);
            }
        }

        /// <summary>
        /// Full ctor
        /// </summary>
        public LineSegment(double Xstart, double Xend, double Slope, double Intercept)
        {
            SegmentStart = Xstart;
            SegmentEnd = Xend;
            M = Slope;
            b = Intercept;
        }

        private double TryParse(string Value)
        {
            // A field that does not parse becomes 0 and does not throw.
            double Result = 0.0;
            try
            {
                Result = double.Parse(Value, CultureInfo.InvariantCulture);
            }
            catch { }
            return Result;
        }

        #region IComparable Members

        /// <summary>
        /// Segments are ordered only by SegmentStart. Null or a non-LineSegment always compares as
        /// -1.
        /// </summary>
        public int CompareTo(object y)
        {
            int Compare = -1;

            LineSegment CompareTo = y as LineSegment;
            if (!(CompareTo is null))
            {
                if (CompareTo.SegmentStart < this.SegmentStart) Compare = 1;
                else if (CompareTo.SegmentStart == this.SegmentStart) Compare = 0;
                else Compare = -1;
            }

            return Compare;
        }
        #endregion

        /// <summary>
        /// converts a line segment to a string.  string can be re-instantiated using the 1 param constructor
        /// </summary>
        public override string ToString()
        {
            // The output has the form read by the string constructor: "0,10,2,1" gives start 0,
            // end 10, M 2, b 1. Both sides write numbers with a decimal point, whatever the culture.
            return String.Format(SegmentStart.ToString(CultureInfo.InvariantCulture) + "," + SegmentEnd.ToString(CultureInfo.InvariantCulture) + "," +
                                        M.ToString(CultureInfo.InvariantCulture) + "," + b.ToString(CultureInfo.InvariantCulture));
        }
    }
}
