/*
 * Drives the UgmaIniUpdater form end to end against temporary instrument folders, the program's
 * folder and the SQLite audit trail. Each test seeds files, then calls Run, which fires the form's
 * startup tick and reads its private status, log and error list by reflection, and then checks the
 * folders and the AuditTrail rows. The state is process-wide: the folder variables, the current
 * directory and the files beside COMLIB.dll. Dispose undoes all three and removes any backup
 * folders left in the program's folder.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using COMLIB.AUDIT_TRAIL_SYSTEM;
using COMLIB.OS_UTILITIES;
using COMLIB.XML_INI;
using UgmaIniUpdater;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The instrument's folders and the flash drive in fresh temporary folders; the program's
    /// folder is the one COMLIB.dll is in.
    /// </summary>
    public class UpdaterTests : IDisposable
    {
        static readonly string[] FolderNames = { "CONFIG_DIRECTORY", "PRODUCT_DIRECTORY", "DATA_DIRECTORY", "FLASH_DRIVE_ROOT_FOLDER" };
        readonly string Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        readonly string OldDirectory = Directory.GetCurrentDirectory();
        readonly string ProgramDir = DJOS.OS.GetExeDir();
        readonly List<string> ProgramFiles = new List<string>();
        string Config, Products, Flash;
        string LogText, StatusText, ShowLogText;
        List<string> Errors;

        public UpdaterTests()
        {
            foreach (string Name in FolderNames)
            {
                // Each instrument folder is named by an environment variable of the same name,
                // which is pointed at a fresh folder under Root.
                Environment.SetEnvironmentVariable(Name, Directory.CreateDirectory(Path.Combine(Root, Name)).FullName);
            }
            Config = Path.Combine(Root, "CONFIG_DIRECTORY");
            Products = Path.Combine(Root, "PRODUCT_DIRECTORY");
            Flash = Path.Combine(Root, "FLASH_DRIVE_ROOT_FOLDER");
            // A name found in the current folder is taken as it is, so the run starts elsewhere.
            Directory.SetCurrentDirectory(Root);
            // Every test starts with the program's own NTEP_CERT.INI holding Cert=new, the value
            // NtepCertIniIsReplacedByTheProgramsOwn expects to see installed.
            WriteIni(ProgramFile("NTEP_CERT.INI"), "Cert", "new");
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(OldDirectory);
            foreach (string Name in FolderNames) Environment.SetEnvironmentVariable(Name, null);
            foreach (string File in ProgramFiles) System.IO.File.Delete(File);
            // Backups of old calibrations are made in the program's folder, not under Root, so
            // they are deleted by name pattern.
            foreach (string Dir in Directory.GetDirectories(ProgramDir, "*_OldCals_*")) Directory.Delete(Dir, true);
            Directory.Delete(Root, true);
        }

        string ProgramFile(string Name)
        {
            // Files written to the shared program folder are recorded so that Dispose deletes
            // them.
            ProgramFiles.Add(Path.Combine(ProgramDir, Name));
            return Path.Combine(ProgramDir, Name);
        }

        static void WriteIni(string FileName, string Key, string Value)
        {
            new XML_INI_CLASS(FileName).IniPut(Key, Value);
        }

        static void WriteCal(string FileName, string Product, string Issue, bool Ntep, bool Valid = true)
        {
            XML_INI_CLASS Cal = new XML_INI_CLASS(FileName);
            Cal.IniPut("ProductName", Product);
            Cal.IniPut("Issue", Issue);
            Cal.IniPut("NTEP_Approved", Ntep);
            Cal.UpdateCheckSum("GAC2500-UGMA");
            // Changing Issue after the checksum is sealed makes the file fail its check, as Barley
            // does, with Issue 1 stored as 10.
            if (!Valid) Cal.IniPut("Issue", Issue + "0");
        }

        static object Field(MainForm Form, string Name)
        {
            return typeof(MainForm).GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        static void Call(MainForm Form, string Name)
        {
            // The handlers are private, so they are invoked by reflection with the form as sender
            // and EventArgs.Empty.
            typeof(MainForm).GetMethod(Name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { Form, EventArgs.Empty });
        }

        /// <summary>
        /// Runs the update as the form's timer does, shows the log, and closes the form.
        /// </summary>
        void Run()
        {
            MainForm Form = new MainForm();
            try
            {
                Form.Show();
                // The tick is called directly instead of waiting for the form's timer, so the
                // whole update runs before the next line.
                Call(Form, "AutoStart_Tick");
                StatusText = ((Label)Field(Form, "UpdateStatusLabel")).Text;
                LogText = ((TextBox)Field(Form, "LogTextBox")).Text;
                Errors = (List<string>)Field(Form, "Errors");
                // The first click must show the log, and the button text it sets is kept; the
                // second click must hide the log and restore Show Log.
                Call(Form, "ShowLogButton_Click");
                Assert.True(((TextBox)Field(Form, "LogTextBox")).Visible);
                ShowLogText = ((Button)Field(Form, "ShowLogButton")).Text;
                Call(Form, "ShowLogButton_Click");
                Assert.False(((TextBox)Field(Form, "LogTextBox")).Visible);
                Assert.Equal("Show Log", ((Button)Field(Form, "ShowLogButton")).Text);
            }
            finally
            {
                // Closing in finally keeps a failed assertion from leaving the form open.
                Call(Form, "CloseButton_Click");
            }
        }

        /// <summary>
        /// The audit trail's rows as "EVENT ACTION Description".
        /// </summary>
        List<string> AuditRows()
        {
            List<string> Rows = new List<string>();
            using (SQLiteConnection Connection = new SQLiteConnection("Data Source=" + Path.Combine(Root, "DATA_DIRECTORY", AuditTrailDatabase.DatabaseFileName)))
            {
                Connection.Open();
                // Tests compare these rows by position, so the list keeps the order in which the
                // reader returns them.
                using (SQLiteDataReader Row = new SQLiteCommand("SELECT Event, Action, Description FROM AuditTrail", Connection).ExecuteReader())
                {
                    while (Row.Read()) Rows.Add(Row.GetString(0) + " " + Row.GetString(1) + " " + Row.GetString(2));
                }
            }
            return Rows;
        }

        [Fact]
        public void UgmaIniIsUpdatedFromTheFlashDrive()
        {
            WriteIni(Path.Combine(Config, "UGMA.ini"), "Version", "1");
            WriteIni(Path.Combine(Flash, "UGMA.ini"), "Version", "2");
            Run();
            Assert.Equal("2", new XML_INI_CLASS(Path.Combine(Config, "UGMA.ini")).IniGet("Version", ""));
            // Version 1 in the config folder and 2 on the flash drive make the file out of date,
            // and the first two audit rows record the old file's deletion and the new one's
            // addition.
            Assert.Equal(new[] { "NTEP_CONFIG DELETE DELETED OLD UGMA.INI", "NTEP_CONFIG ADD ADDED NEW UGMA.INI" }, AuditRows().GetRange(0, 2));
            Assert.Contains("UGMA.INI File Out Of Date", LogText);

            Run();
            Assert.Contains("UGMA.INI File Already Up To Date", LogText);
            // A second run with matching versions adds no further UGMA.INI rows.
            Assert.DoesNotContain(AuditRows().GetRange(2, AuditRows().Count - 2), Row => Row.Contains("UGMA.INI"));

            File.Delete(Path.Combine(Flash, "UGMA.ini"));
            Run();
            // Without the flash drive's file, this is the only error in the list.
            Assert.Equal(new[] { "ERROR: UGMA.INI not fount on Flash Drive\r\nPlease verify your flash drive." }, Errors);
            Assert.Contains("not fount on Flash Drive", LogText);
        }

        [Fact]
        public void NtepCertIniIsReplacedByTheProgramsOwn()
        {
            WriteIni(Path.Combine(Config, "NTEP_CERT.INI"), "Cert", "old");
            Run();
            Assert.Equal("new", new XML_INI_CLASS(Path.Combine(Config, "NTEP_CERT.INI")).IniGet("Cert", ""));
            Assert.Contains("NTEP_CONFIG DELETE DELETED OLD NTEP_CERT.INI", AuditRows());
            Assert.Contains("NTEP_CONFIG ADD INSTALLED NTEP_CERT.INI", AuditRows());
        }

        [Fact]
        public void OldCalibrationsAreBackedUpAndRemoved()
        {
            WriteIni(Path.Combine(Config, "Machine.ini"), "UnitSN", "AB-12");
            WriteCal(Path.Combine(Products, "Wheat.cal"), "Wheat", "11", true);
            WriteCal(Path.Combine(Products, "Oats.cal"), "Oats", "2", false);
            DateTime Before = DateTime.Now;
            Run();
            // Machine.ini's UnitSN AB-12 becomes AB_12_OldCals_, the prefix of the backup folder's
            // name.
            string BackUp = Assert.Single(Directory.GetDirectories(ProgramDir, "AB_12_OldCals_*"));
            DateTime Stamp = DateTime.ParseExact(Path.GetFileName(BackUp).Substring("AB_12_OldCals_".Length), "yyyyMMdd_HHmm", null);
            // The stamp keeps only minutes, so a run starting at 10:15:40 is stamped 10:15, before
            // Before; the range therefore starts a minute earlier.
            Assert.InRange(Stamp, Before.AddMinutes(-1), DateTime.Now);
            Assert.True(File.Exists(Path.Combine(BackUp, "Wheat.cal")) && File.Exists(Path.Combine(BackUp, "Oats.cal")));
            Assert.Empty(Directory.GetFiles(Products));
            Assert.Contains("NTEP_PRODUCT DELETE DELETED Wheat - 11", AuditRows());
            // An NTEP-approved calibration is logged as NTEP_PRODUCT and any other as PRODUCT,
            // described as product name, dash, issue.
            Assert.Contains("PRODUCT DELETE DELETED Oats - 2", AuditRows());
        }

        [Fact]
        public void OnlyValidNewCalibrationsAreInstalled()
        {
            WriteCal(ProgramFile("Corn.cal"), "Corn", "3", false);
            WriteCal(ProgramFile("Barley.cal"), "Barley", "1", true, false);
            Run();
            // A valid calibration beside the program is copied byte for byte into the product
            // folder.
            Assert.True(new OS_Utilities().FileCompare(Path.Combine(ProgramDir, "Corn.cal"), Path.Combine(Products, "Corn.cal")));
            Assert.False(File.Exists(Path.Combine(Products, "Barley.cal")));
            Assert.Contains("PRODUCT ADD Added Corn - 3", AuditRows());
            Assert.DoesNotContain(AuditRows(), Row => Row.Contains("Barley"));
            // A calibration that fails its check is neither installed nor logged, only reported as
            // an error.
            Assert.Contains("ERROR:Barley on disk is invalid!", Errors);
        }

        [Fact]
        public void NothingIsChangedWithoutTheAuditTrail()
        {
            // A DATA_DIRECTORY that does not exist makes the audit trail fail to open, as
            // AuditTrailTests shows.
            Environment.SetEnvironmentVariable("DATA_DIRECTORY", Path.Combine(Root, "missing"));
            WriteCal(Path.Combine(Products, "Wheat.cal"), "Wheat", "11", true);
            Run();
            Assert.True(File.Exists(Path.Combine(Products, "Wheat.cal")));
            Assert.Contains("WARNING: AUDIT TRAIL DATABASE DID NOT CONNECT", LogText);
            // The audit trail error is the only one: even the missing UGMA.INI goes unreported and
            // Wheat.cal stays, so no update step runs without the trail.
            Assert.Equal(new[] { "ERROR: AUDIT TRAIL DATABASE DID NOT CONNECT" }, Errors);
        }

        [Fact]
        public void SummaryShowsStatusErrorsAndLog()
        {
            Run();
            Assert.Equal("Update Complete", StatusText);
            Assert.Equal("Close Log", ShowLogText);
            string[] Lines = LogText.Split(new[] { "\r\n" }, StringSplitOptions.None);
            // With only the certificate file present, the one error is the missing UGMA.INI; the
            // log opens with the status, the error count and the close instruction, then repeats
            // the count and the error.
            Assert.Equal(new[] { "Update Complete", "1 ERRORS OCCURRED:", "Please Press Close, Then Remove USB Drive", "ERRORS OCCURRED - SEE LOG", "1 ERRORS OCCURRED:", "ERROR: UGMA.INI not fount on Flash Drive" }, new ArraySegment<string>(Lines, 0, 6));
            // The lines between the error list and LOG: are not checked.
            Assert.Equal("LOG:", Lines[10]);
            Assert.Equal("Audit Trail Database Connected", Lines[11]);
            Assert.Equal("Update Process Complete", Lines[Lines.Length - 1]);
        }
    }
}
