/*
 * Stores six double entries of a 3x3 matrix: the three diagonal ones and the three whose row index
 * is below the column index. Each entry is a plain read-write property over its own field.
 */
namespace MelsaTor
{
    public class Matrix
    {
        #region Internal fields

        /// <summary>
        /// There is no m21, m31 or m32, so code treating the matrix as symmetric must read those
        /// from their mirrored entries.
        /// </summary>
        private double fm11, fm22, fm33, fm12, fm13, fm23;

        #endregion

        #region Properties

        public double m11
        {
            get { return fm11; }
            set { fm11 = value; }
        }
        public double m22
        {
            get { return fm22; }
            set { fm22 = value; }
        }
        public double m33
        {
            get { return fm33; }
            set { fm33 = value; }
        }
        public double m12
        {
            get { return fm12; }
            set { fm12 = value; }
        }
        public double m13
        {
            get { return fm13; }
            set { fm13 = value; }
        }
        public double m23
        {
            get { return fm23; }
            set { fm23 = value; }
        }

        #endregion
    }
}
