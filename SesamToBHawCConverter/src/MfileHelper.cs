/*
 * Parses text cards from a Sesam M-file into numbers: node sizes from GNODE lines, matrix blocks
 * from cards with a given name, and load vectors from AMDLOAD cards. Nodes.ConvertCardToArray
 * splits each line. A header line is followed by a data line whose leading field gives a size or
 * count, and further lines are read until that many values are collected. Matrix blocks are
 * transposed to row-major before SparseSymmetricMatrix places them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using FEMFileHelper;
using Logger;

namespace SesamToBHawCConverter
{
    public static class MfileHelper
    {
        private static readonly log4net.ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Card fields are parsed as doubles, so node numbers are matched within this distance
        /// rather than by equality.
        /// </summary>
        private const double EpsilonTolerance = 0.1;

        /// <summary>
        /// Reads the whole file and takes the first GNODE line whose field 0 is within the
        /// tolerance of superelementNode. It returns that line's field 2 truncated to int. First
        /// throws if no line matches.
        /// </summary>
        public static int GetSuperElementSize(string sesamMfile, int superelementNode)
        {
            return ((int)File.ReadAllLines(sesamMfile)
                             .Where(line => line.Contains("GNODE"))
                             .ToList()
                             .Select(card => Nodes.ConvertCardToArray(card, 8))
                             .Where(x => Math.Abs(x[0] - superelementNode) < EpsilonTolerance)
                             .First()[2]);
        }

        /// <summary>
        /// Uses scientific form with eight decimals and at least two exponent digits, padded to 15
        /// characters. For example, 1234.5 becomes " 1.23450000E+03" and a negative value fills all
        /// 15. PadLeft never truncates, so a longer result widens its column.
        /// </summary>
        public static string FitInSiemensColumnFormat(double d)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0.00000000E+00}", d).PadLeft(15);
        }

        /// <summary>
        /// For each line starting with cardName, fields 2 and 3 of that line are the block indices.
        /// On the next line, field 0 encodes the block size and fields 1 to 3 are the first
        /// entries. Each later line adds four values until rows*cols are collected, and any surplus
        /// is dropped. The reader consumes these data lines itself, so they are never tested as
        /// headers.
        /// </summary>
        public static SparseSymmetricMatrix GetSparseMatrix(string sesamMfile, string cardName)
        {
            try
            {
                SparseSymmetricMatrix sparseMatrix = new SparseSymmetricMatrix();
                using (StreamReader reader = new StreamReader(sesamMfile))
                {
                    while (!reader.EndOfStream)
                    {
                        string cardLine = reader.ReadLine();
                        if (cardLine != null && cardLine.StartsWith(cardName))
                        {
                            double[] firstCardLine = Nodes.ConvertCardToArray(cardLine, 8);
                            int cardI = (int)firstCardLine[2];
                            int cardJ = (int)firstCardLine[3];

                            double[] firstMatrixLine = Nodes.ConvertCardToArray(reader.ReadLine(), 8);
                            Tuple<int, int> matrixDimension = GetMatrixDimension(firstMatrixLine[0]);
                            List<double> matrix = new List<double> { firstMatrixLine[1], firstMatrixLine[2], firstMatrixLine[3] };
                            while (matrix.Count < matrixDimension.Item1 * matrixDimension.Item2)
                            {
                                double[] entries = Nodes.ConvertCardToArray(reader.ReadLine(), 4);
                                matrix.AddRange(entries);
                            }

                            matrix = matrix.Take(matrixDimension.Item1 * matrixDimension.Item2).ToList();
                            List<double> transposedMatrix = TransposeK(matrix, matrixDimension); // because from sesam it is transposed

                            sparseMatrix.ListOfParts.Add(new SparseSymmetricMatrix.MatrixPart
                            {
                                I = cardI,
                                J = cardJ,
                                DimensionI = matrixDimension.Item1,
                                DimensionJ = matrixDimension.Item2,
                                Entries = transposedMatrix
                            });
                        }
                    }
                }
                return sparseMatrix;

            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), e);
                throw;
            }
        }

        /// <summary>
        /// Turns a list stored column by column (R = Item1 rows, C = Item2 columns) into row-major
        /// order. Output index r*C+c reads k[((r*C+c)*R + r) mod R*C], which equals k[c*R+r]. For
        /// R=2 and C=3 the result is k0,k2,k4,k1,k3,k5. The list length must equal R*C for this
        /// mapping to hold.
        /// </summary>
        public static List<double> TransposeK(List<double> k, Tuple<int, int> matrixDimension)
        {
            List<double> transposeK = new List<double>();
            for (int i = 0; i < k.Count; i++)
            {
                // i/n devide by length of row -> every kth vector element
                int jrow = i / matrixDimension.Item2;
                int imod = ((i * matrixDimension.Item1 + jrow) % k.Count);
                transposeK.Add(k[imod]);
            }
            return transposeK;
        }

        /// <summary>
        /// returns the matrixDimensionE, where i is the jth element of the column and j is the matrixDimensionR (height)
        /// </summary>
        public static Tuple<int, int> GetMatrixDimension(double coddof)
        {
            // Splits the integer part at 1000: 6006 gives (6, 6) and 12003 gives (12, 3).
            int matrixDimensionE = (int)coddof / 1000;
            int matrixDimensionR = (int)coddof - matrixDimensionE * 1000;
            return new Tuple<int, int>(matrixDimensionE, matrixDimensionR);
        }

        /// <summary>
        /// Extracts an assumes a wave buoy timeseries being the last element vector loaded
        /// </summary>
        public static int GetNumberOfTimeSteps(string sesamMfile)
        {
            try
            {
                // Reads field 3 of the last line containing AMDLOAD. The converter uses it as the
                // step count and looks up load vectors keyed 1 up to that number. Any failure,
                // including the absence of such a line, is logged and returns 0 instead of
                // throwing.
                return (int)Nodes.ConvertCardToArray(File.ReadAllLines(sesamMfile)
                                .Last(line => line.Contains("AMDLOAD")),
                                 8
                            )[3]; // NLOAD

            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), e);
                return 0;
            }

        }

        /// <summary>
        /// Each AMDLOAD line's field 3 is the key. The next line gives the value count n in field 1
        /// and the first two values, and lines of four values follow until n are read. For n = 7
        /// the count goes 2, 6, 10 and is then trimmed to 7. Cards that share a key are appended in
        /// file order.
        /// </summary>
        public static Dictionary<int, List<double>> GetLoadVector(string sesamMfile)
        {
            try
            {
                Dictionary<int, List<double>> vectors = new Dictionary<int, List<double>>();
                using (StreamReader reader = new StreamReader(sesamMfile))
                {
                    while (!reader.EndOfStream)
                    {
                        string cardLine = reader.ReadLine();
                        if (cardLine != null && cardLine.StartsWith("AMDLOAD"))
                        {
                            double[] firstCardLine = Nodes.ConvertCardToArray(cardLine, 8);
                            var vector = (int)firstCardLine[3];
                            
                            double[] nValuesCardLine = Nodes.ConvertCardToArray(reader.ReadLine(), 8);
                            double nValues = nValuesCardLine[1];
                            List<double> tmp = new List<double> { nValuesCardLine[2], nValuesCardLine[3] };
                            while (tmp.Count < nValues)
                            {
                                tmp.AddRange(Nodes.ConvertCardToArray(reader.ReadLine(), 4));
                            }
                            tmp = tmp.Take((int)nValues).ToList();
                            if (!vectors.ContainsKey(vector))
                            {
                                vectors[vector] = new List<double>();
                            }
                            vectors[vector].AddRange(tmp);
                        }
                    }
                }
                return vectors;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), e);
                throw;
            }
        }

    }
}
