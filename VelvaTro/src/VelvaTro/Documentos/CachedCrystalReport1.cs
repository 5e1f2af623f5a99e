/*
 * Wraps the embedded Crystal Reports file "VelvaTro.Documentos.CrystalReport1.rpt" as a report
 * class and provides a cacheable component that produces it. CrystalReport1 names the resource and
 * exposes the report's first five sections by position. CachedCrystalReport1 implements
 * ICachedReport, answering the caching settings with fixed values and building a new
 * CrystalReport1 on each CreateReport call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelvaTro.Documentos
{
    public class CrystalReport1 : global::CrystalDecisions.CrystalReports.Engine.ReportClass
    {
        public CrystalReport1() { }
        public override string ResourceName
        {
            get
            {
                return @"CrystalReport1.rpt";
            }
            // The setter discards any value, so the resource name cannot be changed at run time.
            set { }
        }
        public override bool NewGenerator
        {
            get
            {
                return true;
            }
            set { }
        }
        public override string FullResourceName
        {
            get
            {
                // This must match the embedded resource's namespace-qualified name, or the report
                // file will not be found.
                return @"VelvaTro.Documentos.CrystalReport1.rpt";
            }
            set { }
        }
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section1
        {
            get
            {
                // Sections are taken by position, so reordering or removing sections in the report
                // design changes or breaks what these properties return.
                return this.ReportDefinition.Sections[0];
            }
        }
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section2
        {
            get
            {
                return this.ReportDefinition.Sections[1];
            }
        }
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section3
        {
            get
            {
                return this.ReportDefinition.Sections[2];
            }
        }
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section4
        {
            get
            {
                return this.ReportDefinition.Sections[3];
            }
        }
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::CrystalDecisions.CrystalReports.Engine.Section Section5
        {
            get
            {
                return this.ReportDefinition.Sections[4];
            }
        }
    }
    /// <summary>
    /// Component base and hidden attributes let the designer place this on a form without showing
    /// these settings.
    /// </summary>
    [global::System.Drawing.ToolboxBitmap(typeof(global::CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedCrystalReport1 : global::System.ComponentModel.Component, global::CrystalDecisions.ReportSource.ICachedReport
    {
        public CachedCrystalReport1() { }

        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable
        {
            get
            {
                // Fixed to true, and the empty setter ignores any attempt to turn caching off.
                return true;
            }
            set { }
        }
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo
        {
            get
            {
                // Fixed to false, so database logon information is not shared between cached
                // report instances.
                return false;
            }
            set { }
        }
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual global::System.TimeSpan CacheTimeOut
        {
            get
            {
                // Uses the library's default timeout, which cannot be changed because the setter
                // is empty.
                return global::CrystalDecisions.ReportSource.CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set { }
        }

        public virtual global::CrystalDecisions.CrystalReports.Engine.ReportDocument CreateReport()
        {
            global::VelvaTro.Documentos.CrystalReport1 rpt = new global::VelvaTro.Documentos.CrystalReport1();
            // Passing this component's Site lets the new report take part in the same design-time
            // container.
            rpt.Site = this.Site;
            return rpt;
        }
        public virtual string GetCustomizedCacheKey(global::CrystalDecisions.Shared.RequestContext request)
        {
            // Always returns null, so no request data is used in building a key here.
            string key = null;
            return key;
        }
    }
}
