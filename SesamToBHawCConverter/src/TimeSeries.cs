/*
 * Declares an empty internal TimeSeries class with only a default constructor.
 */
namespace SesamToBHawCConverter
{
    class TimeSeries
    {
        public TimeSeries()
        {
        }
    }
}
