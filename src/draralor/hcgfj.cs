/*
 * Models a protocol error as an optional alert, an optional cause exception, a message, opaque
 * custom data and a propagated flag, all exposed through properties with private setters. Every
 * hcgfj constructor chains to the five-argument one, which replaces null optionals, sets the flag
 * when asked or when the alert's lrnbh is true, and turns a null message into empty text. The
 * static factories pair tdwbk.wexss with a fixed or caller-chosen jlldc description, and implicit
 * conversions let a bare alert or exception stand where an error is expected. The exception
 * classes that follow derive from vzywm, each with its own default alert and rmdnx code.
 */
using System;
using System.Runtime.Serialization;
using Rebex.Net;

namespace draralor
{
    internal class hcgfj : IEquatable<hcgfj>
    {
        /// <summary>
        /// Readonly, so MarkPropagated always changes the flag inside this instance; a copy made by
        /// WithCustomData gets a new flag seeded from the current mkzrw.
        /// </summary>
        private readonly fvldy _propagatedFlag;

        private deqwe<khlec> _alert;
        
        private deqwe<Exception> _cause;
        
        private string _message;
        
        private object _customData;


        // constructor

        public hcgfj(khlec alert)
            :
            this(alert, deqwe<Exception>.pmvke)
        {
        }

        /// <summary>
        /// The shorter overloads only supply pmvke for the cause, an empty message or false for the
        /// flag, and then end in the five-argument constructor.
        /// </summary>
        public hcgfj(khlec alert, string message)
            :
            this(alert, deqwe<Exception>.pmvke, message)
        {
        }

        public hcgfj(khlec alert, deqwe<Exception> exception, string message)
            :
            this(alert, exception, message, false)
        {
        }

        public hcgfj(khlec alert, deqwe<Exception> exception)
            :
            this(alert, exception, false)
        {
        }

        /// <summary>
        /// Passing true here marks the error as propagated from the start, as WithCustomData does
        /// when it rebuilds an error that was already marked.
        /// </summary>
        public hcgfj(deqwe<khlec> alert, deqwe<Exception> exception, string message, bool isErrorPropagated)
            :
            this(alert, exception, message, isErrorPropagated, null)
        {
        }

        public hcgfj(deqwe<khlec> alert, deqwe<Exception> exception, string message, bool isErrorPropagated,
            object customData)
        {
            // A null argument is replaced with jjgzg.pbivd<T>() before use, because the flag check
            // below and ToString call odmne on these values.
            alert = alert ?? jjgzg.pbivd<khlec>();
            exception = exception ?? jjgzg.pbivd<Exception>();

            _propagatedFlag = new fvldy();

            // odmne gets lrnbh for the alert case and a delegate returning false for the other
            // case, so only an alert whose lrnbh is true can set the flag without the caller
            // asking.
            if (isErrorPropagated
                ||
                alert.odmne(value => value.lrnbh(), () => false))
                _propagatedFlag.gesqn();


            rllrq = alert;
            yjdpv = exception;
            // phrpf is set only here, so after this line it is never null.
            phrpf = message ?? string.Empty;
            vwock = customData;
        }

        public hcgfj(deqwe<khlec> alert, deqwe<Exception> exception, bool isErrorPropagated)
            :
            this(alert, exception, string.Empty, isErrorPropagated)
        {
        }


        // public 

        public bool mkzrw
        {
            get { return _propagatedFlag.akfzm; }
        }
        public deqwe<khlec> rllrq
        {
            get { return _alert; }

            private set { _alert = value; }
        }
        public deqwe<Exception> yjdpv
        {
            get { return _cause; }

            private set { _cause = value; }
        }
        public string phrpf
        {
            get { return _message; }

            private set { _message = value; }
        }
        public object vwock
        {
            get { return _customData; }

            private set { _customData = value; }
        }



        /// <summary>
        /// All five parts take part, including the flag and vwock; vwock goes through
        /// object.Equals, so two separately built custom-data arrays with the same items still
        /// differ.
        /// </summary>
        public bool Equals(hcgfj other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;

            return
                (mkzrw == other.mkzrw)
                &&
                Equals(rllrq, other.rllrq)
                &&
                Equals(yjdpv, other.yjdpv)
                &&
                Equals(phrpf, other.phrpf)
                &&
                Equals(vwock, other.vwock);
        }

        /// <summary>
        /// Because mkzrw feeds both Equals and GetHashCode, marking an error changes how it
        /// compares and hashes, so an error stored as a dictionary key before marking is hashed
        /// differently afterwards.
        /// </summary>
        public bool MarkPropagated()
        {
            return _propagatedFlag.gesqn();
        }

        /// <summary>
        /// Returns a new error and leaves this one as it is. With no existing data, the result
        /// holds data itself; otherwise it holds a two-element array {old, new}, so adding C to an
        /// error holding [A, B] gives [[A, B], C]. A null data on an error that has data still
        /// yields {old, null}.
        /// </summary>
        public hcgfj WithCustomData(object data)
        {
            var combined = vwock == null
                ? data
                : new[] { vwock, data };

            // The copy is built from the current mkzrw, so a flag already set stays
            // set.
            return new hcgfj(rllrq, yjdpv, phrpf, mkzrw, combined);
        }


        // Equals(Object), GetHashCode, ToString

        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type, so an instance of a derived type never equals
            // a base instance, even when all fields match.
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;

            return
                (obj.GetType() == GetType())
                &&
                Equals((hcgfj)obj);
        }

        /// <summary>
        /// vwock is left out of the hash; that is allowed because equal errors still get equal
        /// hashes.
        /// </summary>
        public override int GetHashCode()
        {
            // Uses the common multiply-by-397-then-XOR pattern in the order mkzrw, rllrq, yjdpv,
            // phrpf; false hashes to 0, so for an unmarked error the first step is 0 * 397 ^
            // hash(rllrq).
            var propagated = mkzrw;
            return
                ((((propagated.GetHashCode()
                    *
                    397)
                   ^
                   ((rllrq != null)
                       ?
                       rllrq.GetHashCode()
                       :
                       0)
                  )
                  *
                  397)
                 ^
                 ((yjdpv != null)
                     ?
                     yjdpv.GetHashCode()
                     :
                     0)
                )
                *
                397
                ^
                ((phrpf != null)
                    ?
                    phrpf.GetHashCode()
                    :
                    0);
        }

        public override string ToString()
        {
            // Passes the alert and the flag to licmh.cubxy as objects and reduces the cause to its
            // Message, or to "<None>" when odmne takes the second branch.
            return licmh.cubxy("Alert: {0}, Exception: {1}, IsErrorPropagated: {2} Message:{3}",
                new object[]
                {
                    rllrq,
                    yjdpv.odmne(e => e.Message, () => "<None>"),
                    mkzrw,
                    phrpf
                });
        }


        // implicit

        public static implicit operator hcgfj(khlec alert)
        {
            // Lets a bare khlec be returned where an hcgfj is expected: no cause, empty message,
            // and a flag set only if the alert's lrnbh is true.
            return new hcgfj(alert);
        }

        /// <summary>
        /// Any exception becomes an error with the fixed alert (tdwbk.wexss, jlldc.hkbjr) and that
        /// exception as cause; nizwm builds the same shape from an already wrapped
        /// deqwe&lt;Exception&gt;.
        /// </summary>
        public static implicit operator hcgfj(Exception exception)
        {
            return
                new hcgfj(new khlec(tdwbk.wexss, jlldc.hkbjr), exception);
        }


        // static factory method 

        public static hcgfj nizwm(deqwe<Exception> exception)
        {
            return
                new hcgfj(
                    new khlec(tdwbk.wexss, jlldc.hkbjr),
                    exception);
        }
        /// <summary>
        /// The parameterless factories forward an empty message to their message-taking
        /// counterpart, for example vzufe to gefqx and DecryptError to xfdif, so each pair always
        /// yields the same alert.
        /// </summary>
        public static hcgfj vzufe()
        {
            return gefqx(string.Empty);
        }
        public static hcgfj UnexpectedMessage()
        {
            return rghvx(string.Empty);
        }
        public static hcgfj UnsupportedExtension()
        {
            return UnsupportedExtension(string.Empty);
        }
        public static hcgfj DecryptError()
        {
            return xfdif(string.Empty);
        }
        public static hcgfj xfdif(string message)
        {
            return
                new hcgfj(
                    new khlec(tdwbk.wexss, jlldc.itvir),
                    deqwe<Exception>.pmvke,
                    message);
        }
        public static hcgfj DecodeError()
        {
            return hydti(string.Empty);
        }
        public static hcgfj hydti(string message)
        {
            return
                new hcgfj(
                    new khlec(tdwbk.wexss, jlldc.itqir),
                    deqwe<Exception>.pmvke,
                    message);
        }
        public static hcgfj BadCertificate()
        {
            return ntflv(string.Empty);
        }
        public static hcgfj ntflv(string message)
        {
            return
                new hcgfj(
                    new khlec(tdwbk.wexss, jlldc.itiir),
                    deqwe<Exception>.pmvke,
                    message);
        }
        /// <summary>
        /// Uses the two-argument constructor, so the message is empty and the given cause is kept.
        /// </summary>
        public static hcgfj BadRecordMac(deqwe<Exception> exception)
        {
            return
                new hcgfj(
                    new khlec(tdwbk.wexss, jlldc.dpfmm),
                    exception);
        }
        public static hcgfj BadRecordMac()
        {
            return BadRecordMac(deqwe<Exception>.pmvke);
        }
        /// <summary>
        /// Every factory in this class uses tdwbk.wexss as the alert level; the FromAlert overloads
        /// and rbiwe only let the caller choose the description.
        /// </summary>
        public static hcgfj FromAlert(jlldc description)
        {
            return
                new hcgfj(
                    new khlec(tdwbk.wexss, description),
                    deqwe<Exception>.pmvke);
        }
        public static hcgfj FromAlert(string message, jlldc description)
        {
            return new hcgfj(
                new khlec(tdwbk.wexss, description),
                deqwe<Exception>.pmvke,
                message);
        }
        public static hcgfj rbiwe(string message, jlldc description, deqwe<Exception> exception)
        {
            return new hcgfj(
                new khlec(tdwbk.wexss, description),
                exception,
                message);
        }
        /// <summary>
        /// Uses the (alert, message) constructor, which gives the same result as passing pmvke
        /// explicitly as the other factories do.
        /// </summary>
        public static hcgfj gefqx(string message)
        {
            var alert = new khlec(tdwbk.wexss, jlldc.gbkxe);
            return
                new hcgfj(alert, message);
        }
        internal static hcgfj rghvx(string message)
        {
            return
                new hcgfj(
                    new khlec(tdwbk.wexss, jlldc.itkhv),
                    deqwe<Exception>.pmvke,
                    message);
        }
        public static hcgfj UnsupportedExtension(string message)
        {
            return
                new hcgfj(
                    new khlec(tdwbk.wexss, jlldc.dnfxr),
                    deqwe<Exception>.pmvke,
                    message);
        }
        public static hcgfj RecordOverflow()
        {
            return RecordOverflow(string.Empty);
        }
        public static hcgfj RecordOverflow(string message)
        {
            var alert = new khlec(tdwbk.wexss, jlldc.btkyc);
            return
                new hcgfj(alert, message);
        }
        public static hcgfj HandshakeFailure()
        {
            return geurp(string.Empty);
        }
        public static hcgfj geurp(string message)
        {
            var alert = new khlec(tdwbk.wexss, jlldc.ebwqj);
            return
                new hcgfj(alert, message);
        }
        public static hcgfj MissingExtension()
        {
            return xybbb(string.Empty);
        }
        public static hcgfj xybbb(string message)
        {
            var alert = new khlec(tdwbk.wexss, jlldc.hkmqw);
            return
                new hcgfj(alert, message);
        }
        public static hcgfj CertificateRequired()
        {
            return CertificateRequired(string.Empty);
        }
        public static hcgfj CertificateRequired(string message)
        {
            var alert = new khlec(tdwbk.wexss, jlldc.xoqpc);
            return
                new hcgfj(alert, message);
        }

        /// <summary>
        /// Builds a vzywm carrying the same alert and stores it as the cause; its text is
        /// exceptionMessage when given, else message. So ("x", d) gives both texts "x", while ("x",
        /// d, "y") gives exception text "y" and error message "x".
        /// </summary>
        public static hcgfj FromAlertWithException(string message, jlldc description, string exceptionMessage = null)
        {
            var alert = new khlec(tdwbk.wexss, description);
            return
                new hcgfj(
                    alert,
                    new vzywm(exceptionMessage ?? message, alert),
                    message);
        }

    }

    /// <summary>
    /// Each non-serialization constructor passes the same static alert (tdwbk.wexss with
    /// jlldc.gbkxe, the description gefqx also uses) to vzywm, and rmdnx always reports
    /// chlxb.zfcui.
    /// </summary>
    internal class Tls13IllegalParameterException : vzywm
    {
        /// <summary>
        /// Built once and shared by every instance; GetDefaultAlert returns it, which gives the
        /// base-constructor calls a single source for it.
        /// </summary>
        private static readonly deqwe<khlec> DefaultAlert
            =
            new khlec(tdwbk.wexss, jlldc.gbkxe);
        
        private static deqwe<khlec> GetDefaultAlert()
        {
            return DefaultAlert;
        }

        public Tls13IllegalParameterException()
            :
            base(GetDefaultAlert())
        {
        }

        public Tls13IllegalParameterException(string message)
            :
            base(message, GetDefaultAlert())
        {
        }

        public Tls13IllegalParameterException(string message, Exception innerException)
            :
            base(message, innerException, GetDefaultAlert())
        {
        }

        /// <summary>
        /// The serialization constructor passes no alert and leaves restoring state to the base
        /// class.
        /// </summary>
        protected Tls13IllegalParameterException(SerializationInfo info, StreamingContext context)
            :
            base(info, context)
        {
        }

        public override chlxb rmdnx
        {
            get { return chlxb.zfcui; }
        }

    }

    /// <summary>
    /// A vzywm subclass that only forwards its constructors and keeps the base rmdnx; unlike the
    /// other exception types here, it supplies no default alert.
    /// </summary>
    internal class imftc : vzywm
    {
        #region ctor...

        public imftc()
        {
        }

        public imftc(deqwe<khlec> alert)
            :
            base(alert)
        {
        }

        public imftc(string message)
            :
            base(message)
        {
        }

        public imftc(string message,
            deqwe<khlec> alert)
            :
            base(message, alert)
        {
        }

        public imftc(string message,
            Exception innerException,
            deqwe<khlec> alert)
            :
            base(message, innerException, alert)
        {
        }

        public imftc(string message, Exception innerException)
            :
            base(message, innerException)
        {
        }

        public imftc(string message, Exception innerException, NetworkSessionExceptionStatus status)
            :
            base(message, innerException)
        {
            // Assigned after base(message, innerException) has run, so this value replaces
            // whatever Status the base constructor left.
            Status = status;
        }

        protected imftc(SerializationInfo info, StreamingContext context)
            :
            base(info, context)
        {
        }

        #endregion
    }

    /// <summary>
    /// Follows the same pattern as Tls13IllegalParameterException, but its default alert uses
    /// jlldc.itqir (the description hydti also uses) and rmdnx reports chlxb.mqgzh.
    /// </summary>
    internal class iqeyd : vzywm
    {
        private static readonly deqwe<khlec> DefaultAlert =
            new khlec(tdwbk.wexss, jlldc.itqir);

        private static deqwe<khlec> GetDefaultAlert()
        {
            return DefaultAlert;
        }

        public iqeyd()
            :
            base(GetDefaultAlert())
        {
        }

        public iqeyd(string message)
            :
            base(message, GetDefaultAlert())
        {
        }

        public iqeyd(string message, Exception innerException)
            :
            base(message, innerException, GetDefaultAlert())
        {
        }

        protected iqeyd(SerializationInfo info, StreamingContext context)
            :
            base(info, context)
        {
        }

        public override chlxb rmdnx
        {
            get { return chlxb.mqgzh; }
        }

    }

    /// <summary>
    /// Every constructor passes pmvke as the alert, so this exception carries no alert, and rmdnx
    /// reports chlxb.iqwer.
    /// </summary>
    internal class Tls13ChannelClosedException : vzywm
    {
        #region Constructors

        /// <summary>
        /// The default text matches Tls13Constants.ReceiveChannelClosedMessage but is written
        /// inline, so changing one does not change the other.
        /// </summary>
        public Tls13ChannelClosedException()
            : base("Receive channel closed (read 0 bytes).", deqwe<khlec>.pmvke)
        {
        }

        public Tls13ChannelClosedException(string message) : base(message, deqwe<khlec>.pmvke)
        {
        }

        public Tls13ChannelClosedException(string message, Exception innerException) : base(message, innerException, deqwe<khlec>.pmvke)
        {
        }

        protected Tls13ChannelClosedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

        public override chlxb rmdnx
        {
            get { return chlxb.iqwer; }
        }
    }
}
