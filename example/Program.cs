// Example program: stands in for the host program that loads report plug-ins, which can't be
// had here. It shows the plug-in's settings in a PropertyGrid and, on OK, records the chosen
// files in the history, as the host does when the user goes on with the report.
using System;
using System.Windows.Forms;
using PLINKInputReport;

namespace Example
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            PLINKInputReportProperties properties = new PLINKInputReportProperties();
            Form form = new Form { Text = "PLINK Input Report", Width = 500, Height = 400 };
            PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = properties };
            Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            ok.Click += delegate
            {
                properties.SaveHistoryInRegistry();
                form.Close();
            };
            form.Controls.Add(grid);
            form.Controls.Add(ok);
            form.AcceptButton = ok;
            Application.Run(form);
        }
    }
}
