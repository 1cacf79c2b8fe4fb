/*
 * Exercises OS_Utilities and BktInterface on this machine, with each OsUtilitiesTests test in its
 * own temporary folder. Folder lookups are steered through the LOG_DIRECTORY environment variable.
 * The BKT0 device is observed by capturing Console output, since OS_Win32.DeviceIoControl prints
 * one line for each command it receives and OS_Win32.BktAvailable decides whether the device can
 * be opened.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using COMLIB.HURON_LOW_LEVEL.BKT_INTERFACE;
using COMLIB.OS_UTILITIES;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a fresh Folder, and Dispose
    /// removes it and clears LOG_DIRECTORY even when the test fails.
    /// </summary>
    public class OsUtilitiesTests : IDisposable
    {
        readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        readonly OS_Utilities OS = new OS_Utilities();

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("LOG_DIRECTORY", null);
            Directory.Delete(Folder, true);
        }

        string Write(string Name, string Text)
        {
            string FileName = Path.Combine(Folder, Name);
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            File.WriteAllText(FileName, Text);
            return FileName;
        }

        [Fact]
        public void FileCompareComparesContent()
        {
            string A = Write("a.txt", "abc");
            Assert.True(OS.FileCompare(A, A));
            Assert.True(OS.FileCompare(A, Write("same.txt", "abc")));
            Assert.False(OS.FileCompare(A, Write("longer.txt", "abcd")));
            Assert.False(OS.FileCompare(A, Write("other.txt", "abd")));
            // A missing second file gives false rather than an exception.
            Assert.False(OS.FileCompare(A, Path.Combine(Folder, "missing.txt")));
        }

        [Fact]
        public void FoldersAndPathsOffTheInstrument()
        {
            Assert.False(OS.IsEnvironmentCE());
            Environment.SetEnvironmentVariable("LOG_DIRECTORY", Folder);
            Assert.Equal(Folder, OS.GetOsSafeDirectory(ENUM_DIR_PATH.LOG_DIRECTORY));
            // The file name is joined with a backslash whatever the platform, which is why
            // AuditTrailDatabase swaps backslashes for the system separator before SQLite opens
            // its path.
            Assert.Equal(Folder + "\\new.log", OS.GetOsSafePathToFile(ENUM_DIR_PATH.LOG_DIRECTORY, "new.log"));
            string Existing = Write("old.log", "");
            // A name that already exists as given is returned unchanged, whatever folder is asked
            // for.
            Assert.Equal(Existing, OS.GetOsSafePathToFile(ENUM_DIR_PATH.CONFIG_DIRECTORY, Existing));
            Environment.SetEnvironmentVariable("LOG_DIRECTORY", null);
            // With the variable cleared, the lookup falls back to the program's folder, which
            // holds COMLIB.dll.
            Assert.Equal(OS.GetExeDir(), OS.GetOsSafeDirectory(ENUM_DIR_PATH.LOG_DIRECTORY));
            Assert.True(File.Exists(Path.Combine(OS.GetExeDir(), "COMLIB.dll")));
        }

        [Fact]
        public void NameToEnumIgnoresCaseAndSpaces()
        {
            Assert.Equal(ENUM_DIR_PATH.CONFIG_DIRECTORY, OS.NameToEnum(" config "));
            Assert.Equal(ENUM_DIR_PATH.FLASH_DRIVE_ROOT_FOLDER, OS.NameToEnum("Root"));
            // The message upper-cases the rejected name, so nope becomes NOPE.
            Assert.Equal("INVALID DIRECTORY: NOPE", Assert.Throws<Exception>(() => OS.NameToEnum("nope")).Message);
        }

        [Fact]
        public void CopyDirectoryCopiesNestedFolders()
        {
            Write("src/a.txt", "a");
            Write("src/sub/b.txt", "b");
            Assert.True(OS.CopyDirectory(Path.Combine(Folder, "src"), Path.Combine(Folder, "dst"), false));
            Assert.Equal("a", File.ReadAllText(Path.Combine(Folder, "dst", "a.txt")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(Folder, "dst", "sub", "b.txt")));
            // Copying onto a dst that now exists, with false as the third argument, fails.
            Assert.False(OS.CopyDirectory(Path.Combine(Folder, "src"), Path.Combine(Folder, "dst"), false));
        }

        [Fact]
        public void DirectoriesAreEmptiedWithASummary()
        {
            Write("files/a.txt", "a");
            string ReadOnly = Write("files/b.txt", "b");
            File.SetAttributes(ReadOnly, FileAttributes.ReadOnly);
            string Errors = "before\r\n";
            Assert.True(OS.DeleteFilesInDirectory(Path.Combine(Folder, "files"), ref Errors));
            // DeleteFilesInDirectory appends to the text it is given, and its count of 2 includes
            // the read-only file.
            Assert.Equal("before\r\nDeleted 2 files in " + Path.Combine(Folder, "files") + " directory\r\n", Errors);
            Assert.Empty(Directory.GetFiles(Path.Combine(Folder, "files")));

            string Top = Write("log/top.txt", "kept");
            Write("log/one/a.txt", "a");
            Write("log/one/nested/b.txt", "b");
            Environment.SetEnvironmentVariable("LOG_DIRECTORY", Path.Combine(Folder, "log"));
            Assert.True(OS.CleanDirectory(ENUM_DIR_PATH.LOG_DIRECTORY, ref Errors));
            // CleanDirectory replaces the text instead of appending to it, removes every subfolder
            // while keeping top-level files, and reports by folder: one holds only a.txt directly,
            // giving 1 file, and only one, not nested, is counted among the directories.
            Assert.Equal("Deleted 1 files in " + Path.Combine(Folder, "log", "one") + " directory\r\nDeleted 1 directories", Errors);
            Assert.Equal(new[] { Top }, Directory.GetFileSystemEntries(Path.Combine(Folder, "log")));
        }

        [Fact]
        public void LaunchOtherProgramReturnsItsExitCode()
        {
            Assert.Equal(-1, OS.LaunchOtherProgramIfExists(Path.Combine(Folder, "missing.sh"), "", true));
            string Script = Write("exit.sh", "#!/bin/sh\nexit $1\n");
            // The script exits with its first argument, so it must be made executable before it is
            // launched, and passing 3 must come back as exit code 3.
            Process.Start("chmod", "+x " + Script).WaitForExit();
            Assert.Equal(3, OS.LaunchOtherProgramIfExists(Script, "3", true));
        }

        [Fact]
        public void TimeTheSystemRefusesIsNotRetriedForever()
        {
            // OS_Win32.SetLocalTime refuses any year before 1601 and returns 0; the ten-second
            // wait turns an endless retry into a failed test instead of a hung run.
            Assert.True(Task.Run(() => OS.SetSystemDateTimeCE(new DateTime(1600, 1, 1))).Wait(10000));
        }

        [Fact]
        public void AutosizeLabelFitsTheText()
        {
            Label Short = new Label { Text = "A", Size = new System.Drawing.Size(500, 500) };
            Label Long = new Label { Text = "A much longer line of text", Size = Short.Size };
            OS.AutosizeLabel(Short);
            OS.AutosizeLabel(Long);
            // Both labels start at 500 by 500; after sizing, the short text must be narrower than
            // the long one, and the short label's height must fall below 500.
            Assert.InRange(Short.Width, 11, Long.Width - 1);
            Assert.InRange(Short.Height, 1, 499);
        }
    }

    public class BktInterfaceTests
    {
        [Fact]
        public void CommandsReachTheDeviceOnlyAfterOpen()
        {
            BktInterface Bkt = new BktInterface();
            StringWriter Device = new StringWriter();
            // The local Console hides System.Console, so the real class is named in full, and the
            // previous writer is put back in finally.
            TextWriter Console = System.Console.Out;
            System.Console.SetOut(Device);
            try
            {
                Assert.False(Bkt.BKTReloadCmd(BktInterface.ENUM_BKT_CMD.BKT_LOAD_CE));
                Bkt.Restart();
                // Before Open nothing reaches the device: the reload is refused and Restart prints
                // nothing.
                Assert.Equal("", Device.ToString());
                Assert.True(Bkt.Open());
                Bkt.Restart();
                Bkt.RunBootLoader();
                Assert.True(Bkt.BKTReloadCmd(BktInterface.ENUM_BKT_CMD.BKT_LOAD_CE));
                Bkt.Close();
            }
            finally
            {
                System.Console.SetOut(Console);
            }
            // The three lines show that Restart sends a reload of BKT_LOAD_CE and RunBootLoader
            // one of BKT_LOAD_BOOT_LOADER, while Close adds no line.
            Assert.Equal(new[] { "BKT0: command BKT_SYSTEM_RELOAD, image BKT_LOAD_CE", "BKT0: command BKT_SYSTEM_RELOAD, image BKT_LOAD_BOOT_LOADER", "BKT0: command BKT_SYSTEM_RELOAD, image BKT_LOAD_CE" },
                Device.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void OpenTriesAgainOnceTheDeviceIsThere()
        {
            BktInterface Bkt = new BktInterface();
            OS_Win32.BktAvailable = false;
            try
            {
                // With the device absent, CreateFile hands back the invalid handle and Open fails;
                // the same object opens once the flag is restored, so a failed Open can be
                // retried.
                Assert.False(Bkt.Open());
            }
            finally
            {
                OS_Win32.BktAvailable = true;
            }
            Assert.True(Bkt.Open());
            Bkt.Close();
        }
    }
}
