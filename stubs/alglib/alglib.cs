// Stand-in for the alglib library, which no package registry serves.
// Holds only the members that TwinRelateCurveMethod.cs calls: a least-squares cubic
// (handed on to MathNet's Fit.Polynomial) stored as one polynomial in x itself,
// y = c[0] + c[1] x + c[2] x^2 + c[3] x^3, valid also outside [x[0], x[n-1]],
// which is how CurveExpress reads Index0..Index3.
using System;
using MathNet.Numerics;

namespace alglib
{
    public class spline1d
    {
        /// <summary>
        /// A fitted curve: n nodes x[], k the degree, c[] the coefficients in x.
        /// </summary>
        public class spline1dinterpolant
        {
            public bool periodic;
            public int n;
            public int k;
            public double[] x;
            public double[] c;
        }

        /// <summary>
        /// The curve's value at x (Horner's rule).
        /// </summary>
        public static double spline1dcalc(spline1dinterpolant c, double x)
        {
            double result = 0;
            for (int i = c.c.Length - 1; i >= 0; i--)
            {
                result = result * x + c.c[i];
            }
            return result;
        }

        /// <summary>
        /// n = the number of nodes; tbl = one row a piece: x_i, x_i+1, c0, c1, c2, c3.
        /// </summary>
        public static void spline1dunpack(spline1dinterpolant c, ref int n, ref double[,] tbl)
        {
            n = c.n;
            tbl = new double[n - 1, 6];
            for (int i = 0; i < n - 1; i++)
            {
                tbl[i, 0] = c.x[i];
                tbl[i, 1] = c.x[i + 1];
                for (int j = 0; j < 4; j++)
                {
                    tbl[i, 2 + j] = j < c.c.Length ? c.c[j] : 0;
                }
            }
        }
    }

    public class lsfit
    {
        public class spline1dfitreport
        {
        }

        /// <summary>
        /// Least-squares cubic through n points (m basis functions: m = 4 is one cubic
        /// piece between min x and max x). info = 1 on success, -1 when there are too
        /// few points or the x values do not span a range.
        /// </summary>
        public static void spline1dfitcubic(double[] x, double[] y, int n, int m, ref int info, spline1d.spline1dinterpolant s, spline1dfitreport rep)
        {
            int degree = Math.Min(m, 4) - 1;
            double[] xs = new double[n];
            double[] ys = new double[n];
            Array.Copy(x, xs, n);
            Array.Copy(y, ys, n);
            double min = n > 0 ? xs[0] : 0, max = min;
            foreach (double v in xs)
            {
                min = Math.Min(min, v);
                max = Math.Max(max, v);
            }
            if (degree < 1 || n <= degree || max <= min)
            {
                info = -1;
                return;
            }
            double[] coefficients = Fit.Polynomial(xs, ys, degree);
            s.periodic = false;
            s.n = 2;
            s.k = 3;
            s.x = new double[] { min, max };
            s.c = new double[4];
            Array.Copy(coefficients, s.c, coefficients.Length);
            info = 1;
        }
    }
}
