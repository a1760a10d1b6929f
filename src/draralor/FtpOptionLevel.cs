/*
 * Ranked FTP option levels; value 2 is unnamed, All is 15.
 */
namespace draralor
{
    enum FtpOptionLevel : int
    {
        None = 0,

        Minimal = 1,

        Standard = 3,

        Extended = 4,

        Strict = 5,

        Secure = 6,

        All = 15
    }
}
