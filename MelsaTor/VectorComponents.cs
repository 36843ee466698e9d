/*
 * Holds three double values, n, e and d, as read-write properties with no validation. Because this
 * is a class, one instance handed to several callers is shared, so a change made through any of
 * them is seen by all.
 */
using System.Windows.Controls;

namespace MelsaTor
{
    public class VectorComponents
    {
        #region Internal fields

        private double fN;
        private double fE;
        private double fD;

        #endregion

        #region Properties

        public double n
        {
            get { return fN; }
            set { fN = value; }
        }
        public double e
        {
            get { return fE; }
            set { fE = value; }
        }
        public double d
        {
            get { return fD; }
            set { fD = value; }
        }

        #endregion
    }
}
