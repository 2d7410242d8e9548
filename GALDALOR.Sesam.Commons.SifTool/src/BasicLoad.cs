/*
 * Holds a load card's name, optional file name and count of control data, plus a Length that
 * subclasses fill in by overriding ComputeLength.
 */
namespace GALDALOR.Sesam.Commons.SifTool
{
    public class BasicLoad
    {
        public BasicLoad(string name, int numberOfControlData)
        {
            this.Name = name;
            // Without a file name the property stays null.
            this.FileName = null;
            this.NumberOfControlData = numberOfControlData;
        }

        public BasicLoad(string name, int numberOfControlData, string fileName)
        {
            this.Name = name;
            this.FileName = fileName;
            this.NumberOfControlData = numberOfControlData;
        }

        public string Name { get; private set; }

        public string FileName { get; private set; }

        public int NumberOfControlData { get; private set; }

        public int Length { get; protected set; }

        /// <summary>
        /// The base version ignores the data and sets Length to 0; the card classes replace it with
        /// their own formula.
        /// </summary>
        public virtual void ComputeLength(double[] data)
        {
            this.Length = 0;
        }
    }
}
