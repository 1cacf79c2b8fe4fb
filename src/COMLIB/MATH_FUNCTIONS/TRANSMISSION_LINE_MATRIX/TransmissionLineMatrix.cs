/*
 * Builds 2x2 Complex matrices for a shunt resistor, a series inductor, a shunt capacitor and
 * lossless or lossy line sections at one frequency, with the speed of light taken as 3e8. FindBeta
 * and FindGamma give the phase term, scaled by the square root of the permittivity.
 */
using System;
using COMLIB.MATH_FUNCTIONS.MATRIX;
using COMLIB.MATH_FUNCTIONS.COMPLEX;

namespace COMLIB.MATH_FUNCTIONS.TRANSMISSION_LINE_MATRIX
{
	/// <summary>
	/// This Class implements all the basic Transmission Line Matrix equations.
	/// </summary>
	public static class TransmissionLineMatrix
	{
		#region FUNDAMENTAL CONSTANTS
		public const double SpdOfLight = 300000000;
		public const double Epsilon0 = 1;
        #endregion FUNDAMENTAL CONSTANTS
        /// <summary>
        /// Computes 2πf√εr/c. For example, a frequency of 1e9 with permittivity 4 gives
        /// 2π·1e9·2/3e8 ≈ 41.9 per unit length.
        /// </summary>
        public static double FindBeta(double Frequency,double RealPerm)
		{
			return 2*Math.PI*Frequency*Math.Sqrt(RealPerm)/SpdOfLight;
		}



		/// <summary>
		/// Multiplies j·2πf/c by the complex square root of the permittivity, so an imaginary part
		/// in the permittivity also gives Gamma a real part.
		/// </summary>
		public static Complex FindGamma(double Frequency, Complex Permittivity)
		{
			Complex Gamma = new Complex(0,2 * Math.PI * Frequency / SpdOfLight);
			Gamma *= Complex.Sqrt(Permittivity);
			return Gamma;
		}



		// Resistor to GND Transmission Line Matrix

		public static Matrix ShuntR_TM(double Resistance)
		{
			// A zero Resistance makes the 1/Resistance entry infinity rather than throwing.
			return new Matrix(new Complex(1,0),new Complex(),new Complex(1/Resistance,0),new Complex(1,0));
		}


		// Inductor Transmission Line Matrix
		public static Matrix SeriesL_TM(double Inductance, double Frequency)
		{
			return new Matrix(new Complex(1,0),new Complex(0, (2 * Math.PI) * Frequency *Inductance),new Complex(), new Complex(1,0));
		}


		// Capacitor Transmission Line Matrix
		public static Matrix ShuntC_TM(double Capacitance, double Frequency)
		{
			return new Matrix(new Complex(1,0),new Complex(), new Complex(0,(2 * Math.PI) * Frequency * Capacitance),new Complex(1,0));
		}


		// Lossless Transmission Line Matrix
		public static Matrix TLM_Lossless(double Z0, double Permittivity, double Length, double Frequency)
		{
			Matrix ReturnMatrix = new Matrix();
			double BetaLength;

			double SqrtPermittivity = Math.Sqrt(Permittivity);

			// The diagonal holds cos βl, and the off-diagonal terms hold j sin βl with Z0/√εr as
			// the line impedance. A quarter wave (βl = π/2) makes the diagonal about 0.
			BetaLength = Length * FindBeta(Frequency,Permittivity);

			double SinBetaLength = Math.Sin(BetaLength);

			ReturnMatrix.element11 = (Complex)Math.Cos(BetaLength);
			ReturnMatrix.element12 = Complex.j() * (Z0 * SinBetaLength / SqrtPermittivity);

			ReturnMatrix.element21 = Complex.j() * ((SqrtPermittivity / Z0) * SinBetaLength);
			ReturnMatrix.element22 = ReturnMatrix.element11;

			return ReturnMatrix;
		}


		// Lossy Transmission Line Matrix equation where
		// A = Z0
		// B = Permittivity
		// C = Length
		// D = Frequency
		// E = Alpha
		public static Matrix TLM_Lossy(double Z0, Complex Permittivity, double Length, double Frequency,double Alpha)
		{
			Matrix ReturnMatrix = new Matrix();

			Complex SqrtPermittivity = Complex.Sqrt(Permittivity);
			Complex BetafL = Length * FindGamma(Frequency,Permittivity);
			// Alpha is added after the product with Length, so it is a total for the section and
			// is not scaled by Length.
			BetafL += Alpha;
			Complex SinhBetafL = Complex.Sinh(BetafL);

			ReturnMatrix.element11 = Complex.Cosh(BetafL);
			ReturnMatrix.element12 = (Z0 / SqrtPermittivity) * SinhBetafL;

			ReturnMatrix.element21 = (SqrtPermittivity / Z0) * SinhBetafL;
			ReturnMatrix.element22 = ReturnMatrix.element11;

			return ReturnMatrix;
		}
	}
}
