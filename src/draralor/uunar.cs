using System;

namespace draralor
{
    delegate int uunar<T0>(ArraySegment<T0> segment);
}
