// Stand-in for ASP.NET Boilerplate's dependency injection (Abp.Dependency) on Castle.Windsor.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Reflection;
using Castle.MicroKernel.Registration;
using Castle.Windsor;

namespace Abp.Dependency
{
    /// <summary>按约定注册为瞬时对象</summary>
    public interface ITransientDependency
    {
    }

    /// <summary>按约定注册为单例对象</summary>
    public interface ISingletonDependency
    {
    }

    public interface IIocResolver
    {
        T Resolve<T>();

        T Resolve<T>(object argumentsAsAnonymousType);

        object Resolve(Type type);

        void Release(object obj);
    }

    public interface IIocManager : IIocResolver, IDisposable
    {
        IWindsorContainer IocContainer { get; }

        void RegisterAssemblyByConvention(Assembly assembly);

        /// <summary>按约定注册时另外执行的注册（如 MVC 控制器）</summary>
        void AddConventionalRegistrar(Action<IWindsorContainer, Assembly> registrar);
    }

    public class IocManager : IIocManager
    {
        private readonly List<Action<IWindsorContainer, Assembly>> _registrars = new List<Action<IWindsorContainer, Assembly>>();

        public IocManager()
        {
            // In this stub each new IocManager replaces Instance. In ABP, Instance is the single
            // manager created by the static constructor.
            Instance = this;
            IocContainer = new WindsorContainer();
            IocContainer.Register(Component.For<IIocManager, IIocResolver>().Instance(this));
        }

        /// <summary>最近创建的容器（特性等无法注入的地方使用）</summary>
        public static IIocManager Instance { get; private set; }

        public IWindsorContainer IocContainer { get; }

        public void AddConventionalRegistrar(Action<IWindsorContainer, Assembly> registrar)
        {
            _registrars.Add(registrar);
        }

        /// <summary>
        /// 注册程序集中的瞬时、单例对象和数据上下文
        /// </summary>
        public void RegisterAssemblyByConvention(Assembly assembly)
        {
            IocContainer.Register(
                Classes.FromAssembly(assembly).IncludeNonPublicTypes().BasedOn<ITransientDependency>()
                    .If(t => !t.IsGenericTypeDefinition).WithService.Self().WithService.DefaultInterfaces().LifestyleTransient(),
                Classes.FromAssembly(assembly).IncludeNonPublicTypes().BasedOn<ISingletonDependency>()
                    .If(t => !t.IsGenericTypeDefinition).WithService.Self().WithService.DefaultInterfaces().LifestyleSingleton(),
                Classes.FromAssembly(assembly).IncludeNonPublicTypes().BasedOn<DbContext>()
                    .If(t => !t.IsAbstract).WithService.Self().LifestyleTransient());
            _registrars.ForEach(r => r(IocContainer, assembly));
        }

        public T Resolve<T>()
        {
            return IocContainer.Resolve<T>();
        }

        public T Resolve<T>(object argumentsAsAnonymousType)
        {
            return IocContainer.Resolve<T>(new Castle.MicroKernel.Arguments().AddProperties(argumentsAsAnonymousType));
        }

        public object Resolve(Type type)
        {
            return IocContainer.Resolve(type);
        }

        public void Release(object obj)
        {
            IocContainer.Release(obj);
        }


        public void Dispose()
        {
            IocContainer.Dispose();
        }
    }
}
