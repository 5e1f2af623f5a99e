// Stand-in for Crystal Reports used for development and tests; a report renderer is not rebuilt.
// CrystalDecisions.Windows.Forms: a plain control that only holds the report it is given.
using System.Windows.Forms;

namespace CrystalDecisions.Windows.Forms
{
    /// <summary>
    /// Holds ReportSource and ActiveViewIndex; nothing is drawn. Layout, BorderStyle, Cursor and
    /// the other designer-set members come from UserControl.
    /// </summary>
    public class CrystalReportViewer : UserControl
    {
        public int ActiveViewIndex { get; set; } = -1;
        public object ReportSource { get; set; }
    }
}
