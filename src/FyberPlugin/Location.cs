/*
 * Holds a longitude and latitude pair, both zero until they are set.
 */
using FyberLitJson;

namespace FyberPlugin
{
    public class Location
    {
        public Location()
        {
        }

        public double Long
        {
            get; set;
        }

        public double Lat
        {
            get; set;
        }
    }
}
