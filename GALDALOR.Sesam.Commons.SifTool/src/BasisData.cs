namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    ///     Basic data.
    /// </summary>
    public abstract class BasisData
    {
        /// <summary>
        /// The value -1 means no identification has been set.
        /// </summary>
        private int identification = -1;

        /// <summary>Default constructor.</summary>
        protected BasisData() { }

        /// <summary>
        /// The base implementation ignores its argument. Derived types override it to read their
        /// card.
        /// </summary>
        internal virtual void SetData(SuperElementResults sr) { }

        internal void SetIdentification(int identification) { this.identification = identification; }

        /// <summary>
        /// Gets the user sets an identification of the data.
        /// </summary>
        internal int Id { get { return identification; } }
    }
}
