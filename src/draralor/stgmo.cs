using System;

namespace draralor
{
    /// <summary>
    /// SSH_FXP_OPEN pflags (draft-ietf-secsh-filexfer-02 6.3): dtbpi read, tsoeh write, lpxas append,
    /// nkfhg create, aarpy truncate, fmdzk exclusive.
    /// </summary>
    [Flags]
    internal enum stgmo : int
    {
        fdfbo = 0,
        dtbpi = 1,
        tsoeh = 2,
        lpxas = 4,
        nkfhg = 8,
        aarpy = 16,
        fmdzk = 32,
        Text = 64,
        /// <summary>
        /// Supported is 111: read (dtbpi), write, append, create, truncate and Text ORed together.
        /// It leaves out the exclusive flag fmdzk (32), so masking requested flags with it clears it.
        /// </summary>
        Supported = 111,
    }
}
