// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GameComponentCollection: a locked list, since the
// game's loading thread adds components while the game thread walks them (it walks a snapshot).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public sealed class GameComponentCollection : IEnumerable<IGameComponent>
    {
        private readonly List<IGameComponent> items = new List<IGameComponent>();
        private readonly object sync = new object();

        internal event Action<IGameComponent> ComponentAdding;

        public void Add(IGameComponent item)
        {
            if (ComponentAdding != null)
            {
                ComponentAdding(item);
            }
            lock (sync)
            {
                items.Add(item);
            }
        }

        internal IGameComponent[] Snapshot()
        {
            lock (sync) return items.ToArray();
        }

        public IEnumerator<IGameComponent> GetEnumerator()
        {
            return ((IEnumerable<IGameComponent>)Snapshot()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
