/*
 * Holds a symmetric matrix as a list of dense blocks and expands them into one square array.
 * MfileHelper.GetSparseMatrix adds the blocks to ListOfParts. FillFullMatrix sizes and fills
 * FullMatrix from them and returns the same object. GetElement works only after that fill, since
 * FullMatrix is null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Logger;

namespace SesamToBHawCConverter
{
    public class SparseSymmetricMatrix
    {
        private static readonly log4net.ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public List<MatrixPart> ListOfParts = new List<MatrixPart>();
        
        public double[,] FullMatrix;

        public class MatrixPart
        {
            public int I;
            public int J;

            public int DimensionI;
            public int DimensionJ;

            public List<double> Entries = new List<double>();
        }

        /// <summary>
        /// Assumes a square matrix
        /// </summary>
        public int GetFullMatrixDimension()
        {
            return GetPartsOnDiagonal().Sum(x => x.DimensionJ);
        }

        /// <summary>
        /// Assumes symmetry hence columns == rows
        /// </summary>
        public List<MatrixPart> GetPartsOnDiagonal()
        {
            List<MatrixPart> matrixParts = new List<MatrixPart>();
            foreach (var part in ListOfParts.OrderBy(x => x.J))
            {
                if (!matrixParts.Any(x => x.I == part.I))
                {
                    matrixParts.Add(part);
                }
            }
            return matrixParts;
        }

        /// <summary>
        /// Returns the element where the row index is i and the column index is j assuming that K=K^T
        /// </summary>
        public double GetElement(int i, int j)
        {
            // Always reads the cell whose row index is not greater than its column index, so (i,
            // j) and (j, i) return the same value.
            try
            {
                return i <= j ? FullMatrix[i, j] : FullMatrix[j, i];
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), e);
                // Any indexing failure is logged and passed on to the caller.
                throw;
            }
        }

        public SparseSymmetricMatrix FillFullMatrix()
        {
            try
            {

                List<MatrixPart> parts = GetPartsOnDiagonal();
                
                int[] dimensionI = new int[parts.Count + 1];
                int[] dimensionJ = new int[parts.Count + 1];
                dimensionI[0] = 0;
                dimensionJ[0] = 0;
                foreach (var matrixPart in parts)
                {
                    dimensionI[matrixPart.I] = matrixPart.DimensionI;
                    dimensionJ[matrixPart.J] = matrixPart.DimensionJ;
                }
                int diagonalDimension = GetFullMatrixDimension();
                FullMatrix = new double[diagonalDimension, diagonalDimension];
                // Every stored block is copied, not only the kept ones. Cells that no block covers
                // stay 0.
                foreach (var matrixPart in ListOfParts)
                {
                    int oi = 0;
                    for (int i = 0; i < matrixPart.I; i++)
                    {
                        oi += dimensionI[i];
                    }

                    int oj = 0;
                    for (int j = 0; j < matrixPart.J; j++)
                    {
                        oj += dimensionJ[j];
                    }

                    for (int i = 0; i < matrixPart.DimensionI; i++)
                    {
                        for (int j = 0; j < matrixPart.DimensionJ; j++)
                        {
                            FullMatrix[oi + i, oj + j] = matrixPart.Entries[i * matrixPart.DimensionJ + j];
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged and passed on, so callers never get a partly filled or null
                // matrix.
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), e);
                throw;
            }
            return this;
        }
    }
}
