/*
 * Loads the application's ini-style settings into process-wide static strings and keeps the
 * settings file on disk in step with a shipped default. EnsureConfigMigrated creates or rebuilds
 * Config.ini from Config.default.ini. parseConfig then reads Config.ini through read_Fileini and
 * getDictionaryConfig into a ConfigData and copies each value into a ConfigVaribales field.
 * Running EnsureConfigMigrated before parseConfig lets a missing Config.ini be created from the
 * default instead of ending the process. ReplaceIniKeyValue edits one key on disk only, so the
 * static fields change only when parseConfig runs again.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace PrinterSupport
{
    /// <summary>
    /// Shared settings held as static strings, each starting as "" and overwritten only by
    /// parseConfig. The fields hold the raw text from Config.ini with no parsing or checking, so a
    /// key absent from the file leaves its field as "" after parsing.
    /// </summary>
    class ConfigVaribales
    {
        public static string url_socket = "";
        public static string printer_picking_list = "";
        public static string label_printer_picking_list = "";
        public static string printer_order_information = "";
        public static string label_printer_order_information = "";
        public static string printer_yupacket = "";
        public static string label_printer_yupacket = "";
        public static string printer_yupack = "";
        public static string label_printer_yupack = "";
        public static string type_print_picking_list = "";
        public static string type_print_order_information = "";
        public static string type_print_yupacket = "";
        public static string type_print_yupack = "";
        public static string printer_paper_size_picking_list = "";
        public static string printer_paper_size_order_information = "";
        public static string printer_paper_size_yupacket = "";
        public static string printer_paper_size_yupack = "";
        /// <summary>
        /// The same four kinds of setting (printer, label_printer, type_print, printer_paper_size)
        /// repeat below for each further suffix. Adding a suffix needs a field here and a matching
        /// assignment in parseConfig.
        /// </summary>
        public static string printer_nekopos = "";
        public static string printer_takkyubin = "";
        public static string printer_cool_takkyubin_refrigerated = "";
        public static string printer_cool_takkyubin_frozen = "";
        public static string printer_takkyubin_collect = "";
        public static string printer_takkyubin_compact = "";
        public static string printer_takkyubin_compact_collect = "";
        public static string printer_yupack_chilled = "";
        public static string printer_yupack_frozen = "";
        public static string printer_yupack_heavy = "";
        public static string printer_yupacket_puff = "";
        public static string printer_hikyaku = "";
        public static string printer_hikyaku_yupack = "";
        public static string printer_hikyaku_cool = "";
        public static string label_printer_nekopos = "";
        public static string label_printer_takkyubin = "";
        public static string label_printer_cool_takkyubin_refrigerated = "";
        public static string label_printer_cool_takkyubin_frozen = "";
        public static string label_printer_takkyubin_collect = "";
        public static string label_printer_takkyubin_compact = "";
        public static string label_printer_takkyubin_compact_collect = "";
        public static string label_printer_yupack_chilled = "";
        public static string label_printer_yupack_frozen = "";
        public static string label_printer_yupack_heavy = "";
        public static string label_printer_yupacket_puff = "";
        public static string label_printer_hikyaku = "";
        public static string label_printer_hikyaku_yupack = "";
        public static string label_printer_hikyaku_cool = "";
        public static string type_print_nekopos = "";
        public static string type_print_takkyubin = "";
        public static string type_print_cool_takkyubin_refrigerated = "";
        public static string type_print_cool_takkyubin_frozen = "";
        public static string type_print_takkyubin_collect = "";
        public static string type_print_takkyubin_compact = "";
        public static string type_print_takkyubin_compact_collect = "";
        public static string type_print_yupack_chilled = "";
        public static string type_print_yupack_frozen = "";
        public static string type_print_yupack_heavy = "";
        public static string type_print_yupacket_puff = "";
        public static string type_print_hikyaku = "";
        public static string type_print_hikyaku_yupack = "";
        public static string type_print_hikyaku_cool = "";
        public static string printer_paper_size_nekopos = "";
        public static string printer_paper_size_takkyubin = "";
        public static string printer_paper_size_cool_takkyubin_refrigerated = "";
        public static string printer_paper_size_cool_takkyubin_frozen = "";
        public static string printer_paper_size_takkyubin_collect = "";
        public static string printer_paper_size_takkyubin_compact = "";
        public static string printer_paper_size_takkyubin_compact_collect = "";
        public static string printer_paper_size_yupack_chilled = "";
        public static string printer_paper_size_yupack_frozen = "";
        public static string printer_paper_size_yupack_heavy = "";
        public static string printer_paper_size_yupacket_puff = "";
        public static string printer_paper_size_hikyaku = "";
        public static string printer_paper_size_hikyaku_yupack = "";
        public static string printer_paper_size_hikyaku_cool = "";
        /// <summary>
        /// The _marketplace_delivery fields exist for only five suffixes, so a suffix such as
        /// takkyubin_collect has no marketplace variant.
        /// </summary>
        public static string printer_nekopos_marketplace_delivery = "";
        public static string printer_takkyubin_marketplace_delivery = "";
        public static string printer_cool_takkyubin_refrigerated_marketplace_delivery = "";
        public static string printer_cool_takkyubin_frozen_marketplace_delivery = "";
        public static string printer_takkyubin_compact_marketplace_delivery = "";
        public static string label_printer_nekopos_marketplace_delivery = "";
        public static string label_printer_takkyubin_marketplace_delivery = "";
        public static string label_printer_cool_takkyubin_refrigerated_marketplace_delivery = "";
        public static string label_printer_cool_takkyubin_frozen_marketplace_delivery = "";
        public static string label_printer_takkyubin_compact_marketplace_delivery = "";
        public static string type_print_nekopos_marketplace_delivery = "";
        public static string type_print_takkyubin_marketplace_delivery = "";
        public static string type_print_cool_takkyubin_refrigerated_marketplace_delivery = "";
        public static string type_print_cool_takkyubin_frozen_marketplace_delivery = "";
        public static string type_print_takkyubin_compact_marketplace_delivery = "";
        public static string printer_paper_size_nekopos_marketplace_delivery = "";
        public static string printer_paper_size_takkyubin_marketplace_delivery = "";
        public static string printer_paper_size_cool_takkyubin_refrigerated_marketplace_delivery = "";
        public static string printer_paper_size_cool_takkyubin_frozen_marketplace_delivery = "";
        public static string printer_paper_size_takkyubin_compact_marketplace_delivery = "";
    }

    /// <summary>
    /// ini-style config. Only key=value lines are tracked.
    /// </summary>
    class AppConfig
    {
        /// <summary>
        /// The config that the app actually runs with.
        /// Layout: &lt;install folder&gt;\Config\Config.ini
        /// </summary>
        public static readonly string ConfigPath =
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Config.ini");

        /// <summary>
        /// Default shipped with the installer. A new machine starts from this.
        /// </summary>
        public static readonly string DefaultConfigPath =
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Config.default.ini");

        /// <summary>Keys that may legitimately differ per machine. Only these are
        /// carried over from the existing config; everything else comes from the default.</summary>
        private static readonly string[] userKeyPrefixes = new string[] { "printer_name_", "printer_paper_size_" };

        /// <summary>
        /// Make sure a usable config exists at ConfigPath.
        ///  - no default shipped -> leave everything untouched.
        ///  - no config yet -> copy the shipped default.
        ///  - else -> rebuild the config from the default, keeping this machine's
        ///    non-empty printer / paper size values.
        /// </summary>
        public static void EnsureConfigMigrated()
        {
            // Any exception in this method is logged through ShowLog.WriteLogE and swallowed, so
            // the app continues with whatever Config.ini is on disk. If none exists, read_Fileini
            // later ends the process.
            try
            {
                // Without a default there is nothing to merge from, so an existing Config.ini is
                // kept exactly as it is, and a missing one stays missing.
                if (!File.Exists(DefaultConfigPath)) return;

                if (!File.Exists(ConfigPath))
                {
                    // The target was just checked as absent, so the copy does not overwrite. The
                    // Config folder already exists because the default was found in it.
                    File.Copy(DefaultConfigPath, ConfigPath);
                    // Returning here skips the merge, since the fresh copy already equals the
                    // default.
                    return;
                }

                // merge the current machine's user values into the default (keeping
                // the default's comments/order). If a value is empty, the default wins.
                Dictionary<string, string> saved = readKeyValues(ConfigPath);
                string[] lines = File.ReadAllLines(DefaultConfigPath, System.Text.Encoding.UTF8);
                for (int i = 0; i < lines.Length; i++)
                {
                    // Only the first '=' splits key from value, as in getDictionaryConfig. Lines
                    // without '=', such as blank lines or section headers, are written back
                    // unchanged.
                    int eq = lines[i].IndexOf('=');
                    if (eq < 0) continue;
                    string key = lines[i].Substring(0, eq).Trim();
                    string val;
                    // Example: the default line "printer_name_yupack=" with a saved
                    // "printer_name_yupack = Printer A" becomes "printer_name_yupack=Printer A". A
                    // saved empty value, a missing saved key, or a non-user key such as
                    // type_print_yupack keeps the default's line as written.
                    if (isUserKey(key) && saved.TryGetValue(key, out val) && val.Length > 0)
                        lines[i] = key + "=" + val;
                }
                // Overwrites Config.ini with the default's lines, and this happens on every call.
                // Any key present only in the old file is dropped, and every non-user value, such
                // as url_socket or type_print_*, is replaced by the default's value.
                File.WriteAllLines(ConfigPath, lines, System.Text.Encoding.UTF8);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not its type or stack trace.
                ShowLog.WriteLogE("EnsureConfigMigrated Exception", ex.Message);
            }
        }

        /// <summary>
        /// Case-sensitive prefix test. "printer_name_yupack" and "printer_paper_size_yupack" match,
        /// while "label_printer_yupack" and "type_print_yupack" do not.
        /// </summary>
        private static bool isUserKey(string key)
        {
            foreach (string p in userKeyPrefixes)
                if (key.StartsWith(p)) return true;
            return false;
        }

        /// <summary>
        /// Maps every line containing '=' to a trimmed key and value, splitting at the first '=',
        /// and a later duplicate key overwrites an earlier one. Unlike read_Fileini, this throws on
        /// a missing or unreadable file, which EnsureConfigMigrated's catch handles.
        /// </summary>
        private static Dictionary<string, string> readKeyValues(string path)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(path, System.Text.Encoding.UTF8))
            {
                int eq = line.IndexOf('=');
                if (eq >= 0) d[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return d;
        }

        /// <summary>
        /// Copies every known key from Config.ini into ConfigVaribales. Missing keys yield ""
        /// through the ConfigData indexer instead of throwing, so an older file lacking newer keys
        /// still loads. Keys in the file that are not read here are ignored. If Config.ini is
        /// missing or unreadable, read_Fileini ends the process before any field is set.
        /// </summary>
        public static void parseConfig()
        {
            ConfigData config = AppConfig.getDictionaryConfig(AppConfig.ConfigPath);

            ConfigVaribales.url_socket = config["url_socket"];
            // Printer-name fields are filled from keys with the printer_name_ prefix, which
            // EnsureConfigMigrated keeps per machine. label_printer_ and type_print_ values are
            // taken from the default after a migration.
            ConfigVaribales.printer_picking_list = config["printer_name_picking_list"];
            ConfigVaribales.label_printer_picking_list = config["label_printer_picking_list"];
            ConfigVaribales.printer_order_information = config["printer_name_order_information"];
            ConfigVaribales.label_printer_order_information = config["label_printer_order_information"];
            ConfigVaribales.printer_yupacket = config["printer_name_yupacket"];
            ConfigVaribales.label_printer_yupacket = config["label_printer_yupacket"];
            ConfigVaribales.printer_yupack = config["printer_name_yupack"];
            ConfigVaribales.label_printer_yupack = config["label_printer_yupack"];
            ConfigVaribales.type_print_picking_list = config["type_print_picking_list"];
            ConfigVaribales.type_print_order_information = config["type_print_order_information"];
            ConfigVaribales.type_print_yupacket = config["type_print_yupacket"];
            ConfigVaribales.type_print_yupack = config["type_print_yupack"];
            ConfigVaribales.printer_paper_size_picking_list = config["printer_paper_size_picking_list"];
            ConfigVaribales.printer_paper_size_order_information = config["printer_paper_size_order_information"];
            ConfigVaribales.printer_paper_size_yupacket = config["printer_paper_size_yupacket"];
            ConfigVaribales.printer_paper_size_yupack = config["printer_paper_size_yupack"];

            ConfigVaribales.printer_nekopos = config["printer_name_nekopos"];
            ConfigVaribales.printer_takkyubin = config["printer_name_takkyubin"];
            ConfigVaribales.printer_cool_takkyubin_refrigerated = config["printer_name_cool_takkyubin_refrigerated"];
            ConfigVaribales.printer_cool_takkyubin_frozen = config["printer_name_cool_takkyubin_frozen"];
            ConfigVaribales.printer_takkyubin_collect = config["printer_name_takkyubin_collect"];
            ConfigVaribales.printer_takkyubin_compact = config["printer_name_takkyubin_compact"];
            ConfigVaribales.printer_takkyubin_compact_collect = config["printer_name_takkyubin_compact_collect"];
            ConfigVaribales.printer_yupack_chilled = config["printer_name_yupack_chilled"];
            ConfigVaribales.printer_yupack_frozen = config["printer_name_yupack_frozen"];
            ConfigVaribales.printer_yupack_heavy = config["printer_name_yupack_heavy"];
            ConfigVaribales.printer_yupacket_puff = config["printer_name_yupacket_puff"];
            ConfigVaribales.printer_hikyaku = config["printer_name_hikyaku"];
            ConfigVaribales.printer_hikyaku_yupack = config["printer_name_hikyaku_yupack"];
            ConfigVaribales.printer_hikyaku_cool = config["printer_name_hikyaku_cool"];

            ConfigVaribales.label_printer_nekopos = config["label_printer_nekopos"];
            ConfigVaribales.label_printer_takkyubin = config["label_printer_takkyubin"];
            ConfigVaribales.label_printer_cool_takkyubin_refrigerated = config["label_printer_cool_takkyubin_refrigerated"];
            ConfigVaribales.label_printer_cool_takkyubin_frozen = config["label_printer_cool_takkyubin_frozen"];
            ConfigVaribales.label_printer_takkyubin_collect = config["label_printer_takkyubin_collect"];
            ConfigVaribales.label_printer_takkyubin_compact = config["label_printer_takkyubin_compact"];
            ConfigVaribales.label_printer_takkyubin_compact_collect = config["label_printer_takkyubin_compact_collect"];
            ConfigVaribales.label_printer_yupack_chilled = config["label_printer_yupack_chilled"];
            ConfigVaribales.label_printer_yupack_frozen = config["label_printer_yupack_frozen"];
            ConfigVaribales.label_printer_yupack_heavy = config["label_printer_yupack_heavy"];
            ConfigVaribales.label_printer_yupacket_puff = config["label_printer_yupacket_puff"];
            ConfigVaribales.label_printer_hikyaku = config["label_printer_hikyaku"];
            ConfigVaribales.label_printer_hikyaku_yupack = config["label_printer_hikyaku_yupack"];
            ConfigVaribales.label_printer_hikyaku_cool = config["label_printer_hikyaku_cool"];

            ConfigVaribales.type_print_nekopos = config["type_print_nekopos"];
            ConfigVaribales.type_print_takkyubin = config["type_print_takkyubin"];
            ConfigVaribales.type_print_cool_takkyubin_refrigerated = config["type_print_cool_takkyubin_refrigerated"];
            ConfigVaribales.type_print_cool_takkyubin_frozen = config["type_print_cool_takkyubin_frozen"];
            ConfigVaribales.type_print_takkyubin_collect = config["type_print_takkyubin_collect"];
            ConfigVaribales.type_print_takkyubin_compact = config["type_print_takkyubin_compact"];
            ConfigVaribales.type_print_takkyubin_compact_collect = config["type_print_takkyubin_compact_collect"];
            ConfigVaribales.type_print_yupack_chilled = config["type_print_yupack_chilled"];
            ConfigVaribales.type_print_yupack_frozen = config["type_print_yupack_frozen"];
            ConfigVaribales.type_print_yupack_heavy = config["type_print_yupack_heavy"];
            ConfigVaribales.type_print_yupacket_puff = config["type_print_yupacket_puff"];
            ConfigVaribales.type_print_hikyaku = config["type_print_hikyaku"];
            ConfigVaribales.type_print_hikyaku_yupack = config["type_print_hikyaku_yupack"];
            ConfigVaribales.type_print_hikyaku_cool = config["type_print_hikyaku_cool"];

            ConfigVaribales.printer_paper_size_nekopos = config["printer_paper_size_nekopos"];
            ConfigVaribales.printer_paper_size_takkyubin = config["printer_paper_size_takkyubin"];
            ConfigVaribales.printer_paper_size_cool_takkyubin_refrigerated = config["printer_paper_size_cool_takkyubin_refrigerated"];
            ConfigVaribales.printer_paper_size_cool_takkyubin_frozen = config["printer_paper_size_cool_takkyubin_frozen"];
            ConfigVaribales.printer_paper_size_takkyubin_collect = config["printer_paper_size_takkyubin_collect"];
            ConfigVaribales.printer_paper_size_takkyubin_compact = config["printer_paper_size_takkyubin_compact"];
            ConfigVaribales.printer_paper_size_takkyubin_compact_collect = config["printer_paper_size_takkyubin_compact_collect"];
            ConfigVaribales.printer_paper_size_yupack_chilled = config["printer_paper_size_yupack_chilled"];
            ConfigVaribales.printer_paper_size_yupack_frozen = config["printer_paper_size_yupack_frozen"];
            ConfigVaribales.printer_paper_size_yupack_heavy = config["printer_paper_size_yupack_heavy"];
            ConfigVaribales.printer_paper_size_yupacket_puff = config["printer_paper_size_yupacket_puff"];
            ConfigVaribales.printer_paper_size_hikyaku = config["printer_paper_size_hikyaku"];
            ConfigVaribales.printer_paper_size_hikyaku_yupack = config["printer_paper_size_hikyaku_yupack"];
            ConfigVaribales.printer_paper_size_hikyaku_cool = config["printer_paper_size_hikyaku_cool"];

            // Marketplace keys follow the same naming, and the printer field again drops the name_
            // segment of its key.
            ConfigVaribales.printer_nekopos_marketplace_delivery = config["printer_name_nekopos_marketplace_delivery"];
            ConfigVaribales.printer_takkyubin_marketplace_delivery = config["printer_name_takkyubin_marketplace_delivery"];
            ConfigVaribales.printer_cool_takkyubin_refrigerated_marketplace_delivery = config["printer_name_cool_takkyubin_refrigerated_marketplace_delivery"];
            ConfigVaribales.printer_cool_takkyubin_frozen_marketplace_delivery = config["printer_name_cool_takkyubin_frozen_marketplace_delivery"];
            ConfigVaribales.printer_takkyubin_compact_marketplace_delivery = config["printer_name_takkyubin_compact_marketplace_delivery"];
            ConfigVaribales.label_printer_nekopos_marketplace_delivery = config["label_printer_nekopos_marketplace_delivery"];
            ConfigVaribales.label_printer_takkyubin_marketplace_delivery = config["label_printer_takkyubin_marketplace_delivery"];
            ConfigVaribales.label_printer_cool_takkyubin_refrigerated_marketplace_delivery = config["label_printer_cool_takkyubin_refrigerated_marketplace_delivery"];
            ConfigVaribales.label_printer_cool_takkyubin_frozen_marketplace_delivery = config["label_printer_cool_takkyubin_frozen_marketplace_delivery"];
            ConfigVaribales.label_printer_takkyubin_compact_marketplace_delivery = config["label_printer_takkyubin_compact_marketplace_delivery"];
            ConfigVaribales.type_print_nekopos_marketplace_delivery = config["type_print_nekopos_marketplace_delivery"];
            ConfigVaribales.type_print_takkyubin_marketplace_delivery = config["type_print_takkyubin_marketplace_delivery"];
            ConfigVaribales.type_print_cool_takkyubin_refrigerated_marketplace_delivery = config["type_print_cool_takkyubin_refrigerated_marketplace_delivery"];
            ConfigVaribales.type_print_cool_takkyubin_frozen_marketplace_delivery = config["type_print_cool_takkyubin_frozen_marketplace_delivery"];
            ConfigVaribales.type_print_takkyubin_compact_marketplace_delivery = config["type_print_takkyubin_compact_marketplace_delivery"];
            ConfigVaribales.printer_paper_size_nekopos_marketplace_delivery = config["printer_paper_size_nekopos_marketplace_delivery"];
            ConfigVaribales.printer_paper_size_takkyubin_marketplace_delivery = config["printer_paper_size_takkyubin_marketplace_delivery"];
            ConfigVaribales.printer_paper_size_cool_takkyubin_refrigerated_marketplace_delivery = config["printer_paper_size_cool_takkyubin_refrigerated_marketplace_delivery"];
            ConfigVaribales.printer_paper_size_cool_takkyubin_frozen_marketplace_delivery = config["printer_paper_size_cool_takkyubin_frozen_marketplace_delivery"];
            ConfigVaribales.printer_paper_size_takkyubin_compact_marketplace_delivery = config["printer_paper_size_takkyubin_compact_marketplace_delivery"];


        }

        /// <summary>
        /// Parses into a plain Dictionary by splitting on every '=' and keeping only the first two
        /// pieces. For example, "a=b=c" stores key "a" with value "b". A later duplicate key
        /// overwrites an earlier one.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> getDictionaryConfig_bk(string path)
        {
            System.Collections.Generic.Dictionary<string, string> dic =
                new System.Collections.Generic.Dictionary<string, string>();

            foreach (string line in read_Fileini(path))
            {
                if (line.Contains("="))
                {
                    var readuntil_equal = line.Split('=');
                    dic[readuntil_equal[0].Trim()] = readuntil_equal[1].Trim();
                }

            }

            return dic;
        }

        /// <summary>
        /// Splits each line at its first '=', so "a=b=c" gives key "a" and value "b=c". Keys and
        /// values are trimmed, so "key = v " stores "v". Lines without '=' are skipped, and a later
        /// duplicate key overwrites an earlier one.
        /// </summary>
        public static ConfigData getDictionaryConfig(string path)
        {
            ConfigData dic = new ConfigData();

            foreach (string line in read_Fileini(path))
            {
                if (line.Contains("="))
                {
                    int eq = line.IndexOf('=');
                    string key = line.Substring(0, eq).Trim();
                    string val = line.Substring(eq + 1).Trim();  // value may contain '='
                    dic[key] = val;
                }

            }

            return dic;
        }

        /// <summary>
        /// Returns the file's lines in order. A missing file or any read error shows a message box
        /// and ends the process, so callers get either every line or no return at all.
        /// </summary>
        public static System.Collections.Generic.List<string> read_Fileini(string path)
        {
            System.Collections.Generic.List<string> str = new System.Collections.Generic.List<string>();
            if (!File.Exists(path))
            {
                MessageBox.Show("No config file is found!");
                // Environment.Exit ends the process at once with exit code 0, so the read below
                // never runs for a missing file.
                Environment.Exit(0);
            }
            try
            {
                // StreamReader(path) reads UTF-8 unless a byte order mark says otherwise, which
                // matches the UTF-8 that EnsureConfigMigrated and ReplaceIniKeyValue write.
                StreamReader reader = new StreamReader(path);
                string buff = reader.ReadLine();
                while (buff != null)
                {
                    str.Add(buff);
                    buff = reader.ReadLine();
                }
                reader.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show("Error. Can not read file!\n" + e, "Can not read file!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Environment.Exit(0);
            }

            return str;
        }
        /// <summary>
        /// Replaces the whole file with one key=value line per entry, in the dictionary's
        /// enumeration order. Comments, blank lines and any key not in data are lost. A write error
        /// shows a message box and ends the process.
        /// </summary>
        public static void write_Fileini(string path, Dictionary<string, string> data)
        {
            try
            {
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(path))
                {
                    foreach (var item in data)
                    {
                        sw.WriteLine(item.Key + "=" + item.Value);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Error. Can not write to file!\n" + e, "Can not write to file!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Resolves Config\Config.ini against the current working directory rather than the install
        /// folder. The pattern is not anchored, so a match may begin mid-line. The captured groups
        /// are unused, and the whole match, from the key to the end of the line, becomes
        /// key=newValue.
        /// </summary>
        public static void ReplaceIniKeyValue_bk(string keyToReplace, string newValue)
        {
            string file = @"Config\Config.ini";
            string actual = File.ReadAllText(file);
            actual = Regex.Replace(actual, "(" + keyToReplace + @"\s*=\s*)(.*)",
                       keyToReplace + "=" + newValue, RegexOptions.Multiline);

            File.WriteAllText(file, actual, System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// Replace the value of an existing key. Anchored at the START of a line
        /// (multiline mode) so only a line that begins with the key is touched.
        /// </summary>
        public static void ReplaceIniKeyValue(string keyToReplace, string newValue)
        {
            // Reads and rewrites the whole file. If no line starts with the key, the text is
            // written back unchanged and no key is added.
            string file = ConfigPath;
            string actual = File.ReadAllText(file);
            // The key must be followed by optional whitespace and '=', so replacing
            // printer_name_yupack leaves printer_name_yupack_chilled alone. Every line that starts
            // with the key is replaced, and everything after '=' up to the line break is dropped.
            // A line with whitespace before the key does not match.
            actual = Regex.Replace(actual, "^" + keyToReplace + @"\s*=.*",
                       keyToReplace + "=" + newValue, RegexOptions.Multiline);
            // Only the file changes, so ConfigVaribales keeps the old value until parseConfig runs
            // again.
            File.WriteAllText(file, actual, System.Text.Encoding.UTF8);
        }
    }

    /// <summary>
    /// Typed view of Config.ini. A key missing from a customer's old Config.ini
    /// reads as "" instead of throwing KeyNotFoundException.
    /// </summary>
    class ConfigData
    {
        /// <summary>
        /// The default string comparer is case-sensitive, so "URL_SOCKET" and "url_socket" are
        /// different keys.
        /// </summary>
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public string this[string key]
        {
            // A missing key reads as "", so the indexer cannot tell an absent key from an empty
            // one. TryGetValue below can.
            get { return values.TryGetValue(key, out string v) ? v : ""; }
            // The setter overwrites, so when getDictionaryConfig fills this, the last duplicate
            // line in the file wins.
            set { values[key] = value; }
        }
        public bool TryGetValue(string key, out string value) { return values.TryGetValue(key, out value); }
    }
}
