/*
 * Marks log traffic as incoming or outgoing; zero is unnamed.
 */
namespace draralor
{
    enum LogDirection : int
    {
        Incoming = 1,

        Outgoing = 2,
    }
}
