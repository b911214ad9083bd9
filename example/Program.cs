using System;

namespace PrinterSupport
{
    /// <summary>
    /// Start-up of the printing program in a few lines: migrate Config.ini, change one setting when
    /// given KEY VALUE, load the settings and print some of them.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            AppConfig.EnsureConfigMigrated();
            if (args.Length == 2)
                AppConfig.ReplaceIniKeyValue(args[0], args[1]);
            AppConfig.parseConfig();
            Console.WriteLine("url_socket=" + ConfigVaribales.url_socket);
            Console.WriteLine("printer_yupack=" + ConfigVaribales.printer_yupack);
            Console.WriteLine("printer_paper_size_yupack=" + ConfigVaribales.printer_paper_size_yupack);
        }
    }
}
