// Stand-in for the key comparer of the maker's in-house framework (Resource.Core.Extensions),
// written from its caller: two items are equal when the keys the function gives are equal.
using System;
using System.Collections.Generic;

namespace Resource.Core.Extensions
{
    public class KeyEqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, object> _chave;

        public KeyEqualityComparer(Func<T, object> chave)
        {
            _chave = chave;
        }

        public bool Equals(T x, T y)
        {
            return object.Equals(_chave(x), _chave(y));
        }

        public int GetHashCode(T obj)
        {
            var chave = _chave(obj);
            return chave == null ? 0 : chave.GetHashCode();
        }
    }
}
