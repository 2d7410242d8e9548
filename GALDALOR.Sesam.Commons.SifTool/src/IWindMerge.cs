using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// WIND Design merge tool interface
    /// </summary>
   public interface  IWindMerge
    {
        /// <summary>
        /// Must run before any read call. The read calls throw if the side files it creates are
        /// missing.
        /// </summary>
        void Prepare();
       /// <summary>
       /// Returns (in chunks) the contents of the bnload card from the FEM file.
       /// </summary>
       IEnumerable<List<double[]>> ReadBnload();

       /// <summary>
       /// Writes out (in chunks) the processed BNLOAD card content to the output FEM file
       /// </summary>
       void WriteBnload(double[] data);

       /// <summary>
       /// Returns (in chunks) the contents of the beload1 card from the FEM file.
       /// </summary>
       IEnumerable<List<double[]>> ReadBeload1();

        /// <summary>
        /// Writes out (in chunks) the processed BELOAD1 card content to the output FEM file
        /// </summary>
        void WriteBeload1(double[] data);

       /// <summary>
       /// Finalises the processing and must be called after all ReadBnload, WriteBnload, ReadBeload1 &amp; WriteBeload1 have been called.
       /// </summary>
       void Finalise();
    }
}
