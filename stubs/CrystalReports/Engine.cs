// Stand-in for Crystal Reports used for development and tests; a report renderer is not rebuilt.
// CrystalDecisions.CrystalReports.Engine: a report document that keeps what the project sets on
// it (parameters, formulas, selection formula, logons) and exports a one-page summary PDF.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : Component
    {
        readonly List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
        ConnectionInfo logon;
        internal string SubreportName;

        /// <summary>Full path of the loaded report file; null until Load succeeds.</summary>
        public string FilePath { get; private set; }
        public DataDefinition DataDefinition { get; } = new DataDefinition();
        public Database Database { get; } = new Database();
        public ReportDefinition ReportDefinition { get; } = new ReportDefinition();
        public Subreports Subreports { get; } = new Subreports();

        /// <summary>
        /// Checks that the report file exists and keeps its path. The file is not parsed, so a
        /// blank placeholder .rpt is accepted.
        /// </summary>
        public virtual void Load(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                throw new ArgumentException("Load report failed: no report file name was given.", nameof(filename));
            if (!File.Exists(filename))
                throw new FileNotFoundException("Load report failed: the report file '" + filename + "' does not exist.", filename);
            FilePath = Path.GetFullPath(filename);
        }

        /// <summary>Keeps the value under the parameter name (case-insensitive), replacing an earlier one.</summary>
        public void SetParameterValue(string name, object val)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("The parameter field name is empty.", nameof(name));
            // Any parameter name is kept here, since the report file is never read; real Crystal
            // Reports takes only the parameters the report defines.
            int i = parameters.FindIndex(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase));
            var entry = new KeyValuePair<string, object>(name, val);
            if (i < 0) parameters.Add(entry); else parameters[i] = entry;
        }

        /// <summary>Keeps the value on the named subreport, created on first use.</summary>
        public void SetParameterValue(string name, object val, string subreport)
        {
            Subreports[subreport].SetParameterValue(name, val);
        }

        /// <summary>
        /// The logon is only stored and listed in the export; real Crystal Reports applies it to
        /// the report's connections when it fetches data.
        /// </summary>
        public void SetDatabaseLogon(string user, string password, string server, string database)
        {
            logon = new ConnectionInfo { UserID = user, Password = password, ServerName = server, DatabaseName = database };
        }

        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentException("No export file name was given.", nameof(fileName));
            File.WriteAllBytes(fileName, Export(formatType));
        }

        public Stream ExportToStream(ExportFormatType formatType)
        {
            return new MemoryStream(Export(formatType), false);
        }

        byte[] Export(ExportFormatType formatType)
        {
            // Real Crystal Reports also exports to other ExportFormatType values such as Word and
            // Excel, while this stub throws NotSupportedException for all but PortableDocFormat.
            if (formatType != ExportFormatType.PortableDocFormat)
                throw new NotSupportedException("The Crystal Reports stand-in exports only PortableDocFormat, not " + formatType + ".");
            string source = FilePath ?? (this as ReportClass)?.FullResourceName;
            if (source == null)
                throw new InvalidOperationException("No report is loaded; call Load before exporting.");
            // Unlike real Crystal Reports, which renders the report's data, the PDF here only
            // lists the report source and the values set on this document and its subreports.
            var lines = new List<string> { "Report: " + source, "" };
            Describe(lines, "");
            return PdfWriter.Write(lines);
        }

        void Describe(List<string> lines, string indent)
        {
            foreach (var p in parameters)
                lines.Add(indent + "Parameter " + p.Key + " = " + Format(p.Value));
            foreach (FormulaFieldDefinition f in DataDefinition.FormulaFields)
                lines.Add(indent + "Formula " + f.Name + " = " + f.Text);
            if (!string.IsNullOrEmpty(DataDefinition.RecordSelectionFormula))
                lines.Add(indent + "Record selection: " + DataDefinition.RecordSelectionFormula);
            if (logon != null)
                lines.Add(indent + "Database logon: " + Describe(logon));
            foreach (Table t in Database.Tables)
                if (t.LogOnInfo != null)
                    lines.Add(indent + "Table " + t.Name + " logon: " + Describe(t.LogOnInfo.ConnectionInfo));
            foreach (ReportDocument sub in Subreports)
            {
                lines.Add(indent + "Subreport " + sub.SubreportName + ":");
                sub.Describe(lines, indent + "    ");
            }
        }

        // The password is never written.
        static string Describe(ConnectionInfo c)
        {
            return c == null ? "(none)" : "server " + c.ServerName + ", database " + c.DatabaseName;
        }

        static string Format(object value)
        {
            if (value is ParameterDiscreteValue d) return Format(d.Value);
            if (value is IEnumerable list && !(value is string))
                return string.Join(", ", list.Cast<object>().Select(Format));
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
        }
    }

    /// <summary>Base of generated strongly typed reports; the generated class overrides these.</summary>
    public class ReportClass : ReportDocument
    {
        public virtual string ResourceName { get; set; }
        public virtual bool NewGenerator { get; set; }
        public virtual string FullResourceName { get; set; }
    }

    public class DataDefinition
    {
        public FormulaFieldDefinitions FormulaFields { get; } = new FormulaFieldDefinitions();
        public string RecordSelectionFormula { get; set; } = "";
    }

    public class FormulaFieldDefinition
    {
        internal FormulaFieldDefinition(string name) { Name = name; }
        public string Name { get; }
        public string Text { get; set; } = "";
    }

    /// <summary>A placeholder report defines no formulas, so a name is added on first use.</summary>
    public class FormulaFieldDefinitions : Collection<FormulaFieldDefinition>
    {
        public FormulaFieldDefinition this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                    throw new ArgumentException("The formula field name is empty.", nameof(name));
                var f = this.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                if (f == null) Add(f = new FormulaFieldDefinition(name));
                return f;
            }
        }
    }

    /// <summary>Subreports by name (case-insensitive), each created on first use.</summary>
    public class Subreports : IEnumerable<ReportDocument>
    {
        readonly List<ReportDocument> items = new List<ReportDocument>();
        public int Count => items.Count;
        public ReportDocument this[int index] => items[index];
        public ReportDocument this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                    throw new ArgumentException("The subreport name is empty.", nameof(name));
                var r = items.FirstOrDefault(x => string.Equals(x.SubreportName, name, StringComparison.OrdinalIgnoreCase));
                if (r == null) items.Add(r = new ReportDocument { SubreportName = name });
                return r;
            }
        }
        public IEnumerator<ReportDocument> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Holds one table by default so a logon has something to apply to.</summary>
    public class Database
    {
        public Tables Tables { get; } = new Tables { new Table("Table1") };
    }

    public class Tables : Collection<Table> { }

    public class Table
    {
        public Table(string name) { Name = name; }
        public string Name { get; }
        /// <summary>The logon last applied; null until ApplyLogOnInfo.</summary>
        public TableLogOnInfo LogOnInfo { get; private set; }
        public void ApplyLogOnInfo(TableLogOnInfo logOnInfo)
        {
            LogOnInfo = logOnInfo ?? throw new ArgumentNullException(nameof(logOnInfo));
        }
    }

    /// <summary>Five sections (Section1..Section5) as the generated report classes expect; no objects.</summary>
    public class ReportDefinition
    {
        public ReportObjects ReportObjects { get; } = new ReportObjects();
        public Sections Sections { get; } = new Sections();
        public ReportDefinition()
        {
            for (int i = 1; i <= 5; i++) Sections.Add(new Section("Section" + i));
        }
    }

    public class Section
    {
        public Section(string name) { Name = name; }
        public string Name { get; }
    }

    public class Sections : Collection<Section>
    {
        public Section this[string name] => Named.Find(this, name, s => s.Name, "section");
    }

    public abstract class ReportObject
    {
        public string Name { get; set; }
        public abstract ReportObjectKind Kind { get; }
    }

    public class SubreportObject : ReportObject
    {
        public SubreportObject(string subreportName) { Name = SubreportName = subreportName; }
        public string SubreportName { get; }
        public override ReportObjectKind Kind => ReportObjectKind.SubreportObject;
    }

    public class ReportObjects : Collection<ReportObject>
    {
        public ReportObject this[string name] => Named.Find(this, name, o => o.Name, "report object");
    }

    static class Named
    {
        internal static T Find<T>(IEnumerable<T> items, string name, Func<T, string> nameOf, string what)
        {
            foreach (T item in items)
                if (string.Equals(nameOf(item), name, StringComparison.OrdinalIgnoreCase)) return item;
            throw new ArgumentException("The report has no " + what + " named '" + name + "'.", nameof(name));
        }
    }
}
