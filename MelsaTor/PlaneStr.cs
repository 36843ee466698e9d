/*
 * Holds five separate double values for a plane: its dip direction and dip, and three further
 * values Xp, Yp and Zp. Each value is read and written through a property over one private field.
 */
using System.Windows.Controls;

namespace MelsaTor
{
    public class PlaneStr
    {
        #region Internal fields

        private double fDipDirection;
        private double fDip;
        private double fXp;
        private double fYp;
        private double fZp;

        #endregion

        #region Properties

        /// <summary>
        /// Values are stored as given with no range check, so out-of-range angles or NaN pass
        /// through unchanged.
        /// </summary>
        public double dipdir
        {
            get { return fDipDirection; }
            set { fDipDirection = value; }
        }
        public double dip
        {
            get { return fDip; }
            set { fDip = value; }
        }
        public double Xp
        {
            get { return fXp; }
            set { fXp = value; }
        }
        public double Yp
        {
            get { return fYp; }
            set { fYp = value; }
        }
        public double Zp
        {
            get { return fZp; }
            set { fZp = value; }
        }

        #endregion
    }
}
