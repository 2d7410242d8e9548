using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>The NameText data structure.</summary>
    public class NameText
    {
        /// <summary>
        /// This leaves both the name and the text null.
        /// </summary>
        internal NameText() { }

        /// <summary>Create a NameText.</summary>
        /// <param name="name">    Name.</param>
        /// <param name="text">    Text.</param>
        internal NameText(string name, List<string> text)
        {
            theName = name;
            theText = text;
        }

        /// <summary>Gets the Name.</summary>
        public string Name { get { return theName; } }

        /// <summary>Gets the Text.</summary>
        public List<string> Text { get { return theText; } }
        /// <summary>
        /// These fields are internal so that TextSet can set them directly, without going through a
        /// constructor.
        /// </summary>
        internal List<string> theText;
        internal string theName;
    }
}
