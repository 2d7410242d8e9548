/*
 * Builds a Wajac input file by filling a text template with load-case and wave-spectrum values,
 * each written as a fixed-width field. If the template is missing, it is first written out from a
 * resource embedded in the assembly. The template is copied into the project directory, read
 * whole, and every placeholder is swapped for a formatted value. The result is then written to
 * ProjectDirectory plus InputFileName. The second CreateInputFile overload adjusts values for
 * calm-sea runs before calling the first one, and may add a surface-elevation series request
 * afterwards.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using log4net;
using Logger;

#pragma warning disable 1591

namespace WajacInputCreator
{
    /// <summary>
    /// Class creates an input file for Wajac.
    /// </summary>
    public class InputFile
    {
        /// <summary>
        /// Logger for this class; failures are logged here, and the CreateInputFile methods return
        /// false instead of throwing.
        /// </summary>
        private static readonly ILog Log = LoggerFactory.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Static, so one lock covers every instance and thread that may write the same template
        /// file at once.
        /// </summary>
        private static object _thisLock = new object();

        /// <summary>
        /// Twenty characters long, which leaves 50 of the 70-character title field for the output
        /// prefix.
        /// </summary>
        public const string TitleText = "SESAMWindExtension :";

        private string PropertyProjectDirectory;
        /// <summary>
        /// Project directory
        /// </summary>
        public string ProjectDirectory
        {
            get
            {
                return PropertyProjectDirectory;
            }
            set
            {
                // A path that does not exist is stored as an empty string, so later paths built
                // from it are relative to the process working directory.
                if (System.IO.Directory.Exists(value))
                {
                    char[] removeCharacters = { ' ', '\\' };
                    // Trailing blanks and backslashes are trimmed and exactly one backslash is
                    // added back, because callers join this value to file names by plain
                    // concatenation; "C:\proj\ " becomes "C:\proj\".
                    PropertyProjectDirectory = Path.GetFullPath(value.TrimEnd(removeCharacters)) + @"\";
                }
                else
                {
                    PropertyProjectDirectory = "";
                }
            }
        }

        /// <summary>
        /// Wajacs input file name
        /// </summary>
        private string InputFileName { get; set; }



        /// <summary>
        /// The directory goes through the validating setter above, so a missing directory is
        /// silently stored as an empty string.
        /// </summary>
        public InputFile(string projectDir, string inputFileName)
        {
            this.ProjectDirectory = projectDir;
            this.InputFileName = inputFileName;
        }

        /// <summary>
        /// Method creates an input file for Wajac
        /// </summary>
        public bool CreateInputFile(string templateFile, string modelFilePrefix, string waveLoadsOutputFilePrefix, int loadCaseNumber,
                                        double typeOfWaveEnergySpectrum, double simulationLength, double smallestWavePeriod, double seasimTimeStep, double mainWindDirection,
                                        double depthFromMudlineToStillWaterLevel, double heightOfStructureBelowMudLine, double spectrHs, double spectrTz, double spectrSigmaA,
                                        double spectrSigmaB, double spectrGamma, string constantPart, double seed)
        {
            try
            {

                //Existing template file
                if (!File.Exists(templateFile))
                {
                    // Writes the embedded template under the requested folder and name, then the
                    // existence check below runs again.
                    CopyTemplateWajacInpToFolder(Path.GetDirectoryName(templateFile), Path.GetFileName(templateFile));
                }

                if (File.Exists(templateFile))
                {

                    // The template is copied to this working file and read back, so the template
                    // itself is never opened for the edit; the copy is left in place afterwards.
                    string tempInputFile = Path.Combine(ProjectDirectory, "WAJAC_TEMP.INP");
                    //Copy template
                    CopyFileAndSetNormalAttributes(templateFile, tempInputFile);

                    string content;
                    using (StreamReader sr = new StreamReader(tempInputFile))
                    {
                        content = sr.ReadToEnd();
                    }

                    // Each placeholder is replaced by a value of fixed width. The title is padded
                    // to 71 and cut to 70, so a prefix "LC1" gives the 23-character text padded to
                    // 70, and a longer text is truncated. The two prefixes are padded to 40 but
                    // not truncated. Load case 12 becomes 13 spaces, "12" and a dot. TIM is length
                    // plus step and NSTEP is that divided by the step, so 600 and 0.5 give 600.50
                    // and 1201.00.
                    content = content
                        .Replace("#...............................................................TITLE#",
                                    (TitleText + waveLoadsOutputFilePrefix).PadRight(71).Remove(70))
                        .Replace("#................................PREFIX#", modelFilePrefix.PadRight(40))
                        .Replace("#..........................OUTPUTPREFIX#", waveLoadsOutputFilePrefix.PadRight(40))
                        .Replace("#....LOADNUMBER#", String.Format("{0}{1}", loadCaseNumber.ToString().PadLeft(15) , "."))
                        .Replace("#.MUDLINE#", DoubleToStringForWajac(heightOfStructureBelowMudLine, 10))
                        .Replace("#..ISPECT#", DoubleToStringForWajac(typeOfWaveEnergySpectrum, 10))
                        .Replace("#..SIMLEN#", DoubleToStringForWajac(simulationLength, 10))
                        .Replace("#....SEED#", DoubleToStringForWajac(seed, 10))
                        .Replace("#....TCUT#", DoubleToStringForWajac(smallestWavePeriod, 10))
                        .Replace("#TIMESTEP#", DoubleToStringForWajac(seasimTimeStep, 10))
                        .Replace("#.....TIM#", DoubleToStringForWajac(simulationLength + seasimTimeStep, 10))
                        .Replace("#....DELT#", DoubleToStringForWajac(seasimTimeStep, 10))
                        .Replace("#....BETA#", DoubleToStringForWajac(mainWindDirection, 10))
                        .Replace("#......HS#", DoubleToStringForWajac(spectrHs, 10))
                        .Replace("#......TZ#", DoubleToStringForWajac(spectrTz, 10))
                        .Replace("#..SIGMAA#", DoubleToStringForWajac(spectrSigmaA, 10))
                        .Replace("#..SIGMAB#", DoubleToStringForWajac(spectrSigmaB, 10))
                        .Replace("#...GAMMA#", DoubleToStringForWajac(spectrGamma, 10))
                        .Replace("#...DEPTH#", DoubleToStringForWajac(depthFromMudlineToStillWaterLevel, 10))
                        .Replace("#...NSTEP#", DoubleToStringForWajac((simulationLength + seasimTimeStep) / seasimTimeStep, 10))
                        .Replace("#BET#", DoubleToStringForWajacWithOneDecimalDigit(mainWindDirection, 5))
                        .Replace("#...MOMTZ#", DoubleToStringForWajac(heightOfStructureBelowMudLine, 10));
                    

                    
                    //write 
                    using (StreamWriter sr = new StreamWriter(ProjectDirectory + InputFileName, false))
                    {
                        // The second argument to the writer is false, so an existing file of the
                        // same name is overwritten rather than extended.
                        sr.Write(content);
                        sr.Flush();
                        sr.Close();
                    }

                    
                }
                else
                {
                    Log.ErrorFormat("{0} | TemplateFile does not exist {1}", MethodBase.GetCurrentMethod(), templateFile);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any I/O or formatting exception ends here, so the caller sees only false; a
                // partly written output file may remain.
                Log.ErrorFormat("{0} | {1}", MethodBase.GetCurrentMethod(), ex);
                return false;
            }
        }

        /// <summary>
        /// Method creates an input file for Wajac for the BHawC load cases: a calm sea is one time
        /// step without waves, and a wave height run also asks Wajac for the surface elevation
        /// series (.SER file).
        /// </summary>
        public bool CreateInputFile(string templateFile, string modelFilePrefix, string waveLoadsOutputFilePrefix, int loadCaseNumber,
                                        double typeOfWaveEnergySpectrum, double simulationLength, double smallestWavePeriod, double seasimTimeStep, double mainWindDirection,
                                        double depthFromMudlineToStillWaterLevel, double heightOfStructureBelowMudLine, double spectrHs, double spectrTz, double spectrSigmaA,
                                        double spectrSigmaB, double spectrGamma, double seed, bool calmSea, bool waveHeightFile)
        {
            // With length zero, TIM becomes one time step and NSTEP becomes 1.00, and with Hs zero
            // that step carries no waves.
            if (calmSea)
            {
                spectrHs = 0.0;
                simulationLength = 0.0;
            }

            if (!CreateInputFile(templateFile, modelFilePrefix, waveLoadsOutputFilePrefix, loadCaseNumber, typeOfWaveEnergySpectrum, simulationLength,
                                 smallestWavePeriod, seasimTimeStep, mainWindDirection, depthFromMudlineToStillWaterLevel, heightOfStructureBelowMudLine,
                                 spectrHs, spectrTz, spectrSigmaA, spectrSigmaB, spectrGamma, "C   ", seed))
            {
                return false;
            }

            if (waveHeightFile)
            {
                try
                {
                    // Appended only after the main file was written successfully; if this append
                    // fails the method returns false although the input file already exists
                    // without the series line.
                    File.AppendAllText(ProjectDirectory + InputFileName, "SERIES  ELEVATION" + Environment.NewLine);
                }
                catch (Exception ex)
                {
                    Log.ErrorFormat("{0} | {1}", MethodBase.GetCurrentMethod(), ex);
                    return false;
                }
            }

            return true;
        }

        public static void CopyFileAndSetNormalAttributes(string sourceFileName, string destFileName)
        {
            // Overwrites the destination, then resets its attributes, so a read-only template does
            // not pass that attribute on to the copy that later runs overwrite.
            File.Copy(sourceFileName, destFileName, true);
            File.SetAttributes(destFileName, FileAttributes.Normal);
        }

        public static void CopyTemplateWajacInpToFolder(string folder, string inputFileName)
        {
            lock (_thisLock)
            {
                try
                {
                    // Creating the folder and testing for the file happen inside the lock, so two
                    // threads cannot both see the file missing and write it at the same time.
                    if (!Directory.Exists(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }

                    var destFileName = Path.Combine(folder, inputFileName);

                    // An existing file is never replaced, so a template the user edited in this
                    // folder is kept.
                    if (!File.Exists(destFileName))
                    {
                        Log.DebugFormat("{0} | Copy to: {1}", MethodBase.GetCurrentMethod(), destFileName);
                        string content = GetWajacInpTemplateFileStream().ReadToEnd();
                        using (StreamWriter sw = new StreamWriter(destFileName, false))
                        {
                            sw.Write(content);
                            sw.Flush();
                            sw.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);

                    // The original exception text is kept in the message, but the caller receives
                    // an ArgumentException whatever the original type was.
                    throw new ArgumentException(ex.ToString());
                }
            }
        }


        public static StreamReader GetWajacInpTemplateFileStream()
        {
            try
            {
                // The resource is looked up by its full manifest name, built from the default
                // namespace, the Resources folder and the file name.
                return ResourceHelper.ReadResource.GetStream(Assembly.GetExecutingAssembly(),
                                                                           "WajacInputCreator.Resources.Wajac.inp");
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
                throw new ArgumentException(ex.ToString());
            }

        }

        public static string DoubleToStringForWajac(double d, int lengthOfString)
        {
            // Wajac needs a dot as the decimal sign, so the thread culture is switched to en-US
            // for the formatting and the previous culture, rebuilt from its name, is restored
            // afterwards.
            CultureInfo oldCInfo = new CultureInfo(Thread.CurrentThread.CurrentCulture.ToString());
            //Use .(dot) as decimal sign insted of ,
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", false);

            // At least one integer digit, at least two and at most nine decimals: 3.5 gives "3.50"
            // and 0.1234567891 gives "0.123456789". Values from 100000000 up, infinities and NaN
            // give an empty string, so the field is all spaces.
            string res = (d < 100000000) ? string.Format("{0:########0.00#######}", d) : string.Empty;
            // PadLeft only widens: width 10 turns "3.50" into six spaces plus "3.50", but a longer
            // text is returned uncut and will overflow its column.
            res = res.PadLeft(lengthOfString);

            //Set culturInfo back
            Thread.CurrentThread.CurrentCulture = oldCInfo;

            return res;
        }

        public static string DoubleToStringForWajacWithOneDecimalDigit(double d, int lengthOfString)
        {
            CultureInfo oldCInfo = new CultureInfo(Thread.CurrentThread.CurrentCulture.ToString());
            //Use .(dot) as decimal sign insted of ,
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", false);

            // Same rules as DoubleToStringForWajac but with at least one decimal; with width 5,
            // 22.5 gives " 22.5" and 270 gives "270.0".
            string res = (d < 100000000) ? string.Format("{0:########0.0#######}", d) : string.Empty;
            res = res.PadLeft(lengthOfString);

            //Set culturInfo back
            Thread.CurrentThread.CurrentCulture = oldCInfo;

            return res;
        }




        /// <summary>
        /// The name of an additional sea-state input file: the number goes before the extension, so
        /// WAJAC.INP and 2 give WAJAC_2.INP.
        /// </summary>
        public static string GenerateInputFileNameWithNumber(string inputFileName, int number)
        {
            // Only the file name is kept, because GetFileNameWithoutExtension drops any directory:
            // "C:\x\WAJAC.INP" with 2 still gives "WAJAC_2.INP", and a name without extension
            // gives "WAJAC_2".
            return string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(inputFileName), number, Path.GetExtension(inputFileName));
        }
    }
}
