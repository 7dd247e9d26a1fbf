/*
 * Installs the database objects the seed relies on: Create runs View and then SqlProcedure, and
 * the only statements sent recreate the Sp_AppGuid stored procedure through the context's Sql
 * extension.
 */
using GartaRix.EF;

namespace GartaRix.SeedData
{
    /// <summary>
    /// 默认视图和sp
    /// </summary>
    public class DefaultViewAndSpCreate
    {
        private readonly GartaRixDbContext _context;

        /// <summary>
        /// 初始化默认视图和sp对象
        /// </summary>
        public DefaultViewAndSpCreate(GartaRixDbContext context)
        {
            _context = context;
        }
        
        public void Create()
        {
            View();
            SqlProcedure();
        }

        private void View()
        {
        }

        private void SqlProcedure()
        {
            CreateSp_AppGuid();
        }
        
        private void CreateView_()
        {
        }

        private void CreateSp_AppGuid()
        {
            // Dropping first lets the seed run again without CREATE failing on an existing
            // procedure. The create goes in its own call because CREATE PROCEDURE must open its
            // batch.
            _context.Sql(@"DROP PROCEDURE IF EXISTS [dbo].[Sp_AppGuid]");
            // The procedure reserves a block of IDs for @idType. It reads Step and LastID through
            // an update cursor, returns @nextId = LastID and @maxId = LastID + Step, and writes
            // @maxId back as LastID. For example, LastID 100 with Step 10 gives 100 and 110 and
            // leaves LastID at 110. Return codes: -1 if the cursor fails to open, -2 if no row
            // matches, -3 if the update fails, 0 on success.
            _context.Sql("\r\nCREATE PROCEDURE [dbo].[Sp_AppGuid]\r\n        @idType        smallint,\r\n        @nextId        int    output,\r\n        @maxId        int    output\r\n    AS\r\nSET noCount on\r\nSET rowCount 0\r\n\r\nSELECT @nextId=0\r\nSELECT @maxId=0\r\n\r\nDECLARE cursorId CURSOR FOR \r\n    SELECT Step, LastID FROM Sys_AppGuids WHERE IDType=@idType \r\n    FOR UPDATE\r\nOPEN cursorId\r\nIF @@error != 0\r\nBEGIN\r\n    CLOSE cursorId\r\n    DEALLOCATE  cursorId\r\n    RETURN -1\r\nEND\r\n\r\nDECLARE @step smallint\r\nDECLARE @lastId int\r\nFETCH cursorId INTO @step, @lastId\r\nIF @@fetch_status = 0\r\nBEGIN\r\n    SELECT @nextId=@lastId\r\n    SELECT @maxId=@nextId + @step\r\n    UPDATE Sys_AppGuids SET LastID=@maxId WHERE CURRENT OF cursorId\r\n    IF @@error != 0 OR @@rowCount != 1\r\n    BEGIN\r\n        CLOSE cursorId\r\n        DEALLOCATE cursorId\r\n        RETURN -3\r\n    END\r\nEND    \r\nELSE\r\nBEGIN\r\n    CLOSE cursorId\r\n    DEALLOCATE cursorId\r\n    RETURN -2\r\nEND\r\n\r\nCLOSE cursorId\r\nDEALLOCATE cursorId\r\nRETURN 0\r\n\r\n\r\n\r\n            ");
        }
    }
}
