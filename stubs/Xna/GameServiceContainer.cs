// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GameServiceContainer: services kept by type.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public class GameServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>
        /// Unlike XNA, this accepts a null provider or one not of the type.
        /// </summary>
        public void AddService(Type type, object provider)
        {
            lock (services) services.Add(type, provider);
        }

        public object GetService(Type type)
        {
            object provider;
            lock (services) services.TryGetValue(type, out provider);
            return provider;
        }
    }
}
