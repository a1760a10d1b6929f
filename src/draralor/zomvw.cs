/*
 * Chooses the serialization intent: djduf only when vnidv.ffdyv is set and channelSettings.bbzaz
 * equals aixxt, otherwise dhuti.
 */
using System;

using Rebex.Net;

namespace draralor
{
    internal static class zomvw
    {

        public static fwocq ugdtp(this rmlmk req, dzgdv channelSettings)
        {
            if (req == null) throw new ArgumentNullException("sendDataRequest");
            if (req.vnidv.ffdyv && channelSettings.bbzaz == exokn.aixxt)
                return fwocq.djduf;
            return fwocq.dhuti;
        }

    }
}
