/*
 * Holds a named, described 3D point with a colour and a scale; the constructors fill the
 * coordinates and may replace the default colour (0, 255, 0) and scale 0.5.
 */
namespace SolsaTo
{
	public class LocationAnnotation
	{
		public string Name = "";
		public string Description = "";
		public double[] Coord = new double[3];
		public double[] ArrowEndPtCoord = new double[3]; // for quiverplots which need a 6-element Coord vector
		public double[] Rgb = { 0, 255, 0 };
		public double Scale = .5;

		public LocationAnnotation() { }

		public LocationAnnotation(string myName, string myDescription, double x, double y, double z)
		{
			Name = myName;
			Description = myDescription;
			// Field initializers give each instance its own arrays, so writing into them leaves
			// other annotations untouched.
			Coord[0] = x; Coord[1] = y; Coord[2] = z;
		}

		public LocationAnnotation(string myName, string myDescription, double x, double y, double z, double r, double g, double b, double myScale)
		{
			Name = myName;
			Description = myDescription;
			Coord[0] = x; Coord[1] = y; Coord[2] = z;
			Rgb[0] = r; Rgb[1] = g; Rgb[2] = b;
			Scale = myScale;
		}


	}
}
