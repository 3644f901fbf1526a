/*
 * Checks KeyWordHelper's keyword masking and highlighting. GetKeyWordArray builds the table, an
 * array of word lists, from a list of words; with true the words match ignoring case.
 */
using System;
using System.Collections.Generic;
using Gallevio.Base.Util.KeyWord;
using Xunit;

namespace Gallevio.Base.Util.Tests
{
    public class KeyWordHelperTests
    {
        private static readonly IList<string>[] Words = KeyWordHelper.GetKeyWordArray(new[] { "bad", "Evil" }, true);

        [Fact]
        public void FilterSingleThread_MasksWordsIgnoringCase()
        {
            // Each matched character is replaced with '*' by default, keeping the length, so "BAD"
            // becomes three stars and "evil" four.
            Assert.Equal("a *** and ****!", new KeyWordHelper().FilterSingleThread("a BAD and evil!", Words));
            IList<string>[] exact = KeyWordHelper.GetKeyWordArray(new List<string> { "Evil" }, false);
            // With a case-sensitive table and false as the last argument, only the exact "Evil" is
            // masked, here with '#'.
            Assert.Equal("evil ####", new KeyWordHelper().FilterSingleThread("evil Evil", exact, '#', false));
            // An empty word list gives null instead of an empty table.
            Assert.Null(KeyWordHelper.GetKeyWordArray(new List<string>(), true));
        }

        /// <summary>
        /// These inputs place the words at different offsets for two and three threads, and the
        /// result must equal what FilterSingleThread gives.
        /// </summary>
        [Theory]
        [InlineData("aaaaabadaaaa", 2)]
        [InlineData("aaaaaabadaaaa", 3)]
        [InlineData("aaabadaaaevilaa", 3)]
        public void FilterMuliThread_GivesWhatSingleThreadGives(string content, int threads)
        {
            string single = new KeyWordHelper().FilterSingleThread(content, Words);
            Assert.Equal(single, new KeyWordHelper().FilterMuliThread(content, Words, threads));
        }

        [Fact]
        public void FilterMuliThread_NeedsTwoThreads()
        {
            // Fewer than two threads is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => new KeyWordHelper().FilterMuliThread("bad", Words, 1));
        }

        [Fact]
        public void Replace_WrapsWordsForHighlighting()
        {
            // Replace wraps each match in the given start and end text and keeps the word's
            // original case.
            Assert.Equal("a <b>Bad</b> day", new KeyWordHelper().Replace("a Bad day", Words, "<b>", "</b>"));
        }
    }
}
