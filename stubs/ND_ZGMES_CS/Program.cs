// Stand-in for the MES program ND_ZGMES_CS that Update downloads and starts:
// it writes a line with its version to a file beside itself and exits.
using System.IO;
using System.Reflection;

namespace ND_ZGMES_CS
{
    static class Program
    {
        static void Main()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            File.AppendAllText(assembly.Location + ".log", "ND_ZGMES_CS " + assembly.GetName().Version + " started\n");
        }
    }
}
