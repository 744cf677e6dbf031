/*
 * Exercises the CommonCS utility library with xUnit facts grouped by area, from enum names through
 * number clamping, collections, files, dates, hashing, reflection and text helpers to property
 * change notification. Sample and Person are small fixtures: Sample mixes member kinds to show
 * which ones reflection copying picks up, and Person derives from ViewModelBase to record which
 * change events a setter raises. Facts that swap shared process state, such as Console.Out or the
 * Trace listeners, put it back afterwards, and the files fact works in a fresh temporary directory
 * that it removes at the end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Input;
using CommonCS;
using Xunit;

namespace CommonCS.Tests
{
    /// <summary>
    /// Big_Win carries an underscore so the facts can show EnumToList listing it as "Big Win" and
    /// StringToEnum matching it from "big win".
    /// </summary>
    public enum Result1 { Win, Big_Win, Loss }

    /// <summary>
    /// Only the writable field and the Name property pass the serializer filter; the readonly
    /// field, the constant, the getter-only property and the indexer are all left out.
    /// </summary>
    public class Sample
    {
        public int field;
        public readonly int readOnlyField = 1;
        public const int constant = 2;
        public string Name { get; set; }
        public int ReadOnly { get { return 3; } }
        public int this[int i] { get { return i; } set { } }
    }

    public class Person : ViewModelBase
    {
        private string name;
        /// <summary>
        /// Set takes the new value, the backing field by reference and the names to announce; a
        /// change raises Name then Greeting.
        /// </summary>
        public string Name { get { return name; } set { Set(value, ref name, "Name", "Greeting"); } }
        public string Greeting { get { return "Hello " + name; } }
    }

    public class CommonCSTests
    {
        // 1. enum names

        [Fact]
        public void EnumNames()
        {
            // NumToEnum maps by underlying value, so 2 is Loss, the third member.
            Assert.Equal(Result1.Loss, CommonUtilities.NumToEnum<Result1>(2));
            Assert.Equal("Big_Win", CommonUtilities.EnumToString(Result1.Big_Win));
            Assert.Equal(Result1.Big_Win, CommonUtilities.StringToEnum("big win", typeof(Result1)));
            Assert.Equal(new[] { "Win", "Big Win", "Loss" }, CommonUtilities.EnumToList(typeof(Result1)));
            // A name matching no member throws instead of returning a default.
            Assert.Throws<ArgumentOutOfRangeException>(() => CommonUtilities.StringToEnum("Draw", typeof(Result1)));
        }

        // 2. comparing and clamping numbers

        [Fact]
        public void ComparingAndClamping()
        {
            Assert.Equal(5, CommonUtilities.Max(3, 5));
            Assert.Equal(1, CommonUtilities.Min(3, 1, 2));
            // Mixed arguments are converted to the requested type, so the string "7" counts as 7
            // and the double 2.0 as 2.
            Assert.Equal(7, CommonUtilities.Max<int>(3, "7", 2.0));
            Assert.Equal(2, CommonUtilities.Min<int>(3, "7", 2.0));
            // With no arguments the result is int's default, 0.
            Assert.Equal(0, CommonUtilities.Max<int>());
            // "x" and null are skipped: (1.0 + 3 + 2) / 3 = 2.0; with only unusable values the
            // result is 0.0.
            Assert.Equal(2.0, CommonUtilities.Average(1.0, 3, 2f, "x", null));
            Assert.Equal(0.0, CommonUtilities.Average("x"));
            Assert.Equal(10, 12.Limit(0, 10));
            Assert.Equal(0, (-1).Limit(0, 10));
            int index = 5;
            // LimitIndex clamps through the reference into 0..count-1: 5 with count 3 becomes 2,
            // and -1 becomes 0.
            CommonUtilities.LimitIndex(ref index, 3);
            Assert.Equal(2, index);
            index = -1;
            CommonUtilities.LimitIndex(ref index, 3);
            Assert.Equal(0, index);
            Assert.Equal(-1, CommonUtilities.Sign(-0.5f));
            // Zero counts as positive.
            Assert.Equal(1, CommonUtilities.Sign(0));
            // 0.426 rounds to 43 percent, while 1.7 is capped at 100.
            Assert.Equal(43, CommonUtilities.DoubleToPercents(0.426));
            Assert.Equal(100, CommonUtilities.DoubleToPercents(1.7));
            // Two significant digits turn 12345 into 12000; the next check compares to 10 decimals
            // because 0.0123 is not exact in binary.
            Assert.Equal(12000, 12345.0.RoundSignificantDigits(2));
            Assert.Equal(0.0123, 0.012345.RoundSignificantDigits(3), 10);
            Assert.Throws<ArgumentOutOfRangeException>(() => 1.5.RoundSignificantDigits(0));
            Assert.True(((bool?)null).IsNullOrFalse());
            Assert.False(((bool?)true).IsNullOrFalse());
        }

        // 3. collections

        [Fact]
        public void Collections()
        {
            var oc = new[] { 1, 2 }.ToObservableCollection();
            Assert.Equal(new[] { 1, 2 }, oc);

            var dict = new Dictionary<string, List<int>>();
            // GetOrAdd creates the list on first use and returns that same list next time, so both
            // adds land in it; SafeAdd then leaves the existing key alone.
            dict.GetOrAdd("a").Add(1);
            dict.GetOrAdd("a").Add(2);
            dict.SafeAdd("a", new List<int>());
            Assert.Equal(new[] { 1, 2 }, dict["a"]);

            Assert.Equal(-1, new List<int>().MinOrDefault(i => i, -1));
            Assert.Equal(3, new[] { 2, 3 }.MaxOrDefault(i => i, -1));

            var list = new List<int> { 1, 2, 3, 4 };
            list.RemoveWhere(i => i % 2 == 0);
            Assert.Equal(new[] { 1, 3 }, list);
            // 2 goes in at index 1 of [1, 3]; repeating it returns the same index without adding a
            // duplicate.
            Assert.Equal(1, list.InsertSortedUnique(2));
            Assert.Equal(1, list.InsertSortedUnique(2));
            Assert.Equal(new[] { 1, 2, 3 }, list);

            // Strings count as equal, and hash alike, by length, so Distinct keeps the first
            // string of each length.
            var byLength = new CommonUtilities.EqualityComparer<string>((x, y) => x.Length == y.Length, s => s.Length);
            Assert.Equal(new[] { "a", "bb" }, new[] { "a", "b", "bb" }.Distinct(byLength));
        }

        // 4. errors and tracing

        [Fact]
        public void ErrorsAndTracing()
        {
            // Console output is restored in finally so a throwing call cannot leave later tests
            // writing into this StringWriter.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                CommonUtilities.ShowErrorTrace("Load", new Exception("bad file"));
            }
            finally
            {
                Console.SetOut(console);
            }
            // The expected text uses "\n", not Environment.NewLine.
            Assert.StartsWith("Error in Load: bad file\nStack Trace:", output.ToString());

            var traced = new StringWriter();
            var listener = new TextWriterTraceListener(traced);
            // The listener is attached only around TraceRelease and flushed before removal so
            // buffered text reaches the writer; matching from the colon allows any prefix.
            System.Diagnostics.Trace.Listeners.Add(listener);
            CommonUtilities.TraceRelease("value {0}\n", 42);
            listener.Flush();
            System.Diagnostics.Trace.Listeners.Remove(listener);
            Assert.Contains(": value 42", traced.ToString());

            // The message is formatted from the arguments like string.Format.
            Assert.Equal("x 1", Assert.Throws<Exception>(() => CommonUtilities.Throw("x {0}", 1)).Message);
            // A null second argument throws ArgumentException, while an empty string passes.
            Assert.Throws<ArgumentException>(() => CommonUtilities.ThrowIfNull(1, null));
            CommonUtilities.ThrowIfNull(1, "");
        }

        // 5. files and streams

        [Fact]
        public void FilesAndStreams()
        {
            var stream = new MemoryStream();
            // One raw byte, then the string; Position must be rewound before StringFromStream
            // reads it back as "Aü".
            stream.Write(new byte[] { 0x41 });
            stream.Write("ü");
            stream.Position = 0;
            Assert.Equal("Aü", CommonUtilities.StringFromStream(stream));

            // A GUID-named directory keeps parallel or repeated runs apart.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            string text = Path.Combine(dir, "text.txt");
            string lines = Path.Combine(dir, "lines.txt");

            "one\ntwo".ToFile(text);
            // Each line is written back followed by Environment.NewLine, including the last.
            Assert.Equal("one" + Environment.NewLine + "two" + Environment.NewLine, CommonUtilities.StringFromFile(text));
            new[] { "a", "b" }.ToFile(lines);
            Assert.Equal(new[] { "a", "b" }, CommonUtilities.ListOfStringsFromFile(lines));

            CommonUtilities.ClearDirectory(dir);
            Assert.Empty(Directory.GetFiles(dir));
            // Reading a file that no longer exists yields an empty string or list rather than
            // throwing.
            Assert.Equal(string.Empty, CommonUtilities.StringFromFile(text));
            Assert.Empty(CommonUtilities.ListOfStringsFromFile(text));
            Directory.Delete(dir);
        }

        // 6. date strings

        [Fact]
        public void DateStrings()
        {
            var dt = new DateTime(2024, 3, 5, 7, 8, 9);
            // MySQL strings are single-quoted and zero-padded; the file-name form puts hyphens in
            // the time, since colons are not allowed in Windows file names.
            Assert.Equal("'2024-03-05 07:08:09'", CommonUtilities.DateTimeToMySQLString(dt));
            Assert.Equal("'2024-03-05'", CommonUtilities.DateToMySQLString(dt));
            Assert.Equal("2024-03-05 07-08-09", CommonUtilities.DateTimeToFileString(dt));
            Assert.Equal("2024-03-05", CommonUtilities.DateToFileString(dt));
        }

        // 7. hashing

        [Fact]
        public void LongHash()
        {
            // the SHA-256 bytes of "abc" added up in 8-byte little-endian words
            Assert.Equal(6305259890180279903L, "abc".LongHash());
        }

        // 8. running statistics

        [Fact]
        public void MinMaxStatistics()
        {
            // Update records a value with its index: min -2 at index 1, max 7 at index 2, range 7
            // - (-2) = 9, average (4 - 2 + 7) / 3 = 3.
            var mm = new CommonUtilities.MinMax();
            Assert.True(mm.IsNew);
            mm.Update(4, 0);
            mm.Update(-2, 1);
            mm.Update(7, 2);
            Assert.False(mm.IsNew);
            Assert.Equal(1, mm.irmin);
            Assert.Equal(2, mm.irmax);
            Assert.Equal(9, mm.Range);
            Assert.Equal(3f, mm.Average);
            // -5 becomes the minimum at index 3, while 5 stays below the maximum 7, so the range
            // is 12; the average stays 3, so these one-sided updates are not counted in it.
            mm.UpdateMinOnly(-5, 3);
            mm.UpdateMaxOnly(5, 4);
            Assert.Equal(12, mm.Range);
            Assert.Equal(3, mm.irmin);
            Assert.Equal(3f, mm.Average);
            mm.Reset();
            Assert.True(mm.IsNew);
            Assert.Equal(0f, mm.Average);
        }

        // 9. waitable timer

        [Fact]
        public void WaitableTimer()
        {
            // With an infinite period the timer fires once; the second wait failing shows no
            // signal is left pending and none repeats until Change rearms it.
            var timer = new CommonUtilities.WaitableTimer(10, Timeout.Infinite);
            Assert.True(timer.timerEvent.WaitOne(5000));
            Assert.False(timer.timerEvent.WaitOne(200));
            timer.Change(10, Timeout.Infinite);
            Assert.True(timer.timerEvent.WaitOne(5000));
        }

        // 10. copying members by reflection

        [Fact]
        public void CopyingMembers()
        {
            var names = CommonUtilities.FindMembers(typeof(Sample), CommonUtilities.filterForSerializer).Select(m => m.Name);
            // Ordinal order sorts uppercase before lowercase, so "Name" comes before "field".
            Assert.Equal(new[] { "Name", "field" }, names.OrderBy(n => n, StringComparer.Ordinal));

            var src = new Sample { field = 5, Name = "n" };
            var named = new Sample();
            // Naming a member copies only that one, so field stays 0.
            named.GetFieldsAndPropertiesFrom(src, "Name");
            Assert.Equal("n", named.Name);
            Assert.Equal(0, named.field);

            var all = new Sample();
            // Without names every serializer-visible member is copied; a null source throws.
            all.GetFieldsAndPropertiesFrom(src);
            Assert.Equal("n", all.Name);
            Assert.Equal(5, all.field);
            Assert.Throws<ArgumentNullException>(() => all.GetFieldsAndPropertiesFrom(null));
        }

        // 11. keys

        [Fact]
        public void KeyIsLetterOrDigit()
        {
            Assert.True(Key.A.IsLetterOrDigit());
            Assert.False(Key.Enter.IsLetterOrDigit());
        }

        // 12. removing and replacing characters

        [Fact]
        public void RemovingAndReplacing()
        {
            Assert.Equal("abc", "a-b-c".RemoveChars("-"));
            string unchanged = "abc";
            // When nothing is removed the same string instance comes back.
            Assert.Same(unchanged, unchanged.RemoveChars("-"));
            Assert.Equal("abc", " a\tb\nc ".RemoveWhiteSpaces());
            Assert.Equal("x1y", "x<a>1</a>y".RemoveAllTags());
            // Nested brackets are tracked, so "a<b<c>d>e" loses everything between the outer pair;
            // in "a>b<c" the stray ">" is dropped and the unclosed "<" drops the rest.
            Assert.Equal("ae", "a<b<c>d>e".RemoveAllTags());
            Assert.Equal("ab", "a>b<c".RemoveAllTags());
            Assert.Equal("a+b", "a b".Replace(new Dictionary<char, string> { { ' ', "+" } }));
            Assert.Equal("&amp;", '&'.ReplaceHTMLChar());
            // A character without an entity comes back as a one-character string.
            Assert.Equal("x", 'x'.ReplaceHTMLChar());
            Assert.Equal("&lt;a href=&quot;x&quot;&gt;", "<a href=\"x\">".ReplaceHTMLChars());
            // Crop keeps the last four characters; shorter strings are returned whole.
            Assert.Equal("cdef", "abcdef".Crop(4));
            Assert.Equal("ab", "ab".Crop(4));
        }

        // 13. classifying characters

        [Fact]
        public void ClassifyingCharacters()
        {
            Assert.True(';'.IsPunctuation1());
            Assert.True(')'.IsPunctuation1());
            // Closing brackets count as punctuation here, opening ones do not.
            Assert.False('('.IsPunctuation1());
            Assert.True('"'.IsQuote());
            Assert.True('{'.IsOpeningBracket());
            Assert.True(']'.IsClosingBracket());
            Assert.True('\\'.IsOtherNoSpacecharacter());
            Assert.True('%'.IsLegalURLChar());
            Assert.False(' '.IsLegalURLChar());
        }

        // 14. checking text

        [Fact]
        public void CheckingText()
        {
            Assert.True(" \t".IsNullOrWhiteSpace());
            Assert.False(" a".IsNullOrWhiteSpace());
            Assert.True(((string)null).IsNullOrEmpty());
            Assert.True("john.doe@example.com".IsValidEmail());
            // A domain without a dot is rejected.
            Assert.False("john@example".IsValidEmail());
            Assert.True("my file-1".IsValidFileName());
            Assert.False("a/b".IsValidFileName());
            // An address without a scheme is accepted.
            Assert.True("www.example.com/path/page.html".IsValidURL());
            Assert.False("not a url".IsValidURL());
            // The result is the index of the first mismatch; when one string is a prefix of the
            // other it is the shorter length, and equal strings give -1.
            Assert.Equal(2, "abc".FindFirstDifferentChar("abd"));
            Assert.Equal(2, "ab".FindFirstDifferentChar("abc"));
            Assert.Equal(-1, "abc".FindFirstDifferentChar("abc"));
        }

        // 15. regex captures

        [Fact]
        public void RegexCaptures()
        {
            // The pattern matches case-insensitively ("X" against "x") and only the capture groups
            // are returned, not the whole match.
            Assert.Equal(new[] { "12", "34" }, "size 12x34".RegexMatch(@"(\d+)X(\d+)"));
            Assert.Equal(new[] { "a" }, "a=1".RegexMatch(new Regex("(a)=")));
            Assert.Empty("none".RegexMatch(@"(\d+)"));
        }

        // 16. formatting words

        [Fact]
        public void FormattingWords()
        {
            // Double spaces collapse and each word keeps one trailing space; "cc " goes on a new
            // line after the six-character "aa bb ".
            Assert.Equal("aa bb \ncc ", "aa  bb\ncc".Wrap(6));
            Assert.Equal(new[] { "ab ", "cd" }, "ab  cd".SplitForWrap());
            // 11, 12 and 13 take "th", also at the end of 112, while 122 takes "nd".
            Assert.Equal(new[] { "1st", "2nd", "3rd", "4th", "11th", "12th", "13th", "21st", "112th", "122nd" },
                new[] { "1", "2", "3", "4", "11", "12", "13", "21", "112", "122" }.Select(s => s.Number1St2nd3rd()));
            // A negative number comes back unchanged.
            Assert.Equal("-1", "-1".Number1St2nd3rd());
            Assert.Equal("(x)", "x".InParentheses());
            // The first letter is uppercased and followed by a dot; an empty string stays empty.
            Assert.Equal("S.", "smith".ToInitial());
            Assert.Equal(string.Empty, "".ToInitial());
            Assert.Equal("Abc", "abc".ToFirstUpper());
            Assert.Equal("aBC", "ABC".ToFirstLower());
        }

        // 17. bytes and text

        [Fact]
        public void BytesAndText()
        {
            // UTF-8 encodes "é" as two bytes.
            Assert.Equal(new byte[] { 0x61, 0xc3, 0xa9 }, "aé".ToBytes());
            // The zero byte is shown as a space.
            Assert.Equal("a b", new byte[] { 0x61, 0, 0x62 }.VisualizeData());
        }

        // 18. property change notification

        [Fact]
        public void PropertyChangeNotification()
        {
            var person = new Person();
            var changed = new List<string>();
            person.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            person.Name = "Ann";
            // Assigning an equal value raises no events.
            person.Name = "Ann";
            Assert.Equal(new[] { "Name", "Greeting" }, changed);

            changed.Clear();
            person.NotifyPropertyChanged("Name");
            // One event is raised per property of Person, here Name and Greeting.
            person.NotifyPropertiesChanged();
            Assert.Equal(new[] { "Name", "Name", "Greeting" }, changed);
        }
    }
}
