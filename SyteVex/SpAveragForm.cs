namespace SyteVex
{
    /// <summary>
    /// Dialog for spatial averaging: FoldAxesForm with mean planes (dip direction, dip) at the
    /// grid nodes in place of fold axes.
    /// </summary>
    public class SpAveragForm : FoldAxesForm
    {
        public SpAveragForm()
        {
            mode = "averages";
            prefix = "Averages_";
            this.Text = "Spatial Averaging";
        }
    }
}
