// Stand-in for the EnhancedUI package's SmallList: a plain growable list (the scroller keeps its
// cell sizes and offsets in it). It is also what makes the namespace EnhancedUI exist for the
// scripts that import it.
using System;

namespace EnhancedUI
{
    public class SmallList<T>
    {
        public T[] data = new T[0];

        public int Count;

        public T this[int i]
        {
            get { return data[i]; }
        }

        public void Add(T item)
        {
            if (Count == data.Length)
            {
                Array.Resize(ref data, Math.Max(4, data.Length * 2));
            }
            data[Count++] = item;
        }

        public void Clear()
        {
            Count = 0;
        }
    }
}
