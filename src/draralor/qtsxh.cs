/*
 * Records what is kept from an original session: connection id, certificate pair, server names,
 * hash algorithm and an optional PSK ticket, plus an id text built from the connection id. The
 * constructor validates its inputs and sets every value, since all setters are private. Equality
 * and hashing use only the id text, which varies only with the connection id. So two instances
 * with the same connection id compare equal whatever their certificates, names or ticket.
 */
using System;
using Rebex.Security.Cryptography;

namespace draralor
{
    internal class qtsxh : IEquatable<qtsxh>
    {
        /// <summary>
        /// Format for the id text: slot 0 receives the protocol label and slot 1 the connection id.
        /// </summary>
        public const string fluil = "##{0}-{1}##";

        private string sessionIdText;

        private long connectionIdValue;

        private vjhkd certificates;

        private dzieq<rieji> names;

        private HashingAlgorithmId hashAlgorithm;

        private deqwe<hfpoe> pskTicket;

        public string ugowe
        {
            get
            {
                return sessionIdText;
            }
            private set
            {
                sessionIdText = value;
            }
        }

        public long gvaxz
        {
            get
            {
                return connectionIdValue;
            }
            private set
            {
                connectionIdValue = value;
            }
        }

        public vjhkd xvegt
        {
            get
            {
                return certificates;
            }
            private set
            {
                certificates = value;
            }
        }

        public dzieq<rieji> edzcz
        {
            get
            {
                return names;
            }
            private set
            {
                names = value;
            }
        }

        public HashingAlgorithmId frjbf
        {
            get
            {
                return hashAlgorithm;
            }
            private set
            {
                hashAlgorithm = value;
            }
        }

        public deqwe<hfpoe> hfoob
        {
            get
            {
                return pskTicket;
            }
            private set
            {
                pskTicket = value;
            }
        }

        public qtsxh(long connectionId, exokn endPointRole, vjhkd certificatePair, dzieq<rieji> serverNames, HashingAlgorithmId hashingAlgorithmId, deqwe<hfpoe> selectedPskTicket)
        {
            if (certificatePair == null)
            {
                throw new ArgumentNullException("certificatePair");
            }
            // Every server name must report mcunu; a single one that does not fails the whole
            // constructor.
            if (serverNames.yrjuo(IsInvalidServerName))
            {
                throw new ArgumentException("originalSessionServerNames");
            }
            // The default exokn value is not accepted as a role.
            if (endPointRole == default(exokn))
            {
                throw new ArgumentException("endPointRole");
            }
            // For role exokn.aixxt, the certificate pair must not have wvlrq.gdtyz set.
            if (endPointRole == exokn.aixxt && certificatePair.wvlrq.gdtyz)
            {
                throw new ArgumentException("certificatePair");
            }
            gvaxz = connectionId;
            ugowe = licmh.cubxy(fluil, new object[2] { "TLS 1.3", gvaxz });
            xvegt = certificatePair;
            edzcz = serverNames;
            frjbf = hashingAlgorithmId;
            deqwe<hfpoe> ticket = selectedPskTicket;
            // A null ticket becomes deqwe.pmvke, so hfoob is not null and callers such as
            // knqfa.ohoac can branch on it with odmne.
            if ((object)selectedPskTicket == null)
            {
                ticket = deqwe<hfpoe>.pmvke;
            }
            hfoob = ticket;
        }

        public bool Equals(qtsxh other)
        {
            if (object.ReferenceEquals(null, other))
            {
                return false;
            }
            if (object.ReferenceEquals(this, other))
            {
                return true;
            }
            return string.Equals(ugowe, other.ugowe);
        }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            // This overload also requires an identical runtime type, which Equals(qtsxh) does not
            // check.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((qtsxh)obj);
        }

        public override int GetHashCode()
        {
            return ugowe.GetHashCode();
        }

        public override string ToString()
        {
            return licmh.cubxy("SessionId: {0}", new object[1] { ugowe });
        }

        /// <summary>
        /// Used by the constructor to reject any server name whose mcunu is false.
        /// </summary>
        private static bool IsInvalidServerName(rieji serverName)
        {
            return !serverName.mcunu;
        }
    }
}
