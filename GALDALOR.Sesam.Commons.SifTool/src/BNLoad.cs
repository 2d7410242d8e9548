/*
 * Describes a BNLOAD card with 7 control data and derives its record Length from fields 2 and 5 of
 * the raw data.
 */
namespace GALDALOR.Sesam.Commons.SifTool
{
    public sealed class BNLoad : BasicLoad
    {
        public BNLoad()
            : base("BNLOAD", 7)
        {
        }

        public BNLoad(string fileName)
            : base("BNLOAD", 7, fileName)
        {
        }

        public override void ComputeLength(double[] data)
        {
            // With data[2] = 0 and data[5] = 6 this gives 7 - 1 + 1 * 6 = 12.
            this.Length = this.NumberOfControlData - 1 +
                          ((int)data[2] + 1) * (int)data[5];
        }
    }
}
