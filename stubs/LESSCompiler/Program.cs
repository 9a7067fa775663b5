// Stand-in for the outside LESS compiler (LESSCompiler.exe): hands the .less file it is given to
// npm's less and writes the .css beside it. The appSetting "lessc" names less's bin/lessc script.
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;

internal static class Program
{
    private static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: LESSCompiler.exe file.less");
            return 2;
        }

        // The site passes Windows-style paths; less needs this platform's separator.
        var lessFile = args[0].Replace('\\', Path.DirectorySeparatorChar);
        var lessc = ConfigurationManager.AppSettings["lessc"] ?? "lessc";
        var startInfo = new ProcessStartInfo("node", $"\"{lessc}\" \"{lessFile}\" \"{Path.ChangeExtension(lessFile, ".css")}\"")
        {
            UseShellExecute = false,
            RedirectStandardError = true
        };

        using (var process = Process.Start(startInfo))
        {
            Console.Error.Write(process.StandardError.ReadToEnd());
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}
