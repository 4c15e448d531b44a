// Turns the balance SQL text shipped in StreamingAssets into the BalanceUltimate.db file that the game downloads.
using System;
using System.IO;
using SQLite;

namespace Host
{
    public static class Balance
    {
        public const string DbFile = "BalanceUltimate.db";

        /// <summary>Builds the .db from BalanceUltimate*.sql (BalanceUltimate.sql first, then one file per part of the game by name) when the
        /// .db is missing or older than one of them.</summary>
        public static void Prepare()
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            var sqlFiles = Directory.Exists(folder) ? Directory.GetFiles(folder, "BalanceUltimate*.sql") : new string[0];
            Array.Sort(sqlFiles, (a, b) => string.CompareOrdinal(Path.GetFileNameWithoutExtension(a), Path.GetFileNameWithoutExtension(b)));
            var db = Path.Combine(folder, DbFile);
            if (sqlFiles.Length == 0 || (File.Exists(db) && Array.TrueForAll(sqlFiles, f => File.GetLastWriteTimeUtc(db) >= File.GetLastWriteTimeUtc(f)))) return;
            var temp = db + ".tmp";
            if (File.Exists(temp)) File.Delete(temp);
            using (var connection = new SQLiteConnection(temp))
                foreach (var sql in sqlFiles)
                    foreach (var statement in File.ReadAllText(sql).Split(new[] { ";\n", ";\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        var text = StripComments(statement);
                        if (text.Length > 0) connection.Execute(text);
                    }
            File.Move(temp, db, true);
        }

        static string StripComments(string statement)
        {
            var lines = statement.Split('\n');
            var kept = Array.FindAll(lines, l => !l.TrimStart().StartsWith("--"));
            return string.Join("\n", kept).Trim().TrimEnd(';');
        }
    }
}
