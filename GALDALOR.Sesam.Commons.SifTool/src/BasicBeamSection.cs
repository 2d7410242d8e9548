/*
 * Wraps one beam section record from a SuperElementResults card as a typed cross-section. The base
 * constructor copies the record's values, moves the first value to the end and checks the record
 * against the minimum control count. Each derived constructor then reads GeoNo, the two shear
 * factors and, when the record is long enough, NloBy and NloBz from fixed indexes of the shared
 * Data array. Dimension properties read Data on each access rather than caching values.
 * NumberOfControlData starts at the count passed to the base and is raised by a derived
 * constructor when the longer record form is present.
 */
namespace GALDALOR.Sesam.Commons.SifTool
{
    public class BasicBeamSection
    {
        /// <summary>
        /// Holds the rotated record, so Data[0] is the record's second value and the record's first
        /// value sits at the last index. Its length comes from the card, not from
        /// NumberOfControlData, so derived classes must check bounds before reading optional
        /// fields.
        /// </summary>
        internal readonly double[] Data;

        /// <summary>
        /// The record is rotated so that its first value moves to the end. The check then throws
        /// when the record holds fewer than numberOfControlData - 1 values.
        /// </summary>
        internal BasicBeamSection(string name, int numberOfControlData, SuperElementResults sectionCard)
        {
            this.Name = name;
            this.NumberOfControlData = numberOfControlData;
            this.Data = sectionCard.ResultData.ToArray();
            
            // The first value is saved here because the shift below overwrites index 0.
            double firstArg = Data[0];
            // Each value moves one place left. For example, {7, a, b, c} becomes {a, b, c, c}, and
            // the saved value then fills the last index to give {a, b, c, 7}.
            for (int i = 0; i < Data.GetUpperBound(0); i++)
            {
                Data[i] = Data[i + 1];
            }
            Data[Data.GetUpperBound(0)] = firstArg;

            // GetUpperBound(0) + 2 equals the value count plus one. With a control count of 7, six
            // values give 8, which passes, while five values give 6, which throws. The record must
            // therefore hold at least numberOfControlData - 1 values.
            if (numberOfControlData > Data.GetUpperBound(0) + 2)
            {
                throw new System.Exception(
                    "Incomplete controldata for Beam Section Card: " + name +
                    " Number of data: " + Data.GetUpperBound(0) +
                    " Minimum required: " + (numberOfControlData - 1));
            }
        }

        public string Name { get; private set; }

        /// <summary>
        /// Derived constructors raise this count when the record carries the NloBy and NloBz
        /// fields.
        /// </summary>
        public int NumberOfControlData { get; internal set; }

        /// <summary>
        /// Length returns NumberOfControlData, so it reflects any raise made by a derived
        /// constructor.
        /// </summary>
        public int Length { get { return this.NumberOfControlData; } }

        public int GeoNo { get; internal set; }

        public double ShearFactorY { get; internal set; }

        public double ShearFactorZ { get; internal set; }

        public int NloBy { get; internal set; }

        public int NloBz { get; internal set; }
    }

    public sealed class GBarm : BasicBeamSection
    {
        public GBarm(SuperElementResults sectionCard)
            : base("GBARM", 7, sectionCard)
        {
            // Because of the rotation, GeoNo is the record's second value. The cast truncates it
            // toward zero.
            this.GeoNo = (int)Data[0];
            this.ShearFactorY = Data[4];
            this.ShearFactorZ = Data[5];
            // A longer record also carries the NloBy and NloBz values, which raises the control
            // count to 9.
            if (Data.GetUpperBound(0) > 7)
            {
                // The count of 9 is two above the base value of 7, one for each of the two extra
                // fields read below.
                this.NumberOfControlData = 9;
                this.NloBy = (int)Data[6];
                this.NloBz = (int)Data[7];
            }
            else
            {
                this.NloBy = 0;
                this.NloBz = 0;
            }
        }

        public double HeightZ { get { return Data[1]; } }

        public double WidthTop { get { return Data[2]; } }

        public double WidthBot
        {
            get
            {
                // A bottom width of zero or less falls back to the top width.
                if (Data[3] > 0.0)
                {
                    return Data[3];
                }
                return Data[2];
            }
        }
    }

    public sealed class GLsec : BasicBeamSection
    {
        public GLsec(SuperElementResults sectionCard)
            : base("GLSEC", 9, sectionCard)
        {
            this.GeoNo = (int)Data[0];
            this.ShearFactorY = Data[5];
            this.ShearFactorZ = Data[6];
            // This test uses ResultData.Count, which is one more than the upper bound that GBarm
            // checks. For example, 11 values give a count of 11 and an upper bound of 10.
            if (sectionCard.ResultData.Count > 10)
            {
                // A count of 11 or more ensures that indexes 8 and 9 exist, since the rotation
                // does not change the count.
                this.NumberOfControlData = 11;
                this.NloBy = (int)Data[8];
                this.NloBz = (int)Data[9];
            }
            else
            {
                this.NloBy = 0;
                this.NloBz = 0;
            }
        }

        public double HeightZ { get { return Data[1]; } }

        public double WebTy { get { return Data[2]; } }

        public double WidthBy { get { return Data[3]; } }

        public double FlangeTz { get { return Data[4]; } }

        /// <summary>
        /// The orientation is stored as a double and truncated toward zero by the cast.
        /// </summary>
        public int WebOrientationK { get { return (int)Data[7]; } }
    }

    public sealed class GLsecR : BasicBeamSection
    {
        public GLsecR(SuperElementResults sectionCard)
            : base("GLSECR", 10, sectionCard)
        {
            this.GeoNo = (int)Data[0];
            this.ShearFactorY = Data[5];
            this.ShearFactorZ = Data[6];
            // A count of 12 or more ensures that indexes 9 and 10 exist. With fewer values, the
            // control count stays at 10.
            if (sectionCard.ResultData.Count > 11)
            {
                this.NumberOfControlData = 12;
                this.NloBy = (int)Data[9];
                this.NloBz = (int)Data[10];
            }
            else
            {
                this.NloBy = 0;
                this.NloBz = 0;
            }
        }

        public double HeightZ { get { return Data[1]; } }

        public double WebTy { get { return Data[2]; } }

        public double WidthBy { get { return Data[3]; } }

        public double FlangeTz { get { return Data[4]; } }

        public int WebOrientationK { get { return (int)Data[7]; } }

        /// <summary>
        /// Radius sits at index 8, between the orientation and the optional NloBy value at index 9.
        /// </summary>
        public double Radius { get { return Data[8]; } }
    }

    public sealed class GIorH : BasicBeamSection
    {
        public GIorH(SuperElementResults sectionCard)
            : base("GIORH", 10, sectionCard)
        {
            this.GeoNo = (int)Data[0];
            this.ShearFactorY = Data[7];
            this.ShearFactorZ = Data[8];
            // A count of 13 or more ensures that indexes 9 to 11 exist for the reads below.
            if (sectionCard.ResultData.Count > 12)
            {
                this.NumberOfControlData = 13;
                // The cast binds before the division, so NloBy is the integer mean, rounded toward
                // zero. For example, 3 and 4 give 3.
                this.NloBy = (int)(Data[9] + Data[10]) / 2;
                // NloBz is the value at index 11, truncated toward zero.
                this.NloBz = (int)Data[11];
            }
            else
            {
                this.NloBy = 0;
                this.NloBz = 0;
            }
        }

        public double HeightZ { get { return Data[1]; } }

        public double WebTy { get { return Data[2]; } }

        public double WidthBtop { get { return Data[3]; } }

        public double FlangeTtop { get { return Data[4]; } }

        public double WidthBbot { get { return Data[5]; } }

        public double FlangeTbot { get { return Data[6]; } }

        /// <summary>
        /// This tests the upper bound, so Data[9] is returned whenever the record holds 12 or more
        /// values. Otherwise the result is 0.
        /// </summary>
        public int NloByTop { get { if (Data.GetUpperBound(0) > 10) { return (int)Data[9]; } return 0; } }

        /// <summary>
        /// This uses the same 12-value test as NloByTop but reads index 10.
        /// </summary>
        public int NloByBot { get { if (Data.GetUpperBound(0) > 10) { return (int)Data[10]; } return 0; } }
    }

    public sealed class GIorHr : BasicBeamSection
    {
        public GIorHr(SuperElementResults sectionCard)
            : base("GIORHR", 12, sectionCard)
        {
            this.GeoNo = (int)Data[0];
            // In this layout, the shear factors come after the two radii, at indexes 9 and 10.
            this.ShearFactorY = Data[9];
            this.ShearFactorZ = Data[10];
            // NloBy and NloBz are read from Data[11..13], which need a count of at least 15. A
            // smaller count leaves them at zero.
            if (sectionCard.ResultData.Count > 14)
            {
                this.NumberOfControlData = 15;
                // The integer mean is rounded toward zero, so 5 and 6 give 5.
                this.NloBy = (int)(Data[11] + Data[12]) / 2;
                this.NloBz = (int)Data[13];
            }
            else
            {
                this.NloBy = 0;
                this.NloBz = 0;
            }
        }

        public double HeightZ { get { return Data[1]; } }

        public double WebTy { get { return Data[2]; } }

        public double WidthBtop { get { return Data[3]; } }

        public double FlangeTtop { get { return Data[4]; } }

        public double WidthBbot { get { return Data[5]; } }

        public double FlangeTbot { get { return Data[6]; } }

        public double RadiusTop { get { return Data[7]; } }

        public double RadiusBot { get { return Data[8]; } }

        /// <summary>
        /// An upper bound above 12 means the record holds 14 or more values. Otherwise the result
        /// is 0.
        /// </summary>
        public int NloByTop { get { if (Data.GetUpperBound(0) > 12) { return (int)Data[11]; } return 0; } }

        public int NloByBot { get { if (Data.GetUpperBound(0) > 12) { return (int)Data[12]; } return 0; } }
    }

    public sealed class GUsyI : BasicBeamSection
    {
        public GUsyI(SuperElementResults sectionCard)
            : base("GUSYI", 11, sectionCard)
        {
            this.GeoNo = (int)Data[0];
            this.ShearFactorY = Data[9];
            this.ShearFactorZ = Data[10];
            // This uses the upper bound, so 15 or more values are needed before NloBy and NloBz
            // are read.
            if (Data.GetUpperBound(0) > 13)
            {
                // The control count becomes 15, four above the base value of 11.
                this.NumberOfControlData = 15;
                // The mean of the top and bottom values is truncated toward zero, so 2 and 5 give
                // 3.
                this.NloBy = (int)(Data[11] + Data[12]) / 2;
                this.NloBz = (int)Data[13];
            }
            else
            {
                this.NloBy = 0;
                this.NloBz = 0;
            }
        }

        public double HeightZ { get { return Data[1]; } }

        public double WebTy { get { return Data[2]; } }

        public double WidthBtop { get { return Data[3]; } }

        public double FlangeB1 { get { return Data[4]; } }

        public double FlangeTtop { get { return Data[5]; } }

        public double WidthBbot { get { return Data[6]; } }

        public double FlangeB2 { get { return Data[7]; } }

        public double FlangeTbot { get { return Data[8]; } }

        /// <summary>
        /// This returns Data[11] when the record holds 14 or more values, and 0 otherwise.
        /// </summary>
        public int NloByTop { get { if (Data.GetUpperBound(0) > 12) { return (int)Data[11]; } return 0; } }

        public int NloByBot { get { if (Data.GetUpperBound(0) > 12) { return (int)Data[12]; } return 0; } }
    }
}
