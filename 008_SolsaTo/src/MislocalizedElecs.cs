/*
 * Pairs an array name with a list of electrode number pairs and formats them as one line of text.
 */
using System;
using System.Collections.Generic;

namespace SolsaTo
{
    public class MislocalizedElecs
    {
        public string ArrayName;
        public List<Tuple<int, int>> ElecPairs; // pair of numbers ***(1)-base***, smaller before larger number

        public MislocalizedElecs(string arrayName, List<Tuple<int, int>> elecPairs)
        {
            ArrayName = arrayName;
            ElecPairs = elecPairs;
        }

        public override string ToString()
        {
            // Pairs print in stored order, each followed by a space: name "A" with (1,2) and (3,4)
            // gives "A: 1-2 3-4 ".
            string mystr = ArrayName + ": ";
            foreach (Tuple<int, int> elecs in ElecPairs)
                mystr += string.Format("{0}-{1} ", elecs.Item1, elecs.Item2);
            return mystr;
        }
    }
}
