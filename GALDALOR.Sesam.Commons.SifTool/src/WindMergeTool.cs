/*
 * Sums load cards of a FEM file that share control data. Prepare copies every card except BELOAD1,
 * BNLOAD and IEND into the output file, diverts the two load card kinds into side files and holds
 * IEND back. The read methods load a side file once into a MultiMap, then yield each key group
 * with duplicates summed. Callers write results back through the write methods. Finalise appends
 * IEND and closes the output, so calls run Prepare, then reads and writes, then Finalise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GALDALOR.Sesam.Commons.IO;
using System.Linq;

namespace GALDALOR.Sesam.Commons.SifTool
{
    public class WindMergeTool : IWindMerge
    {
        /// <summary>
        /// Last IEND card seen by Prepare; Finalise writes it after the merged loads so it ends the
        /// output.
        /// </summary>
        private SifCard _iend;

        public WindMergeTool(string inputFemFileName, string inputFemFilePath, string outputFemFileName, string outputFemFilePath)
        {
            InputFemFileName = inputFemFileName;
            InputFemFilePath = inputFemFilePath;
            OutputFemFileName = outputFemFileName;
            OutputFemFilePath = outputFemFilePath;

            inputFemFile = new FileInfo(Path.Combine(InputFemFilePath, InputFemFileName));
            outputFemFile = new FileInfo(Path.Combine(OutputFemFilePath, OutputFemFileName));
            // These flags make each side file be parsed only on the first enumeration of its read
            // method; later reads reuse the stored map.
            firstBeload1Card = true;
            firstBnloadCard = true;
        }

        public string InputFemFileName { get; private set; }
        public string InputFemFilePath { get; private set; }
        public string OutputFemFileName { get; private set; }
        public string OutputFemFilePath { get; private set; }

        private readonly FileInfo inputFemFile;
        private readonly FileInfo outputFemFile;
        /// <summary>
        /// Opened by Prepare and left open so the write methods and Finalise append to the same
        /// output file.
        /// </summary>
        private SifWriter sifWriter;
        private FileInfo beload1File;
        private FileInfo bnloadFile;
        private MultiMap<double[]>  sifbeLoad1Contents;
        private MultiMap<double[]> sifbnLoadContents;
        private bool firstBeload1Card;
        private bool firstBnloadCard;
        private BELoad1 beLoad1;
        private BNLoad bnLoad;
        #region Implementation of IWindMerge

        void IWindMerge.Prepare()
        {
            if (!inputFemFile.Exists)
            {
                throw new ApplicationException("The input FEM file does not exist: " + inputFemFile.FullName);
            }
            var femReader = new SifReader(File.OpenRead(inputFemFile.FullName));

            sifWriter = new SifWriter(File.Create(outputFemFile.FullName));

            beload1File = new FileInfo(outputFemFile.FullName + ".BELOAD1");
            var beload1Writer = new SifWriter(File.Create(beload1File.FullName));
            
            bnloadFile = new FileInfo(outputFemFile.FullName + ".BNLOAD");
            var bnlodWriter = new SifWriter(File.Create(bnloadFile.FullName));

            SifCard sifCard = femReader.ReadCard();
            while (sifCard != null)
            {
                // Idents are matched by substring in this order, so any ident containing IEND is
                // held back rather than copied.
                if (sifCard.Ident.Contains("IEND"))
                {
                    _iend = sifCard;
                }
                else if (sifCard.Ident.Contains("BELOAD1"))
                {
                    beload1Writer.WriteCard(sifCard);
                }
                else if (sifCard.Ident.Contains("BNLOAD"))
                {
                    bnlodWriter.WriteCard(sifCard);
                }
                else
                {
                    sifWriter.WriteCard(sifCard);
                }

                sifCard = femReader.ReadCard();
            }
            
            beload1Writer.Flush();
            beload1Writer.Close();
            
            bnlodWriter.Flush();
            bnlodWriter.Close();

            femReader.Close();
            // Flushed but not closed here; Finalise closes it.
            sifWriter.Flush();
        }

        /// <summary>
        /// As an iterator, nothing runs until enumeration begins, so the file check and one-time
        /// load happen then; Prepare must have run first to set bnloadFile.
        /// </summary>
        IEnumerable<List<double[]>> IWindMerge.ReadBnload()
        {
            if (firstBnloadCard)
            {
                if (!bnloadFile.Exists)
                {
                    throw new ApplicationException("The BNLOAD data file does not exist: " + bnloadFile.FullName);
                }
                bnLoad = new BNLoad(bnloadFile.FullName);
                sifbnLoadContents = Read(bnLoad);
                firstBnloadCard = false;
            }

            foreach (var listDouble in sifbnLoadContents)
            {
                // Merge adds into the arrays it keeps, so each is cloned first; the stored cards
                // stay unchanged and a later enumeration yields the same sums.
                yield return Merge(bnLoad, listDouble.Select(a => (double[])a.Clone()).ToList());
            }
        }

        void IWindMerge.WriteBnload(double[] data)
        {
            sifWriter.WriteCard(new SifCard("BNLOAD", data));
        }

        /// <summary>
        /// Works like ReadBnload, on the BELOAD1 side file.
        /// </summary>
        IEnumerable<List<double[]>> IWindMerge.ReadBeload1()
        {
            if (firstBeload1Card)
            {
                if (!beload1File.Exists)
                {
                    throw new ApplicationException("The BELOAD1 data file does not exist: " + beload1File.FullName);
                }
                beLoad1 = new BELoad1(beload1File.FullName);
                sifbeLoad1Contents = Read(beLoad1);
                firstBeload1Card = false;
            }
            
            foreach (var listDouble in sifbeLoad1Contents)
            {
                yield return Merge(beLoad1, listDouble.Select(a => (double[])a.Clone()).ToList());
            }
        }

        void IWindMerge.WriteBeload1(double[] data)
        {
            sifWriter.WriteCard(new SifCard("BELOAD1", data));
        }

        void IWindMerge.Finalise()
        {
            sifWriter.WriteCard(_iend);
            sifWriter.Flush();
            sifWriter.Close();
        }

        #endregion
       
        /// <summary>
        /// Collects the data of cards in t.FileName whose ident and t.Name contain one another,
        /// keyed by the third and second index-info entries. Cards sharing a key keep file order.
        /// </summary>
        public MultiMap<double[]> Read<T>(T t) where T : BasicLoad
        {
            var femReader = new SifReader(File.OpenRead(t.FileName));
            var bnLoadMultiMap = new MultiMap<double[]>();
            SifCard sifCard = femReader.ReadCard();
            while (sifCard != null)
            {
                if (sifCard.Ident.ToUpper().Contains(t.Name) || t.Name.ToUpper().Contains(sifCard.Ident))
                {
                    int[] keys = SifCardIndexInfo.GetIndexInfo(sifCard);

                    var key = new ComparablePair<int>(keys[2], keys[1]);
                    
                    bnLoadMultiMap.Add(key, sifCard.Data);
                }
                sifCard = femReader.ReadCard();
            }
            femReader.Close();
            return bnLoadMultiMap;
        }


        /// <summary>
        /// Returns one array per distinct set of leading control values, folding later matches into
        /// the first. An array after it that matches on the first NumberOfControlData - 1 values is
        /// marked -1 and dropped, and its entries from that index up to t.Length are added in.
        /// Example: with NumberOfControlData 3 and t.Length 4, [1,2,5,7] and [1,2,3,4] give
        /// [1,2,8,11]. An empty list returns empty.
        /// </summary>
        public List<double[]> Merge<T>(T t, List<double[]> listDouble) where T : BasicLoad
        {
            int count = listDouble.Count;
            var statusArray = new int[count];
            for (int i = 0; i < count; i++)
            {
                statusArray[i] = 1;
            }

            List<double[]> doubleList = new List<double[]>();
            for (int i = 0; i < count; i++)
            {
                if (statusArray[i] == 1)
                {
                    double[] baseArraySegment = listDouble[i];
                    for (int j = i + 1; j < count; j++)
                    {
                        if (statusArray[j] == 1)
                        {
                            if (ArraySegmentsAreEqual(baseArraySegment, listDouble[j], t.NumberOfControlData - 1))
                            {
                                statusArray[j] = -1;
                                // Length is computed from the base array before each addition and
                                // bounds the summed range.
                                t.ComputeLength(baseArraySegment);
                                AddArraySegment(baseArraySegment, listDouble[j], t.NumberOfControlData - 1, t.Length);
                            }
                        }
                    }
                    doubleList.Add(baseArraySegment);
                }
            }
            return doubleList;
        }

        /// <summary>
        /// Compares only the leading numberOfControlData entries; zero gives true.
        /// </summary>
        public static bool ArraySegmentsAreEqual(double[] segmentA, double[] segmentB, int numberOfControlData)
        {
            for (int i = 0; i < numberOfControlData; i++)
            {
                if (segmentA[i] != segmentB[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds segmentB into segmentA in place from index numberOfControlData to numberOfEntries -
        /// 1; earlier entries are untouched.
        /// </summary>
        public static void AddArraySegment(double[] segmentA, double[] segmentB, int numberOfControlData, int numberOfEntries)
        {
            for (int i = numberOfControlData; i < numberOfEntries; i++)
            {
                segmentA[i] += segmentB[i];
            }
        }
   }
}
