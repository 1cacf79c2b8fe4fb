/*
 * Runs three COMLIB features once and prints each result: a transmission line matrix applied to a
 * voltage-current vector, a piecewise linear curve read at one point, and a calibration file that
 * is written, checksummed and then checked again from disk.
 */
using System;
using System.IO;
using COMLIB.MATH_FUNCTIONS.COMPLEX_VECTOR;
using COMLIB.MATH_FUNCTIONS.LINE_SEGMENTS;
using COMLIB.MATH_FUNCTIONS.TRANSMISSION_LINE_MATRIX;
using COMLIB.XML_INI;

namespace ComlibExample
{
    static class Program
    {
        static void Main()
        {
            // A 50 ohm quarter-wave line at 100 MHz applied to 1 V and 20 mA.
            Vector Out = TransmissionLineMatrix.TLM_Lossless(50, 1, 0.75, 100e6) * new Vector(1, 0.02);
            Console.WriteLine("Quarter-wave line: V = " + Out.element1 + ", I = " + Out.element2);

            // Each brace holds start, end, M and b of the line y = M·x+b, so x = 5 falls in the
            // first segment and gives 2·5+1 = 11.
            LineSegments Curve = new LineSegments("{0,10,2,1}{10,20,0,30}");
            Console.WriteLine("Curve " + Curve + " at x = 5: " + Curve.FindY(5));

            string FileName = Path.Combine(Path.GetTempPath(), "Example.cal");
            XML_INI_CLASS Ini = new XML_INI_CLASS(FileName);
            Ini.IniPut("ProductName", "Wheat");
            Ini.UpdateCheckSum("seed");
            Console.WriteLine(FileName + " valid: " + new XML_INI_CLASS(FileName).IsValidFile("seed"));
        }
    }
}
