/*
 * Calls the counting and parsing classes directly, with no process involved. A temp file created
 * per instance serves as the existing file that ParameterParser.EvalParams needs and as Filestats
 * input, and Dispose deletes it. The tests cover how Counter merges single and pre-counted
 * entries, number, list and word-file options, and how top-word lists are cut.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace CwlCounter.Tests
{
  public class ParsingAndCountingTests : IDisposable
  {
    readonly string file = Path.GetTempFileName();

    public void Dispose()
    {
      File.Delete(file);
    }

    [Fact]
    public void CounterMergesPreCountedEntries()
    {
      var counter = new Counter();
      counter.Add("a");
      counter.Add("a");
      // A pre-counted pair adds its value to any existing count, so a goes 2 + 3 = 5 and the sum
      // of all items is 7.
      counter.Add(new KeyValuePair<string, int>("a", 3));
      counter.Add(new KeyValuePair<string, int>("b", 2));

      Assert.Equal(5, counter.GetDictionary()["a"]);
      Assert.Equal(2, counter.GetDictionary()["b"]);
      Assert.Equal(7, counter.GetItemsSum());
      Assert.Equal(2, counter.GetDistinctItemsSum());
    }

    [Fact]
    public void NumberOptionsMatchWholePrefixAndStopAt30000()
    {
      // /topcd and /topc share a prefix but set different fields, so options must match their
      // whole name.
      var p = ParameterParser.EvalParams(new[] { "/topcd:7", "/topc:9", "/topw:30000", file });
      Assert.Equal(7, p.TopCharacterCountInDetails);
      Assert.Equal(9, p.TopCharacterCountInSummary);
      Assert.Equal(30000, p.TopWordCountInSummary);

      var e = Assert.Throws<InvalidParamsException>(() => ParameterParser.EvalParams(new[] { "/topw:30001", file }));
      Assert.Equal("Please specify a correct number for parameter /topw.", e.Message);
      Assert.Throws<InvalidParamsException>(() => ParameterParser.EvalParams(new[] { "/topwd:-1", file }));
    }

    [Fact]
    public void WordFileOptionsNeedNameAndSeparator()
    {
      Assert.Throws<InvalidParamsException>(() => ParameterParser.EvalParams(new[] { "/sf:x", file }));
      // An empty separator is rejected, while the [tab] token is turned into a real tab character.
      Assert.Throws<InvalidParamsException>(() => ParameterParser.EvalParams(new[] { "/ssep:", file }));

      Assert.Equal("\t", ParameterParser.EvalParams(new[] { "/ssep:[tab]", file }).WordFileSeparatorString);
    }

    [Fact]
    public void ListOptionsNeedOneEntryAndDropDuplicates()
    {
      string dir = Path.GetTempPath();
      Assert.Throws<InvalidParamsException>(() => ParameterParser.EvalParams(new[] { "/t:;;", dir }));
      Assert.Throws<InvalidParamsException>(() => ParameterParser.EvalParams(new[] { "/ign:;", dir }));

      // Duplicates are dropped keeping first-seen order, so txt;cs;txt gives txt, cs.
      var p = ParameterParser.EvalParams(new[] { "/t:txt;cs;txt", "/ign:a;a", dir });
      Assert.Equal(Parameters.FilepathType.Path, p.FileOrPathType);
      Assert.Equal(new[] { "txt", "cs" }, p.Filetypes);
      Assert.Equal(new[] { "a" }, p.Ignorestrings);
    }

    [Fact]
    public void TopListIsCutToCountMostFrequentFirst()
    {
      File.WriteAllText(file, "c b a b c c\n");
      // Counts are c 3, b 2, a 1. A limit of 2 gives c, b in descending order, 10 is capped at the
      // 3 distinct words, 0 gives none and -1 yields one entry.
      var stats = new Filestats(new Parameters(), file);

      Assert.Empty(stats.GetTopWords(0));
      Assert.Equal(new[] { "c", "b" }, stats.GetTopWords(2).Keys.ToArray());
      Assert.Equal(3, stats.GetTopWords(10).Count);
      Assert.Single(stats.GetTopWords(-1));
    }
  }
}
