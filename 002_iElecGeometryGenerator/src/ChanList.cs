/*
 * Groups an electrode group's channels into clusters and into named channel lists. For grids,
 * GetOlapClusters builds contact pairs, or single contacts paired with -1, using one of three
 * tiling routines. Each routine emits two index-aligned lists, pairs and cluster ids, built
 * through TryToAddChan, OddColCluster or Cluster1D, and may renumber clusters by centroid through
 * SortGridClusters. GetOlapClusters then keeps only the generated pairs that already appear in the
 * caller's channel list. Non-grid groups get consecutive blocks of 3 or 4 sized by
 * GetNumOverlapPairs. Separately, GetChanListClusters splits the montage's recorded channels into
 * ceil(count / MaxChansPerChanList) lists, by repeated seeded k-means for grids or contiguous runs
 * otherwise, and names each list through GetChanListName.
 */
using log4net;
using SolsaTo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace iElecGeometryGenerator
{
    /// <summary>
    /// Every member is static or const, so the methods share no state and pass everything through
    /// their parameters and return values.
    /// </summary>
    public class ChanList
    {
        /// <summary>
        /// GetChanListName appends this to Bipolar list names and _avgRefChanListSuffix to AvgRef
        /// list names.
        /// </summary>
        public const string _bipolarChanListSuffix = "Bi";
        public const string _avgRefChanListSuffix = "Av";

        //Chop up given grid into overlapping bipolar contact pairs. 
        //Try to make pairs land on electrode edges.
        //For each pair, record the ID of the other electrode in the pair.
        //Use existing grid clustering method to make the bipolar electrode pairs independent
        //in ChanLists.
        public static List<int> GetOlapClusters(ElecGroupInfo g, GridNeighborTypes nborType, bool bipolar, 
            ref List<int[]> chanList, ref List<string> fullChanNameList, ref List<string> displayChanNameList)
        {
            // chanList is replaced by a new list, while fullChanNameList and displayChanNameList
            // are cleared and refilled in place, so on a grid all three end up index-aligned with
            // the returned cluster ids.
            PSLog.iElecGeoGen.Debug("Running GetOlapClusters");

            List<int> clusts = new List<int>();

            // Only grids are retiled; for any other group chanList and both name lists come back
            // unchanged and only the ids are computed.
            if (g.IsGrid())
            {
                List<int[]> bipolarChanList = new List<int[]>();

                List<int> bipolarCB_clust = new List<int>();

                if (bipolar)
                {
                    if (nborType == GridNeighborTypes.RowsAndColumns)
                    {
                        bipolarChanList = BipolarGridRowAndColumnCluster(g, out bipolarCB_clust);
                    }
                    else
                    {
                        // Reached for Rows or Columns; any other value makes that method throw.
                        bipolarChanList = BipolarGridRowOrColumnCluster(g, out bipolarCB_clust, nborType);
                    }
                }
                else
                {
                    // Referential tiling yields entries {contact, -1}, so only channels stored in
                    // that same form in chanList will match below.
                    bipolarCB_clust = ReferentialGridCluster(g, out bipolarChanList);
                }

                // Copies are taken because the name lists are cleared next and then refilled from
                // these copies at the index where each pair was found.
                List<int[]> origChanList = new List<int[]>(chanList);
                List<string> origFullChanNameList = new List<string>(fullChanNameList);
                List<string> origDisplayChanNameList = new List<string>(displayChanNameList);

                fullChanNameList.Clear();
                displayChanNameList.Clear();

                chanList = new List<int[]>();

                //get new clust 
                int i = 0;
                // Generated order wins: a generated pair absent from the caller's list is dropped
                // along with its id, and a caller channel that was never generated is dropped too.
                // i advances for every generated pair, kept or not, so it stays aligned with
                // bipolarCB_clust.
                foreach (int[] bipolarPair in bipolarChanList)
                {
                    int foundIndex = -1;
                    // The match is order-sensitive, so {3, 2} does not match {2, 3}.
                    if (IntArrayInList(origChanList, bipolarPair, ref foundIndex))
                    {
                        chanList.Add(bipolarPair); //already in renamed opposite order
                        clusts.Add(bipolarCB_clust[i]);
                        fullChanNameList.Add(origFullChanNameList[foundIndex]);
                        displayChanNameList.Add(origDisplayChanNameList[foundIndex]);
                    }

                    i++;
                }
            }
            else
            {
                // Ids depend only on position, e.g. 7 channels give 0, 0, 0, 0, 1, 1, 1.
                clusts = Cluster1D(chanList);
            }

            return clusts;
        }

        /// <summary>
        /// Linear scan comparing element by element; on success foundIndex holds the first match's
        /// index, otherwise it stays -1 and false is returned, including for an empty list.
        /// </summary>
        public static bool IntArrayInList(List<int[]> arrayList, int[] intArray, ref int foundIndex)
        {
            bool arrayFound = false;
            foundIndex = -1;

            int i = 0;
            foreach (int[] s in arrayList)
            {
                if (s.SequenceEqual(intArray))
                {
                    foundIndex = i;
                    arrayFound = true;
                    break;
                }
                i++;
            }

            return arrayFound;
        }

        /// <summary>
        /// Tiles a grid with horizontal and vertical contact pairs in bands that alternate between
        /// one and two rows, and gives every step of the inner walk its own cluster id. A last row
        /// or column left over by the band walk is paired afterwards as a 1-D run.
        /// </summary>
        private static List<int[]> BipolarGridRowAndColumnCluster(ElecGroupInfo g, out List<int> clustIds)
        {
            PSLog.iElecGeoGen.Debug("Running BipolarGridRowAndColumnCluster");

            clustIds = new List<int>();
            List<int[]> outChanList = new List<int[]>();

            int nRow = g.Dimensions[0];
            int nCol = g.Dimensions[1];

            // A count of the form 3k + 1 lowers the band walk's bound by one, and the 1-D passes
            // after the loop then pair along that last row or column.
            if (g.Dimensions[0] % 3 == 1)
            {
                nRow -= 1;
            }

            if (g.Dimensions[1] % 3 == 1)
            {
                nCol -= 1;
            }

            // The first band is shifted; within each band triShifted starts from the band's flag
            // and flips at every step, so the step shapes alternate.
            bool triSetPatternShifted = true;
            int clustCt = 0;
            for (int i = 1; i < nRow; )
            {
                int j = 1;
                bool triShifted = triSetPatternShifted;

                // j is 1-based and bounded by the trimmed column count, but pairs reaching column
                // j + 1 or row i + 2 are still kept whenever TryToAddChan finds them inside the
                // full grid.
                while (j <= nCol)
                {
                    if (triShifted)
                    {
                        if (triSetPatternShifted)
                        {
                            // Shifted band, shifted step: the four edges of the 2x2 square whose
                            // top-left is (i, j), after which j skips past the square.
                            TryToAddChan(i, j, i, j + 1, g.Dimensions[0],
                                g.Dimensions[1], clustCt, ref clustIds, ref outChanList);
                            TryToAddChan(i + 1, j, i + 1, j + 1, g.Dimensions[0],
                                g.Dimensions[1], clustCt, ref clustIds, ref outChanList);

                            TryToAddChan(i, j, i + 1, j, g.Dimensions[0],
                                g.Dimensions[1], clustCt, ref clustIds, ref outChanList);
                            TryToAddChan(i, j + 1, i + 1, j + 1, g.Dimensions[0],
                                g.Dimensions[1], clustCt, ref clustIds, ref outChanList);
                            j += 2;
                        }
                        else
                        {
                            // Unshifted band, shifted step: the four edges meeting at contact (i +
                            // 1, j), one each above, below, left and right.
                            TryToAddChan(i, j, i + 1, j, g.Dimensions[0],
                                g.Dimensions[1], clustCt, ref clustIds, ref outChanList);
                            TryToAddChan(i + 1, j, i + 2, j, g.Dimensions[0],
                                g.Dimensions[1], clustCt, ref clustIds, ref outChanList);

                            TryToAddChan(i + 1, j - 1, i + 1, j, g.Dimensions[0],
                                g.Dimensions[1], clustCt, ref clustIds, ref outChanList);
                            TryToAddChan(i + 1, j, i + 1, j + 1, g.Dimensions[0],
                                g.Dimensions[1], clustCt, ref clustIds, ref outChanList);
                            j++;
                        }
                    }
                    else
                    {
                        if (triSetPatternShifted)
                        {
                            // Shifted band, unshifted step: five pairs, the two edges on each side
                            // of (i, j) in row i, the edge down from it, and the two edges on each
                            // side of (i + 1, j).
                            TryToAddChan(i, j - 1, i, j, g.Dimensions[0],
                                g.Dimensions[1], clustCt, ref clustIds, ref outChanList);
                            TryToAddChan(i, j, i, j + 1, g.Dimensions[0],
                                g.Dimensions[1], clustCt, ref clustIds, ref outChanList);

                            TryToAddChan(i, j, i + 1, j, g.Dimensions[0],
                                g.Dimensions[1], clustCt, ref clustIds, ref outChanList);
                            TryToAddChan(i + 1, j - 1, i + 1, j, g.Dimensions[0],
                                g.Dimensions[1], clustCt, ref clustIds, ref outChanList);

                            TryToAddChan(i + 1, j, i + 1, j + 1, g.Dimensions[0],
                                g.Dimensions[1], clustCt, ref clustIds, ref outChanList);
                            j++;
                        }
                        else
                        {
                            // Unshifted band, unshifted step: five pairs, the two verticals from
                            // row i down to row i + 1 at columns j and j + 1, the horizontal
                            // between them in row i + 1, and the two verticals from row i + 1 down
                            // to row i + 2.
                            TryToAddChan(i, j, i + 1, j, g.Dimensions[0],
                                g.Dimensions[1], clustCt, ref clustIds, ref outChanList);
                            TryToAddChan(i, j + 1, i + 1, j + 1, g.Dimensions[0],
                                g.Dimensions[1], clustCt, ref clustIds, ref outChanList);

                            TryToAddChan(i + 1, j, i + 1, j + 1, g.Dimensions[0],
                                g.Dimensions[1], clustCt, ref clustIds, ref outChanList);
                            TryToAddChan(i + 1, j, i + 2, j, g.Dimensions[0],
                                g.Dimensions[1], clustCt, ref clustIds, ref outChanList);
                            TryToAddChan(i + 1, j + 1, i + 2, j + 1, g.Dimensions[0],
                                g.Dimensions[1], clustCt, ref clustIds, ref outChanList);
                            j += 2;
                        }
                    }

                    triShifted = !triShifted;
                    // The id advances at every step even when no pair of that step fell inside the
                    // grid, so ids can skip values.
                    clustCt++;
                }

                // A shifted band steps one row and an unshifted band two, so two bands cover three
                // rows; with 7 rows the bound becomes 6 and i takes 1, 2, 4, 5.
                if (triSetPatternShifted)
                {
                    i += 1;
                }
                else
                {
                    i += 2;
                }
                triSetPatternShifted = !triSetPatternShifted;
            }
            
            //do last row
            if (g.Dimensions[0] % 3 == 1)
            {
                // n is the number of horizontal pairs in the last row. This block size can differ
                // from GetNumOverlapPairs: n = 6 gives 4 here, since 6 % 3 = 0 is not greater than
                // 6 % 4 = 2, but gives 3 there. With 7 columns, pairs 1 to 4 get clustCt and pairs
                // 5 to 6 get clustCt + 1.
                int n = g.Dimensions[1] - 1;
                int clustSize = 4;
                if (n % 4 != 0 && n % 3 > n % 4)
                {
                    clustSize = 3;
                }


                for (int i = 1; i < g.Dimensions[1]; i++)
                {   
                    TryToAddChan(g.Dimensions[0], i, g.Dimensions[0], i + 1, g.Dimensions[0], g.Dimensions[1],
                        clustCt + (int)Math.Floor((decimal)(i - 1) / clustSize), ref clustIds, ref outChanList);
                }
                // The last column's clusters follow the last row's.
                clustCt = clustIds[clustIds.Count - 1] + 1;
            }

            //do last col
            if (g.Dimensions[1] % 3 == 1)
            {
                // Vertical pairs down the last column for rows 1 to Dimensions[0] - 1, blocked the
                // same way; 4 rows give n = 3, clustSize stays 4, and all three pairs share one
                // id.
                int n = g.Dimensions[0] - 1;
                int clustSize = 4;
                if (n % 4 != 0 && n % 3 > n % 4)
                {
                    clustSize = 3;
                }

                for (int i = 1; i < g.Dimensions[0]; i++)
                {
                    // When the last row was paired too, clustCt already lies past its ids, so the
                    // two leftovers never share a cluster.
                    TryToAddChan(i, g.Dimensions[1], i + 1, g.Dimensions[1], g.Dimensions[0], g.Dimensions[1],
                        clustCt + (int)Math.Floor((decimal)(i - 1) / clustSize), ref clustIds, ref outChanList);
                }

                //Make independent groups out of the channel list by sorting the outChanList by clustIds.
                //Then restart the clustering to start at the left-top-most bipolar pair location.
                List<int> newclustIds = new List<int>();
                // Renumbering happens only in this branch; when the column count is not of the
                // form 3k + 1, pairs and ids return in generation order.
                List<int[]> sortedChanList = SortGridClusters(clustIds, outChanList, out newclustIds, g);
                clustIds = newclustIds;
                return sortedChanList;
            }

            return outChanList; 
        }
        
        /// <summary>
        /// Pairs contacts along one direction only. It treats each pair's first contact as a cell
        /// of a smaller grid, clusters that grid referentially or 1-D, then maps each cell back to
        /// its real contact pair.
        /// </summary>
        private static List<int[]> BipolarGridRowOrColumnCluster(ElecGroupInfo g,
            out List<int> clustIds, GridNeighborTypes nborType)
        {
            PSLog.iElecGeoGen.Debug("Running BipolarGridRowOrColumnCluster");

            int nRow = g.Dimensions[0];
            int nCol = g.Dimensions[1];

            // With Rows, each row has one fewer pair than columns; Columns is the same with rows
            // and columns swapped.
            if (nborType == GridNeighborTypes.Rows)
            {
                nCol -= 1;
            }
            else if(nborType == GridNeighborTypes.Columns)
            {
                nRow -= 1;
            }
            else
            {
                throw new Exception("BipolrRowOrColumnCluster only supports row or column pairs (not both)");
            }

            // Cell k of pairGrid in row-major order stands for the k-th pair start; spacing, type
            // and list size come from g.
            ElecGroupInfo pairGrid = new ElecGroupInfo(nRow, nCol, g.SpacingMm, g.Type, g.MaxChansPerChanList);

            List<int[]> origChanList = new List<int[]>();
            // A pair grid of one row or one column takes the 1-D referential path, whose count
            // comes from pairGrid's electrodes.
            if (nRow == 1 ||nCol == 1)
            {
                origChanList = Cluster1D(pairGrid, out clustIds, false);
            }
            else
            {
                clustIds = ReferentialGridCluster(pairGrid, out origChanList);
            }
            
            // Maps a 1-based row-major cell number of pairGrid to its real pair in g. Example: a
            // 4x5 grid with Rows gives a 4x4 pairGrid, and cell 6 is i = 1, j = 1, so start = 5 *
            // 1 + 1 + 1 = 7 and the pair is {7, 8}.
            Dictionary<int,int[]> bipolarPairs = new Dictionary<int, int[]>();
            int start = 0;
            int clustCt = 0;
            for (int i = 0; i < nRow; i++)
            {
                for (int j = 0; j < nCol; j++)
                {
                    start = g.Dimensions[1] * i + j + 1;
                    clustCt++;
                    if (nborType == GridNeighborTypes.Rows)
                    {
                        bipolarPairs.Add(clustCt, new int[] { start, start + 1 });
                    }else
                    {
                        // The partner is the contact one full row below.
                        bipolarPairs.Add(clustCt,  new int[] { start, start + g.Dimensions[1] });
                    }
                }
            }

            List<int[]> outChanList = new List<int[]>();
            // Each referential entry is {cell, -1}; only the cell number is used to fetch the
            // pair, so the referential order and ids carry over unchanged.
            foreach(int[] pair in origChanList)
            {
                outChanList.Add(bipolarPairs[pair[0]]);
            }

            //sort clusters to make first electrode top-left-most
            List<int> newClustIds = new List<int>();
            // Centroids are computed on g, not pairGrid, because the pairs now hold real contact
            // ids.
            outChanList = SortGridClusters(clustIds, outChanList, out newClustIds, g);
            clustIds = new List<int>(newClustIds); //reassign input list

            return outChanList;
        }

        /// <summary>
        /// Both modes cut the sequence into consecutive, non-shared blocks of the size
        /// GetNumOverlapPairs picks. Bipolar takes the pairs DeriveNeighbors leaves in g.Neighbors;
        /// referential numbers the electrodes 1..n with -1 as the empty second contact.
        /// </summary>
        public static List<int[]> Cluster1D(ElecGroupInfo g, out List<int> clustIds, bool bipolar)
        {
            List<int[]> outChanList = new List<int[]>();
            clustIds = new List<int>();

            if (bipolar)
            {
                g.DeriveNeighbors();
                int nPairs = g.Neighbors.Count();
                int clustSize = GetNumOverlapPairs(nPairs);
                for(int i = 0; i < nPairs; i++)
                {
                    outChanList.Add(g.Neighbors[i]);
                    // Integer division turns positions into block ids; 5 pairs give block size 3
                    // and ids 0, 0, 0, 1, 1.
                    clustIds.Add(i / clustSize);
                }
            }
            else
            {
                int nElecs = g.Electrodes.Count;
                int clustSize = GetNumOverlapPairs(nElecs);
                for(int i = 0; i < nElecs; i++)
                {
                    outChanList.Add(new int[] { i + 1, -1 });
                    clustIds.Add(i / clustSize);
                }
            }

            return outChanList;
        }
        
        /// <summary>
        /// Reads only the count of chanList, never its contents; an empty list gives an empty
        /// result.
        /// </summary>
        public static List<int> Cluster1D(List<int[]> chanList)
        {
            List<int> clustIds = new List<int>();

            int nChans = chanList.Count;

            //Cluster in sets of 3 or 4 with 1-overlap
            int clustSize = GetNumOverlapPairs(nChans);            
            for (int i = 0; i < nChans; i++)
            {
                //assign id
                clustIds.Add(i / clustSize);
            }

            return clustIds;
        }
        
        /// <summary>
        /// Rows and columns are 1-based. A pair is added only when both contacts pass the upper
        /// bounds (there is no check against 1), and the id and the pair are appended together so
        /// clustIds and outChanList stay index-aligned.
        /// </summary>
        private static void TryToAddChan(int row1, int col1, int row2, int col2,
            int nRow, int nCol, int clustCt, ref List<int> clustIds, ref List<int[]> outChanList)
        {
            if (row1 <= nRow && row2 <= nRow && col1 <= nCol && col2 <= nCol)
            {
                clustIds.Add(clustCt);
                // Row-major contact id: in an 8-column grid, (2, 3) becomes (2 - 1) * 8 + 3 = 11.
                int contact1 = ((row1 - 1) * nCol) + col1;
                int contact2 = ((row2 - 1) * nCol) + col2;
                outChanList.Add(new int[] { contact1, contact2 });
            }
        }

        /// <summary>
        /// Renumbers clusters in the order ChanCluster's comparison gives their centroids, and
        /// regroups the pairs so each cluster's pairs sit together with ids 0, 1, 2 and so on.
        /// </summary>
        private static List<int[]> SortGridClusters(List<int> clustIds, List<int[]> outChanList,
            out List<int> sortedClustIds, ElecGroupInfo g)
        {
            // The cluster count is taken from the last id, so the largest id must come last.
            int numClusts = clustIds[clustIds.Count - 1] + 1;
            
            //Calculte the centroid for each clust
            double[][] clustCentroids = new double[numClusts][];

            for (int i = 0; i < numClusts; i++)
            {
                clustCentroids[i] = new double[2] { 0, 0 };
                int n = 0;
                // The centroid is the mean row and column over both contacts of every pair in
                // cluster i, hence the division by 2n; every cluster rescans all ids.
                for (int j = 0; j < clustIds.Count; j++)
                {
                    if (clustIds[j] == i)
                    {
                        for (int k = 0; k < 2; k++)
                        {
                            int[] rc = g.RowAndColFromId(outChanList[j][k]);
                            clustCentroids[i][0] += rc[0];
                            clustCentroids[i][1] += rc[1];
                        }

                        n++;
                    }
                }

                clustCentroids[i][0] = clustCentroids[i][0] / (2 * n);
                clustCentroids[i][1] = clustCentroids[i][1] / (2 * n);
            }

            //sort clustCentroids by y then x
            int[] outClustIds = new int[numClusts];
            for (int i = 0; i < numClusts; i++)
            {
                outClustIds[i] = i;
            }

            ChanCluster[] clusters = new ChanCluster[numClusts];
            for (int i = 0; i < numClusts; i++)
            {
                clusters[i] = new ChanCluster(i, clustCentroids[i][0], clustCentroids[i][1], true);
            }

            // Array.Sort(keys, items) moves outClustIds along with the clusters, so it ends up
            // listing old ids in sorted centroid order.
            Array.Sort(clusters, outClustIds);

            sortedClustIds = new List<int>();
            List<int[]> sortedChans = new List<int[]>();
            int j0 = 0;
            // Old ids are visited in sorted order and renumbered by j0, which advances once per
            // cluster; pairs inside a cluster keep their original relative order.
            foreach (int i in outClustIds)
            {

                for (int j = 0; j < clustIds.Count; j++)
                {
                    if (clustIds[j] == i)
                    {
                        sortedClustIds.Add(j0);
                        sortedChans.Add(outChanList[j]);
                    }
                }

                j0++;
            }

            return sortedChans;
        }

        /// <summary>
        /// Sorts the caller's list in place. Consecutive ids are collapsed into ranges, so
        /// 1,2,3,5,7,8 with bipolar gives "&lt;base&gt;1-3,5,7-8Bi". Any reference other than Bipolar or
        /// AvgRef adds no suffix.
        /// </summary>
        public static string GetChanListName(string chanListBaseName, List<int> elecIds, Reference refType)
        {
            string chanListName = chanListBaseName;
            elecIds.Sort();

            // repeat is true while inside a run of consecutive ids; the run is closed with "-" and
            // its last id only when a gap appears. Duplicates break a run, so 3, 4, 4 gives
            // "3-4,4".
            bool repeat = false;
            for (int i = 0; i < elecIds.Count; i++)
            {
                if (i == 0)
                {
                    chanListName += elecIds[i].ToString();
                }
                //if the elec ID is one greater than the last one, skip it, because we are grouping in a range
                else if (elecIds[i] == 1 + elecIds[i - 1])
                {
                    repeat = true;
                }
                else if(repeat)
                {
                    chanListName += "-" + elecIds[i - 1].ToString() + "," + elecIds[i].ToString();
                    repeat = false;
                }
                else
                {
                    chanListName += "," + elecIds[i].ToString();
                }
            }

            // Closes a run that reaches the end of the list; an empty list leaves only the base
            // name and suffix.
            if (repeat)
            {
                chanListName += "-" + elecIds[elecIds.Count - 1].ToString();
            }

            if (refType == Reference.Bipolar)
            {
                chanListName += _bipolarChanListSuffix;
            }
            else if (refType == Reference.AvgRef)
            {
                chanListName += _avgRefChanListSuffix;
            }

            return chanListName;
        }

        /// <summary>
        /// Returns channel lists keyed by their generated names. Only g's channels for refType
        /// whose ChanName appears in inMntgChanNames take part, in the order g.GetChanNames gives
        /// them.
        /// </summary>
        public static Dictionary<string, List<Chan>> GetChanListClusters(ElecGroupInfo g, 
            GridNeighborTypes nborType, Reference refType, List<string> inMntgChanNames)
        {
            PSLog.iElecGeoGen.Debug("Running GetChanListClusters");

            //make a list of all Chans that are in the montage and recorded
            List<Chan> inMntgRecdChans = new List<Chan>();
            foreach (var c in g.GetChanNames(refType))
            {
                if (inMntgChanNames.Contains(c.ChanName))
                {
                    inMntgRecdChans.Add(c);
                }
            }



            Dictionary<string, List<Chan>> chanListClusts = new Dictionary<string, List<Chan>>();

            int chansToCluster = inMntgRecdChans.Count;
            // Ceiling of channels over the per-list maximum, e.g. 10 channels with a maximum of 4
            // give 3 lists.
            int nChanLists = (int)Math.Ceiling((double)chansToCluster / g.MaxChansPerChanList);

            if (g.IsGrid())
            {
                // Grid lists group channels by position, so they need not be contiguous or equal
                // in size.
                chanListClusts = KmeansChanLists(inMntgRecdChans, nChanLists);
            }
            else
            {
                //1-d group (also chans in each chanlist will be contiguous)
                int currElec = 0;
                for (int i = 0; i < nChanLists; i++)
                {
                    // Each list takes the ceiling of remaining channels over remaining lists, so
                    // sizes differ by at most one with larger lists first: 10 channels in 3 lists
                    // give 4, 3, 3. With no channels there are no lists.
                    int nChansInClust = (int)Math.Ceiling(((double)chansToCluster - currElec) / (nChanLists - i));
                    List<Chan> outChanList = new List<Chan>();


                    for (int j = 0; j < nChansInClust; j++)
                    {
                        outChanList.Add(inMntgRecdChans[currElec]);
                        currElec++;
                    }

                    //assign out variable
                    chanListClusts.Add("ChanList" + i.ToString(), outChanList);
                }
            }

            //rename ChanLists to be meaningful
            Dictionary<string, List<Chan>> namedChanListClusts = new Dictionary<string, List<Chan>>();
            int elecListLength = 1;
            // Bipolar channels add both contact ids to the name, others only the first; an id
            // already collected is not added again.
            if (refType == Reference.Bipolar)
            {
                elecListLength = 2;
            }

            foreach (string key in chanListClusts.Keys)
            {
                List<int> newElecIds = new List<int>();
                foreach (Chan chn in chanListClusts[key])
                {
                    for(int i = 0; i < elecListLength; i++)
                    {
                        if (!newElecIds.Contains(chn.ContactIds[i]))
                        {
                            newElecIds.Add(chn.ContactIds[i]);
                        }
                    }
                }

                string chanListName = ChanList.GetChanListName(g.Name, newElecIds, refType); 

                // Dictionary.Add throws if two lists produce the same name.
                namedChanListClusts.Add(chanListName, chanListClusts[key]);
            }

            return namedChanListClusts;
        }       

        /// <summary>
        /// Runs k-means 1000 times on the channel coordinates with consecutive seeds, keeps the
        /// best run, then orders its clusters through ChanCluster's comparison of their centroids.
        /// Keys keep the k-means cluster index, "ChanList" + j, not the sorted position.
        /// </summary>
        private static Dictionary<string, List<Chan>> KmeansChanLists(List<Chan> recordedChans, int nClusters)
        {
            Dictionary<string, List<Chan>> outChanListClusts = new Dictionary<string, List<Chan>>();

            //For grid, use K-means to generate ChanList Clusters
            int nChans = recordedChans.Count();
            double[][] recChanCoords = new double[nChans][];
            for (int i = 0; i < nChans; i++)
            {
                recChanCoords[i] = recordedChans[i].XyCoord;
            }

            //don't allow more clusters than points, clusts will be empty
            if (nClusters > nChans)
            {
                // Capping at the point count lets every cluster have at least one channel
                // available.
                nClusters = nChans;
            }

            int[] optClustIds = new int[nChans]; //output of best Kmeans cluster
            double[][] outOptCentroids = null;
            double optClustScore = -1;
            int[] tempInitClustIds = new int[nChans];
            double optFit = -1;
            // The fixed start makes the search repeatable; the increment comes before each call,
            // so runs use seeds 1829477017 through 1829478016.
            int seed = 1829477016;
            bool foundSol = false;
            //for up to every possibile assignment of init clust IDs
            double nClustSets = MyMath.MaxEntropy(nClusters, nChans);
            double[][] outCentroids = new double[nClusters][];

            for (int i = 0; i < 1000; i++)
            {
                //increment seed in deterministic way each time through loop
                //(to get different init clusts per loop)
                seed++;

                //k-means++ can fail on a grid by not returning any 
                //centroid ids for one centroid when nClusters equals nPoints,
                //so mitigated by a try/catch here
                try
                {
                    // When Cluster throws, the seed is skipped unscored, so a failed seed can
                    // never be taken as the best.
                    tempInitClustIds = Kmeans.Cluster(recChanCoords, nClusters, seed, ref outCentroids, true);
                }
                catch (Exception ex)
                {
                    Nothing.NoOp(ex);
                    continue;
                }

                double newClustScore = GetClustScore(tempInitClustIds, nClusters);
                double newFit = Kmeans.GetCentroidFit(outCentroids, tempInitClustIds, recChanCoords);
                // A run replaces the best only when its score is strictly higher and, after the
                // first accepted run, its fit is also strictly lower; improving just one of the
                // two is not enough.
                if ((newClustScore > optClustScore))
                {
                    if ((optFit < 0) || (newFit < optFit))
                    { 
                        //if cluster is best we've seen, save it
                        Array.Copy(tempInitClustIds, optClustIds, nChans);
                        // Copied so that later runs, which reuse outCentroids by ref, cannot
                        // change the saved best.
                        outOptCentroids = CopyJaggedArray(outCentroids);
                        optClustScore = newClustScore;
                        optFit = newFit;

                        foundSol = true;
                    }
                }
            }

            // No run was accepted, so there are no ids or centroids to build lists from.
            if (!foundSol)
            {
                throw new Exception("Unable to cluster group into ChannelLists.");
            }

            int[] outCentroidIds = new int[nClusters];
            for (int i = 0; i < nClusters; i++)
            {
                outCentroidIds[i] = i;
            }
            //store clusters and thier coords in a single array
            var chanClusters = new ChanCluster[nClusters];
            for (int i = 0; i < nClusters; i++)
            {
                chanClusters[i] = new ChanCluster(i, outOptCentroids[i][0], outOptCentroids[i][1], false);
            }
            //sort clusters based on angle then R-dist to center
            Array.Sort(chanClusters, outCentroidIds);

            List<int> returnedClustIds = new List<int>();
            // Each centroid gets an entry even if no channel was assigned to it, in which case its
            // list is empty.
            foreach (int j in outCentroidIds)
            {
                List<Chan> newChanList = new List<Chan>();
                for (int i = 0; i < nChans; i++)
                {
                    if (optClustIds[i] == j)
                    {
                        returnedClustIds.Add(j);
                        newChanList.Add(recordedChans[i]);
                        
                    }
                }
                outChanListClusts.Add("ChanList" + j.ToString(), newChanList);
            }


            return outChanListClusts;
        }

        //Iterate through electrodes, binned them into contigious sets of 2 X 2
        public static List<int> ReferentialGridCluster(ElecGroupInfo g, out List<int[]> outChanList)
        {
            // Output entries are {contact, -1}, and the returned ids are index-aligned with
            // outChanList. The layout depends on whether the row and column counts are even or
            // odd.
            PSLog.iElecGeoGen.Debug("Running ReferentialGridCluster");

            int nElecs = g.Electrodes.Count;
            List<int> clustIds = new List<int>();
            outChanList = new List<int[]>();
           // ways to cluster: into squares for even,row/col pairs for even,
            //              into row/col pairs for odd.  
            //Both odd will need to be fed thru another optimization
            int clust = 0; //keep track of cluster ids
            if ((g.Dimensions[0] % 2 == 0)) //ith even rows
            {
                if (g.Dimensions[1] % 2 == 0) //jth even cols
                {
                    // Even rows and even columns tile into 2x2 blocks with ids rising left to
                    // right, then down; in a 4x4 grid the block at i = 0, j = 2 starts at contact
                    // 3 and holds 3, 4, 7, 8 as id 1.
                    for (int i = 0; i < g.Dimensions[0]; i = i + 2)
                    {
                        for (int j = 0; j < g.Dimensions[1]; j = j + 2)
                        {

                            int start = 1 + j + i * (g.Dimensions[1]);
                            //add square of 4 chans to chanList
                            //assign incrementing cluster ids to each, start at 1 because FE
                            //assumes chans start at 1 (for GA1 atleast), and it makes numbering of
                            //clusters intutive
                            for (int k = 0; k < 2; k++)
                            {
                                for (int l = 0; l < 2; l++)
                                {
                                    int[] pair = new int[] { start + l + k * (g.Dimensions[1]), -1 };
                                    {
                                        outChanList.Add(pair);
                                        clustIds.Add(clust);
                                    }
                                }
                            }


                            clust++;
                        }
                    }
                }else //add even rows and assign to empty ones on odd col
                {

                    // Even rows with odd columns are handled by OddColCluster alone.
                    outChanList = OddColCluster(g, out clustIds, out clust);
                }

            }
            else if (g.Dimensions[1] % 2 == 0)//jth even cols
            {
                //skip even rows(cant have grouping 0.5 above 1 or 0.5 below end)
                for (int j = 0; j < g.Dimensions[1]; j = j + 2)
                {
                    // Odd rows with even columns: each two-column strip, leftmost first, is walked
                    // downward in 2x2 blocks until three rows remain.
                    int i = 0;
                    while (i < g.Dimensions[0])
                    {

                        int start = 1 + j + i * (g.Dimensions[1]);



                        //if we are at the odd bin, and their are 3 rows left, allocate a 2X3
                        //square, which overlaps previous and next sets
                        if ((g.Dimensions[0] - i == 3))
                        {
                            // The last three rows of a strip give six contacts split into two
                            // clusters of three. Example, 5 rows and 2 columns: 1, 2, 3, 4 get id
                            // 0, then 5, 6, 7 get id 1 and 8, 9, 10 get id 2.
                            for (int k = 0; k < 2; k++)
                            {
                                for (int l = 0; l < 3; l++)
                                {
                                    for (int m = 0; m < 2; m++)
                                    {
                                        //make sure we dont repeat channels, double clusters
                                        //add last 2X3 group
                                        int[] pair = new int[] { start + m + l * (g.Dimensions[1]), -1 };
                                        // l is the row and m the column; k = 0 emits the top pair
                                        // and the first middle contact (l + m <= 1), k = 1 the
                                        // other three, so each contact is emitted once.
                                        if (l + m > 1 && k == 1)
                                        {
                                            outChanList.Add(pair);
                                            clustIds.Add(clust + 1);
                                        }
                                        //add earlier bins
                                        else if (l + m <= 1 && k == 0)
                                        {
                                            outChanList.Add(pair);
                                            clustIds.Add(clust);
                                        }



                                    }

                                }

                            }
                            //have to increment clust because it is started at top
                            clust = clust + 2;
                            // These three rows used up two ids, and the jump of three ends this
                            // strip's walk.
                            i = i + 3;

                        }
                        else//add regular 2x2
                        {
                            for (int k = 0; k < 2; k++)
                            {
                                for (int l = 0; l < 2; l++)
                                {
                                    int[] pair = new int[] { start + l + k * (g.Dimensions[1]), -1 };
                                    outChanList.Add(pair);
                                    clustIds.Add(clust);
                                }
                            }


                            clust++;
                            i = i + 2;//skip odd rows(this skips grids that do not split up evenly,such as
                                      //nrow%2=1 and ncol%3=1 (4 cols, 3 rows)
                        }
                    }


                }

            }else //add jth rows
            {
                //do initial row cluster
                outChanList = OddColCluster(g, out clustIds, out clust);
                //add vertical overlap col
                int nColumn = g.Dimensions[1];
                // Both odd: OddColCluster covers all rows but the last, then the last row is
                // appended as 1-D blocks continuing from clust. For 3x5, OddColCluster gives 1, 2,
                // 6, 7 id 0, then 3, 4, 8 id 1 and 5, 9, 10 id 2; the last row starts at 11, and
                // GetNumOverlapPairs(5) = 3 gives 11, 12, 13 id 3 and 14, 15 id 4.
                int nRows = g.Dimensions[0];
                int lastRowStart = 1 + (nRows - 1) * (nColumn);
                int clustSize = GetNumOverlapPairs(nColumn);
                for(int i = 0; i < nColumn; i++)
                {
                    outChanList.Add(new int[] { lastRowStart + i, -1 });
                    clustIds.Add(clust + i / clustSize);
                }
            }
            return clustIds;
        }
        /// <summary>
        /// Walks pairs of rows left to right in 2x2 blocks until three columns remain; those become
        /// a 2x3 block split into two clusters of three. clustCt returns the next unused id, so
        /// callers can continue numbering from it.
        /// </summary>
        private static List<int[]> OddColCluster(ElecGroupInfo g, out List<int> clustIds, out int clustCt)
        {
            clustIds = new List<int>();
            List<int[]> outChanList = new List<int[]>();
            clustCt = 0;
            int numColumns = g.Dimensions[1];
            // A trailing odd row is left out here.
            int evenRows = g.Dimensions[0] - (g.Dimensions[0] % 2);
            //skip even rows(cant have grouping 0.5 above 1 or 0.5 below end)
            for (int i = 0; i < evenRows; i = i + 2)
            {
                int j = 0;
                while (j < numColumns)
                {

                    int start = 1 + j + i * (numColumns);



                    //if we are at the odd bin, and their are 3 columns left, allocate a 2X3
                    //square, which overlaps previous and next sets
                    if ((numColumns - j == 3))
                    {
                        for (int k = 0; k < 2; k++)
                        {
                            for (int l = 0; l < 2; l++)
                            {
                                for (int m = 0; m < 3; m++)
                                {
                                    //make sure we dont repeat channels, double clusters
                                    //add last 2X3 group
                                    int[] pair = new int[] { start + m + l * numColumns, -1 };
                                    // Here l is the row and m the column: k = 0 emits the first
                                    // two top contacts and the first bottom one, k = 1 the other
                                    // three.
                                    if (l + m > 1 && k == 1)
                                    {
                                        outChanList.Add(pair);
                                        clustIds.Add(clustCt + 1);
                                    }
                                    //add earlier bins
                                    else if (l + m <= 1 && k == 0)
                                    {
                                        outChanList.Add(pair);
                                        clustIds.Add(clustCt);
                                    }



                                }

                            }

                        }
                        //have to increment clust because it is started at top
                        clustCt = clustCt + 2;
                        // The 2x3 block used up two ids, and the jump of three ends the row pair.
                        j = j + 3;


                    }
                    else//add regular 2x2
                    {
                        for (int k = 0; k < 2; k++)
                        {
                            for (int l = 0; l < 2; l++)
                            {
                                int[] pair = new int[] { start + l + k * (numColumns), -1 };
                                outChanList.Add(pair);
                                clustIds.Add(clustCt);
                            }
                        }


                        clustCt = clustCt + 1;
                        j = j + 2;
                    }
                }
            }
            return outChanList;
        }

        /// <summary>
        /// Picks a block size of 4 or 3 for consecutive splitting. An exact fit wins, 4 first;
        /// otherwise the size with the larger remainder wins, so the short last block is as full as
        /// possible. 5 gives 3 (blocks 3, 2), 7 gives 4 (blocks 4, 3), and 0 gives 4.
        /// </summary>
        public static int GetNumOverlapPairs(int nChans)
        {
            int remainderBy4 = nChans % 4;
            int remainderBy3 = nChans % 3;
            if (remainderBy4 == 0)
            {
                return 4;
            }
            else if (remainderBy3 == 0)
            {
                return 3;
            }
            else if (remainderBy4 > remainderBy3)
            {
                return 4;
            }
            else
            {
                return 3;
            }
        }

        /// <summary>
        /// Copies row by row, keeping each row's own length, so no row of the result shares storage
        /// with the source.
        /// </summary>
        private static double[][] CopyJaggedArray(double[][] source)
        {
            int centroidCt = source.Length;//rows
            double[][] outArray = new double[centroidCt][];
            for (int i = 0; i < centroidCt; i++)
            {
                double[] currRow = source[i];
                int currRowLen = currRow.Length;//cols in each row
                double[] newRow = new double[currRowLen];
                Array.Copy(currRow, newRow, currRowLen);
                outArray[i] = newRow;
            }

            return outArray;
        }

        private static double GetClustScore(int[] clustIds, int nClusters)
        {
            // Counts how many points fell in each cluster and scores those counts with
            // MyMath.Entropy; every id must lie in 0..nClusters - 1.
            int[] clustAssignmentCt = new int[nClusters];
            int len = clustIds.Length;
            //fill with zeros
            for (int i = 0; i < nClusters; i++)
            {
                clustAssignmentCt[i] = 0;
            }

            for (int i = 0; i < len; i++)
            {
                clustAssignmentCt[clustIds[i]]++;
            }

            return MyMath.Entropy(clustAssignmentCt, len);
        }

    }
}
