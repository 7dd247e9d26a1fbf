using System.Reflection;
using Abp.Modules;
using CalrivexZero;

namespace GartaRix
{
    /// <summary>
    /// 核心模块：注册实体、领域服务和 CalrivexZero 的基础服务
    /// </summary>
    [DependsOn(typeof(CalrivexZeroEfModule))]
    public class GartaRixCoreModule : AbpModule
    {
        public override void Initialize()
        {
            IocManager.RegisterAssemblyByConvention(Assembly.GetExecutingAssembly());
        }
    }
}
