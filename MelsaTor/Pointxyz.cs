/*
 * Holds three double coordinates, read and written through xp, yp and zp over the fields cx, cy
 * and cz. Each starts at zero in a new instance.
 */
namespace MelsaTor
{
    public class Pointxyz
    {
        private double cx;
        private double cy;
        private double cz;

        public double xp
        {
            get { return cx; }
            set { cx = value; }
        }
        public double yp
        {
            get { return cy; }
            set { cy = value; }
        }
        public double zp
        {
            get { return cz; }
            set { cz = value; }
        }
    }
}
