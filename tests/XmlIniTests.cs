/*
 * Tests exercising XML_INI_CLASS against real files, plus one test of the MD5 helper. Every INI
 * test builds file names with FileIn inside a per-instance temporary folder. Values are written
 * through one instance and then read through a new instance on the same path, so the checks cover
 * what reached the disk rather than in-memory state. Some assertions also inspect the raw file
 * text to pin down the element names and markers the class writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using COMLIB.CHECKSUM;
using COMLIB.XML_INI;
using Xunit;

namespace Tests
{
    public class XmlIniTests : IDisposable
    {
        /// <summary>
        /// The initializer runs once per instance, and xUnit creates a new instance for each test,
        /// so every test gets its own GUID-named folder and no files are shared between tests.
        /// </summary>
        readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose()
        {
            // xUnit calls Dispose after each test, and the recursive delete removes every file the
            // test wrote.
            Directory.Delete(Folder, true);
        }

        string FileIn(string Name)
        {
            return Path.Combine(Folder, Name);
        }

        [Fact]
        public void ValuesArePutAndReadBackFromTheFile()
        {
            XML_INI_CLASS Ini = new XML_INI_CLASS(FileIn("Settings.ini"));
            // Constructing the object does not create the file; the first IniPut does, as the next
            // assertions show.
            Assert.False(File.Exists(FileIn("Settings.ini")));
            Ini.IniPut("Name", "Wheat");
            Assert.True(File.Exists(FileIn("Settings.ini")));
            Ini.IniPut("Name", "Corn");
            Ini.IniPut("Approved", true);
            Ini.IniPut("Count", 42);
            Ini.IniPut("Ratio", 0.25);
            Ini.IniPut("Empty", "");
            Ini.IniPut("Product", "Corn & <Maize>");
            List<double> Doubles = new List<double> { 1.5, -2 };
            List<string> Strings = new List<string> { "a", "b" };
            List<int> Ints = new List<int> { 3, 4 };
            List<bool> Bools = new List<bool> { true, false };
            Ini.IniPut("Doubles", ref Doubles);
            Ini.IniPut("Strings", ref Strings);
            Ini.IniPut("Ints", ref Ints);
            Ini.IniPut("Bools", ref Bools);

            // Using a fresh instance forces the values to be loaded from disk instead of from the
            // writer's state.
            XML_INI_CLASS Read = new XML_INI_CLASS(FileIn("Settings.ini"));
            Assert.Equal("Corn", Read.IniGet("Name", ""));
            Assert.True(Read.IniGet("Approved", false));
            Assert.Equal(42, Read.IniGet("Count", 0));
            Assert.Equal(0.25, Read.IniGet("Ratio", 0.0));
            Assert.Equal("", Read.IniGet("Empty", "default"));
            Assert.Equal("Corn & <Maize>", Read.IniGet("Product", ""));
            // An empty string is stored as the DJ_NULL marker and still reads back as "" rather
            // than as the default.
            Assert.Contains("<Empty>DJ_NULL</Empty>", File.ReadAllText(FileIn("Settings.ini")));
            Assert.Equal("default", Read.IniGet("Missing", "default"));
            List<double> NoDoubles = new List<double>();
            List<string> NoStrings = new List<string>();
            List<int> NoInts = new List<int>();
            List<bool> NoBools = new List<bool>();
            Assert.Equal(Doubles, Read.IniGet("Doubles", ref NoDoubles));
            Assert.Equal(Strings, Read.IniGet("Strings", ref NoStrings));
            Assert.Equal(Ints, Read.IniGet("Ints", ref NoInts));
            Assert.Equal(Bools, Read.IniGet("Bools", ref NoBools));
            // NoInts is still empty here, so an absent key yields an empty list.
            Assert.Empty(Read.IniGet("Missing", ref NoInts));
            // Reading a string list into a double list throws rather than falling back to the
            // default.
            Assert.Throws<Exception>(() => Read.IniGet("Strings", ref NoDoubles));
            // A value that does not parse as a number yields 0, not the given 7.0, so the default
            // applies only to missing keys.
            Assert.Equal(0, Read.IniGet("Name", 7.0));
        }

        [Fact]
        public void KeysAreMadeIntoElementNames()
        {
            XML_INI_CLASS Ini = new XML_INI_CLASS(FileIn("Keys.ini"));
            // A key starting with a digit is stored under a P_ prefix, and a dot becomes _DJS_;
            // looking the key up by its original name maps it the same way.
            Ini.IniPut("1abc", "one");
            Ini.IniPut("a.b", "two");
            string Text = File.ReadAllText(FileIn("Keys.ini"));
            Assert.Contains("<P_1abc>one</P_1abc>", Text);
            Assert.Contains("<a_DJS_b>two</a_DJS_b>", Text);
            Assert.Equal("one", new XML_INI_CLASS(FileIn("Keys.ini")).IniGet("1abc", ""));
            // GetKeyValues reports the stored element names, not the original keys, and the
            // ordinal sort removes any dependence on storage order.
            Assert.Equal(new[] { "P_1abc=one", "a_DJS_b=two" },
                Ini.GetKeyValues().Cast<KeyValueClass>().Select(Pair => Pair.Key + "=" + Pair.Value).OrderBy(Pair => Pair, StringComparer.Ordinal));
            new XML_INI_CLASS(FileIn("Wheat (2)+.ini")).IniPut("A", "1");
            Assert.Equal("1", new XML_INI_CLASS(FileIn("Wheat (2)+.ini")).IniGet("A", ""));
        }

        [Fact]
        public void KeysAreDeletedCopiedAndMoved()
        {
            XML_INI_CLASS Source = new XML_INI_CLASS(FileIn("Source.ini"));
            XML_INI_CLASS Target = new XML_INI_CLASS(FileIn("Target.ini"));
            Source.IniPut("Kept", "1");
            Source.IniPut("Moved", "2");
            Source.IniPut("Gone", "3");
            Assert.True(Source.IniDel("Gone"));
            Target.CopyKeys(Source, "Kept");
            Target.MoveKeys(Source, "Moved");
            // The target folder does not exist, and the later check that Source still holds Kept
            // shows this move leaves the key in the source without the test failing.
            new XML_INI_CLASS(FileIn("missing/Target.ini")).MoveKeys(Source, "Kept");
            XML_INI_CLASS NewSource = new XML_INI_CLASS(FileIn("Source.ini"));
            XML_INI_CLASS NewTarget = new XML_INI_CLASS(FileIn("Target.ini"));
            Assert.False(NewSource.KeyExists("Gone"));
            Assert.False(NewSource.KeyExists("Moved"));
            Assert.Equal("1", NewSource.IniGet("Kept", ""));
            Assert.Equal("1", NewTarget.IniGet("Kept", ""));
            Assert.Equal("2", NewTarget.IniGet("Moved", ""));
        }

        [Fact]
        public void ChecksumValidatesTheFileWithItsSeed()
        {
            XML_INI_CLASS Ini = new XML_INI_CLASS(FileIn("Product.cal"));
            Ini.IniPut("ProductName", "Wheat");
            // The checksum depends on the seed, so a different seed fails validation, and a later
            // IniPut invalidates the checksum until it is updated again.
            Ini.UpdateCheckSum("seed");
            Assert.True(new XML_INI_CLASS(FileIn("Product.cal")).IsValidFile("seed"));
            Assert.False(new XML_INI_CLASS(FileIn("Product.cal")).IsValidFile("other"));
            Ini.IniPut("ProductName", "Corn");
            Assert.False(new XML_INI_CLASS(FileIn("Product.cal")).IsValidFile("seed"));
        }

        [Fact]
        public void KeyThatStandsTwiceIsKeptOnce()
        {
            // The file holds A twice; reading returns the last value, 2, and afterwards the file
            // on disk keeps a single A element and still keeps B.
            File.WriteAllText(FileIn("Twice.ini"), "<?xml version=\"1.0\"?>\r\n<DJ_Twice>\r\n<A>1</A>\r\n<A>2</A>\r\n<B>3</B>\r\n</DJ_Twice>\r\n");
            Assert.Equal("2", new XML_INI_CLASS(FileIn("Twice.ini")).IniGet("A", ""));
            string Text = File.ReadAllText(FileIn("Twice.ini"));
            // Splitting on "<A>" and skipping the first piece leaves one piece for each
            // occurrence, so Single means A now appears exactly once.
            Assert.Single(Text.Split(new[] { "<A>" }, StringSplitOptions.None).Skip(1));
            Assert.Contains("<B>3</B>", Text);
        }
    }

    public class ChecksumTests
    {
        [Fact]
        public void Md5OfTextAndOfNull()
        {
            // The lowercase hex MD5 of "abc"; a null input gives an empty string rather than an
            // exception.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", DJChecksum.Engine.GetMD5Hash("abc"));
            Assert.Equal("", DJChecksum.Engine.GetMD5Hash(null));
        }
    }
}
