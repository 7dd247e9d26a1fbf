/*
 * Holds the shared context for seeding default types; Create has an empty body, so calling it
 * during initialization changes nothing.
 */
using GartaRix.EF;

namespace GartaRix.SeedData
{
    /// <summary>
    /// 默认类别
    /// </summary>
    public class DefaultTypesCreator
    {
        private readonly GartaRixDbContext _context;

        /// <summary>
        /// 初始化默认类别对象
        /// </summary>
        public DefaultTypesCreator(GartaRixDbContext context)
        {
            _context = context;
        }
        
        public void Create()
        {
        }
    }
}
