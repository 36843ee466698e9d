/*
 * Holds five separate double values for a line: its trend and plunge, and three further values Xa,
 * Ya and Za. Each value is read and written through a property backed by one private field.
 */
using System.Windows.Controls;

namespace MelsaTor
{
    public class LineStr
    {
        #region Internal fields

        private double fTrend;
        private double fPlunge;
        private double fXa;
        private double fYa;
        private double fZa;

        #endregion

        #region Properties

        /// <summary>
        /// No setter checks its input, so nothing keeps trend and plunge in step with Xa, Ya and Za
        /// unless callers set them together.
        /// </summary>
        public double trend
        {
            get { return fTrend; }
            set { fTrend = value; }
        }
        public double plunge
        {
            get { return fPlunge; }
            set { fPlunge = value; }
        }
        public double Xa
        {
            get { return fXa; }
            set { fXa = value; }
        }
        public double Ya
        {
            get { return fYa; }
            set { fYa = value; }
        }
        public double Za
        {
            get { return fZa; }
            set { fZa = value; }
        }

        #endregion
    }
}
