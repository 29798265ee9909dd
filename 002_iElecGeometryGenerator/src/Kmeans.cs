using System;
using System.Linq;

namespace iElecGeometryGenerator
{
    /// <summary>
    /// k-means clustering of points by Lloyd's iterations, seeded at random or by k-means++.
    /// </summary>
    public static class Kmeans
    {
        /// <summary>
        /// Splits data into nClusters clusters and returns each point's cluster id (0 ..
        /// nClusters-1) with the centroids. The same seed gives the same result. Throws when a
        /// cluster is left with no point, e.g. when k-means++ has to seed on a repeated point.
        /// </summary>
        public static int[] Cluster(double[][] data, int nClusters, int seed, ref double[][] centroids, bool kmeansPlusPlus)
        {
            var rand = new Random(seed);
            double[][] cents = new double[nClusters][];
            centroids = cents;
            for (int c = 0; c < nClusters; c++)
            {
                int pick = rand.Next(data.Length);
                if (kmeansPlusPlus && c > 0)
                {
                    // a point is picked with a chance in proportion to its squared distance to the
                    // nearest centroid so far
                    double[] dist2 = data.Select(p => cents.Take(c).Min(centroid => Dist2(p, centroid))).ToArray();
                    double r = rand.NextDouble() * dist2.Sum();
                    for (pick = 0; pick < data.Length - 1 && (r -= dist2[pick]) > 0; pick++) { }
                }
                cents[c] = (double[])data[pick].Clone();
            }

            int[] clustIds = null;
            for (int iter = 0; iter < 100; iter++)
            {
                int[] newClustIds = data.Select(p => Enumerable.Range(0, nClusters).OrderBy(c => Dist2(p, cents[c])).First()).ToArray();
                if (clustIds != null && newClustIds.SequenceEqual(clustIds))
                    break;
                clustIds = newClustIds;
                for (int c = 0; c < nClusters; c++)
                {
                    double[][] members = data.Where((p, i) => clustIds[i] == c).ToArray();
                    if (members.Length == 0)
                        throw new Exception("k-means cluster " + c + " has no points.");
                    cents[c] = Enumerable.Range(0, members[0].Length).Select(d => members.Average(p => p[d])).ToArray();
                }
            }
            return clustIds;
        }

        /// <summary>
        /// The sum of the squared distances of the points to their cluster's centroid: the smaller,
        /// the tighter the clusters.
        /// </summary>
        public static double GetCentroidFit(double[][] centroids, int[] clustIds, double[][] data)
        {
            double fit = 0;
            for (int i = 0; i < data.Length; i++)
                fit += Dist2(data[i], centroids[clustIds[i]]);
            return fit;
        }

        static double Dist2(double[] a, double[] b)
        {
            return a.Zip(b, (x, y) => (x - y) * (x - y)).Sum();
        }
    }
}
