/*
 * Writes all console text: colored error, warning and plain messages, the help and info texts, and
 * the statistics report. PrintStats decides from the parameters what appears: file count and
 * per-file details only for directory runs, open errors per file, the summary from the totals
 * object, an optional word file and the info text. PrintCommonStats prints one block of counts,
 * percentages and top lists, padding with spaces to align columns. Each print method sets the
 * console foreground color and leaves it set, so later plain Console writes inherit it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace CwlCounter
{
  static class Output
  {
    public static string Helpstring { get; private set; }
    public static string Infostring { get; private set; }

    /// <summary>
    /// Infostring must be assigned first, because the help text is completed by appending it.
    /// </summary>
    static Output()
    {
      Infostring = "*B* ... Blank lines\r\n"
                 + "*O* ... Lines with only one printable character.\r\n"
                 + "        (Example: \"    }\"\r\n"
                 + "Words are sequences of characters that contain the\r\n"
                 + "following characters: a-z, A-Z, 0-9, _";

      // Placeholders {0} to {3} are filled below with product name, company name, version and
      // executable name; any literal brace added to this text must be doubled or String.Format
      // will throw.
      Helpstring = "{0} by {1}\r\n"
                 + "Version {2}\r\n"
                 + "Counts characters, word, and lines of text files.\r\n"
                 + "\r\n"
                 + "Syntax:  {3} [options] [filename|basepath]\r\n"
                 + "Example: {3} /cs /v /r /t:txt /topc:0 C:\\docs\r\n"
                 + "\r\n"
                 + "{0} parameters:\r\n"
                 + "\r\n"
                 + "filename    Specifies the file for counting chars, words, and lines.\r\n"
                 + "basepath    Specifies the base path of the files for counting cwl.\r\n"
                 + "options     Optional. See the following list.\r\n"
                 + "\r\n"
                 + "Options:\r\n"
                 + "\r\n"
                 + "/i              Infos about abbrevations and some explanations \r\n"
                 + "                will be displayed.\r\n"
                 + "/cs             Use case sensitive word and character count.\r\n"
                 + "/wc             Count \"word\" characters only [a-zA-Z0-9_].\r\n"
                 + "/topw:[count]   Display the top [count] words in summary.\r\n"
                 + "/topc:[count]   Display the top [count] characters in summary.\r\n"
                 + "/hp             Hide (do not display) pecentages.\r\n"
                 + "/wait           Waits for pressing a key before exiting program.\r\n"
                 + "\r\n"
                 + "/sf:[filename]  Saves a list of distinct words to the file \r\n"
                 + "                specified. See following options to change\r\n"
                 + "                save settings.\r\n"
                 + "/so             When using this switch an existing file with the\r\n"
                 + "                same name will we overwritten.\r\n"
                 + "/stop:[count]   Writes only the top [count] words to the file\r\n"
                 + "                specified with /sf.\r\n"
                 + "/ssep:[string]  The specified string will be used as word \r\n"
                 + "                separator. Use the follownig strings for using\r\n"
                 + "                whitespace charactes: [space] [tab] [newline]\r\n"
                 + "                Examples: \"/ssep:;\" or \"/ssep:[newline]\"\r\n"
                 + "\r\n"
                 + "Additional options if basepath is specified:\r\n"
                 + "\r\n"
                 + "/v              Verbose output. Statistics for each file will be \r\n"
                 + "                displayed.\r\n"
                 + "/r              Seaches for files in subfolders too.\r\n"
                 + "/t:[filetypes]  Seaches for files that have the specified endings. The \r\n"
                 + "                extensions must be separated by semicolons. No spaces \r\n"
                 + "                are allowed. Example \"/t:cpp;h;hpp\"\r\n"
                 + "/ign:[ignorestr]Filenames and -paths that contain one of the specified \r\n"
                 + "                strings will be ignored. Example: \"/i:temp;.svn\"\r\n"
                 + "/topwd:[count]  Display the top [count] words in detailed (per file) view.\r\n"
                 + "/topcd:[count]  Display the top [count] characters in detailed view.\r\n"
                 + "/hpb            Hide (do not display) progress bar.\r\n"
                 + "\r\n"
                 + "Information displayed when using switch /i:\r\n";

      // The executable's name without extension fills the syntax lines, so a program file named
      // count.exe shows "count [options]".
      Helpstring = String.Format(Helpstring, 
                                Application.ProductName,
                                Application.CompanyName,
                                Application.ProductVersion,
                                Path.GetFileNameWithoutExtension(Application.ExecutablePath))
                 + Infostring;

    }

    /// <summary>
    /// The color stays set after the call, so later unstyled writes also appear red until another
    /// method changes it.
    /// </summary>
    public static void PrintError(string message)
    {
      Console.ForegroundColor = ConsoleColor.Red;
      Console.WriteLine(message);
    }

    public static void PrintWarning(string message)
    {
      Console.ForegroundColor = ConsoleColor.Yellow;
      Console.WriteLine(message);
    }

    public static void PrintMessage(string message)
    {
      Console.ForegroundColor = ConsoleColor.Gray;
      Console.WriteLine(message);
    }


    /// <summary>
    /// The totals are printed whenever the list is non-empty, even for a single file, where that
    /// summary is the only statistics block.
    /// </summary>
    public static void PrintStats(Parameters parameters, List<Filestats> filestatslist, Filestats filestatsTotals)
    {
      Console.ForegroundColor = ConsoleColor.Gray;

      // The file count appears only when a directory was searched.
      if (parameters.FileOrPathType == Parameters.FilepathType.Path)
        Console.WriteLine("\nFiles found: " + filestatslist.Count);

      // Verbose details apply only to directory runs; a single-file run always goes through the
      // totals summary.
      if (parameters.VerboseOutput && parameters.FileOrPathType == Parameters.FilepathType.Path)
      {
        foreach (Filestats fs in filestatslist)
        {
          Console.WriteLine("");
          Console.ForegroundColor = ConsoleColor.White;
          Console.WriteLine("File: " + fs.Filename);
          if (fs.FileOpenError)
          {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine("Error opening file.");
            // Open errors skip the statistics, whose counters were never created for that file.
            continue;
          }

          PrintCommonStats(fs, parameters, parameters.TopWordCountInDetails, parameters.TopCharacterCountInDetails);
        }
      }
      else
      {
        //If not verbose output, check for open errors.
        foreach (Filestats fs in filestatslist)
        {
          // Without verbose output, failures are still listed so unreadable files are not silently
          // left out of the totals.
          if (fs.FileOpenError)
          {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine("Error opening file: " + fs.Filename);
          }
        }
      }

      // Nothing is summarized when no files were found; the word file and info text below depend
      // only on their own settings.
      if (filestatslist.Count > 0)
      {
        Console.WriteLine("");
        Console.ForegroundColor = ConsoleColor.White;

        if (parameters.FileOrPathType == Parameters.FilepathType.Path)
          Console.WriteLine("Summary (all files):");

        PrintCommonStats(filestatsTotals, parameters, parameters.TopWordCountInSummary, parameters.TopCharacterCountInSummary);
      }

      // Any exception while writing, e.g. an existing file when WordFileOverwrite is false, is
      // reported as one error line and the run continues.
      if (parameters.WordFileName != null && parameters.WordFileName.Length > 0)
      {
        try
        {
          PrintMessage("\nWriting file...");
          WriteWordFile(filestatsTotals, parameters);
          PrintMessage("Word file written successfully.");
        }
        catch
        {
          PrintError("Error writing file " + parameters.WordFileName);
        }
      }


      // The info text is also part of the help string; here it follows the report in dark gray.
      if (parameters.DisplayInfo)
      {
        Console.WriteLine("");
        Console.ForegroundColor = ConsoleColor.DarkGray;
        Console.WriteLine(Infostring);
      }
    }

    /// <summary>
    /// topWordCount and topCharacterCount are passed separately so the same layout serves both the
    /// per-file detail counts and the summary counts.
    /// </summary>
    private static void PrintCommonStats(Filestats stats, Parameters parameters, int topWordCount, int topCharacterCount)
    {
      Console.ForegroundColor = ConsoleColor.Gray;

      Console.WriteLine("Total lines:         " + stats.TotalLineCount 
        + (parameters.HidePercentages ? "" : GetSpacefiller(7, stats.TotalLineCount + "") + "(base)"));
      // Percentages use the total as base. With 200 lines, 20 blank and 30 one-character lines,
      // this prints 180 and 90.00%, and the next line prints 150 and 75.00%.
      int linesWithoutBlankCount = stats.TotalLineCount - stats.TotalWhiteLineCount;
      Console.WriteLine("Lines without *B*:   " + linesWithoutBlankCount 
        + (parameters.HidePercentages ? "" : GetSpacefiller(7, linesWithoutBlankCount + "") + (100.0f * ((float)linesWithoutBlankCount / stats.TotalLineCount)).ToString("0.00") + "%"));
      int linesWithoutBlankAndOneChar = stats.TotalLineCount - stats.TotalWhiteLineCount - stats.TotalOneCharOnlyLineCount;
      Console.WriteLine("Lines without *BO*:  " + linesWithoutBlankAndOneChar 
        + (parameters.HidePercentages ? "" : GetSpacefiller(7, linesWithoutBlankAndOneChar + "") + (100.0f * ((float)linesWithoutBlankAndOneChar / stats.TotalLineCount)).ToString("0.00") + "%"));
      Console.WriteLine("Word count:          " + stats.WordCount 
        + (parameters.HidePercentages ? "" : GetSpacefiller(7, stats.WordCount + "") + "(base)"));
      // Distinct counts are shown as a share of all words or characters with one decimal, e.g. 40
      // distinct among 500 words gives 8.0%.
      Console.WriteLine("Distinct word count: " + stats.DistinctWordCount
        + (parameters.HidePercentages ? "" : GetSpacefiller(7, stats.DistinctWordCount + "") + (100.0f * ((float)stats.DistinctWordCount / stats.WordCount)).ToString("0.0") + "%"));
      Console.WriteLine("Character count:     " + stats.CharCount
        + (parameters.HidePercentages ? "" : GetSpacefiller(7, stats.CharCount + "") + "(base)"));
      Console.WriteLine("Distinct char count: " + stats.DistinctCharCount
        + (parameters.HidePercentages ? "" : GetSpacefiller(7, stats.DistinctCharCount + "") + (100.0f * ((float)stats.DistinctCharCount / stats.CharCount)).ToString("0.0") + "%"));

      if (topWordCount > 0)
      {
        Console.WriteLine("\nTop " + topWordCount + " words:");

        foreach (KeyValuePair<string, int> kvp in stats.GetTopWords(topWordCount))
        {
          // Each line shows the count padded to 5 columns, an x, the key padded to 21 columns and
          // its share of all words; keys of 21 or more characters still get one separating space.
          Console.WriteLine(kvp.Value
            + GetSpacefiller(5, kvp.Value.ToString())
            + "x "
            + kvp.Key
            + (parameters.HidePercentages ? "" : GetSpacefiller(21, kvp.Key) + (100.0f * ((float)kvp.Value / stats.WordCount)).ToString("0.00") + "%"));
        }
      }

      if (topCharacterCount > 0)
      {
        Console.WriteLine("\nTop " + topCharacterCount + " characters:");

        // Character keys may be names such as [space] or [tabulator] rather than the character
        // itself.
        foreach (KeyValuePair<string, int> kvp in stats.GetTopChars(topCharacterCount))
        {
          Console.WriteLine(kvp.Value
            + GetSpacefiller(5, kvp.Value.ToString())
            + "x "
            + kvp.Key
            + (parameters.HidePercentages ? "" : GetSpacefiller(21, kvp.Key) + (100.0f * ((float)kvp.Value / stats.CharCount)).ToString("0.00") + "%"));
        }
      }
    }



    /// <summary>
    /// Returns the spaces needed to pad left_string out to total_columns. Example: 7 columns and
    /// "123" give 4 spaces; "12345678" gives 1.
    /// </summary>
    private static string GetSpacefiller(int total_columns, string left_string)
    {
      int count = total_columns - left_string.Length;

      //If exceeded, put at least one space as divider.
      return new string(' ', (count <= 0) ? 1 : count);
    }


    /// <summary>
    /// Writes the keys of the top WordFileTopCount words, separated by WordFileSeparatorString with
    /// none after the last, so a, b, c with ";" give "a;b;c". A count of 0 makes GetTopWords return
    /// nothing, creating an empty file.
    /// </summary>
    private static void WriteWordFile(Filestats stats, Parameters parameters)
    {
      var topWords = stats.GetTopWords(parameters.WordFileTopCount);

      // FileMode.CreateNew throws if the file exists, which PrintStats reports; Create truncates
      // an existing file.
      var sw = new StreamWriter(new FileStream(parameters.WordFileName, 
        parameters.WordFileOverwrite ? FileMode.Create : FileMode.CreateNew));
      
      bool first = true;

      foreach (KeyValuePair<string, int> kvp in topWords)
      {
        if (!first) sw.Write(parameters.WordFileSeparatorString);
        sw.Write(kvp.Key);
        first = false;
      }

      sw.Close();
    }
  }
}
