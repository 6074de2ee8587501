// Stand-in for Android.Database and Android.Database.Sqlite of the Android platform, handed on
// to SQLite through SQLitePCLRaw: '?' marks bind by position as Android binds them, and a
// query's rows are read whole into a cursor that moves as Android's does.
using System;
using System.Collections.Generic;
using SQLitePCL;

namespace Android.Database.Sqlite
{
    public enum DatabaseOpenFlags { OpenReadwrite = 0 }

    public class SQLiteException : Exception
    {
        public SQLiteException(string message) : base(message) { }
    }

    public class SQLiteDatabase
    {
        readonly sqlite3 handle;

        static SQLiteDatabase() { Batteries_V2.Init(); }

        SQLiteDatabase(sqlite3 handle) { this.handle = handle; }

        public bool IsOpen { get; private set; } = true;

        /// <summary>Opens an existing file for reading and writing; a missing one throws.</summary>
        public static SQLiteDatabase OpenDatabase(string path, object factory, DatabaseOpenFlags flags)
        {
            // The factory and flags are ignored; the file is opened read-write and is not created,
            // which is what Android does for OpenReadwrite.
            int rc = raw.sqlite3_open_v2(path, out sqlite3 db, raw.SQLITE_OPEN_READWRITE, null);
            if (rc != raw.SQLITE_OK)
            {
                string message = "unable to open database file " + path + " (code " + rc + ")";
                db.Dispose();
                throw new SQLiteException(message);
            }
            return new SQLiteDatabase(db);
        }

        public ICursor RawQuery(string sql, string[] selectionArgs)
        {
            var rows = new List<Cursor.Cell[]>();
            string[] columns = Run(sql, selectionArgs, rows);
            return new Cursor(columns, rows);
        }

        public void ExecSQL(string sql) => Run(sql, null, null);

        /// <summary>Each argument is bound as its text.</summary>
        public void ExecSQL(string sql, Java.Lang.Object[] bindArgs) =>
            Run(sql, Array.ConvertAll(bindArgs, a => a.ToString()), null);

        public void Close()
        {
            handle.Dispose();
            IsOpen = false;
        }

        string[] Run(string sql, string[] args, List<Cursor.Cell[]> rows)
        {
            Check(raw.sqlite3_prepare_v2(handle, sql, out sqlite3_stmt stmt));
            using (stmt)
            {
                for (int i = 0; args != null && i < args.Length; i++)
                    Check(raw.sqlite3_bind_text(stmt, i + 1, args[i]));
                int count = raw.sqlite3_column_count(stmt);
                string[] columns = new string[count];
                for (int i = 0; i < count; i++) columns[i] = raw.sqlite3_column_name(stmt, i).utf8_to_string();
                int rc;
                while ((rc = raw.sqlite3_step(stmt)) == raw.SQLITE_ROW)
                {
                    var row = new Cursor.Cell[count];
                    for (int i = 0; i < count; i++)
                    {
                        bool isNull = raw.sqlite3_column_type(stmt, i) == raw.SQLITE_NULL;
                        row[i] = new Cursor.Cell(isNull ? null : raw.sqlite3_column_text(stmt, i).utf8_to_string(),
                            raw.sqlite3_column_int64(stmt, i), raw.sqlite3_column_double(stmt, i));
                    }
                    rows?.Add(row);
                }
                if (rc != raw.SQLITE_DONE) Check(rc);
                return columns;
            }
        }

        void Check(int rc)
        {
            if (rc != raw.SQLITE_OK) throw new SQLiteException(raw.sqlite3_errmsg(handle).utf8_to_string() + " (code " + rc + ")");
        }
    }

    class Cursor : ICursor
    {
        public record Cell(string Text, long Long, double Double);

        readonly string[] columns;
        readonly List<Cell[]> rows;
        int position = -1;

        public Cursor(string[] columns, List<Cell[]> rows) { this.columns = columns; this.rows = rows; }

        public int Count => rows.Count;
        public bool IsAfterLast => Count == 0 || position == Count;

        public bool MoveToFirst() { position = 0; return Count > 0; }
        public bool MoveToNext() { if (position < Count) position++; return position < Count; }

        /// <summary>As Android's: the last column of that name, or -1.</summary>
        public int GetColumnIndex(string columnName) => Array.LastIndexOf(columns, columnName);

        public string GetString(int columnIndex) => At(columnIndex).Text;
        public int GetInt(int columnIndex) => (int)At(columnIndex).Long;
        public double GetDouble(int columnIndex) => At(columnIndex).Double;

        /// <summary>
        /// Does nothing here, while Android's Close frees the cursor's resources.
        /// </summary>
        public void Close() { }

        Cell At(int columnIndex)
        {
            // For a row before the first or after the last, Android throws
            // CursorIndexOutOfBoundsException; this stub throws InvalidOperationException for that
            // case and for a bad column alike.
            if (position < 0 || position >= Count || columnIndex < 0 || columnIndex >= columns.Length)
                throw new InvalidOperationException("Couldn't read row " + position + ", col " + columnIndex + " from cursor");
            return rows[position][columnIndex];
        }
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        int Count { get; }
        bool IsAfterLast { get; }
        bool MoveToFirst();
        bool MoveToNext();
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
        double GetDouble(int columnIndex);
        void Close();
    }
}
