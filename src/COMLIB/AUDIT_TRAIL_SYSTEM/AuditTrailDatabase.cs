using System;
using System.Data.SQLite;
using System.IO;
using COMLIB.OS_UTILITIES;

namespace COMLIB.AUDIT_TRAIL_SYSTEM
{
    /// <summary>
    /// One audit trail event, with the time it was made.
    /// </summary>
    public class AuditTrailRecord
    {
        public readonly DateTime Time;
        public readonly ENUM_AUDIT_TRAIL_EVENT Event;
        public readonly string Description;
        public readonly ENUM_AUDIT_TRAIL_EVENT_ACTION Action;
        public readonly string Source;

        public AuditTrailRecord(ENUM_AUDIT_TRAIL_EVENT TheEvent, string TheDescription, ENUM_AUDIT_TRAIL_EVENT_ACTION TheAction, string TheSource)
        {
            Time = DateTime.Now;
            Event = TheEvent;
            Description = TheDescription;
            Action = TheAction;
            Source = TheSource;
        }
    }

    /// <summary>
    /// The audit trail: a SQLite database file in the data folder with one table of events.
    /// </summary>
    public class AuditTrailDatabase : IDisposable
    {
        public const string DatabaseFileName = "AuditTrail.db";

        /// <summary>
        /// The database that LogEvent writes to; until one opens it is not connected.
        /// </summary>
        public static AuditTrailDatabase StaticDatabase = new AuditTrailDatabase(null);

        private SQLiteConnection Connection;

        private AuditTrailDatabase(SQLiteConnection TheConnection)
        {
            Connection = TheConnection;
        }

        /// <summary>
        /// Opens, or creates, the database in the data folder; throws when it can't.
        /// </summary>
        public AuditTrailDatabase() : this(Open())
        {
        }

        private static SQLiteConnection Open()
        {
            // SQLite opens the file itself, so the path takes this system's separator.
            string FilePath = DJOS.OS.GetOsSafePathToFile(ENUM_DIR_PATH.DATA_DIRECTORY, DatabaseFileName).Replace('\\', Path.DirectorySeparatorChar);
            SQLiteConnection NewConnection = new SQLiteConnection("Data Source=" + FilePath);
            try
            {
                NewConnection.Open();
                using (SQLiteCommand Command = new SQLiteCommand("CREATE TABLE IF NOT EXISTS AuditTrail (Time DATETIME, Event TEXT, Description TEXT, Action TEXT, Source TEXT)", NewConnection))
                {
                    Command.ExecuteNonQuery();
                }
            }
            catch
            {
                NewConnection.Dispose();
                throw;
            }
            return NewConnection;
        }

        public bool Connected
        {
            get
            {
                return Connection != null;
            }
        }

        /// <summary>
        /// Inserts the record as one row through StaticDatabase.
        /// </summary>
        public static void LogEvent(AuditTrailRecord Record)
        {
            using (SQLiteCommand Command = new SQLiteCommand("INSERT INTO AuditTrail (Time, Event, Description, Action, Source) VALUES (@Time, @Event, @Description, @Action, @Source)", StaticDatabase.Connection))
            {
                Command.Parameters.AddWithValue("@Time", Record.Time);
                Command.Parameters.AddWithValue("@Event", Record.Event.ToString());
                Command.Parameters.AddWithValue("@Description", Record.Description);
                Command.Parameters.AddWithValue("@Action", Record.Action.ToString());
                Command.Parameters.AddWithValue("@Source", Record.Source);
                Command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            if (Connection != null)
            {
                Connection.Dispose();
                Connection = null;
            }
        }
    }
}
