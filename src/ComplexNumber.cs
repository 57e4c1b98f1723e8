using System;
using System.Collections.Generic;

namespace Mandelbrot
{
    /// <summary>
    /// This will hold a complex number and all functions related to its use
    /// </summary>
    public class ComplexNumber
    {
        /// <summary>
        /// Holds one complex number plus the escape count from the last count or orbit call on it.
        /// </summary>
        double m_real;
        double m_imaginary;
        int m_iterationCount;

        public ComplexNumber(double r, double i)
        {
            m_real = r;
            m_imaginary = i;
        }

        public ComplexNumber(ComplexNumber z)
        {
            // A null source gives 0 + 0i rather than throwing.
            if (z == null)
            {
                m_real = 0.0;
                m_imaginary = 0.0;
            }
            else
            {
                m_real = z.Real;
                m_imaginary = z.Imaginary;
            }
        }

        public double Real
        {
            set { m_real = value; }
            get { return m_real; }
        }

        public double Imaginary
        {
            set { m_imaginary = value; }
            get { return m_imaginary; }
        }


        public int IterationCount
        {
            set { m_iterationCount = value; }
            get { return m_iterationCount; }
        }

        public override string ToString()
        {
            return Utility.FormatDouble17(m_real, "+", "-") +
                   Utility.FormatDouble17(m_imaginary, " + ", " - ") + "i";
        }

        /// <summary>
        /// C1 = c1r + c1i*i
        /// C2 = c2r + c2i*i
        ///
        /// C1 + C2 = (c1r + c2r) + (c1i + c2i) *i
        /// </summary>
        /// <param name="z1"></param>
        /// <param name="z2"></param>
        /// <returns></returns>
        public static ComplexNumber operator +(ComplexNumber z1, ComplexNumber z2)
        {
            double r = z1.Real + z2.Real;
            double i = z1.Imaginary + z2.Imaginary;

            return new ComplexNumber(r, i);
        }

        /// <summary>
        /// c1 = c1r + c1i*i
        /// c2 = c2r + c2i*i
        /// 
        /// c1 - c2 = (c1r - c2r) + (c1i - c2i) * I
        /// </summary>
        /// <param name="z1"></param>
        /// <param name="z2"></param>
        /// <returns></returns>
        public static ComplexNumber operator -(ComplexNumber z1, ComplexNumber z2)
        {
            double r = z1.Real - z2.Real;
            double i = z1.Imaginary - z2.Imaginary;

            return new ComplexNumber(r, i);
        }

        /// <summary>
        /// c1 = c1r + c1i*i
        /// c2 = c2r + c2i*i
        /// 
        /// c1 * c2 = c1r*c2r - c1i*c2i + (c1r*c2i + c2r*c1i)*i
        /// 
        /// </summary>
        /// <param name="z1"></param>
        /// <param name="z2"></param>
        /// 
        /// <returns></returns>
        public static ComplexNumber operator *(ComplexNumber z1, ComplexNumber z2)
        {
            double r = z1.Real * z2.Real - z1.Imaginary * z2.Imaginary;
            double i = z1.Real * z2.Imaginary + z2.Real * z1.Imaginary;

            return new ComplexNumber(r, i);
        }

        public static ComplexNumber operator *(ComplexNumber z, double x)
        {
            double r = z.Real * x;
            double i = z.Imaginary * x;

            return new ComplexNumber(r, i);
        }

        public static ComplexNumber operator *(double x, ComplexNumber z)
        {
            double r = z.Real * x;
            double i = z.Imaginary * x;

            return new ComplexNumber(r, i);
        }

        /// <summary>
        /// Returns |z|^2 = zr*zr + zi*zi
        /// </summary>
        /// <returns></returns>
        private double SizeSquared()
        {
            return (m_real * m_real + m_imaginary * m_imaginary);
        }

        /// <summary>
        /// This will return the integer of the Julia count for the c_r, c_i constants as we iterate max times.
        /// We will end if we reach the iteration count or we exceed 4.  Our count can then be seen as the iteration_count,
        /// unless it equals the max value in which count we will return zero
        /// </summary>
        /// <param name="c_r"></param>
        /// <param name="c_i"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public int GetJuliaCount(double c_r, double c_i, int max)
        {
            double zr = m_real;
            double zi = m_imaginary;
            double sizeSquared = 0.0;
            double dTemp;

            m_iterationCount = 0;

            // Escape test uses |z|^2 < 4, which means |z| < 2, so no square root is needed.
            while ((m_iterationCount < max) && (sizeSquared < 4.0))
            {
                dTemp = zr * zr - zi * zi;
                // Imaginary part is computed from the old zr before zr is overwritten; doing zr
                // first would corrupt it.
                zi = (2.0 * zr * zi + c_i);
                zr = dTemp + c_r;
                sizeSquared = (zr * zr + zi * zi);

                m_iterationCount++;
            }

            // A point that never escapes within max steps returns 0, so callers cannot tell it
            // apart from a count of zero. The stored IterationCount still holds max.
            return (m_iterationCount == max) ? 0 : m_iterationCount;
        }

        /// <summary>
        /// This will return the iteration number, and will store the count in the ComplexNumber itself.
        /// If the maximum is reached the point is considered inside the set and zero is returned.
        /// </summary>
        /// <param name="max"></param>
        /// <returns></returns>
        public int GetMandelbrotCount(int max)
        {
            // Unlike the Julia count, z starts at zero and this number is the constant c.
            double zr = 0.0;
            double zi = 0.0;
            double c_r = m_real;
            double c_i = m_imaginary;
            double sizeSquared = 0.0;
            double dTemp;

            m_iterationCount = 0;

            while ((m_iterationCount < max) && (sizeSquared < 4.0))
            {
                dTemp = zr * zr - zi * zi;
                // Same value as 2*zr*zi; dTemp keeps the old zr until the real part is updated.
                zi = (zr * zi + zi * zr + c_i);
                zr = dTemp + c_r;
                sizeSquared = (zr * zr + zi * zi);

                m_iterationCount++;
            }

            return (m_iterationCount == max) ? 0 : m_iterationCount;
        }

        /// <summary>
        /// Computes the Mandelbrot count using the complex operators, z = z * z + c.
        /// </summary>
        /// <param name="max"></param>
        /// <returns></returns>
        public int GetMandelbrotCount2(int max)
        {

            ComplexNumber z = new ComplexNumber(0, 0);


            m_iterationCount = 0;

            // Same result as GetMandelbrotCount but allocates a new ComplexNumber on every step.
            while ((m_iterationCount < max) && (z.SizeSquared() < 4.0))
            {
                z = z * z + this;

                m_iterationCount++;
            }

            return (m_iterationCount == max) ? 0 : m_iterationCount;
        }

        /// <summary>
        /// This will take a complex number, and get its Mandelbrot count, and we will return an array of complex numbers that plot the orbit of the mandelbrot.
        /// </summary>
        /// <param name="max"></param>
        /// <returns></returns>
        public List<ComplexNumber> GetMandelbrotOrbit(int max)
        {
            List<ComplexNumber> lstZn = new List<ComplexNumber>();

            double zr = 0.0;
            double zi = 0.0;
            double c_r = m_real;
            double c_i = m_imaginary;
            double sizeSquared = 0.0;
            int count = 0;

            // Each step appends the new z, so the list holds one entry per iteration and never the
            // starting zero. With c = 3 + 0i, z1 = 3 gives |z|^2 = 9, so the list has one entry
            // and the count is 1.
            while ((count < max) && (sizeSquared < 4.0))
            {
                double realTemp = zr * zr - zi * zi;
                double imaginaryTemp = zr * zi + zi * zr;
                zr = realTemp + c_r;
                zi = imaginaryTemp + c_i;


                ComplexNumber z = new ComplexNumber(zr, zi);
                lstZn.Add(z);

                sizeSquared = (zr * zr + zi * zi);

                count++;
            }

            // Count is zero only when max is zero or less, and then max is stored.
            m_iterationCount = (count == 0) ? max : count;

            return lstZn;
        }

        public List<ComplexNumber> GetJuliaOrbit(ComplexNumber c, int max)
        {
            List<ComplexNumber> lstZn = new List<ComplexNumber>();
            // The list begins with this point itself, so it holds one more entry than the steps
            // taken. This is the same object, not a copy.
            lstZn.Add(this);

            ComplexNumber z = new ComplexNumber(this);
            int i = 0;
            // The recorded orbit is capped at 100000 steps to bound list size, while the stored
            // count below still uses the full max.
            int iMax = Math.Min(max, 100000);

            while ((i < iMax) && (z.SizeSquared() < 4.0))
            {
                z = z * z + c;
                lstZn.Add(z);

                i++;
            }

            // Runs the Julia iteration a second time just to get the count. It overwrites
            // IterationCount, and a return of 0, meaning no escape, is stored as max.
            i = this.GetJuliaCount(c.Real, c.Imaginary, max);
            m_iterationCount = (i == 0) ? max : i;

            return lstZn;
        }
    }
}
