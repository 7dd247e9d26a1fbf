/*
 * Runs DefaultFunctionsCreator before RoleAndUserCreator. The latter grants permissions from the
 * non-deleted SysFunctions rows present when it runs, so this order decides which functions are
 * granted.
 */
using GartaRix.EF;

namespace GartaRix.SeedData
{
    /// <summary>
    /// 初始化用户和功能
    /// </summary>
    public class InitialUserAndFun
    {
        private readonly GartaRixDbContext _context;

        /// <summary>
        /// 初始化功能对象
        /// </summary>
        public InitialUserAndFun(GartaRixDbContext context)
        {
            _context = context;
        }

        public void Create()
        {
            new DefaultFunctionsCreator(_context).Create();
            new RoleAndUserCreator(_context).Create();
        }
    }
}
