/*
 * Parses the arguments into Parameters, then either prints the help text or runs the count.
 * Counting gathers file names, builds one Filestats per file while drawing a 35-column progress
 * bar, sums them into a totals Filestats, and hands both to Output. Parsing errors end the run
 * before any counting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;

namespace CwlCounter
{
  class Program
  {
    private static string ExeFilename
    {
      get { return Path.GetFileName(Application.ExecutablePath); }
    }

    /// <summary>
    /// Any exception escaping the program is caught here and printed with its full text instead of
    /// ending the process unhandled.
    /// </summary>
    static void Main(string[] args)
    {
      try
      {
        StartMainProgram(args);
      }
      catch (Exception e)
      {
        Output.PrintError("An unexpected error occured. Please report this error to support@torlaviosoftware.com.");
        Output.PrintMessage("Error description:");
        Output.PrintMessage(e.ToString());
      }
    }

    private static void StartMainProgram(string[] args)
    {
      Parameters parameters = null;
      Output.PrintMessage(Application.ProductName + " " + Application.ProductVersion);

      try
      {
        parameters = ParameterParser.EvalParams(args);
      }
      catch (InvalidParamsException inpex)
      {
        Output.PrintError("Invalid Parameters: " + inpex.Message);
        Output.PrintMessage("Call \"" + ExeFilename + " /h\" for help.");
        return;
      }
      
      if (parameters.ShowHelpOnly)
      {
        Output.PrintMessage(Output.Helpstring);
      }
      else
      {
        ExecuteCountingProcess(parameters);
      }

      // Runs after both help and counting, so a key wait applies either way.
      if (parameters != null && parameters.WaitForKey)
      {
        Output.PrintMessage("Press any key to exit " + Application.ProductName);
        Console.ReadKey();
      }
    }

    private static void ExecuteCountingProcess(Parameters parameters)
    {
      List<string> filenameList = GetFiles(parameters);

      List<Filestats> filestatslist = new List<Filestats>();

      float idx = 0;
      int perc = 0;

      if (!parameters.HideProgressBar && parameters.FileOrPathType == Parameters.FilepathType.Path)
      {
        Console.Write(new string('-', 35));
        Console.WriteLine("");
      }

      foreach (string filename in filenameList)      
      {
        //Print progress
        if (!parameters.HideProgressBar && parameters.FileOrPathType == Parameters.FilepathType.Path)
        {
          int lastPerc = perc;
          // idx is used before incrementing, so the first file gives 0; with 70 files the third
          // gives floor(35 * 2 / 70) = 1. The bar is redrawn only when this value changes, by
          // backspacing over the previous marks.
          perc = (int)Math.Floor(35.0f * idx++ / filenameList.Count);
          if (perc >= 1 && lastPerc != perc)
          {
            Console.Write(new string('\b', lastPerc));
            Console.Write(new string('#', perc));
          }
        }

        //Process file.
        filestatslist.Add(new Filestats(parameters, filename));
      }
      //Print 100% progress.
      if (!parameters.HideProgressBar && parameters.FileOrPathType == Parameters.FilepathType.Path)
      {
        // Fills the bar completely after the last file, since the loop computes progress before
        // each file and so stays below 35.
        Console.Write(new string('\b', perc));
        Console.Write(new string('#', 35));
      }

      //Create sum of filestates.
      Filestats filestatsTotals = new Filestats(filestatslist);

      //Print output to console.
      Output.PrintStats(parameters, filestatslist, filestatsTotals);
    }

    private static List<string> GetFiles(Parameters parameters)
    {
      List<string> filenamelist = null;

      if (parameters.FileOrPathType == Parameters.FilepathType.File)
      {
        // A single file is taken as given, without checking that it exists; Filestats reports open
        // failures.
        filenamelist = new List<string>(new string[] { parameters.FileOrPath });
      }
      else
      {
        filenamelist = SearchFiles(
              parameters.FileOrPath,
              parameters.Filetypes,
              parameters.Recursive);
      }

      if (parameters.Ignorestrings != null)
      {
        // Indexes run backwards so RemoveAt doesn't shift unvisited items; a name is removed if
        // any ignore string is a substring of its full path.
        foreach (string ignorestr in parameters.Ignorestrings)
          for (int i = filenamelist.Count - 1; i >= 0; --i)
            if (filenamelist[i].Contains(ignorestr))
              filenamelist.RemoveAt(i);
      }

      return filenamelist;
    }

    private static List<string> SearchFiles(string basepath, List<string> extensions, bool recursive)
    {
      // No extensions means the pattern "*.*", matching every file.
      if (extensions == null || extensions.Count == 0) 
        extensions = new List<string>(new string[] { "*" });

      List<string> returnlist = new List<string>();

      foreach (string ext in extensions)
      {
        // Throws for a missing base path, which Main's handler catches.
        string[] filenames = Directory.GetFiles(
                              basepath, 
                              "*." + ext,
                              recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);

        foreach (string filename in filenames)
          returnlist.Add(filename);
      }

      // A file matching several listed extensions is listed once.
      return new List<string>(returnlist.Distinct());
    }
  }
}
