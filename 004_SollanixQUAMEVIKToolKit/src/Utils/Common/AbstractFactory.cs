/*
 * Base for Autofac-backed factories. A subclass adds registrations to the protected Builder in its
 * RegisterClass and RegisterInstance overrides. Build runs those two hooks in that order and then
 * builds the container. GetComponentByName can resolve named services only after that.
 */
using Autofac;
using System;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    public abstract class AbstractFactory
    {
        private IContainer iContainer;

        private ContainerBuilder builder;
        public AbstractFactory()
        {
            builder = new ContainerBuilder();
        }

        protected ContainerBuilder Builder
        {
            get => builder;
        }

        public void Build()
        {
            RegisterClass();
            RegisterInstance();
            iContainer = builder.Build();
        }

        /// <summary>
        /// Returns default(T) when the name is not registered or resolution throws. If Build has
        /// not run, the container is null, and that exception is also caught and turned into
        /// default(T).
        /// </summary>
        public T GetComponentByName<T>(string name)
        {
            try
            {
                if (iContainer.IsRegisteredWithName<T>(name))
                {
                    return iContainer.ResolveNamed<T>(name);
                }
                return default(T);
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        protected virtual void RegisterClass()
        {
        }

        protected virtual void RegisterInstance()
        {
        }
    }
}
