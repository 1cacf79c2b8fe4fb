/*
 * Checks that AuditTrailDatabase opens its file in the folder named by the DATA_DIRECTORY
 * variable, writes one row for each logged event and drops its connection on Dispose, and that a
 * missing folder makes the constructor throw. Test parallelization is off because both tests
 * change the same process-wide variable and the shared StaticDatabase.
 */
using System;
using System.Data.SQLite;
using System.IO;
using COMLIB.AUDIT_TRAIL_SYSTEM;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class AuditTrailTests
    {
        [Fact]
        public void LoggedEventIsARowInTheDatabaseFile()
        {
            string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("DATA_DIRECTORY", Folder);
            try
            {
                AuditTrailRecord Record = new AuditTrailRecord(ENUM_AUDIT_TRAIL_EVENT.NTEP_CONFIG, "ADDED NEW UGMA.INI", ENUM_AUDIT_TRAIL_EVENT_ACTION.ADD, "DjUpdateProducts");
                // The assignment's value is the new database, so using disposes the same object
                // StaticDatabase still holds; after the block it stays assigned but unconnected,
                // which the next assert checks.
                using (AuditTrailDatabase.StaticDatabase = new AuditTrailDatabase())
                {
                    Assert.True(AuditTrailDatabase.StaticDatabase.Connected);
                    AuditTrailDatabase.LogEvent(Record);
                }
                Assert.False(AuditTrailDatabase.StaticDatabase.Connected);

                using (SQLiteConnection Connection = new SQLiteConnection("Data Source=" + Path.Combine(Folder, AuditTrailDatabase.DatabaseFileName)))
                {
                    Connection.Open();
                    using (SQLiteDataReader Row = new SQLiteCommand("SELECT Time, Event, Description, Action, Source FROM AuditTrail", Connection).ExecuteReader())
                    {
                        Assert.True(Row.Read());
                        // The time set when the record was built comes back unchanged through the
                        // DATETIME column, and the enum fields come back as their names.
                        Assert.Equal(Record.Time, Row.GetDateTime(0));
                        Assert.Equal("NTEP_CONFIG", Row.GetString(1));
                        Assert.Equal("ADDED NEW UGMA.INI", Row.GetString(2));
                        Assert.Equal("ADD", Row.GetString(3));
                        Assert.Equal("DjUpdateProducts", Row.GetString(4));
                        Assert.False(Row.Read());
                    }
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("DATA_DIRECTORY", null);
                Directory.Delete(Folder, true);
            }
        }

        [Fact]
        public void MissingDataFolderThrowsAndLeavesTheTrailUnconnected()
        {
            Environment.SetEnvironmentVariable("DATA_DIRECTORY", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            try
            {
                // The constructor throws before the assignment happens, so StaticDatabase keeps
                // whatever disconnected object it already held, either the initial one or one
                // disposed earlier.
                Assert.ThrowsAny<Exception>(() => AuditTrailDatabase.StaticDatabase = new AuditTrailDatabase());
                Assert.False(AuditTrailDatabase.StaticDatabase.Connected);
            }
            finally
            {
                Environment.SetEnvironmentVariable("DATA_DIRECTORY", null);
            }
        }
    }
}
