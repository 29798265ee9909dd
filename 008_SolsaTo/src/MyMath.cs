/*
 * Static numeric helpers: Euclidean distances for double and int points, a normal density, random
 * jitter and a seeded shuffle, entropy of category counts, and operations on three-component
 * vectors. Only a few build on each other: the distance methods take square roots of the squared
 * forms, MaxEntropy feeds an even split into Entropy, and Normalize divides by Norm.
 */
using System;
using System.Collections.Generic;

namespace SolsaTo
{
    public class MyMath
    {
        /// <summary>
        /// Joins the elements with single spaces and no trailing space; an empty array gives an
        /// empty string.
        /// </summary>
        private string ArrayToString(double[] myArray)
        {
            string msg = "";
            for (int i = 0; i < myArray.Length; i++)
            {
                if (i == 0)
                {
                    msg = myArray[i].ToString();
                }
                else
                {
                    msg += string.Format(" {0}", myArray[i]);
                }
            }
            return msg;
        }

        #region Post-doc Math

        #region Max Entropy Annealing

        /// <summary>
        /// Returns a uniform value in [-range/2, range/2); each call seeds a new Random from a
        /// fresh Guid's hash. Example: range 4 and NextDouble 0.75 give 3 - 2 = 1.
        /// </summary>
        public static double RandJitter(double range)
        {
            System.Guid g = Guid.NewGuid();
            Random rnd = new Random(g.GetHashCode());
            double halfRange = range / 2.0;
            return (rnd.NextDouble() * range) - halfRange;
        }

        /// <summary>
        /// Returns the probability of x given the parameters mean and standardDeviation.
        /// </summary>
        /// <param name="x">The value whose probability is evaluated.</param>
        /// <param name="mean">The mean of the distribution.</param>
        /// <param name="standardDeviation">The standard deviation of the distribution.</param>
        /// <returns>The probability of x occurring in the distribution.</returns>
        /// <exception cref="System.ArgumentException">standardDeviation must be positive</exception>
        public static double NormalPDF(double x, double mean, double standardDeviation)
        {
            if (standardDeviation <= 0.0)
            {
                throw new ArgumentException("Standard deviation must be positive", "standardDeviation");
            }

            // Example: x equal to the mean with deviation 1 gives b = 0 and a result of
            // 1/sqrt(2π), about 0.3989; being a density, the value exceeds 1 for small deviations.
            double a = 1 / (standardDeviation * Math.Sqrt(2 * Math.PI));
            double b = -.5 * Math.Pow((x - mean) / standardDeviation, 2);

            return a * Math.Exp(b);
        }


        #endregion Max Entropy Annealing

        #region Distances

        /// <summary>
        /// Loops over PtA's length, so PtB needs at least that many elements and any extra ones are
        /// ignored. Example: (1,2) and (4,6) give 9 + 16 = 25.
        /// </summary>
        public static double EucDistSqrd(double[] PtA, double[] PtB)
        {
            double sumI = 0;
            double temp = 0;

            for (int i = 0; i < PtA.Length; i++)
            {
                temp = PtA[i] - PtB[i];
                sumI = sumI + (temp * temp);
            }

            return sumI;
        }

        public static double EucDistSqrd(int[] PtA, int[] PtB)
        {
            double sumI = 0;
            double temp = 0;

            for (int i = 0; i < PtA.Length; i++)
            {
                temp = PtA[i] - PtB[i];
                sumI = sumI + (temp * temp);
            }

            return sumI;
        }

        /// <summary>
        /// The square root of the squared form, e.g. 5 for the points above.
        /// </summary>
        public static double EucDist(double[] PtA, double[] PtB)
        {
            return Math.Sqrt(EucDistSqrd(PtA, PtB));
        }

        public static double EucDist(int[] PtA, int[] PtB)
        {
            return Math.Sqrt(EucDistSqrd(PtA, PtB));
        }

        #endregion Distances
        #region Stats

        /// <summary>
        /// The same reference, both null included, is equal; a single null is not; otherwise
        /// lengths must match and each pair must be equal under T's default comparer.
        /// </summary>
        public static bool ArraysEqual<T>(T[] a1, T[] a2)
        {
            if (a1 == a2)
                return true;

            if (a1 == null || a2 == null)
                return false;

            if (a1.Length != a2.Length)
                return false;

            var comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < a1.Length; i++)
            {
                if (!comparer.Equals(a1[i], a2[i])) return false;
            }
            return true;
        }

        #endregion Stats

        #region Randomizer

        /// <summary>
        /// Fisher–Yates shuffle algorithm for randomizingn an integer list.
        /// </summary>
        /// <param name="Sequence"></param>
        /// <param name="seed"></param>
        public static int[] Shuffle(int[] Sequence, int seed)
        {
            // Shuffles in place and returns the same array; a given seed and input always produce
            // the same order.
            Random rng = new Random(seed);
            if (Sequence == null) throw new ArgumentNullException("Sequence");

            for (int i = 0; i < Sequence.Length - 1; i++)
            {
                // Drawing j from i to the end, i included, lets an element stay where it is so
                // every permutation is equally likely; the last position needs no swap.
                int j = rng.Next(i, Sequence.Length); // Don't select from the entire array on subsequent loops
                int temp = Sequence[i]; Sequence[i] = Sequence[j]; Sequence[j] = temp;
            }

            return Sequence;
        }

        #endregion

        #region Entropy

        /// <summary>
        /// Builds the most even split of total over nCat categories, then its entropy. Math.Round
        /// rounds halves to even: nCat 3 and total 10 give 10/3 → 3, then 7/2 = 3.5 → 4, then 3/1 →
        /// 3, so counts [3,4,3] and entropy about 1.089, near ln 3.
        /// </summary>
        public static double MaxEntropy(int nCat, int total)
        {
            int[] countsArray = new int[nCat];

            double denom = total;
            int nCatRemain = nCat;

            for (int i = 0; i < nCat; i++)
            {
                countsArray[i] = (int)Math.Round(denom / nCatRemain--);
                denom -= countsArray[i];
            }

            return MyMath.Entropy(countsArray, total);
        }

        /// <summary>
        /// Entropy in natural-log units of each count divided by total; zero counts are skipped,
        /// taking 0·log 0 as 0. Example: counts [1,1] with total 2 give ln 2, about 0.693.
        /// </summary>
        public static double Entropy(int[] countsArray, int total)
        {
            double enp = 0;
            int nCat = countsArray.Length;
            double[] q = new double[nCat];
            for (int i = 0; i < nCat; i++)
            {
                q[i] = (double)countsArray[i] / total;
                if (q[i] > 0)
                {
                    enp += -q[i] * Math.Log(q[i]);
                }
            }

            return enp;
        }

        #endregion

        #endregion

        #region Statistics

        /// <summary>
        /// These vector helpers use only the first three elements; a ref target must already hold
        /// three slots and is overwritten in place.
        /// </summary>
        public static void Subtract(double[] a, double[] b, ref double[] c)
        {
            c[0] = a[0] - b[0];
            c[1] = a[1] - b[1];
            c[2] = a[2] - b[2];
        }

        /// <summary>
        /// Vector norm
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double Norm(double[] x)
        {
            return (Math.Sqrt( x[0] * x[0] + x[1] * x[1] + x[2] * x[2]));
        }

        /// <summary>
        /// A zero vector has norm 0, so each component becomes NaN.
        /// </summary>
        public static void Normalize(ref double[] x)
        {
            double norm = MyMath.Norm(x);
            x[0] = x[0] / norm;
            x[1] = x[1] / norm;
            x[2] = x[2] / norm;
        }

        /// <summary>
        /// Example: x = (1,0,0) and y = (0,1,0) give z = (0,0,1); z must be a separate array from x
        /// and y, since z[0] is written before x[0] and y[0] are read again.
        /// </summary>
        public static void Cross(double[] x, double[] y, ref double[] z)
        {
            z[0] =  x[1] * y[2] - x[2] * y[1];
            z[1] =  x[2] * y[0] - x[0] * y[2];
            z[2] =  x[0] * y[1] - x[1] * y[0];
        }

        #endregion
    }
}
