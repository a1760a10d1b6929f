/*
 * Read access patterns: sequential, random or buffered; Sequential is default.
 */
namespace draralor
{
    enum ReadMode : int
    { 
        Sequential = 0,

        Random = 1,
        Buffered = 2,
    }
}
