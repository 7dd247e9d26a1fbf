/*
 * Seeds the SysAppGuids counter rows. Create registers id types 1 and 2 with LastId 100000 and
 * type 0 with LastId 1000, all with step 1.
 */
using System.Linq;
using GartaRix.EF;

namespace GartaRix.SeedData
{
    /// <summary>
    /// 创建初始ID信息
    /// </summary>
    public class DefaultAppGuidsCreator
    {
        private readonly GartaRixDbContext _context;

        public DefaultAppGuidsCreator(GartaRixDbContext context)
        {
            _context = context;
        }

        public void Create()
        {

            //演练角色记录Guid生成
            AddAppGuidIfNotExists(1);

            //电话提问记录Guid生成
            AddAppGuidIfNotExists(2);

            //角色行为记录Guid生成
            AddAppGuidIfNotExists(0, 1000);
        }


        /// <summary>
        /// 增加用户ID、Guid处理信息
        /// </summary>
        /// <param name="type">1:演练角色记录Guid生成</param>
        /// <param name="start"></param>
        /// <param name="step"></param>
        private void AddAppGuidIfNotExists(short type, int start = 100000, short step = 1)
        {
            // A type that already has a row is left untouched, so rerunning the seeder never
            // resets its LastId. Each new row is saved right away.
            if (_context.SysAppGuids.Any(s=>s.IdType == type))
            {
                return;
            }

            _context.SysAppGuids.Add(new CalrivexZero.Authorization.Base.SystemInfo.SysAppGuid()
            {
                IdType = type,
                LastId = start,
                Step = step
            });
            _context.SaveChanges();
        }

    }
}
