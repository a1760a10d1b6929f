/*
 * Holds the fixed English message texts used for errors raised across the SSH transport, channel,
 * authentication, key exchange, packet encoding and compression code. The class exposes only
 * public constants and cannot be instantiated. Texts containing {0}, {1} or {2} are composite
 * format strings whose arguments are supplied where the error is raised. Some wordings, such as
 * the oversized outgoing packet text and the compression and decompression texts, are also written
 * out as separate literals where those errors are thrown.
 */
using System;

namespace draralor
{
    internal class avnic
    {
        /// <summary>
        /// Contains one {0} placeholder, so it has to be formatted with one argument before being
        /// shown; the same holds for every other text here that contains only {0}.
        /// </summary>
        public const String klbgk = "Unexpected packet {0}.";

        public const String jwxgn = "Unsupported packet {0}.";

        public const String vevkv = "Window overflow.";

        /// <summary>
        /// Needs two arguments, filled in order: {0} before the first period and {1} after it.
        /// </summary>
        public const String brwqi = "Cannot open channel; {0}. {1}.";

        public const String vvkrr = "This method can only open session channels.";

        public const String vagqj = "The channel has been closed.";

        public const String eiwjs = "The request has failed.";

        public const String nfhck = "The '{0}' request has failed.";

        public const String jsqwo = "The channel is not connected.";

        public const String pffxd = "The specified port is already forwarder.";

        public const String ajruo = "The specified forwarding handle is no longer valid.";

        public const String oajoo = "Unable to start port forwarding.";

        public const String jpgxi = "Unable to stop port forwarding.";

        public const String mimsi = "Cannot change parameters that are being used for a session.";

        public const String vjugz = "The connection was closed by the server.";

        public const String cfndb = "The connection was aborted.";

        public const String qvjnj = "The connection was lost.";

        public const String urbud = "The SSH connection failed.";

        public const String mwsnb = "Missing read state.";

        public const String tlsob = "Cannot perform requested operation in current session state.";

        public const String hsmoi = "Packet for non-existent channel received.";

        public const String qokvm = "Requested service is not implemented.";

        public const String jmgny = "Unexpected {0} message received.";

        public const String nfton = "Duplicate SSH_MSG_NEWKEYS received.";

        public const String vgsov = "The session has already been connected.";

        public const String zrhff = "Unsupported protocol version.";

        public const String qmzbt = "Welcome message is too long.";

        /// <summary>
        /// {0} receives the kind of algorithm the two sides could not agree on, and is inserted
        /// just before the word algorithm.
        /// </summary>
        public const String xiues = "The client and the server have no common {0} algorithm.";

        public const String gggit = "Negotiation failed.";

        public const String zpeon = "The server key was rejected by the client.";

        public const String nseag = "Already authenticated.";

        public const String baysi = "Authentication is already in progress.";

        public const String yhfpv = "The user must change the password first.";

        /// <summary>
        /// {0} sits inside single quotes, so the argument is shown quoted as one string.
        /// </summary>
        public const String wnetb = "No suitable authentication method is supported. Supported methods: '{0}'.";

        public const String ekovh = "Interactive authentication announced but rejected.";

        public const String oajvw = "Authentication was partially successful, but server requires additional authentication with: '{0}'.";

        /// <summary>
        /// {0} appears in quotes and {1} in parentheses after the word pass, so the arguments must
        /// be given in that order.
        /// </summary>
        public const String jmssr = "Authentication prompt '{0}' (pass {1}) cannot be answered programmatically. Use AuthenticationRequest event instead.";

        public const String yiyvs = "Interactive authentication cannot continue due to missing request handler.";

        public const String wkcwu = "Authentication canceled.";

        public const String ybqnw = "Authentication attempt rejected by the server.";

        public const String mklmi = "Either private key or password must be specified.";

        public const String ceits = "Error while sending packet.";

        public const String brdwz = "Error while receiving data.";

        public const String lonyx = "Host key algorithm mismatch.";

        public const String oojbf = "Server signature is not valid.";

        public const String uisbi = "Missing algorithm.";

        public const String mjwyk = "Unsupported host key algorithm.";

        public const String ybgjo = "Unsupported hash algorithm.";

        public const String tzfcr = "Invalid Base-64 encoding.";

        public const String fhgwi = "A supplied password or user name is incorrect.";

        public const String kosqi = "A supplied user name not accepted by the server.";

        public const String xbjhn = "Supplied credentials not accepted by the server.";

        public const String umhkf = "A public key corresponding to the supplied private key was not accepted by the server or the user name is incorrect.";

        public const String rvelb = "The password was not changed because the new password was not acceptable.";

        public const String jidjd = "The password has not been changed. Either password changing was not supported, or the old password was bad.";

        public const String ojgja = "Password was changed but authentication was failed for another reason.";

        public const String mcvsy = "Unsupported GSSAPI mechanism.";

        public const String yrfpn = "The target hostname needs to be specified.";

        public const String xryvt = "None of the specified GSSAPI algorithms is supported.";

        public const String hsuxz = "GSSAPI authentication refused by the server.";

        public const String jcuvz = "GSSAPI authentication failed.";

        public const String climt = "Invalid decoder state.";

        public const String nuahb = "Unexpected decoder error.";

        /// <summary>
        /// Receive-side counterpart of the next text, with the byte count as its only argument.
        /// </summary>
        public const String sqpmg = "Received a packet that is too long - {0} bytes.";

        /// <summary>
        /// The byte count fills {0}. The same wording is also written out as a literal where
        /// outgoing packets are sized, so editing this constant does not change that message.
        /// </summary>
        public const String appyd = "Attempt to send a packet that is too long - {0} bytes.";

        public const String rkhpw = "Received invalid packet.";

        public const String wpjkq = "Received invalid data packet.";

        public const String khasw = "Message authentication code is invalid.";

        public const String njtva = "The operation was not completed within the specified time limit.";

        public const String drqub = "Rebex SFTP/SSH does not support FTP or FTP/SSL protocol. Use Rebex FTP/SSL component instead.";

        public const String qchqz = "Rebex SFTP/SSH does not support SMTP protocol. Use Rebex Secure Mail component instead.";

        /// <summary>
        /// This text and the welcome timeout text below end with the same hint about the server
        /// type, and neither takes arguments.
        /// </summary>
        public const String unwrh = "The connection was closed by the server. Make sure you are connecting to an SSH or SFTP server.";

        public const String sdsqx = "Timeout exceeded while waiting for welcome message. Make sure you are connecting to an SSH or SFTP server.";

        public const String xkprq = "Unsupported compression stream.";

        /// <summary>
        /// The compression and decompression texts are also written as literals where those errors
        /// are raised, so changes here do not reach those messages.
        /// </summary>
        public const String lqwqt = "Error while compressing data.";

        public const String rvtya = "Error while decompressing data.";

        public const String ztnog = "Error while decrypting data.";

        public const String thskv = "Not connected to the server.";

        public const String wlile = "Diffie-Hellman prime received from the server is considered weak.";

        public const String jqdyc = "Error while checking server key.";

        /// <summary>
        /// Takes three arguments in order: the key's owner (shown before the possessive), the key
        /// size in bits, and the required minimum in bits.
        /// </summary>
        public const String sczdq = "The {0}'s RSA key ({1} bits) is weaker than expected minimum ({2} bits).";

        public const String zgrxi = "Private key is not supported by the server.";

        /// <summary>
        /// Private and empty, so no instance can be created; the type is used only through its
        /// constants.
        /// </summary>
        private avnic()
        {
        }
    }
}
