/*
 * Turns the command-line arguments into a Parameters object for the counter. EvalParams checks the
 * arguments in a fixed order: the flags that need no path, then the last argument as the target,
 * then switches, numeric options, string options and semicolon-separated lists. It reads each
 * numeric option through ParseOneIntValueParams. Any argument that is missing or malformed stops
 * parsing with an InvalidParamsException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CwlCounter
{
    static class ParameterParser
    {
        /// <summary>
        /// Switches are matched by exact, case-sensitive equality, so "/hp" does not match "/hpb".
        /// For a prefixed option such as "/t:", only the first matching argument is used.
        /// </summary>
        public static Parameters EvalParams(string[] args)
        {
            if (args.Length == 0)
            {
                throw new InvalidParamsException("No parameters specified");
            }

            // /wait is read before the help check, so a help request still gets the wait setting.
            var p = new Parameters();
            // Parameters that do not include specifying a filename or a directory - first
            if (args.Contains("/wait"))
            {
                p.WaitForKey = true;
            }

            if (args.Contains("/h") || args.Contains("-h") || args.Contains("--help"))
            {
                p.ShowHelpOnly = true;
                // Help returns before the target path is checked, so "/h" works without a valid
                // path.
                return p;
            }

            // check if the last parameter is file or dir
            var fileOrPath = args.Last();
            if (System.IO.File.Exists(fileOrPath))
            {
                p.FileOrPathType = Parameters.FilepathType.File;
            }
            else if (System.IO.Directory.Exists(fileOrPath))
            {
                p.FileOrPathType = Parameters.FilepathType.Path;
            }
            else
            {
                throw new InvalidParamsException("The file or path specified does not exist");
            }

            p.FileOrPath = fileOrPath;

            if (args.Contains("/r"))
            {
                p.Recursive = true;
            }

            if (args.Contains("/v"))
            {
                p.VerboseOutput = true;
            }

            if (args.Contains("/i"))
            {
                p.DisplayInfo = true;
            }

            if (args.Contains("/wc"))
            {
                p.CountWordCharactersOnly = true;
            }

            if (args.Contains("/cs"))
            {
                p.CaseSensitive = true;
            }

            // parameters expecting one int value

            var top = ParseOneIntValueParams(args, "topc");
            if (top >= 0)
            {
                p.TopCharacterCountInSummary = top;
            }

            top = ParseOneIntValueParams(args, "topw");
            if (top >= 0)
            {
                p.TopWordCountInSummary = top;
            }

            top = ParseOneIntValueParams(args, "topcd");
            if (top >= 0)
            {
                p.TopCharacterCountInDetails = top;
            }

            top = ParseOneIntValueParams(args, "topwd");
            if (top >= 0)
            {
                p.TopWordCountInDetails = top;
            }

            // When /stop is absent, Int32.MaxValue is used, so no top limit applies to the word
            // file.
            top = ParseOneIntValueParams(args, "stop");
            if (top >= 0)
            {
                p.WordFileTopCount = top;
            }
            else
            {
                p.WordFileTopCount = Int32.MaxValue;
            }

            // /so must be read before /sf is handled, because the existence check on the /sf file
            // depends on WordFileOverwrite.
            if (args.Contains("/so"))
            {
                p.WordFileOverwrite = true;
            }

            if (args.Contains("/hpb"))
            {
                p.HideProgressBar = true;
            }

            if (args.Contains("/hp"))
            {
                p.HidePercentages = true;
            }

            // parameters expecting one string value

            var sep = args.Where(a => a.StartsWith("/ssep:")).Select(a => a.Substring(6));
            if (sep.Count() > 0)
            {
                var s = sep.First();
                if (s.Length < 1)
                {
                    throw new InvalidParamsException("Please specify a separator string when using /ssep");
                }

                // The bracketed keywords let separators that are hard to type on a command line be
                // given by name. Any other text is used literally.
                switch (s)
                {
                    case "[space]":
                        p.WordFileSeparatorString = " ";
                        break;

                    case "[tab]":
                        p.WordFileSeparatorString = "\t";
                        break;

                    case "[newline]":
                        p.WordFileSeparatorString = "\n";
                        break;

                    default:
                        p.WordFileSeparatorString = s;
                        break;
                }
            }

            var filename = args.Where(a => a.StartsWith("/sf:")).Select(a => a.Substring(4));
            if (filename.Count() > 0)
            {
                var file = filename.First();
                // The limit is "<= 1", so a one-character filename is rejected as well as an empty
                // one.
                if (file.Length <= 1)
                {
                    throw new InvalidParamsException("Please specify a valid filename when using /sf");
                }

                if (System.IO.File.Exists(file) && !p.WordFileOverwrite)
                {
                    throw new InvalidParamsException("The file specified for /sf already exists. Use /so or use another filename.");
                }

                p.WordFileName = file;
            }

            // filetypes
            var filetypes = args.Where(a => a.StartsWith("/t:")).Select(a => a.Substring(3));
            if (filetypes.Count() > 0)
            {
                var filetype = filetypes.First();
                var filetypelist = new List<string>(filetype.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries));
                if (filetypelist.Count == 0)
                {
                    throw new InvalidParamsException("When using parameter /t at least one extension must be specified");
                }

                p.Filetypes = new List<string>(filetypelist.Distinct());
            }

            // ignorelist
            var ignorelist = args.Where(a => a.StartsWith("/ign:")).Select(a => a.Substring(5));
            if (ignorelist.Count() > 0)
            {
                var ignore = ignorelist.First();
                var ignorestringslist = new List<string>(ignore.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries));
                if (ignorestringslist.Count == 0)
                {
                    throw new InvalidParamsException("When using parameter /ign at least one string to ignore must be specified");
                }

                p.Ignorestrings = new List<string>(ignorestringslist.Distinct());
            }

            return p;
        }

        // returns -1 in case of non-existing parameter
        private static int ParseOneIntValueParams(string[] args, string parameter_string)
        {
            // The length plus 2 skips the leading "/" and the ":". For "/topw:20", that is 4 + 2 =
            // 6, which leaves "20".
            var topx = args.Where(a => a.StartsWith("/" + parameter_string + ":")).Select(a => a.Substring(parameter_string.Length + 2));
            if (topx.Count() > 0)
            {
                var top = topx.First();
                try
                {
                    var topnumber = Int32.Parse(top);
                    if (topnumber < 0 || topnumber > 30000)
                    {
                        // An out-of-range value throws here so that it reaches the same catch as a
                        // parse failure. Both cases report a single message.
                        throw new Exception();
                    }

                    return topnumber;
                }
                catch
                {
                    throw new InvalidParamsException("Please specify a correct number for parameter /" + parameter_string + ".");
                }
            }
            else
            {
                return -1;
            }
        }
    }
}
