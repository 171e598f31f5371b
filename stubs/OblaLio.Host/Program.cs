// Stands in for the CAD host program: its start, which opens the main window with the add-in
// loaded and the document files named on the command line.
using System;

namespace OblaLio.Host
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.Run(new HostForm(args));
        }
    }
}
