/*
 * Lets code that the container resolves pull further items from the same Autofac component
 * context, either by type or by name. A null or empty name selects the unnamed registration, so
 * named and unnamed registrations of one type stay separate.
 */
using Autofac;

// ReSharper disable once CheckNamespace
namespace Nortavex
{
    internal class ContainerContext : IContainerContext
    {
        private readonly IComponentContext componentContext;

        public ContainerContext(IComponentContext componentContext)
        {
            this.componentContext = componentContext;
        }

        public TItem GetItem<TItem>(string name = null)
        {
            if (!string.IsNullOrEmpty(name))
            {
                return componentContext.ResolveNamed<TItem>(name);
            }
            else
            {
                return componentContext.Resolve<TItem>();
            }
        }

        public bool IsRegistered<TItem>(string name = null)
        {
            if (!string.IsNullOrEmpty(name))
            {
                return componentContext.IsRegisteredWithName<TItem>(name);
            }
            else
            {
                return componentContext.IsRegistered<TItem>();
            }
        }
    }
}
