/*
 * Runs the built program as a separate process and checks its text output for help, counting,
 * folder scans, bad parameters, waiting for a key, errors, verbose detail and word-file export.
 * Each test instance creates its own fresh temp folder, and Dispose deletes it with everything
 * inside. Write puts input files there. Run and RunWithInput pass every argument to the executable
 * under mono, sending the given text to standard input and returning all standard output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace CwlCounter.Tests
{
  /// <summary>
  /// Runs the built CwlCounter.exe under mono as a user would, on files in a temp folder.
  /// </summary>
  public class CommandLineTests : IDisposable
  {
    /// <summary>
    /// A new GUID per instance keeps each test's files apart from other tests and earlier runs.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "cwl-" + Guid.NewGuid().ToString("N"));

    public CommandLineTests()
    {
      Directory.CreateDirectory(dir);
    }

    public void Dispose()
    {
      Directory.Delete(dir, true);
    }

    string Write(string name, string text)
    {
      string path = Path.Combine(dir, name);
      // Creates the parent folders, so names such as "sub/b.txt" produce a nested file for the
      // recursive scan.
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      File.WriteAllText(path, text);
      return path;
    }

    static string Start(string fileName, string arguments, string input)
    {
      var info = new ProcessStartInfo(fileName, arguments)
      {
        UseShellExecute = false,
        RedirectStandardInput = true,
        RedirectStandardOutput = true
      };
      using (var process = Process.Start(info))
      {
        // Closing standard input right after writing gives the child end-of-file, so a read of
        // stdin cannot block forever.
        process.StandardInput.Write(input);
        process.StandardInput.Close();
        // Output is read to the end before waiting for exit, so a full output pipe cannot stall
        // the child while the test waits.
        string output = process.StandardOutput.ReadToEnd();
        Assert.True(process.WaitForExit(60000), "did not exit");
        return output;
      }
    }

    static string Run(params string[] args)
    {
      return RunWithInput("", args);
    }

    static string RunWithInput(string input, params string[] args)
    {
      string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CwlCounter.exe");
      // Each argument is wrapped in double quotes so that paths with spaces stay one argument; an
      // argument that itself contains a quote would break this.
      return Start("mono", string.Join(" ", new[] { exe }.Concat(args).Select(a => "\"" + a + "\"")), input);
    }

    [Fact]
    public void HelpNeedsNoFile()
    {
      foreach (string flag in new[] { "/h", "-h", "--help" })
      {
        string output = Run(flag);
        Assert.Contains("CwlCounter by Torlavio Software\r\n", output);
        Assert.Contains("Syntax:  CwlCounter [options] [filename|basepath]", output);
      }
    }

    [Fact]
    public void CountsOneFile()
    {
      // Four lines, one of them blank. There are five words, four of them distinct because Hello
      // and hello merge, and 28 characters: 11 + 0 + 3 + 14, with line breaks not counted. Two of
      // the five words are hello (40.00%), and 5 of the 28 characters are l (17.86%).
      string file = Write("a.txt", "Hello world\n\n  }\nhello Tab\there\n");

      string output = Run(file);
      Assert.Contains("Total lines:         4      (base)\n", output);
      Assert.Contains("Lines without *B*:   3      75.00%\n", output);
      Assert.Contains("Lines without *BO*:  2      50.00%\n", output);
      Assert.Contains("Word count:          5      (base)\n", output);
      Assert.Contains("Distinct word count: 4      80.0%\n", output);
      Assert.Contains("Character count:     28     (base)\n", output);
      Assert.Contains("\nTop 5 words:\n2    x hello                40.00%\n", output);
      Assert.Contains("\nTop 5 characters:\n5    x l                    17.86%\n", output);
      Assert.DoesNotContain("Files found", output);

      // With /cs, Hello and hello count separately, so there are 5 distinct words. The 22
      // characters match the letters of the five words alone (5+5+5+3+4); the 28 total includes
      // spaces, the tab and the brace.
      output = Run("/cs", "/wc", "/hp", "/topw:2", "/topc:0", "/i", file);
      Assert.Contains("Distinct word count: 5\n", output);
      Assert.Contains("Character count:     22\n", output);
      Assert.Contains("\nTop 2 words:\n1    x Hello\n", output);
      Assert.DoesNotContain(" characters:\n", output);
      Assert.Contains("*B* ... Blank lines", output);
    }

    [Fact]
    public void CountsFolder()
    {
      Write("a.txt", "one two\n");
      Write("sub/b.txt", "two\n");
      Write("skip/c.txt", "three\n");
      Write("d.cs", "four\n");
      // Creates a dangling symlink x.txt, so a matching .txt entry exists but cannot be opened.
      Start("ln", "-s \"" + Path.Combine(dir, "missing") + "\" \"" + Path.Combine(dir, "x.txt") + "\"", "");

      // With recursion, only .txt files and skip ignored, the scan finds a.txt, sub/b.txt and the
      // broken x.txt, which makes 3. Only the first two give lines, so the total is 2 and two
      // appears twice.
      string output = Run("/r", "/t:txt", "/ign:skip", dir);
      Assert.Contains(new string('-', 35) + "\n", output);
      Assert.Contains("#", output);
      Assert.Contains("\nFiles found: 3\n", output);
      Assert.Contains("Error opening file: " + Path.Combine(dir, "x.txt") + "\n", output);
      Assert.Contains("Summary (all files):\nTotal lines:         2", output);
      Assert.Contains("\n2    x two ", output);

      // Without /r or /t, only the top level is scanned but any extension counts: a.txt, d.cs and
      // x.txt, so four from d.cs appears.
      output = Run("/hpb", dir);
      Assert.DoesNotContain("---", output);
      Assert.Contains("\nFiles found: 3\n", output);
      Assert.Contains("x four ", output);
    }

    [Fact]
    public void RejectsInvalidParameters()
    {
      string output = Run();
      Assert.Contains("Invalid Parameters: No parameters specified\n", output);
      Assert.Contains("Call \"CwlCounter.exe /h\" for help.", output);

      output = Run(Path.Combine(dir, "missing"));
      Assert.Contains("Invalid Parameters: The file or path specified does not exist", output);

      output = Run("/topc:abc", Write("a.txt", "a"));
      Assert.Contains("Invalid Parameters: Please specify a correct number for parameter /topc.", output);
    }

    [Fact]
    public void WaitsForKey()
    {
      // The newline on stdin answers the key prompt, and the prompt must be the very last output.
      string output = RunWithInput("\n", "/wait", Write("a.txt", "a"));
      Assert.Contains("Total lines:         1", output);
      Assert.EndsWith("Press any key to exit CwlCounter\n", output);
    }

    [Fact]
    public void ReportsUnexpectedError()
    {
      Write("a.txt", "a");
      // A type filter containing a path segment drives the run into its general error handler.
      string output = Run("/t:../x", dir);
      Assert.Contains("An unexpected error occured. Please report this error to support@torlaviosoftware.com.\nError description:\n", output);
    }

    [Fact]
    public void VerboseViewUsesDetailCounts()
    {
      Write("a.txt", "one two two\n");
      Write("b.txt", "three three x\n");

      // Each file gets its own block with a top-1 word list and no character list (/topcd:0). The
      // summary after the marker uses the separate /topw and /topc counts.
      string output = Run("/v", "/t:txt", "/hpb", "/topwd:1", "/topcd:0", "/topw:2", "/topc:3", dir);
      int summary = output.IndexOf("Summary (all files):");
      string details = output.Substring(0, summary);
      Assert.Equal(2, details.Split(new[] { "File: " }, StringSplitOptions.None).Length - 1);
      Assert.Equal(2, details.Split(new[] { "Top 1 words:" }, StringSplitOptions.None).Length - 1);
      Assert.DoesNotContain("characters:", details);
      Assert.Contains("Top 2 words:", output.Substring(summary));
      Assert.Contains("Top 3 characters:", output.Substring(summary));
    }

    [Fact]
    public void SavesWordList()
    {
      Write("w/1.txt", "alpha beta\nbeta alpha\n");
      Write("w/2.txt", "gamma\nAlpha\n");
      string folder = Path.Combine(dir, "w");
      string words = Path.Combine(dir, "words.txt");

      // Alpha in 2.txt merges with alpha, so the list is the three distinct words, joined by
      // newlines with no trailing separator.
      Assert.Contains("Word file written successfully.", Run("/hpb", "/sf:" + words, folder));
      Assert.Equal("alpha\nbeta\ngamma", File.ReadAllText(words));

      string output = Run("/hpb", "/ssep:;", "/stop:2", "/sf:" + words, folder);
      Assert.Contains("The file specified for /sf already exists. Use /so or use another filename.", output);
      // The refused write must leave the existing file untouched.
      Assert.Equal("alpha\nbeta\ngamma", File.ReadAllText(words));

      Run("/hpb", "/so", "/ssep:;", "/stop:2", "/sf:" + words, folder);
      // Frequencies are alpha 3, beta 2, gamma 1, so /stop:2 keeps alpha and beta, joined by the
      // /ssep separator.
      Assert.Equal("alpha;beta", File.ReadAllText(words));
    }
  }
}
