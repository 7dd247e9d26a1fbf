// Stand-in for ASP.NET Boilerplate's object mapping (Abp.ObjectMapping, Abp.AutoMapper) on AutoMapper:
// maps the pairs that [AutoMapFrom] declares in the loaded assemblies.
using System;
using System.Linq;
using Abp.Dependency;
using AutoMapper;

namespace Abp.AutoMapper
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AutoMapFromAttribute : Attribute
    {
        public AutoMapFromAttribute(params Type[] targetTypes)
        {
            TargetTypes = targetTypes;
        }

        public Type[] TargetTypes { get; }
    }
}

namespace Abp.ObjectMapping
{
    using Abp.AutoMapper;

    public interface IObjectMapper
    {
        TDestination Map<TDestination>(object source);
    }

    public class AutoMapperObjectMapper : IObjectMapper, ISingletonDependency
    {
        private readonly Lazy<IMapper> _mapper = new Lazy<IMapper>(CreateMapper);

        public TDestination Map<TDestination>(object source)
        {
            return _mapper.Value.Map<TDestination>(source);
        }

        private static IMapper CreateMapper()
        {
            // The maps are built once, on the first Map call, from the non-dynamic assemblies
            // loaded by then, and only from AutoMapFrom. ABP also reads AutoMapTo and AutoMap.
            var configuration = new MapperConfiguration(cfg =>
            {
                foreach (var type in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(TypesOf))
                {
                    foreach (var attribute in type.GetCustomAttributes(typeof(AutoMapFromAttribute), false).Cast<AutoMapFromAttribute>())
                    {
                        foreach (var source in attribute.TargetTypes)
                        {
                            cfg.CreateMap(source, type);
                        }
                    }
                }
            });
            return configuration.CreateMapper();
        }

        private static Type[] TypesOf(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
