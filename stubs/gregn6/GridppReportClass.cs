// Stand-in for the report engine's COM server (gregn6Lib.GridppReport), which prints labels on
// the plant's printer. It keeps the parameters that the program sets and, on Print, writes the
// label as text to standard output: the template's file name, then each parameter with its value.
// The engine stays unregistered: Register always answers false. Members that no job calls do nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace gregn6Lib
{
    public class GridppReportClass : GridppReport
    {
        private readonly List<ReportParameter> parameters = new List<ReportParameter>();
        private string template = "";

        public IGRDetailGrid DetailGrid { get { return null; } }

        public IGRPrinter Printer { get { return null; } }

        public IGRField FieldByName(string Name)
        {
            return null;
        }

        public IGRParameter ParameterByName(string Name)
        {
            ReportParameter parameter = parameters.Find(p => p.Name == Name);
            if (parameter == null)
            {
                parameter = new ReportParameter { Name = Name };
                parameters.Add(parameter);
            }
            return parameter;
        }

        public void Print(bool ShowPrintDialog)
        {
            Console.WriteLine("[label " + template + "]");
            foreach (ReportParameter p in parameters)
            {
                Console.WriteLine(p.Name + "=" + p.Value);
            }
            Console.Out.Flush();
        }

        public void PrintPreview(bool ShowModal)
        {
        }

        public bool LoadFromFile(string FileName)
        {
            template = Path.GetFileName(FileName.Replace('\\', '/'));
            return File.Exists(FileName);
        }

        public bool Register(string SerialNo)
        {
            return false;
        }

        private class ReportParameter : IGRParameter
        {
            public string Name;

            public object Value { get; set; }
        }
    }
}
