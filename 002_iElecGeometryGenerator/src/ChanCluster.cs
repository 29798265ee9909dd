/*
 * Represents a channel cluster by id and grid position, optionally floored, and orders clusters by
 * row first, then by column, so sorting walks the grid row by row.
 */
using System;
using SolsaTo;

namespace iElecGeometryGenerator
{
	class ChanCluster : IComparable<ChanCluster>
	{
		public int CompareTo(ChanCluster otherClust) {
			if (otherClust == null)
				return -1;

			if (otherClust.row > this.row)
				return -1;

			if (otherClust.row < this.row)
				return 1;

			if (this.col > otherClust.col)
				return 1;

			if (this.col < otherClust.col)
				return -1;

			return 0;
		}

		private int clustId;
		private double row = -1.0;
		private double col = -1.0;

		public ChanCluster(int myClustId, double myRow, double myCol, bool roundDown) {
			clustId = myClustId;
			// With roundDown set, a row of 2.7 and a column of 4.2 are stored as row 2 and column
			// 4.
			if (roundDown) {
				row = Math.Floor(myRow);
				col = Math.Floor(myCol);
			} else {
				row = myRow;
				col = myCol;
			}
		}
	}
}
