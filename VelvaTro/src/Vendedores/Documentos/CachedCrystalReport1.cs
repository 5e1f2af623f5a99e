namespace Vendedores.Documentos
{
    using CrystalDecisions.ReportSource;
    using System.ComponentModel;
    using System;
    using System.Drawing;
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;
    using VelvaTro.Documentos;

    /// <summary>
    /// Contains a pregenerated snapshot of a report in the preview tab.  Can be cached.
    /// </summary>
    [ToolboxBitmap(typeof(ExportOptions), "report.bmp")]
    public class CachedCrystalReport1 : Component, ICachedReport
    {
        /// <summary>
        /// Constructor for the CachedCrystalReport1 class.
        /// </summary>
        public CachedCrystalReport1()
        {
            
        }

        /// <summary>
        /// Indicates if the cache is cacheable.  Always true.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable
        {
            // Always reports true so the report viewer may cache this report.
            get
            {
                return true;
            }
            // Assignments are ignored; the value is fixed.
            set
            {
            }
        }

        /// <summary>
        /// Indicates if the report should share database login information at runtime.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo
        {
            // Always false, so the database logon is not shared with the report at runtime.
            get
            {
                return false;
            }
            // Assignments are ignored; the value is fixed.
            set
            {
            }
        }

        /// <summary>
        /// The amount of time the report cache will be valid.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual System.TimeSpan CacheTimeOut
        {
            // Uses the library's default timeout; set is ignored.
            get
            {
                return CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set
            {
            }
        }

        /// <summary>
        /// Creates the ReportDocument object used to back this cache.
        /// </summary>
        /// <returns>A ReportDocument object.</returns>
        public virtual ReportDocument CreateReport()
        {
            // Each call builds a new report instance for the cache to hold.
            CrystalReport1 rpt = new CrystalReport1();
            // Passes on the component site so the report sees the same design or hosting context
            // as this wrapper.
            rpt.Site = this.Site;
            return rpt;
        }

        /// <summary>
        /// Gets the key to be used to cache this specific report instance.
        /// </summary>
        /// <param name="request">RequestContext indicating what request action is  being actioned against this report.  See the RequestContext for more detail.</param>
        /// <returns>A string containing the Key.</returns>
        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            // Null is returned because this report has no per-request customization, so every
            // request shares one cache entry.
            string key = null;
            // The key only has to be specified for a 'customized' report object (ie. something that has some customization for different data based on parameters, etc.)
            // The key must contain all the information necessary to uniquely identify this report version.
            return key;
        }
    }
}
