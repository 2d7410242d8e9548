/*
 * Describes a BELOAD1 card with 10 control data and derives its record Length from fields 2 and 7
 * of the raw data.
 */
namespace GALDALOR.Sesam.Commons.SifTool
{
    public sealed class BELoad1 : BasicLoad
    {
        public BELoad1()
            : base("BELOAD1", 10)
        {
        }

        public BELoad1(string fileName)
            : base("BELOAD1", 10, fileName)
        {
        }

        public override void ComputeLength(double[] data)
        {
            // With data[2] = 1 and data[7] = 6 this gives 10 - 1 + 2 * 6 = 21.
            this.Length = this.NumberOfControlData - 1 +
                          ((int)data[2] + 1) * (int)data[7];
        }
    }
}
