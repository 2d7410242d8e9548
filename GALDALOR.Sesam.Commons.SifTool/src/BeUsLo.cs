/*
 * Wraps the numeric data of a BEUSLO card and exposes its fields through properties that check the
 * index first and fall back to fixed defaults when the array is null or too short. The array comes
 * either from a SuperElementResults card, rotated so its first value moves to the end, or from
 * ComputeLength, which stores it and derives Length. Real load parts start at index 8, and
 * imaginary parts follow them, offset by NumberOfLoadParts.
 */
namespace GALDALOR.Sesam.Commons.SifTool
{
    public sealed class BeUsLo : BasicLoad
    {
        /// <summary>
        /// Null until ComputeLength or the SuperElementResults constructor sets it, so every getter
        /// tests for null before indexing.
        /// </summary>
        private double[] _data;

        public BeUsLo()
            : base("BEUSLO", 9)
        {
        }

        public BeUsLo(string fileName)
            : base("BEUSLO", 9, fileName)
        {
        }

        public BeUsLo(SuperElementResults loadCard)
            : base("BEUSLO", 9)
        {
            _data = loadCard.ResultData.ToArray();
            // Rotates left by one: [a, b, c, d] becomes [b, c, d, a]; an empty array makes this
            // read of index 0 throw IndexOutOfRangeException.
            double firstArg = _data[0];
            // The loop stops one short of the upper bound, so _data[i + 1] always stays in range.
            for (int i = 0; i < _data.GetUpperBound(0); i++)
            {
                _data[i] = _data[i + 1];
            }
            _data[_data.GetUpperBound(0)] = firstArg;
        }

        public override void ComputeLength(double[] data)
        {
            // Keeps a reference to the caller's array, so later changes to that array show through
            // the properties.
            this._data = data;
            this.Length = this.NumberOfControlData - 1 +
                          ((int)data[2] + 1) * (int)data[5];
        }

        public long LocalLoadCase
        {
            get
            {
                if (_data != null && _data.GetLowerBound(0) <= 0 && _data.GetUpperBound(0) >= 0)
                {
                    return (long)_data[0];
                }
                return -1;
            }
        }

        public int LoadType
        {
            get
            {
                if (_data != null && _data.GetLowerBound(0) <= 1 && _data.GetUpperBound(0) >= 1)
                {
                    return (int)_data[1];
                }
                return 1;
            }
        }

        public bool Complex
        {
            get
            {
                if (_data != null && _data.GetLowerBound(0) <= 2 && _data.GetUpperBound(0) >= 2)
                {
                    // The int cast truncates, so 1.7 counts as complex while 0.9 and 2 do not.
                    if ((int)_data[2] == 1)
                        return true;
                }
                return false;
            }
        }

        public int Layer
        {
            get
            {
                if (_data != null && _data.GetLowerBound(0) <= 3 && _data.GetUpperBound(0) >= 3)
                {
                    return (int)_data[3];
                }
                return 0;
            }
        }

        public long InternalElementNumber
        {
            get
            {
                if (_data != null && _data.GetLowerBound(0) <= 4 && _data.GetUpperBound(0) >= 4)
                {
                    return (long)_data[4];
                }
                return -1;
            }
        }

        public int NumberOfLoadParts
        {
            get
            {
                if (_data != null && _data.GetLowerBound(0) <= 5 && _data.GetUpperBound(0) >= 5)
                {
                    return (int)_data[5];
                }
                return 1;
            }
        }

        public int IntegrationNumber
        {
            get
            {
                if (_data != null && _data.GetLowerBound(0) <= 6 && _data.GetUpperBound(0) >= 6)
                {
                    return (int)_data[6];
                }
                return 0;
            }
        }

        public int Side
        {
            get
            {
                if (_data != null && _data.GetLowerBound(0) <= 7 && _data.GetUpperBound(0) >= 7)
                {
                    return (int)_data[7];
                }
                return 1;
            }
        }

        /// <summary>
        /// iDof is 1-based and values below 1 are clamped to 1, so iDof 3 reads index 10; an index
        /// past the end gives 0.
        /// </summary>
        public double RealLoadPart(int iDof)
        {
            if (iDof < 1)
            {
                iDof = 1;
            }
            if (_data != null && _data.GetLowerBound(0) <= 7 && _data.GetUpperBound(0) >= 7 + iDof)
            {
                return _data[7 + iDof];
            }
            return 0d;
        }

        /// <summary>
        /// Returns 0 for non-complex cards; otherwise with 6 load parts and iDof 2 it reads index 7
        /// + 6 + 2 = 15, and an index past the end gives 0.
        /// </summary>
        public double ImaginaryLoadPart(int iDof)
        {
            if (iDof < 1)
            {
                iDof = 1;
            }
            if (!this.Complex)
            {
                return 0d;
            }
            if (_data != null)
            {
                int indexImagPart = 7 + this.NumberOfLoadParts + iDof;
                if (_data.GetLowerBound(0) <= indexImagPart && _data.GetUpperBound(0) >= indexImagPart)
                {
                    return _data[indexImagPart];
                }
            }
            return 0d;
        }
    }
}
