using COMLIB.MATH_FUNCTIONS.COMPLEX;

namespace COMLIB.MATH_FUNCTIONS.MATRIX
{
	/// <summary>
	/// A 2x2 complex matrix, [[element11, element12], [element21, element22]]
	/// </summary>
	public class Matrix
	{
		public Complex element11;
		public Complex element12;
		public Complex element21;
		public Complex element22;

		/// <summary>
		/// Constructs a matrix of zero values
		/// </summary>
		public Matrix()
		{
			element11 = new Complex();
			element12 = new Complex();
			element21 = new Complex();
			element22 = new Complex();
		}

		public Matrix(Complex e11, Complex e12, Complex e21, Complex e22)
		{
			element11 = e11;
			element12 = e12;
			element21 = e21;
			element22 = e22;
		}
	}
}
