/*
 * Reads one text file line by line and tallies its line, word and character statistics, or,
 * through the second constructor, sums a list of such results into totals. Words come from
 * splitting each line on runs of non-word characters, and characters come from a per-character
 * regex. Both are lowercased unless case-sensitive counting is on, and both feed Counter instances
 * whose sums give the word and character figures. GetTopWords and GetTopChars rank those counters
 * by descending count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Forms;

namespace CwlCounter
{
  class Filestats
  {
    public string Filename { get; private set; }
    public bool FileOpenError { get; private set; }

    public int TotalLineCount { get; private set; }
    public int TotalOneCharOnlyLineCount { get; private set; }
    public int TotalWhiteLineCount { get; private set; }

    public Counter WordCountList { get; private set; }
    public Counter CharCountList { get; private set; }

    public int WordCount { get { return WordCountList.GetItemsSum(); } }
    public int DistinctWordCount { get { return WordCountList.GetDistinctItemsSum(); } }

    public int CharCount { get { return CharCountList.GetItemsSum(); } }
    public int DistinctCharCount { get { return CharCountList.GetDistinctItemsSum(); } }

    /// <summary>
    /// If opening fails, FileOpenError is set and the constructor returns before the counters are
    /// created, so WordCount, CharCount and their distinct variants must not be read for that
    /// instance.
    /// </summary>
    public Filestats(Parameters parameters, string filename)
    {
      StreamReader sr = null;

      try
      {
        this.Filename = filename;
        sr = File.OpenText(filename);
      }
      catch
      {
        this.FileOpenError = true;
        return;
      }
      this.FileOpenError = false;

      this.WordCountList = new Counter();
      this.CharCountList = new Counter();

      string line;

      while ((line = sr.ReadLine()) != null)
      {
        ++TotalLineCount;

        //Count total white lines.
        Regex wl = new Regex(@"^\s*$");
        // An empty line matches too, because \s* accepts zero characters; blank lines and
        // one-character lines never overlap, which the output's line subtractions rely on.
        if (wl.IsMatch(line)) ++TotalWhiteLineCount;

        //Count total lines with only one non-whitespace character.
        Regex tr = new Regex(@"^\s*\S\s*$");
        if (tr.IsMatch(line)) ++TotalOneCharOnlyLineCount;

        //Count words.
        Regex wordex = new Regex(@"\W+");
        // Leading or trailing separators yield empty strings, e.g. "(x)" splits into "", "x", "",
        // hence the length check below.
        string[] words = wordex.Split(line);

        foreach (string s in words)
        {
          if (s.Length > 0)
          {
            if (parameters.CaseSensitive)
              this.WordCountList.Add(s);
            else
              this.WordCountList.Add(s.ToLower()); 
          }
        }

        //Count chars.
        Regex charRx = new Regex(parameters.CountWordCharactersOnly ? @"\w" : @".");
        MatchCollection charMatches = charRx.Matches(line);
        
        foreach (Match match in charMatches)
        {
          string charString = match.Value;
          // WhitespaceToName requires exactly one character; spaces and tabs are stored under
          // readable names such as [space].
          if (charString.Length == 1)
          {
            if (parameters.CaseSensitive)
              this.CharCountList.Add(WhitespaceToName(charString));
            else
              this.CharCountList.Add(WhitespaceToName(charString.ToLower()));
          }
        }
      }
      
      sr.Close();
    }


    private string WhitespaceToName(string character)
    {
      if (character.Length != 1)
        throw new InvalidOperationException(
          "WhitespaceToName(): " + 
          "Parameter \"character\" must contain exactly one character.");

      switch (character)
      {
        case "\n":
          return "[newline]";
        case "\t":
          return "[tabulator]";
        case " ":
          return "[space]";
        default:
          return character;
      }
    }

    /// <summary>
    /// Entries with FileOpenError are skipped since their counters are null; Filename stays null in
    /// the totals.
    /// </summary>
    public Filestats(List<Filestats> filestatslist)
    {
      this.WordCountList = new Counter();
      this.CharCountList = new Counter();

      foreach (Filestats fs in filestatslist)
      {
        if (!fs.FileOpenError)
        {
          this.TotalLineCount += fs.TotalLineCount;
          this.TotalOneCharOnlyLineCount += fs.TotalOneCharOnlyLineCount;
          this.TotalWhiteLineCount += fs.TotalWhiteLineCount;

          foreach (KeyValuePair<string, int> kvp in fs.WordCountList)
            this.WordCountList.Add(kvp);

          foreach (KeyValuePair<string, int> kvp in fs.CharCountList)
            this.CharCountList.Add(kvp);
        }
      }
    }

    /// <summary>
    /// Sorting on the negated value orders counts from high to low; LINQ ordering is stable, so
    /// ties keep the counter's enumeration order.
    /// </summary>
    private Dictionary<string, int> GetTopX(int count, Counter counter)
    {
      if (count == 0) return new Dictionary<string, int>();

      var query = from kvp in counter.GetDictionary()
                  orderby -kvp.Value
                  select new { Key = kvp.Key, Value = kvp.Value };

      Dictionary<string, int> returnDict = new Dictionary<string, int>();

      int idx = 0;
      foreach (var u in query)
      {
        returnDict.Add(u.Key, u.Value);
        // Stops once count entries are added: with count 3 the third add makes idx 3, and 3 > 2
        // breaks; with fewer entries than count, all of them are returned.
        if (++idx > count - 1)
          break;
      }

      return returnDict;
    }


    public Dictionary<string, int> GetTopWords(int count)
    {
      return GetTopX(count, WordCountList);
    }

    public Dictionary<string, int> GetTopChars(int count)
    {
      return GetTopX(count, CharCountList);
    }
  }
}
