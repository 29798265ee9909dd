/*
 * Stores a name, an x, y, z position and r, g, b values in three-element arrays, which only the
 * seven-argument constructor fills.
 */
using System;

namespace SolsaTo
{
    public class ElecTarg
    {
        String Name = "";
        double[] Coord = new double[3];
        double[] Rgb = new double[3];
        /// <summary>
        /// The parameterless constructor leaves Name empty and both arrays filled with zeros.
        /// </summary>
        public ElecTarg(){}
        public ElecTarg(String myName,  double x, double y, double z,
                        double r, double g, double b)
        {
            Name = myName;
            Coord[0] = x;
            Coord[1] = y;
            Coord[2] = z;
            Rgb[0] = r;
            Rgb[1] = g;
            Rgb[2] = b;
        }
    }

}
