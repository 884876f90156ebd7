/*
 * Stores a marker position as integer rates. RSImage reads RateWidth and RateHeight as parts per
 * 10000 of picBox's width and height, so 5000 and 5000 is the centre.
 */
namespace ManagerCenter.Cls
{
    public class Scheme
    {
        private int _RateWidth = 0;
        private int _RateHeight = 0;
        private int _RateLength = 0;
        public int RateWidth
        {
            get { return _RateWidth; }
            set { _RateWidth = value; }
        }
        
        public int RateHeight
        {
            get
            {
                return _RateHeight;
            }
            set { _RateHeight = value; }
        }
        public int RateLength
        {
            get{ return _RateLength;}
            set { _RateLength = value; }
        }
    }
}
