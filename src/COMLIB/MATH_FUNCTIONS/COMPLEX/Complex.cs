using System;


namespace COMLIB.MATH_FUNCTIONS.COMPLEX
{
	/// <summary>
	/// This class implements a standard Complex Number.
	/// </summary>
	public class Complex : ICloneable
	{
		public double Real;
		public double Imag;
		private const string REAL_DELIMITER = "R";
		private const string IMAG_DELIMITER = "I";
		private const string MAG_DELIMITER = "M";
		public void ClearValues()
		{
			Real = 0.0;
			Imag = 0.0;
		}
		public Complex()
		{
			ClearValues();
		}
		public Complex(double R, double I)
		{
			Real = R;
			Imag = I;
		}

		/// <summary>
		/// Returns the index of the earliest '+' or '-', or -1 if neither occurs. Set passes it
		/// suffixes, so the index is relative to the suffix it was given.
		/// </summary>
		private int FindNextPlusOrMinus(string Value)
		{
			int PlusIndex = Value.IndexOf("+");
			int MinusIndex = Value.IndexOf("-");
			int RetVal = -1;
			if(PlusIndex != -1 && MinusIndex != -1)
			{
				if(MinusIndex < PlusIndex)
				{
					RetVal = MinusIndex;
				}
				else
				{
					RetVal = PlusIndex;
				}
			}
			else
			{
				if(PlusIndex == -1) 
				{
					RetVal = MinusIndex;
				}
				else
				{
					RetVal = PlusIndex;
				}
			}
			return RetVal;
		}



		/// <summary>
		/// A sign at index 0 is unary, so the search restarts at index 1 (EOffset 1). A sign just
		/// after "E" is an exponent, so the search restarts past that sign, and EOffset turns later
		/// indexes back into absolute ones. Example "1E-3+2i": the first sign, at 2, follows E, so
		/// EOffset becomes 3; searching "3+2i" gives 1, so the real text is "1E-3" and the
		/// imaginary text is "+2i", cut to "+2".
		/// </summary>
		public void Set(string ExcelString)
		{
			try
			{
				int EOffset  = 0;
				ExcelString = ExcelString.Trim();
				int PlusMinusLocation = FindNextPlusOrMinus(ExcelString);
				if(PlusMinusLocation < 1) // THis ignores unary Plus minus
				{
					EOffset = 1;
					PlusMinusLocation = FindNextPlusOrMinus(ExcelString.Substring(EOffset));
				}
				if(PlusMinusLocation != -1 && ExcelString.Substring(PlusMinusLocation + EOffset - 1,1) == "E")
				{
					EOffset += PlusMinusLocation + 1;
					PlusMinusLocation = FindNextPlusOrMinus(ExcelString.Substring(EOffset));
				}
				// With no sign left to split on, the text is a real or an imaginary part alone.
				if(PlusMinusLocation == -1)
				{
					// For example, "-3i" gives 0 and -3, and "5" gives 5 and 0.
					bool ImagOnly = ExcelString.ToUpper().EndsWith("I");
					Real = ImagOnly ? 0 : double.Parse(ExcelString);
					Imag = ImagOnly ? double.Parse(ExcelString.Substring(0, ExcelString.Length - 1)) : 0;
					return;
				}
				string RealPart = ExcelString.Substring(0,PlusMinusLocation + EOffset);
				string ImagPart = ExcelString.Substring(PlusMinusLocation + EOffset);
				int ImagI = ImagPart.ToUpper().IndexOf("I");
				if(ImagI > 0)
				{
					ImagPart = ImagPart.Substring(0,ImagI);
				}
				
				Real = double.Parse(RealPart);
				Imag = double.Parse(ImagPart);
			}
			catch 
			{
				// Null, empty or unreadable text leaves both parts at 0 instead of throwing.
				Real = 0;
				Imag = 0;
			}
		}
						
		public Complex(string StringValue)
		{
			Set(StringValue);
		}

		/// <summary>
		/// A '+' is added only for a non-negative imaginary part, since a negative one prints its
		/// own '-'; (1,-2) gives "1-2i".
		/// </summary>
		public string ToExcelTypeString()
		{
			string Value = Real.ToString();
			if(Imag >= 0)
			{
				Value += "+";
			}
			Value += Imag.ToString();
			Value += "i";
			return Value;
		}
		
		public Object Clone()
		{
			return this.MemberwiseClone();
		}
		
		public void StoreRIMValues(string Message)
		{
			int Spot = Message.IndexOf(REAL_DELIMITER) + 1;
			int Length = Message.IndexOf(IMAG_DELIMITER) - 1 - Spot;
			Real = float.Parse(Message.Substring(Spot,Length));

			Spot = Message.IndexOf(IMAG_DELIMITER) + 1;
			Length = Message.IndexOf(MAG_DELIMITER) - 1 - Spot;
			Imag = float.Parse(Message.Substring(Spot,Length));
		}

		public static explicit operator Complex(double a) 
		{
			return new Complex(a,0);
		}

		public override string ToString() 
		{
			// Display only: a negative imaginary part shows as "+ -2.0000i", so text meant for Set
			// should come from ToExcelTypeString.
			return String.Format("{0:0.0000} + {1:0.0000}i", Real, Imag );
		}

		public  static Complex j() 
		{
			return new Complex(0,1);
		}

		public  static Complex operator +(Complex a, Complex b) 
		{
			return new Complex(a.Real + b.Real, a.Imag + b.Imag);
		}
		public  static Complex operator +(Complex a, double b) 
		{
			return new Complex(a.Real + b, a.Imag);
		}
		public  static Complex operator +(double a, Complex b) 
		{
			return new Complex(a + b.Real, b.Imag);
		}

		public  static Complex operator -(Complex a) 
		{
			return new Complex(-a.Real, -a.Imag);
		}
		public  static Complex operator -(Complex a, Complex b) 
		{
			return new Complex(a.Real - b.Real, a.Imag - b.Imag);
		}
		public  static Complex operator -(Complex a, double b) 
		{
			return new Complex(a.Real - b, a.Imag);
		}
		public  static Complex operator -(double a, Complex b) 
		{
			return new Complex(a - b.Real, -b.Imag);
		}

		/// <summary>
		/// For example, (1+2i)(3+4i) = (3-8) + (4+6)i = -5+10i.
		/// </summary>
		public  static Complex operator *(Complex a, Complex b) 
		{
			Complex Result = new Complex();
			Result.Real = a.Real * b.Real - a.Imag * b.Imag;
			Result.Imag = a.Real * b.Imag + a.Imag * b.Real;
			return Result;
		}

		public static Complex operator *(double a, Complex b) 
		{
			return new Complex(a * b.Real, a * b.Imag);
		}

		public static Complex operator *(Complex a, double b) 
		{
			return new Complex(b * a.Real, b * a.Imag);
		}

		/// <summary>
		/// Multiplies a by the conjugate of b and divides by |b|^2. For (1+2i)/(3+4i), |b|^2 is 25,
		/// the real part is (3+8)/25 = 0.44 and the imaginary part is (6-4)/25 = 0.08.
		/// </summary>
		public  static Complex operator /(Complex a, Complex b) 
		{
			Complex Result = new Complex();

			// A zero divisor makes the squared magnitude 0, giving infinity or NaN and no exception.
			double MagSquared = b.Real * b.Real + b.Imag * b.Imag;
			Result.Real = (1.0 / MagSquared) * (a.Real * b.Real + a.Imag * b.Imag);
			Result.Imag = (1.0 / MagSquared) * (a.Imag * b.Real - a.Real * b.Imag);

			return Result;
		}

		public  static Complex operator /(double a, Complex b) 
		{
			Complex Result = new Complex();
			Complex ComplexA = new Complex(a,0);

			double MagSquared = b.Real * b.Real + b.Imag * b.Imag;
			Result.Real = (1.0 / MagSquared) * (ComplexA.Real * b.Real + ComplexA.Imag * b.Imag);
			Result.Imag = (1.0 / MagSquared) * (ComplexA.Imag * b.Real - ComplexA.Real * b.Imag);

			return Result;
		}

		public  static Complex operator /(Complex a, double b) 
		{
			Complex Result = new Complex();
			Complex ComplexB = new Complex(b,0);

			double MagSquared = ComplexB.Real * ComplexB.Real + ComplexB.Imag * ComplexB.Imag;
			Result.Real = (1.0 / MagSquared) * (a.Real * ComplexB.Real + a.Imag * ComplexB.Imag);
			Result.Imag = (1.0 / MagSquared) * (a.Imag * ComplexB.Real - a.Real * ComplexB.Imag);

			return Result;
		}


		/// <summary>
		/// Finds the Magnitude of this Complex Variable
		/// </summary>
		/// <returns>Double Precision Floating Point Variable that represents the Magnitude of this Complex Variable</returns>
		public double Mag()
		{
			return Mag(this);
		}
		/// <summary>
		/// Finds the Magnitude of the supplied Complex Variable
		/// </summary>
		/// <param name="A">Complex Variable to Find the Magnitude for</param>
		/// <returns>Magnitude of the supplied Complex Variable</returns>
		public static double Mag(Complex A)
		{
			// When one part is exactly zero, the absolute value of the other is returned and the
			// square root is skipped; a NaN part compares as non-zero.
			if(A.Real.CompareTo(0) == 0)
				return System.Math.Abs(A.Imag);
			else if(A.Imag.CompareTo(0) == 0)
				return System.Math.Abs(A.Real);
			else
				return System.Math.Sqrt(A.Real * A.Real + A.Imag * A.Imag);

		}

		public static double Re(Complex A)
		{
			return A.Real;
		}
		public static double Im(Complex A)
		{
			return A.Imag;
		}
		public static Complex Conj(Complex A)
		{
			return new Complex(A.Real, -A.Imag);
		}
		public static double Arg(Complex A)
		{
			return Math.Atan2(A.Imag, A.Real);
		}
		public static Complex Exp(Complex A)
		{
			Complex B = new Complex();
			double ExpOfReal = Math.Exp(A.Real);
			B.Real = ExpOfReal * Math.Cos(A.Imag);
			B.Imag = ExpOfReal * Math.Sin(A.Imag);
			return B;
		}
		/// <summary>
		/// Uses sin z = (e^{jz} - e^{-jz})/2j, written as -0.5j times the difference because 1/2j =
		/// -j/2.
		/// </summary>
		public static Complex Sin(Complex A)
		{
			Complex j = new Complex(0,1);
			Complex B = -0.5 * j * (Exp(j * A) - Exp(-j * A));
			return B;
		}
		public static Complex Cos(Complex A)
		{
			Complex j = new Complex(0,1);
			Complex B = 0.5 * (Exp(j * A) + Exp(-j * A));
			return B;
		}
		public static Complex Sinh(Complex A)
		{
			Complex B = 0.5 * (Exp(A) - Exp(-A));
			return B;
		}
		public static Complex Cosh(Complex A)
		{
			Complex B = 0.5 * (Exp(A) + Exp(-A));
			return B;
		}
		/// <summary>
		/// Works in polar form: the magnitude is raised to the power a and the angle is multiplied
		/// by a, using the principal angle from Atan2 in (-π, π].
		/// </summary>
		public static Complex Pow(Complex x, double a)
		{
			var theta = Complex.Arg(x) * a;
			return Math.Pow(Complex.Mag(x), a) * new Complex(Math.Cos(theta), Math.Sin(theta));
		}
		/// <summary>
		/// Gives the principal root by halving the angle. For -4 the angle is π, so the result has
		/// magnitude 2 at angle π/2, about 0+2i with a rounding-sized real part.
		/// </summary>
		public static Complex Sqrt(Complex x)
		{
			double theta = Complex.Arg(x) / 2;
			return Math.Sqrt(Complex.Mag(x)) * new Complex(Math.Cos(theta), Math.Sin(theta));
		}
		/// <summary>
		/// Only the real parts of element1 and element2 are used; their imaginary parts are
		/// dropped.
		/// </summary>
		public static explicit operator Complex(COMLIB.MATH_FUNCTIONS.COMPLEX_VECTOR.Vector A)
		{
			return new Complex(A.element1.Real, A.element2.Real);
		}
	}
}
