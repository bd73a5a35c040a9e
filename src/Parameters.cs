/*
 * Holds the settings for one run, which Program, Filestats and Output read to choose files,
 * counting rules and what to print.
 */
using System.Collections.Generic;

namespace CwlCounter
{
  class Parameters
  {
    /// <summary>
    /// Top-five lists are the default for summary and per-file views, and the word file separator
    /// defaults to a newline, putting one word per line; every other setting starts at false, null
    /// or zero.
    /// </summary>
    public Parameters()
    {
      TopCharacterCountInSummary = 5;
      TopWordCountInSummary = 5;
      TopCharacterCountInDetails = 5;
      TopWordCountInDetails = 5;
      WordFileSeparatorString = "\n";
    }

    public bool WaitForKey { get; set; }

    public bool ShowHelpOnly { get; set; }
    public bool DisplayInfo { get; set; }

    public bool VerboseOutput { get; set; }
    public bool HideProgressBar { get; set; }
    public bool HidePercentages { get; set; }

    public string FileOrPath { get; set; }
    public FilepathType FileOrPathType { get; set; }

    public List<string> Filetypes { get; set; }
    public List<string> Ignorestrings { get; set; }
    public bool Recursive { get; set; }

    public string WordFileName { get; set; }
    public bool WordFileOverwrite { get; set; }
    public int WordFileTopCount { get; set; }
    public string WordFileSeparatorString { get; set; }


    public bool CaseSensitive { get; set; }
    public bool CountWordCharactersOnly { get; set; }
    public int TopCharacterCountInSummary { get; set; }
    public int TopWordCountInSummary { get; set; }
    public int TopCharacterCountInDetails { get; set; }
    public int TopWordCountInDetails { get; set; }
    


    /// <summary>
    /// File counts the single named file; Path searches a directory.
    /// </summary>
    public enum FilepathType { File, Path }
  }
}
