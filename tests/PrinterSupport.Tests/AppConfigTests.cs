/*
 * Exercises AppConfig against real files on disk: migrating Config.ini from the shipped default,
 * loading it into the static ConfigVaribales fields, reading and writing key=value files, and
 * replacing one key in place. Most tests first call StartWith, because ConfigPath and
 * DefaultConfigPath are fixed paths that every test shares. ConfigVaribales also keeps whatever
 * the last load left in it. Two tests work on temporary files instead. Failures inside AppConfig
 * are checked through what lands in Log.txt.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

// AppConfig's paths and ShowLog's files are process-wide: no two tests may touch them at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrinterSupport.Tests
{
    public class AppConfigTests
    {
        /// <summary>
        /// Writes the given lines as the shipped default, or deletes it when null, and removes
        /// Config.ini, so that each test starts from the files it names.
        /// </summary>
        private static void StartWith(params string[] defaultLines)
        {
            // File.Delete does not throw when the file is already absent, so this works on a fresh
            // directory too.
            File.Delete(AppConfig.ConfigPath);
            if (defaultLines == null) File.Delete(AppConfig.DefaultConfigPath);
            else File.WriteAllLines(AppConfig.DefaultConfigPath, defaultLines);
        }

        [Fact]
        public void EnsureConfigMigrated_WithoutConfig_CopiesTheDefault()
        {
            // With no Config.ini, migration must give an exact copy of the default, including its
            // comment line.
            StartWith("; printers", "url_socket=ws://localhost:8080", "printer_name_yupack=");

            AppConfig.EnsureConfigMigrated();

            Assert.Equal(File.ReadAllText(AppConfig.DefaultConfigPath), File.ReadAllText(AppConfig.ConfigPath));
        }

        [Fact]
        public void EnsureConfigMigrated_KeepsOnlyThisMachinesPrinterValues()
        {
            // The default supplies the layout and the values, except for printer_name_* and
            // printer_paper_size_*. For those keys the expected result keeps the old Config.ini
            // value, but only when it is non-empty. For example, the empty old
            // printer_name_hikyaku yields "default printer". Keys found only in the old file
            // ("only_in_old") are dropped.
            StartWith(
                "; printers",
                "url_socket=ws://new",
                "printer_name_yupack=",
                "printer_paper_size_yupack=A4",
                "printer_name_hikyaku=default printer",
                "printer_name_nekopos_marketplace_delivery=",
                "label_printer_yupack=L1",
                "type_print_yupack=pdf");
            File.WriteAllLines(AppConfig.ConfigPath, new[]
            {
                "url_socket=ws://old",
                "printer_name_yupack = Office Printer",
                "printer_paper_size_yupack=B5",
                "printer_name_hikyaku=",
                "printer_name_nekopos_marketplace_delivery=Label Printer",
                "label_printer_yupack=L9",
                "type_print_yupack=image",
                "only_in_old=1",
            });

            AppConfig.EnsureConfigMigrated();

            // Spaces around "=" in the old file do not survive: "printer_name_yupack = Office
            // Printer" comes out as "printer_name_yupack=Office Printer".
            Assert.Equal(new[]
            {
                "; printers",
                "url_socket=ws://new",
                "printer_name_yupack=Office Printer",
                "printer_paper_size_yupack=B5",
                "printer_name_hikyaku=default printer",
                "printer_name_nekopos_marketplace_delivery=Label Printer",
                "label_printer_yupack=L1",
                "type_print_yupack=pdf",
            }, File.ReadAllLines(AppConfig.ConfigPath));
        }

        [Fact]
        public void EnsureConfigMigrated_WithoutDefault_LeavesConfigUntouched()
        {
            StartWith(null);
            // Removing Log.txt lets the final assertion prove that a missing default is passed
            // over silently rather than logged.
            File.Delete("Log.txt");
            File.WriteAllText(AppConfig.ConfigPath, "printer_name_yupack=Office Printer\n");

            AppConfig.EnsureConfigMigrated();

            Assert.Equal("printer_name_yupack=Office Printer\n", File.ReadAllText(AppConfig.ConfigPath));
            Assert.False(File.Exists("Log.txt"));
        }

        [Fact]
        public void EnsureConfigMigrated_LogsAFailure()
        {
            StartWith("url_socket=");
            // FileShare.None makes any read of Config.ini inside EnsureConfigMigrated fail while
            // the stream is open. The call must still return, with the exception caught and
            // written to Log.txt.
            File.Delete("Log.txt");
            // Config.ini held open by another writer cannot be read.
            using (new FileStream(AppConfig.ConfigPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                AppConfig.EnsureConfigMigrated();
            }

            Assert.Contains(" - EnsureConfigMigrated Exception - Message: ", File.ReadAllText("Log.txt"));
        }

        [Fact]
        public void ParseConfig_LoadsConfigIntoConfigVaribales()
        {
            StartWith(null);
            File.WriteAllLines(AppConfig.ConfigPath, new[]
            {
                "url_socket=ws://localhost:8080",
                "printer_name_yupack=Office Printer",
                "label_printer_yupack=Label Printer",
                "printer_paper_size_yupack=A4",
                "printer_name_takkyubin_compact_marketplace_delivery=Market Printer",
            });

            AppConfig.parseConfig();

            Assert.Equal("ws://localhost:8080", ConfigVaribales.url_socket);
            // Keys named printer_name_X load into fields named printer_X, while label_printer_*
            // and printer_paper_size_* keep their key names.
            Assert.Equal("Office Printer", ConfigVaribales.printer_yupack);
            Assert.Equal("Label Printer", ConfigVaribales.label_printer_yupack);
            Assert.Equal("A4", ConfigVaribales.printer_paper_size_yupack);
            Assert.Equal("Market Printer", ConfigVaribales.printer_takkyubin_compact_marketplace_delivery);
        }

        [Fact]
        public void ParseConfig_MissingKeyReadsAsEmpty()
        {
            StartWith(null);
            File.WriteAllLines(AppConfig.ConfigPath, new[] { "printer_name_yupack=Office Printer" });
            // Seeding "stale" shows that parseConfig overwrites fields whose keys are missing with
            // "" instead of leaving earlier values.
            ConfigVaribales.url_socket = "stale";
            ConfigVaribales.type_print_yupack = "stale";

            AppConfig.parseConfig();

            Assert.Equal("", ConfigVaribales.url_socket);
            Assert.Equal("", ConfigVaribales.type_print_yupack);
        }

        [Fact]
        public void GetDictionaryConfig_TrimsSplitsAtFirstEqualsAndKeepsTheLaterKey()
        {
            string path = Path.GetTempFileName();
            // Lines are trimmed and split at the first "=", so the value keeps "?a=b". For "k",
            // the later line wins.
            File.WriteAllLines(path, new[] { "  url_socket = ws://host/?a=b  ", "no equals sign", "k=first", "k=second", "empty=" });

            ConfigData config = AppConfig.getDictionaryConfig(path);

            Assert.Equal("ws://host/?a=b", config["url_socket"]);
            Assert.Equal("second", config["k"]);
            // The indexer gives "" for an absent key, just as for "empty=". Only TryGetValue tells
            // the two apart.
            Assert.Equal("", config["missing"]);
            Assert.False(config.TryGetValue("missing", out string _));
            Assert.True(config.TryGetValue("empty", out string empty));
            Assert.Equal("", empty);
        }

        [Fact]
        public void WriteFileini_WritesLinesThatReadBack()
        {
            string path = Path.GetTempFileName();
            var data = new Dictionary<string, string> { { "url_socket", "ws://host/?a=b" }, { "printer_name_yupack", "Office Printer" } };

            AppConfig.write_Fileini(path, data);

            // Lines are expected in the order the entries were added, as key=value with no spaces,
            // and must parse back to the same values.
            Assert.Equal(new[] { "url_socket=ws://host/?a=b", "printer_name_yupack=Office Printer" }, File.ReadAllLines(path));
            ConfigData config = AppConfig.getDictionaryConfig(path);
            Assert.Equal("ws://host/?a=b", config["url_socket"]);
            Assert.Equal("Office Printer", config["printer_name_yupack"]);
        }

        [Fact]
        public void ReplaceIniKeyValue_ChangesTheSettingThatParseConfigLoads()
        {
            StartWith(null);
            File.WriteAllLines(AppConfig.ConfigPath, new[] { "url_socket=ws://localhost:8080", "printer_name_yupack=Old Printer" });

            AppConfig.ReplaceIniKeyValue("printer_name_yupack", "New Printer");
            // parseConfig reads the file after the replacement, and the untouched url_socket must
            // load as before.
            AppConfig.parseConfig();

            Assert.Equal("New Printer", ConfigVaribales.printer_yupack);
            Assert.Equal("ws://localhost:8080", ConfigVaribales.url_socket);
        }

        [Fact]
        public void ReplaceIniKeyValue_TouchesOnlyTheLineThatBeginsWithTheKey()
        {
            StartWith(null);
            // Only the second line should change. The comment line, the longer key sharing the
            // prefix, and the indented line must not count as the key.
            string text = "; printer_name_yupack=commented\n"
                + "printer_name_yupack = Old Printer\n"
                + "printer_name_yupack_chilled=Cold Printer\n"
                + "  printer_name_yupack=indented\n";
            File.WriteAllText(AppConfig.ConfigPath, text);

            AppConfig.ReplaceIniKeyValue("printer_name_yupack", "New Printer");
            // A key that appears nowhere leaves the file as it was and adds no line.
            AppConfig.ReplaceIniKeyValue("printer_name_absent", "x");

            // The replaced line loses its spaces around "=", and the "\n" endings are kept.
            Assert.Equal(text.Replace("printer_name_yupack = Old Printer", "printer_name_yupack=New Printer"),
                File.ReadAllText(AppConfig.ConfigPath));
        }
    }
}
