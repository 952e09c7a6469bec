// Stand-in for EnhancedUI's SmallList: the plain list that a scroller's delegate keeps its data in.
using System.Collections.Generic;

namespace EnhancedUI
{
    public class SmallList<T>
    {
        readonly List<T> _items = new List<T>();

        public int Count => _items.Count;

        public T this[int i]
        {
            get => _items[i];
            set => _items[i] = value;
        }

        public void Add(T item) => _items.Add(item);

        public void Insert(T item, int index) => _items.Insert(index, item);

        /// <summary>
        /// Returns the removed item, or the default when the index is outside the list.
        /// </summary>
        public T RemoveAt(int index)
        {
            if (index < 0 || index >= _items.Count)
                return default;
            T item = _items[index];
            _items.RemoveAt(index);
            return item;
        }

        public void Clear() => _items.Clear();
    }
}
