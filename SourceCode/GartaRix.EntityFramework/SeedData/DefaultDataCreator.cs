/*
 * Seeding class that keeps the GartaRixDbContext passed to its constructor for its Create method.
 */
using GartaRix.EF;
namespace GartaRix.SeedData
{
    /// <summary>
    /// 默认数据
    /// </summary>
    public class DefaultDataCreator
    {
        private readonly GartaRixDbContext _context;

        public DefaultDataCreator(GartaRixDbContext context)
        {
            _context = context;
        }

        public void Create()
        {
        }
    }
}
