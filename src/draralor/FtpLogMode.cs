/*
 * Three FTP logging levels, from Off (0) through Verbose (2).
 */
namespace draralor
{
    enum FtpLogMode : int
    {
        Off = 0,

        Normal = 1,

        Verbose = 2,
    }
}
