// Turns the balance SQL text shipped in StreamingAssets into the BalanceUltimate.db file that the game downloads.
using System;
using System.IO;
using SQLite;

namespace Host
{
    public static class Balance
    {
        public const string SqlFile = "BalanceUltimate.sql";
        public const string DbFile = "BalanceUltimate.db";

        /// <summary>Builds the .db from the .sql when the .db is missing or older.</summary>
        public static void Prepare()
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            var sql = Path.Combine(folder, SqlFile);
            var db = Path.Combine(folder, DbFile);
            if (!File.Exists(sql) || (File.Exists(db) && File.GetLastWriteTimeUtc(db) >= File.GetLastWriteTimeUtc(sql))) return;
            var temp = db + ".tmp";
            if (File.Exists(temp)) File.Delete(temp);
            using (var connection = new SQLiteConnection(temp))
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
