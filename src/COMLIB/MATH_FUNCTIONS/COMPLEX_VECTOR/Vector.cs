using System;
using COMLIB.MATH_FUNCTIONS.MATRIX;
using COMLIB.MATH_FUNCTIONS.COMPLEX;



namespace COMLIB.MATH_FUNCTIONS.COMPLEX_VECTOR
{
    /// <summary>
    /// A 2 dimenstional complex vector 
    /// </summary>
    public class Vector
    {
        /// <summary>
        /// Both elements are public and mutable, so the operators below always return a new Vector
        /// and never change their operands.
        /// </summary>
        public Complex element1;
        public Complex element2;

        /// <summary>
        ///  Constructor, (2x complex)
        /// </summary>


        public Vector(Complex a1, Complex a2)
        {
            element1 = a1;
            element2 = a2;
        }


        /// <summary>
        /// Constructor (2 doubles)
        /// </summary>
        public Vector(double a1, double a2)
        {
            element1 = new Complex(a1, 0);
            element2 = new Complex(a2, 0);
        }

        /// <summary>
        /// Constructs a vector of zero values
        /// </summary>
        public Vector()
        {
            element1 = new Complex();
            element2 = new Complex();
        }


        /// <summary>
        /// Writes a vector to the console
        /// </summary>
        public void WriteValue()
        {
            Console.WriteLine("{0}", element1);
            Console.WriteLine("{0}", element2);
        }


        /// <summary>
        /// Vector addition
        /// </summary>
        public static Vector operator +(Vector A, Vector B)
        {
            return new Vector(A.element1 + B.element1, A.element2 + B.element2);
        }


        /// <summary>
        /// Vector negation
        /// </summary>
        public static Vector operator -(Vector A)
        {
            return new Vector(-A.element1, -A.element2);
        }


        //	Vector Subtraction

        /// <summary>
        /// Vector subtraction
        /// </summary>
        public static Vector operator -(Vector A, Vector B)
        {
            Vector C = new Vector();
            C.element1 = A.element1 - B.element1;
            C.element2 = A.element2 - B.element2;
            return C;
        }


        //	Vector/Marix multiplcation

        /// <summary>
        /// Vector Matrix multplication
        /// </summary>
        public static Vector operator *(Matrix A, Vector X)
        {
            Vector B = new Vector();
            // Standard 2x2 matrix times column vector: each result element is one row of A dotted
            // with X, e.g. [[1,2],[3,4]] * (1,1) = (3,7).
            B.element1 = (A.element11) * (X.element1) + (A.element12) * (X.element2);
            B.element2 = (A.element21) * (X.element1) + (A.element22) * (X.element2);
            return B;
        }


        /// <summary>
        /// Cast into a complex vector
        /// </summary>
        public static explicit operator Vector(Complex A)
        {
            // The real and imaginary parts become two separate real-valued elements, e.g. 3+4i
            // becomes (3+0i, 4+0i).
            return new Vector(A.Real, A.Imag);
        }
    }
}
