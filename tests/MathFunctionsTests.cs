/*
 * Checks COMLIB's 2x2 complex math: Complex parsing from text such as 1.5-2i, its operators and
 * square root, Matrix times Vector, transmission line matrices, and piecewise linear LineSegments.
 * Expected values are worked out by hand, and complex results are compared through
 * ComplexTests.Near, which the matrix and transmission line tests reuse.
 */
using System.Globalization;
using COMLIB.MATH_FUNCTIONS.COMPLEX;
using COMLIB.MATH_FUNCTIONS.COMPLEX_VECTOR;
using COMLIB.MATH_FUNCTIONS.LINE_SEGMENTS;
using COMLIB.MATH_FUNCTIONS.MATRIX;
using COMLIB.MATH_FUNCTIONS.TRANSMISSION_LINE_MATRIX;
using Xunit;

namespace Tests
{
    public class ComplexTests
    {
        /// <summary>
        /// Both parts are compared after rounding to nine decimal places, which absorbs
        /// floating-point error in sums and quotients.
        /// </summary>
        internal static void Near(double Real, double Imag, Complex Value)
        {
            Assert.Equal(Real, Value.Real, 9);
            Assert.Equal(Imag, Value.Imag, 9);
        }

        [Fact]
        public void SetParsesExcelTextAndReadsNothingElse()
        {
            Near(1.5, -2, new Complex("1.5-2i"));
            // The signs inside the exponents must not be taken as the break between the real and
            // imaginary parts: 3E-2 is 0.03 and 4E+1 is 40.
            Near(0.03, 40, new Complex("3E-2+4E+1i"));
            // Surrounding spaces are ignored, unreadable text gives zero, and a number with or
            // without a trailing i fills only that one part.
            Near(-1, 2, new Complex(" -1+2i "));
            Near(0, 0, new Complex("abc"));
            Near(5, 0, new Complex("5"));
            Near(0.05, 0, new Complex("5E-2"));
            Near(0, -2.5, new Complex("-2.5i"));
            Complex Value = new Complex(-0.25, 7);
            // Text written by ToExcelTypeString reads back to the same value, for a negative real
            // part and for a negative imaginary part.
            Near(-0.25, 7, new Complex(Value.ToExcelTypeString()));
            Near(0.5, -3, new Complex(new Complex(0.5, -3).ToExcelTypeString()));
        }

        [Fact]
        public void OperatorsFollowComplexArithmetic()
        {
            Complex A = new Complex(1, 2);
            Complex B = new Complex(3, -4);
            Near(4, -2, A + B);
            Near(-2, 6, A - B);
            Near(-1, -2, -A);
            Near(11, 2, A * B);
            // With A = 1+2i and B = 3-4i, A·B = 3-4i+6i+8 = 11+2i, and A/B multiplies by the
            // conjugate 3+4i over |B|² = 25, giving (-5+10i)/25 = -0.2+0.4i.
            Near(-0.2, 0.4, A / B);
            Near(2, 4, 2 * A);
            // A real number on either side acts as a complex with zero imaginary part: 1/B =
            // (3+4i)/25 = 0.12+0.16i, and 2-A = 1-2i.
            Near(0.12, 0.16, 1 / B);
            Near(0.5, 1, A / 2);
            Near(3, 2, A + 2);
            Near(1, -2, 2 - A);
            Assert.Equal(5, B.Mag(), 9);
        }

        [Fact]
        public void SqrtGivesThePrincipalRoot()
        {
            // Of the two roots ±2i of -4, the one with the positive imaginary part comes back.
            Near(0, 2, Complex.Sqrt(new Complex(-4, 0)));
        }

        [Fact]
        public void StoreRIMValuesReadsRealAndImaginaryParts()
        {
            Complex Value = new Complex();
            Value.StoreRIMValues("R1.5 I-2.25 M2.7");
            Near(1.5, -2.25, Value);
        }
    }

    public class MatrixVectorTests
    {
        [Fact]
        public void MatrixTimesVector()
        {
            Matrix A = new Matrix(new Complex(1, 0), new Complex(2, 0), new Complex(3, 0), new Complex(4, 0));
            // [[1,2],[3,4]] times (1,1) sums each row: 1+2 = 3 and 3+4 = 7.
            Vector B = A * new Vector(1, 1);
            ComplexTests.Near(3, 0, B.element1);
            ComplexTests.Near(7, 0, B.element2);
        }

        [Fact]
        public void VectorArithmeticAndCasts()
        {
            Vector A = new Vector(new Complex(1, 1), new Complex(2, 0));
            // A Vector built from two doubles holds them as real parts, so (1+i)+3 = 4+i and 2-4 =
            // -2.
            Vector B = new Vector(3, 4);
            ComplexTests.Near(4, 1, (A + B).element1);
            ComplexTests.Near(-2, 0, (-A).element2);
            ComplexTests.Near(-2, 1, (A - B).element1);
            ComplexTests.Near(-2, 0, (A - B).element2);
            // Casting a Complex to a Vector splits 3+4i into the real elements 3 and 4, and
            // casting back rebuilds 3+4i.
            Vector C = (Vector)new Complex(3, 4);
            ComplexTests.Near(3, 0, C.element1);
            ComplexTests.Near(4, 0, C.element2);
            ComplexTests.Near(3, 4, (Complex)C);
        }
    }

    public class TransmissionLineMatrixTests
    {
        const double Frequency = 100e6;
        /// <summary>
        /// A quarter wavelength at 100 MHz, the length at which the line's matrix has zeros on its
        /// diagonal.
        /// </summary>
        const double QuarterWave = TransmissionLineMatrix.SpdOfLight / Frequency / 4;

        static void Near(Matrix Expected, Matrix Actual)
        {
            ComplexTests.Near(Expected.element11.Real, Expected.element11.Imag, Actual.element11);
            ComplexTests.Near(Expected.element12.Real, Expected.element12.Imag, Actual.element12);
            ComplexTests.Near(Expected.element21.Real, Expected.element21.Imag, Actual.element21);
            ComplexTests.Near(Expected.element22.Real, Expected.element22.Imag, Actual.element22);
        }

        [Fact]
        public void QuarterWaveLineInvertsItsLoad()
        {
            // For a 50 ohm quarter-wave line the matrix is [[0, j50], [j/50, 0]]: output voltage
            // and current swap roles, scaled by 50.
            Near(new Matrix(new Complex(), new Complex(0, 50), new Complex(0, 1.0 / 50), new Complex()),
                TransmissionLineMatrix.TLM_Lossless(50, 1, QuarterWave, Frequency));
        }

        [Fact]
        public void LossyLineWithNoLossIsTheLosslessLine()
        {
            // A Complex 4 with no imaginary part and a zero last argument must give the same
            // matrix as the lossless call with 4.
            Near(TransmissionLineMatrix.TLM_Lossless(50, 4, 0.3, Frequency),
                TransmissionLineMatrix.TLM_Lossy(50, new Complex(4, 0), 0.3, Frequency, 0));
        }

        [Fact]
        public void LumpedElements()
        {
            double W = 2 * System.Math.PI * Frequency;
            // At 100 MHz ω ≈ 6.283e8 rad/s, so 1 nH in series puts j0.628 ohms in the upper right,
            // and 1 pF in shunt puts j6.283e-4 siemens in the lower left.
            Near(new Matrix(new Complex(1, 0), new Complex(0, W * 1e-9), new Complex(), new Complex(1, 0)), TransmissionLineMatrix.SeriesL_TM(1e-9, Frequency));
            Near(new Matrix(new Complex(1, 0), new Complex(), new Complex(0, W * 1e-12), new Complex(1, 0)), TransmissionLineMatrix.ShuntC_TM(1e-12, Frequency));
            // A 50 ohm shunt resistor puts its conductance, 1/50 = 0.02, in the lower left.
            Near(new Matrix(new Complex(1, 0), new Complex(), new Complex(0.02, 0), new Complex(1, 0)), TransmissionLineMatrix.ShuntR_TM(50));
        }
    }

    public class LineSegmentsTests
    {
        const string Curve = "{0,10,2,1}{10,20,0,30}";

        [Fact]
        public void FindYUsesTheSegmentThatHoldsX()
        {
            LineSegments Segments = new LineSegments(Curve);
            Assert.Equal(11, Segments.FindY(5));
            Assert.Equal(30, Segments.FindY(10));
            // x = 5 gives 2·5+1 = 11; x = 10, on the shared edge, takes the second segment's 30;
            // and x = 25, beyond every segment, comes back as 25.
            Assert.Equal(25, Segments.FindY(25));
        }

        [Fact]
        public void RemoveTakesEveryCopyAndToStringReadsBack()
        {
            LineSegments Segments = new LineSegments(Curve + "{0,10,2,1}");
            Segments.Remove(new LineSegment(0, 10, 2, 1));
            // The appended duplicate goes together with the first segment, leaving only the
            // second.
            Assert.Equal("{10,20,0,30}", Segments.ToString());
            Assert.Equal(Curve, new LineSegments(new LineSegments(Curve).ToString()).ToString());
        }

        [Fact]
        public void SegmentReadsBackUnderADecimalComma()
        {
            CultureInfo Culture = CultureInfo.CurrentCulture;
            // Under German formatting a decimal comma would clash with the comma between values,
            // yet the segment must still read back exactly.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                LineSegment Segment = new LineSegment(new LineSegment(0.5, 1.5, 2.25, -0.75).ToString());
                Assert.Equal(new[] { 0.5, 1.5, 2.25, -0.75 }, new[] { Segment.SegmentStart, Segment.SegmentEnd, Segment.M, Segment.b });
            }
            finally
            {
                CultureInfo.CurrentCulture = Culture;
            }
        }
    }
}
