// Stand-in for Crystal Reports used for development and tests; a report renderer is not rebuilt.
// CrystalDecisions.Shared: the value and logon types the project passes to the engine.
using System.Collections.ObjectModel;

namespace CrystalDecisions.Shared
{
    /// <summary>Base of the values a parameter field can hold.</summary>
    public abstract class ParameterValue { }

    /// <summary>A single parameter value.</summary>
    public class ParameterDiscreteValue : ParameterValue
    {
        public object Value { get; set; }
        public override string ToString() => Value == null ? "" : Value.ToString();
    }

    public class ParameterValues : Collection<ParameterValue> { }

    public class ParameterField
    {
        public string Name { get; set; }
        /// <summary>The subreport the field belongs to; empty for the main report.</summary>
        public string ReportName { get; set; } = "";
        public ParameterValues CurrentValues { get; } = new ParameterValues();
    }

    public class ParameterFields : Collection<ParameterField> { }

    public class ConnectionInfo
    {
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public string UserID { get; set; }
        public string Password { get; set; }
        public bool IntegratedSecurity { get; set; }
    }

    public class TableLogOnInfo
    {
        public ConnectionInfo ConnectionInfo { get; set; } = new ConnectionInfo();
    }

    public enum ReportObjectKind { FieldObject, TextObject, SubreportObject }

    /// <summary>Only PortableDocFormat is written by the stand-in.</summary>
    public enum ExportFormatType { NoFormat, PortableDocFormat }

    public class ExportOptions { }

    /// <summary>Describes a request made against a cached report; carries nothing here.</summary>
    public class RequestContext { }
}
