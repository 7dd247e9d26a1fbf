/*
 * Seeds a new database by running each creator in a fixed order on one shared context. The stored
 * procedure comes first, and users with their permissions come before settings, states,
 * notifications and ID rows.
 */
using GartaRix.EF;

namespace GartaRix.SeedData
{
    /// <summary>
    /// 初始化数据库
    /// </summary>
    public class InitialDbBuilder
    {
        private readonly GartaRixDbContext _context;

        public InitialDbBuilder(GartaRixDbContext context)
        {
            _context = context;
        }

        public void Create()
        {
            new DefaultViewAndSpCreate(_context).Create();//视图和存储过程
            new DefaultTypesCreator(_context).Create();//类别
            new DefaultDataCreator(_context).Create();//默认数据
            new InitialUserAndFun(_context).Create();//默认用户和功能
            new DefaultSettingsCreator(_context).Create();//默认设置
            new DefaultStatesCreator(_context).Create();//默认状态
            new DefaultNotificationsCreator(_context).Create();//默认消息
            new DefaultAppGuidsCreator(_context).Create();//初始ID信息

            // Commits whatever any creator left pending on the shared context.
            _context.SaveChanges();
        }
    }
}
