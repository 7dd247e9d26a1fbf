/*
 * Extension methods that run raw SQL on the context; TruncateTable checks the name and hands the
 * statement to Sql, which passes it to Database.ExecuteSqlCommand.
 */
using System.Text.RegularExpressions;
using GartaRix.EF;

namespace GartaRix.SeedData
{
    /// <summary>
    /// 执行sql语句
    /// </summary>
    public static class ExecuteSql
    {
        /// <summary>
        /// 清除表
        /// </summary>
        public static void TruncateTable(this GartaRixDbContext context, string tableName)
        {
            if (string.IsNullOrEmpty(tableName)) return;
            // A name holding anything other than word characters, brackets and dots, such as a
            // space or semicolon, is ignored without error, as is an empty name.
            if (!Regex.IsMatch(tableName, @"^[\w\[\]\.]+$")) return;
            var sql = "TRUNCATE TABLE " + tableName;
            context.Sql(sql);
        }

        /// <summary>
        /// 执行sql语句
        /// </summary>
        public static void Sql(this GartaRixDbContext context, string sql)
        {
            if (string.IsNullOrEmpty(sql)) return;
            context.Database.ExecuteSqlCommand(sql);
        }
    }
}
