/*
 * Selects Default, Unix or Windows path conventions; Default is 0.
 */
namespace draralor
{
    enum PathMode : int
    {
        Default = 0,

        Unix = 1,

        Windows = 2,
    }
}
