/*
 * Parses a text header line by line into the settings that describe a binary result file: record
 * size in bytes, variables per record, load positions, time-series length and time step. Each line
 * is split on spaces into a key and its values, with quoted words joined into one value. A switch
 * stores the values of the keys it knows and ignores any other key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using log4net;
using Logger;

namespace BladedLoadFileConverter
{
    public class HeaderFile
    {
        private const string Eof = "ULOADS";
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string FileName { get; private set; }
        private char Form { get; set; }
        public int Recl { get; set; }
        private string[] VarUnit { get; set; }
        private string[] Variab { get; set; }
        public int TimeSeries { get; private set; }
        public int NumOfVariables { get; set; }
        public double TimeInterval { get; set; }
        public int LoadPositions { get; private set; }

        /// <summary>
        /// Hands each line to GetHeaderValues until ReadLine returns null; a key that appears again
        /// overwrites the earlier values.
        /// </summary>
        public HeaderFile(string headerFileName)
        {
            try
            {
                string header = null;
                using (var sr = new StreamReader(headerFileName))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null ||header == Eof)
                    {
                        header = GetHeaderValues(line);
                    }
                }
            }
            catch (Exception ex)
            {
                // Parse errors are logged and rethrown, so no object with default fields (for
                // example Recl 0 or TimeInterval 0) is returned.
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                throw;
            }
        }


        /// <summary>
        /// Returns the line's key, or null for a null line. A known key with no value makes
        /// values[0] throw IndexOutOfRangeException.
        /// </summary>
        public String GetHeaderValues(string line)
        {
            string key = null;
            if (line != null)
            {
                string[] parameterKey = AnalyzeParameters(line.Split(' '));
                key = parameterKey[0];
                string[] values = getValues(parameterKey);

                switch (key)
                {
                    case "FILE" :
                        FileName = values[0];
                        break;
                    case "ACCESS" :
                        getFirstChar(values[0]);
                        break;
                    case "FORM":
                        Form = getFirstChar(values[0]);
                        break;
                    case "RECL":
                        Recl = Convert.ToInt32(values[0]);
                        break;
                    case "VARIAB":
                        Variab = values;
                        break;
                    // VARUNIT must come after VARIAB, because Variab is passed on here and a null
                    // one throws.
                    case "VARUNIT":
                        VarUnit = values;
                        SetVarUnitText(Variab, VarUnit);
                        break;
                    case "DIMENS":
                        // Values in order are variables per record, load positions and time-series
                        // length, for example "DIMENS 8 10 1000".
                        NumOfVariables = Convert.ToInt32(values[0]);
                        LoadPositions = Convert.ToInt32(values[1]);
                        TimeSeries = Convert.ToInt32(values[2]);
                        break;
                    case "STEP":
                        // Parsed with the invariant culture and rounded to two decimals, so
                        // "0.0333" becomes 0.03.
                        TimeInterval = Math.Round(Convert.ToSingle(values[0], CultureInfo.InvariantCulture), 2); 
                        break;
                }

            }
            return key;
        }


        /// <summary>
        /// Pairs each variable with its unit as "1 name  [unit]", numbering from 1. VarUnit needs
        /// at least as many entries as Variab, or the index throws.
        /// </summary>
        private void SetVarUnitText(string[] getVariab, string[] getVarUnit)
        {
            var variabUnit = new ArrayList();

            for (int i = 0; i < getVariab.Length; i++)
            {
                
                int index = i + 1;
                variabUnit.Add(Convert.ToString(index) + " " + getVariab[i] + "  [" + getVarUnit[i] + "]");
            }
        }

        private char getFirstChar(String str)
        {
            var charArray = str.ToCharArray();
            return charArray[0];
        }

        /// <summary>
        /// Drops empty tokens left by repeated spaces and joins quoted words, so the tokens
        /// "'Blade", "root" and "Mx'" become "Blade root Mx". A group runs until a token ending in
        /// a quote, then the outer loop resumes after it. An unclosed quote drives i past the array
        /// and throws.
        /// </summary>
        private String[] AnalyzeParameters(String[] strings)
        {
            var parameter = new ArrayList();

            for (int i = 0; i < strings.Length; i++)
            {
                if (strings[i] != "")
                {
                    if (strings[i].Substring(0, 1) == "'")
                    {
                        string eq = "";
                        do
                        {
                            eq = eq + " " + strings[i].Replace("'", "");
                            if (strings[i].Substring(strings[i].Length - 1, 1) == "'")
                            {
                                break;
                            }
                            i = i + 1;
                        } while (i > -1);
                        parameter.Add(eq.Trim());
                    }
                    else
                    {
                        parameter.Add(strings[i]);
                    }
                }
            }
            return (parameter.ToArray(typeof(string))) as string[];
        }

        /// <summary>
        /// Returns every token after the key, skipping empty ones such as an empty quoted value.
        /// </summary>
        private string[] getValues(string[] param) {

            List<string> values = new List<string>();
            for (int i = 1; i < param.Length; i++)
            {
                if (param[i] != "")
                {
                    values.Add(param[i]);
                }
            }

            string[] stringArray = values.ToArray();
            return stringArray;
        }


    }
}
