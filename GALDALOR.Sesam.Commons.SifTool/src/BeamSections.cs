namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    ///     The Gchan.
    /// </summary>
    public sealed class GChan : BasicBeamSection
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="GChan" /> class.
        /// </summary>
        /// <param name="sectionCard">
        ///     The section Card.
        /// </param>
        public GChan(SuperElementResults sectionCard)
            : base("GCHAN", 10, sectionCard)
        {
            // The card values are read by fixed position, so this index layout has to match the
            // layout that the base class loads for the "GCHAN" card.
            this.GeoNo = (int)this.Data[0];
            this.ShearFactorY = this.Data[5];
            this.ShearFactorZ = this.Data[6];
            // GetUpperBound returns the last valid index, so this branch runs only when the card
            // holds at least 12 values, enough to include the NloBy and NloBz entries.
            if (this.Data.GetUpperBound(0) > 10)
            {
                // This raises the control-data count from the 10 passed to the base constructor to
                // 12, so the two extra entries are counted.
                this.NumberOfControlData = 12;
                this.NloBy = (int)this.Data[9];
                this.NloBz = (int)this.Data[10];
            }
            else
            {
                // Shorter cards carry no NloBy or NloBz values, so both default to zero.
                this.NloBy = 0;
                this.NloBz = 0;
            }
        }

        /// <summary>
        ///     Gets HeightZ.
        /// </summary>
        public double HeightZ
        {
            get
            {
                return this.Data[1];
            }
        }

        /// <summary>
        ///     Gets WebTy.
        /// </summary>
        public double WebTy
        {
            get
            {
                return this.Data[2];
            }
        }

        /// <summary>
        ///     Gets WidthBy.
        /// </summary>
        public double WidthBy
        {
            get
            {
                return this.Data[3];
            }
        }

        /// <summary>
        ///     Gets FlangeTz.
        /// </summary>
        public double FlangeTz
        {
            get
            {
                return this.Data[4];
            }
        }

        /// <summary>
        ///     Gets WebOrientationK.
        /// </summary>
        public int WebOrientationK
        {
            get
            {
                // The stored value is a double and the cast truncates it toward zero, so 2.9
                // becomes 2.
                return (int)this.Data[8];
            }
        }
    }

    /// <summary>
    ///     GChanR class.
    /// </summary>
    public sealed class GChanR : BasicBeamSection
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="GChanR" /> class.
        /// </summary>
        /// <param name="sectionCard">
        ///     Section Card.
        /// </param>
        public GChanR(SuperElementResults sectionCard)
            : base("GCHANR", 11, sectionCard)
        {
            // GCHANR uses the same positions as GCHAN, plus a radius at index 9, which moves NloBy
            // and NloBz up by one to indexes 10 and 11.
            this.GeoNo = (int)this.Data[0];
            this.ShearFactorY = this.Data[5];
            this.ShearFactorZ = this.Data[6];
            // This branch runs only when the last valid index is above 11, that is, when the card
            // holds at least 13 values.
            if (this.Data.GetUpperBound(0) > 11)
            {
                this.NumberOfControlData = 13;
                this.NloBy = (int)this.Data[10];
                this.NloBz = (int)this.Data[11];
            }
            else
            {
                this.NloBy = 0;
                this.NloBz = 0;
            }
        }

        /// <summary>
        ///     Gets HeightZ.
        /// </summary>
        public double HeightZ
        {
            get
            {
                return this.Data[1];
            }
        }

        /// <summary>
        ///     Gets WebTy.
        /// </summary>
        public double WebTy
        {
            get
            {
                return this.Data[2];
            }
        }

        /// <summary>
        ///     Gets WidthBy.
        /// </summary>
        public double WidthBy
        {
            get
            {
                return this.Data[3];
            }
        }

        /// <summary>
        ///     Gets FlangeTz.
        /// </summary>
        public double FlangeTz
        {
            get
            {
                return this.Data[4];
            }
        }

        /// <summary>
        ///     Gets WebOrientationK.
        /// </summary>
        public int WebOrientationK
        {
            get
            {
                return (int)this.Data[8];
            }
        }

        /// <summary>
        ///     Gets Radius.
        /// </summary>
        public double Radius
        {
            get
            {
                return this.Data[9];
            }
        }
    }

    /// <summary>
    ///     The Gbox.
    /// </summary>
    public sealed class GBox : BasicBeamSection
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="GBox" /> class.
        /// </summary>
        /// <param name="sectionCard">
        ///     section card
        /// </param>
        public GBox(SuperElementResults sectionCard)
            : base("GBOX", 9, sectionCard)
        {
            // In GBox the shear factors sit at indexes 6 and 7, after the five dimension values at
            // indexes 1 to 5.
            this.GeoNo = (int)this.Data[0];
            this.ShearFactorY = this.Data[6];
            this.ShearFactorZ = this.Data[7];
            // This branch runs only when the last valid index is above 9, that is, when the card
            // holds at least 11 values, which covers indexes 8 and 9.
            if (this.Data.GetUpperBound(0) > 9)
            {
                this.NumberOfControlData = 11;
                this.NloBy = (int)this.Data[8];
                this.NloBz = (int)this.Data[9];
            }
            else
            {
                this.NloBy = 0;
                this.NloBz = 0;
            }
        }

        /// <summary>
        ///     Gets HeightZ.
        /// </summary>
        public double HeightZ
        {
            get
            {
                return this.Data[1];
            }
        }

        /// <summary>
        ///     Gets WebTy.
        /// </summary>
        public double WebTy
        {
            get
            {
                return this.Data[2];
            }
        }

        /// <summary>
        ///     Gets FlangeTbot.
        /// </summary>
        public double FlangeTbot
        {
            get
            {
                return this.Data[3];
            }
        }

        /// <summary>
        ///     Gets FlangeTtop.
        /// </summary>
        public double FlangeTtop
        {
            get
            {
                return this.Data[4];
            }
        }

        /// <summary>
        ///     Gets WidthBy.
        /// </summary>
        public double WidthBy
        {
            get
            {
                return this.Data[5];
            }
        }
    }

    /// <summary>
    ///     The gPipe.
    /// </summary>
    public sealed class GPipe : BasicBeamSection
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="GPipe" /> class.
        /// </summary>
        /// <param name="sectionCard">
        ///     The section card.
        /// </param>
        public GPipe(SuperElementResults sectionCard)
            : base("GPIPE", 7, sectionCard)
        {
            // In GPipe the shear factors sit at indexes 4 and 5, and NloBy and NloBz sit at
            // indexes 6 and 7.
            this.GeoNo = (int)this.Data[0];
            this.ShearFactorY = this.Data[4];
            this.ShearFactorZ = this.Data[5];

            // This branch runs only when the last valid index is above 7, that is, when the card
            // holds at least 9 values.
            if (this.Data.GetUpperBound(0) > 7)
            {
                this.NumberOfControlData = 9;
                this.NloBy = (int)this.Data[6];
                this.NloBz = (int)this.Data[7];
            }
            else
            {
                this.NloBy = 0;
                this.NloBz = 0;
            }
        }

        /// <summary>
        ///     Gets InnerDia.
        /// </summary>
        public double InnerDia
        {
            get
            {
                // A positive inner diameter, or a thickness below 1e-6, is returned as stored.
                // Otherwise the inner diameter is derived as outer minus twice the thickness, for
                // example 0.5 - 2 * 0.02 = 0.46.
                return this.Data[1] > 0.0 || this.Data[3] < 1.0E-06 ? this.Data[1] : this.Data[2] - (2.0 * this.Data[3]);
            }
        }

        /// <summary>
        ///     Gets OuterDia.
        /// </summary>
        public double OuterDia
        {
            get
            {
                return this.Data[2];
            }
        }

        /// <summary>
        ///     Gets Thickness.
        /// </summary>
        public double Thickness
        {
            get
            {
                // A positive stored thickness is returned as is. Otherwise it is derived as half
                // the wall, for example (0.5 - 0.46) / 2 = 0.02.
                return this.Data[3] > 0.0 ? this.Data[3] : (this.Data[2] - this.Data[1]) / 2.0;
            }
        }

        /// <summary>
        ///     Gets NCircle.
        /// </summary>
        public int NCircle
        {
            get
            {
                // NCIR sits at index 6, read into NloBy by the constructor (0 on a shorter card).
                return this.NloBy;
            }
        }

        /// <summary>
        ///     Gets NRadial.
        /// </summary>
        public int NRadial
        {
            get
            {
                // NRAD sits at index 7, read into NloBz by the constructor (0 on a shorter card).
                return this.NloBz;
            }
        }
    }

    /// <summary>
    ///     The gTonP.
    /// </summary>
    public sealed class GTonP : BasicBeamSection
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="GTonP" /> class.
        /// </summary>
        /// <param name="sectionCard">
        ///     The section card.
        /// </param>
        public GTonP(SuperElementResults sectionCard)
            : base("GTONP", 10, sectionCard)
        {
            this.GeoNo = (int)this.Data[0];
            // In GTonP the shear factors sit at indexes 7 and 8, after six dimension values.
            this.ShearFactorY = this.Data[7];
            this.ShearFactorZ = this.Data[8];
            if (this.Data.GetUpperBound(0) > 11)
            {
                this.NumberOfControlData = 13;
                // The cast binds before the division, so the sum is truncated first and then
                // integer-divided. For example, values of 3 and 4 give (int)7 / 2 = 3.
                this.NloBy = (int)(this.Data[9] + this.Data[10]) / 2;
                // Only when the last valid index is above 11 is index 11 read as NloBz.
                this.NloBz = (int)this.Data[11];
            }
            else
            {
                this.NloBy = 0;
                this.NloBz = 0;
            }
        }

        /// <summary>
        ///     Gets HeightZ.
        /// </summary>
        public double HeightZ
        {
            get
            {
                return this.Data[1];
            }
        }

        /// <summary>
        ///     Gets WebTy.
        /// </summary>
        public double WebTy
        {
            get
            {
                return this.Data[2];
            }
        }

        /// <summary>
        ///     Gets WidthBtop.
        /// </summary>
        public double WidthBtop
        {
            get
            {
                return this.Data[3];
            }
        }

        /// <summary>
        ///     Gets FlangeTtop.
        /// </summary>
        public double FlangeTtop
        {
            get
            {
                return this.Data[4];
            }
        }

        /// <summary>
        ///     Gets WidthBplate.
        /// </summary>
        public double WidthBplate
        {
            get
            {
                return this.Data[5];
            }
        }

        /// <summary>
        ///     Gets FlangeTplate.
        /// </summary>
        public double FlangeTplate
        {
            get
            {
                return this.Data[6];
            }
        }

        /// <summary>
        ///     Gets NloByTop.
        /// </summary>
        public int NloByTop
        {
            get
            {
                // This uses the same length test as the constructor, so NloByTop is zero whenever
                // NloBy was set to zero.
                if (this.Data.GetUpperBound(0) > 11)
                {
                    return (int)this.Data[9];
                }

                return 0;
            }
        }

        /// <summary>
        ///     Gets NloByBot.
        /// </summary>
        public int NloByBot
        {
            get
            {
                if (this.Data.GetUpperBound(0) > 11)
                {
                    return (int)this.Data[10];
                }

                return 0;
            }
        }
    }

    /// <summary>
    ///     The gDoBo.
    /// </summary>
    public sealed class GDoBo : BasicBeamSection
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="GDoBo" /> class.
        /// </summary>
        /// <param name="sectionCard">
        ///     The section card.
        /// </param>
        public GDoBo(SuperElementResults sectionCard)
            : base("GDOBO", 9, sectionCard)
        {
            // In GDoBo the shear factors sit at indexes 6 and 7, and NloBy and NloBz sit at
            // indexes 8 and 9.
            this.GeoNo = (int)this.Data[0];
            this.ShearFactorY = this.Data[6];
            this.ShearFactorZ = this.Data[7];
            // This branch runs only when the last valid index is above 9, that is, when the card
            // holds at least 10 values, which covers index 9.
            if (this.Data.GetUpperBound(0) > 9)
            {
                this.NumberOfControlData = 11;
                this.NloBy = (int)this.Data[8];
                this.NloBz = (int)this.Data[9];
            }
            else
            {
                this.NloBy = 0;

                this.NloBz = 0;
            }
        }

        /// <summary>
        ///     Gets HeightZ.
        /// </summary>
        public double HeightZ
        {
            get
            {
                return this.Data[1];
            }
        }

        /// <summary>
        ///     Gets WebTy.
        /// </summary>
        public double WebTy
        {
            get
            {
                return this.Data[2];
            }
        }

        /// <summary>
        ///     Gets WidthBtop.
        /// </summary>
        public double WidthBtop
        {
            get
            {
                return this.Data[3];
            }
        }

        /// <summary>
        ///     Gets FlangeTtop.
        /// </summary>
        public double FlangeTtop
        {
            get
            {
                return this.Data[4];
            }
        }

        /// <summary>
        ///     Gets FlangeTplate.
        /// </summary>
        public double FlangeTplate
        {
            get
            {
                return this.Data[5];
            }
        }
    }
}
