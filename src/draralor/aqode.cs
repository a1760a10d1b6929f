using System;
using System.Threading.Tasks;

namespace draralor
{
    internal delegate Task<int> aqode<T>(ArraySegment<T> segment);
}
