/*
 * Keeps one process-wide Autofac container behind static methods. The Register methods add to a
 * shared builder, and the first GetItem builds the container from it, adding ContainerContext as
 * IContainerContext. Registrations made after that first GetItem reach only the builder, never the
 * container already built.
 */
using Autofac;
using Autofac.Builder;
using System;

namespace Nortavex
{
    public static class ContainerFactory
    {
        static Lazy<ContainerBuilder> lazyContainerBuilder = new Lazy<ContainerBuilder>(() => new ContainerBuilder());
        static Lazy<IContainer> lazyContainer = new Lazy <IContainer>(() =>
        {
            ContainerBuilder builder = lazyContainerBuilder.Value;
            builder.RegisterType<ContainerContext>().As<IContainerContext>();
            return builder.Build();
        });

        public static TItem GetItem<TItem>(string name = null)
        {
            if (!string.IsNullOrEmpty(name))
            {
                return lazyContainer.Value.ResolveNamed<TItem>(name);
            }
            else
            {
                return lazyContainer.Value.Resolve<TItem>();
            }
        }

        public static void Register<TImplementer, TItem>(string name = null) where TImplementer : TItem
        {
            // A null or empty name registers the type as TItem; otherwise it is registered only
            // under that name, so an unnamed GetItem does not return it.
            var registration = lazyContainerBuilder.Value.RegisterType<TImplementer>();

            if (string.IsNullOrEmpty(name))
            {
                registration.As<TItem>();
            }
            else
            {
                registration.Named<TItem>(name);
            }
        }

        public static void Register<TItem>(string name = null)
        {
            Register<TItem, TItem>(name);
        }

        /// Delegate is registered
        public static void Register<TInstance>(Func<IContainerContext, TInstance> func, string name = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                // Without a name, the delegate is registered as its return type TInstance and runs
                // again on each resolve.
                lazyContainerBuilder.Value.Register(c => func(c.Resolve<IContainerContext>()));
            }
            else
            {
                lazyContainerBuilder.Value.Register(c => func(c.Resolve<IContainerContext>())).Named<TInstance>(name);
            }
        }

        public static void RegisterInstance<TInstance>(Func<IContainerContext, TInstance> func)
        {
            // SingleInstance makes the delegate run once, at the first resolve, and that result is
            // returned from then on.
            lazyContainerBuilder.Value.Register(c => func(c.Resolve<IContainerContext>())).SingleInstance();
        }
    }
}
