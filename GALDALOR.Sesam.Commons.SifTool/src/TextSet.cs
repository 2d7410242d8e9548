using System.Collections.Generic;
using System.IO;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    ///     The text set.
    /// </summary>
    public class TextSet : NameText
    {
        private readonly List<int> set;

        /// <summary>
        ///     Initializes a new instance of the <see cref="TextSet" /> class.
        /// </summary>
        /// <param name="name">
        ///     The optional superelement name.
        /// </param>
        /// <param name="text">
        ///     The optional text.
        /// </param>
        /// <param name="set">
        ///     The optional set.
        /// </param>
        public TextSet(string name, List<string> text, List<int> set)
        {
            this.theName = name;
            this.theText = text;
            this.set = set;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="TextSet" /> class.
        /// </summary>
        /// <param name="text">
        ///     The optional text.
        /// </param>
        /// <param name="set">
        ///     The optional set.
        /// </param>
        public TextSet(List<string> text, List<int> set)
        {
            this.theText = text;
            this.set = set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextSet"/> class.
        /// </summary>
        /// <param name="nt">
        /// The nt.
        /// </param>
        public TextSet(NameText nt)
        {
            // This constructor leaves the set null, so Print skips the set numbers.
            this.theName = nt.Name;
            this.theText = nt.Text;
        }

        /// <summary>
        ///     Gets Set.
        /// </summary>
        public List<int> Set { get { return this.set; } }

        /// <summary>
        /// The print.
        /// </summary>
        /// <param name="printSet">
        /// The print Set.
        /// </param>
        /// <param name="anSW">
        /// The an sw.
        /// </param>
        public void Print(bool printSet, StreamWriter anSW)
        {
            // Nothing is printed when the writer is null or when no name was set, even if text and
            // set data exist.
            if (anSW != null && this.theName != null)
            {
                anSW.WriteLine(" ");
                anSW.WriteLine(" Set name = " + this.theName);
                if (this.theText != null)
                    foreach (string s in this.theText)
                        anSW.WriteLine("   " + s);

                if (printSet && this.set != null)
                {
                    int count = 0;
                    foreach (int node in this.set)
                    {
                        anSW.Write("   " + node);
                        count++;
                        // This starts a new line after every 20 set numbers. The last line is not
                        // ended when the count is not a multiple of 20.
                        if (count % 20 == 0)
                        {
                            anSW.WriteLine(" ");
                        }
                    }
                }
            }
        }
    }
}
