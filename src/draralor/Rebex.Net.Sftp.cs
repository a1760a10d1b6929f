/*
 * Builds and parses SFTP extended messages and wraps a remote file handle as a .NET Stream. Two
 * request classes serialize an extended request (type byte 200, which their ToString labels
 * SSH_FXP_EXTENDED) with a request id, an extension name and one or two paths. Each request also
 * supplies a factory that turns a raw reply buffer into a reply object. SftpSpaceAvailableReply
 * checks for type byte 201 and reads its fields in wire order. SftpStream keeps its own read/write
 * position and sends each Read, Write, SetLength, Flush and Length call to the client object using
 * the file handle. SftpMessages holds the fixed error texts.
 */
namespace draralor {
	using System;
	using Rebex.Net;
	using System.Collections.Generic;
	
	using System.Diagnostics.CodeAnalysis;
	using System.IO;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Runtime.ConstrainedExecution;
	using System.Security;
	using System.Security.Cryptography;
	using System.Security.Cryptography.X509Certificates;
	using System.Security.Principal;
	using System.Security.Policy;
	using System.Text;
	using System.Threading;
	
	using Microsoft.Win32;
	using Microsoft.Win32.SafeHandles;

/// <summary>
/// Request for the "space-available" extension on one path; its reply is parsed by
/// SftpSpaceAvailableReply.
/// </summary>
internal class wcpao: dltcm
    {
        private const string ExtensionName =    "space-available"            ;

        private uint                requestId = 0;
        private string              path = null;


        /// <summary>
        /// Writes the fields in the fixed order the receiver parses them: type byte 200, request
        /// id, extension name, then path. Reordering these calls would change the bytes on the
        /// wire.
        /// </summary>
        public override void                nqvsx              (idvtn          writer)
        {
            ojmox.eeufy    (writer,                     (byte) 200                     );
            ojmox.surhb    (writer,                     requestId                    );
            ojmox.eqhyn    (writer,                     ExtensionName                    );
            ojmox.eqhyn    (writer,                     path                    );
        }


        /// <summary>
        /// Neither argument is checked, so a null path is stored and later passed to the writer as
        /// it is.
        /// </summary>
        public                              wcpao (uint                   requestId, string                 path)
        {
            this.requestId = requestId;
            this.path = path;
        }


        /// <summary>
        /// Parses the slice buffer[offset, offset+count) as the space-available reply; that reply's
        /// constructor throws InvalidOperationException if the first byte is not 201.
        /// </summary>
        public override ojmox       redva              (byte[]         buffer,  int             offset,  int             count,  System.Text.Encoding encoding )
        {
            return new SftpSpaceAvailableReply (buffer,             offset,             count,             encoding              );
        }


        /// <summary>
        /// Reports the reply type that redva builds, so callers can match a reply to this request
        /// without parsing it.
        /// </summary>
        public override System.Type       twcav          {
                                        get {
                return typeof (SftpSpaceAvailableReply);
            }
        }


        /// <summary>
        /// Debug text only; it repeats the id, extension name and path in the same order they are
        /// written.
        /// </summary>
        public override string     ToString           ()
        {
            return licmh.cubxy (                    "SSH_FXP_EXTENDED ({0}, '{1}', '{2}')"                    , requestId                    , ExtensionName                    , path                  );
        }
    } 

	internal class lzpna:                dltcm
    {
        public const string    ExtensionName =    "hardlink@openssh.com"    ;

        private uint requestId =          0;
        private string oldPath =        null;
        private string newPath =      null;


        /// <summary>
        /// Same layout as the space-available request, but with two strings after the extension
        /// name: oldPath first, then newPath. Swapping them would reverse the link's meaning.
        /// </summary>
        public override void                nqvsx              (idvtn writer)
        {
            ojmox.eeufy    (writer,                     (byte) 200                     );
            ojmox.surhb    (writer,                     requestId                    );
            ojmox.eqhyn    (writer,                     ExtensionName                    );
            ojmox.eqhyn    (writer,                     oldPath                    );
            ojmox.eqhyn    (writer,                     newPath                    );
        }


        public                              lzpna (uint requestId, string oldPath, string      newPath)
        {
            this.requestId =                                             requestId;
            this.oldPath =                                           oldPath;
            this.newPath =                                         newPath;
        }


        /// <summary>
        /// The reply is parsed by ikmir rather than by a type specific to this extension.
        /// </summary>
        public override ojmox       redva              (byte[]         buffer,  int             offset,  int             count,  System.Text.Encoding encoding )
        {
            return new ikmir (buffer,             offset,             count,             encoding              );
        }


        /// <summary>
        /// Returns null here, unlike the space-available request, which names
        /// SftpSpaceAvailableReply; redva still builds an ikmir reply.
        /// </summary>
        public override System.Type twcav          { get { return null; }
        }


        public override string     ToString           ()
        {
            return           licmh.cubxy (                    "SSH_FXP_EXTENDED ({0}, '{1}', '{2}', '{3}')"                    ,                              requestId                    ,                               ExtensionName                   ,                             oldPath                    ,                            newPath                  );
        }
    } 

	/// <summary>
	/// Parsed form of the type-201 reply to the space-available request. It holds four 64-bit byte
	/// counts and a 32-bit allocation unit size.
	/// </summary>
	internal class SftpSpaceAvailableReply:                 hwbtt
    {
        private uint         requestId;
        private ulong        bytesOnDevice;
        private ulong        unusedBytesOnDevice;
        private ulong        bytesAvailableToUser;
        private ulong        unusedBytesAvailableToUser;
        private uint         bytesPerAllocationUnit;


        /// <summary>
        /// Reads the whole reply eagerly, so a short or malformed buffer fails here and not later
        /// in nhpbl.
        /// </summary>
        public                              SftpSpaceAvailableReply (byte[]         buffer, int          offset, int        count, System.Text.Encoding encoding)
        {
            mhwqh         reader =                               new mhwqh (buffer             , offset             , count             , encoding)             ;

            // The first byte must be 201, the value the ToString below labels
            // SSH_FXP_EXTENDED_REPLY. Any other type byte means this buffer is a different reply.
            if (reader.nrumc () != (byte) 201)
            {
                throw new System.InvalidOperationException ("Invalid message.");
            }
            
            // Read order matches the wire layout: uint request id, four ulong counts, then a uint
            // unit size. Changing the order would shift every later field.
            requestId                       =                      reader.zoxhg ();
            bytesOnDevice            =                      reader.svcsx ();
            unusedBytesOnDevice            =                      reader.svcsx ();
            bytesAvailableToUser            =                      reader.svcsx ();
            unusedBytesAvailableToUser            =                      reader.svcsx ();
            bytesPerAllocationUnit                       =                      reader.zoxhg ();
        }


        /// <summary>
        /// Converts the counts to nullable values, where a count that is not positive after the
        /// cast becomes null. For example, bytesOnDevice 0 gives null. In the default unchecked
        /// context, a ulong of 2^63 or more casts to a negative long and also gives null. The same
        /// applies to a unit size above int.MaxValue. bytesAvailableToUser is not passed; only the
        /// unused variant is.
        /// </summary>
        public override Rebex.Net.SftpFileSystemInfo
                                            nhpbl ()
        {
            return new Rebex.Net.SftpFileSystemInfo (
                (long) bytesOnDevice > 0 ? (long?) bytesOnDevice : null,
                (long) unusedBytesOnDevice > 0 ? (long?) unusedBytesOnDevice : null,
                (long) unusedBytesAvailableToUser > 0 ? (long?) unusedBytesAvailableToUser : null,
                (int) bytesPerAllocationUnit > 0 ? (int?) bytesPerAllocationUnit : null);
        }


        /// <summary>
        /// Lists the id and the four byte counts; bytesPerAllocationUnit is left out of the text.
        /// </summary>
        public override string     ToString           ()
        {
            return licmh.cubxy (
                "SSH_FXP_EXTENDED_REPLY ({0}, {1}, {2}, {3}, {4})",
                requestId,
                bytesOnDevice, unusedBytesOnDevice, bytesAvailableToUser, unusedBytesAvailableToUser);
        }
    } 

	/// <summary>
	/// Identifies a remote file either by name or by open handle. Each constructor sets exactly one
	/// of the two and leaves the other null. A default(tuqaz) value has both null, so aozup and
	/// HasHandle are both false and ToString returns null.
	/// </summary>
	internal struct     tuqaz
    {
        public readonly string            ybjsw;
        public readonly rbkfw             Handle;


        /// <summary>
        /// Rejects a null name so that a value built this way always has aozup true.
        /// </summary>
        public                              tuqaz ( string        fileName)
        {
            if (fileName == null)
            {
                throw new System.ArgumentNullException ( "filename" ) ;
            } 
            
            this.ybjsw =                           fileName;
            this.Handle =                           null;
        }


        /// <summary>
        /// Rejects a null handle so that a value built this way always has HasHandle true.
        /// </summary>
        public                              tuqaz (rbkfw         handle)
        {
            if (handle == null)
            {
                throw new System.ArgumentNullException ( "handle" ) ;
            } 

            this.ybjsw =                           null;
            this.Handle =                           handle;
        }


        /// <summary>
        /// True when a file name is set; for a handle-based value this is false.
        /// </summary>
        public bool                         aozup            { get {  return ( ( ybjsw == null ) == false )  ; }
        }


        public bool                         HasHandle             { get {  return ( ( Handle == null ) == false )  ; }
        }


        /// <summary>
        /// Prefers the handle when one is set; otherwise it returns the raw name, which is null for
        /// a default value.
        /// </summary>
        public override string     ToString           ()
        {
            if (!HasHandle)
            {
                return ybjsw;
            } 

            return licmh.wclau (Handle.ojadf);
        }
    } 

	/// <summary>
	/// Stream over an open remote file handle. The stream keeps no data buffer of its own: each
	/// Read or Write is split into chunks of at most blockSize bytes. Each chunk goes straight to
	/// the client at the locally tracked position. Disposing closes the handle, and any later
	/// member that checks EnsureNotDisposed throws ObjectDisposedException.
	/// </summary>
	internal class SftpStream:       azqtu
    {
        /// <summary>
        /// A block size of 64 KiB, exposed for callers choosing maxBlockSize; the stream itself
        /// only uses the blockSize passed to its constructor.
        /// </summary>
        public const int       DefaultMaxBlockSize =                   65536;
        private readonly oqkzr client               ;
        private readonly int    blockSize  ;
        private bool     syncOnFlush;
        /// <summary>
        /// Offset of the next read or write. The stream tracks it locally and passes it with every
        /// chunk, so the remote side keeps no cursor for this stream.
        /// </summary>
        private long                        position;
        private rbkfw                       fileHandle;
        /// <summary>
        /// Flag set that decides which operations are allowed. dtbpi enables reading and tsoeh
        /// enables writing. lpxas marks append mode, which disables Seek, Position, Length and
        /// SetLength.
        /// </summary>
        private stgmo accessMode;


        /// <summary>
        /// A null handle is the disposed state, because rzymi clears fileHandle after closing it.
        /// </summary>
        private void                        EnsureNotDisposed ()
        {
            if (fileHandle == null)
            {
                throw new System.ObjectDisposedException (                    "SftpStream"                    );
            } 
        }


        /// <summary>
        /// maxBlockSize is stored as given and used as the upper bound for every chunk in Read and
        /// Write. When fsync is true, each Flush also calls the client's argtb with the handle.
        /// </summary>
        internal                            SftpStream (oqkzr sftp, rbkfw handle, stgmo mode, int maxBlockSize, bool fsync)
        {
            if (sftp == null)
            {
                throw new System.ArgumentNullException (                    "sftp"                    );
            } 

            if (handle == null)
            {
                throw new System.ArgumentNullException (                    "handle"                    );
            } 

            client =                    sftp;
            fileHandle =                    handle;
            accessMode =                    mode;
            blockSize =                    maxBlockSize;
            syncOnFlush =                    fsync;
        }


        /// <summary>
        /// Moves the position to the current remote length, so the next Write lands after the
        /// existing data. It then sets the append flag, which makes the stream non-seekable from
        /// here on. Because the length is read once, data added remotely afterwards is not taken
        /// into account.
        /// </summary>
        internal void                       PrepareForAppend ()
        {
            position =                            client.ctlvc (fileHandle, aaudo.rqkkc, true, null).Length;

            accessMode =                     accessMode | stgmo.lpxas;
        }


        public override bool                CanRead        {
                                        get {
                EnsureNotDisposed (                                        );

                return (accessMode & stgmo.dtbpi) != 0;
            }
        }


        /// <summary>
        /// Seekable exactly when the append flag is clear; PrepareForAppend turns seeking off.
        /// </summary>
        public override bool                CanSeek        {
                                        get {
                EnsureNotDisposed (                                        );

                return ( ( (accessMode & stgmo.lpxas) != 0 ) == false );
            }
        }


        public override bool                CanWrite       {
                                        get {
                EnsureNotDisposed (                                        );

                return (accessMode & stgmo.tsoeh) != 0   ;
            }
        }


        /// <summary>
        /// Writes are already sent chunk by chunk, so without syncOnFlush this only checks for
        /// disposal. With it, the client's argtb is called on the handle.
        /// </summary>
        public override void                Flush          ()
        {
            EnsureNotDisposed (                                        );

            if (syncOnFlush)
            {
                client.argtb (fileHandle,                             null);
            } 
        }


        /// <summary>
        /// Returns the handle without a disposal check, so after disposal it yields null instead of
        /// throwing.
        /// </summary>
        public rbkfw                        Handle      {
                                        get {
                return fileHandle;
            }
        }


        /// <summary>
        /// Asks the remote side for the current length on every call, so the value reflects writes
        /// already sent and is not cached.
        /// </summary>
        public override long       Length         {
                                        get {
                EnsureNotDisposed (                                        );

                if (   (accessMode & stgmo.lpxas) != 0 )
                {
                    throw new System.InvalidOperationException (                        "Stream is not seekable."                        );
                } 

                return                        client.ctlvc (fileHandle, aaudo.rqkkc, true, null).Length;
            }
        }


        /// <summary>
        /// Reads the locally tracked offset with no remote call; in append mode it throws instead.
        /// </summary>
        public override long       Position       {
                                        get {
                EnsureNotDisposed (                                        );

                if (   (accessMode & stgmo.lpxas) != 0 )
                {
                    throw new System.InvalidOperationException (                        "Stream is not seekable."                        );
                } 

                return position;
            }

                                        set {
                EnsureNotDisposed (                                        );
                // Delegates to Seek, so the append-mode check and the negative-position check both
                // apply to assignments.
                Seek (value,                        System.IO.SeekOrigin.Begin            );
            }
        }


        /// <summary>
        /// Reads up to count bytes into buffer starting at offset, one chunk of at most blockSize
        /// per client call. The loop advances by the length actually returned, so a chunk shorter
        /// than requested is handled. It returns the total bytes copied, which can be less than
        /// count.
        /// </summary>
        public override int        Read           (byte[]      buffer, int         offset,                     int      count         )
        {
            EnsureNotDisposed (                                        );

            if (   buffer == null)
            {
                throw new System.ArgumentNullException (                    "buffer"                    ,                     "Buffer cannot be null."                    );
            } 
            
            if ( offset < 0)
            {
                throw zjdis.cpbwk (                    "offset"                    ,                     offset                    ,                     "Argument is out of range of valid values."                    );
            } 
            
            if ( count < 0)
            {
                throw zjdis.cpbwk (                    "count"                    ,                     count                    ,                     "Argument is out of range of valid values."                    );
            } 
            
            // Guards the copy target: for a 10-byte buffer and offset 4, count may be at most 6.
            if ( ( buffer.Length - offset ) < count)
            {
                throw new System.ArgumentException (                    "Invalid offset."                    );
            } 

            if (   (accessMode & stgmo.dtbpi)  != 0)
            {
            } 
            else
            {
                throw new System.InvalidOperationException (                    "Stream is not readable."                    );
            }
            
            // Remembers where copying began, so both the return value and the stop check can tell
            // whether any bytes arrived yet.
            var                  start         =                    offset;

                                            while (count > 0)
            {
                // With blockSize 65536 and count 150000, the chunks requested are 65536, 65536,
                // then 18928.
                var                  chunkSize         =                        Math.Min (count, blockSize);

                var                         data          =                        client.ushmr (fileHandle, position, chunkSize, null                             );

                // Stops when the client returns null, or when an empty chunk arrives after some
                // bytes were already copied. In both cases the bytes gathered so far are returned.
                if (data     == null || (data.Length == 0 && offset > start))
                {
                    break ;
                } 

                data.CopyTo (buffer,                                                 offset                               );

                // Position, offset and count all move by data.Length, not by chunkSize, so they
                // stay in step when the remote side returns fewer bytes.
                position =                                 position +                                 data.Length;
                offset =                             offset +                             data.Length;
                count =                            count -                            data.Length;
            }
            
            // Equals the bytes copied in this call; for example, 65536 + 20000 when the second
            // chunk came back short.
            return                                           offset                                         -                                           start;
        }


        /// <summary>
        /// Only computes and stores a new local position; no remote call is made except for End,
        /// which reads Length. Positions past the end of the file are accepted.
        /// </summary>
        public override long       Seek           (long        offset,                    System.IO.SeekOrigin origin)
        {
            EnsureNotDisposed (                     );

            if (   (accessMode & stgmo.lpxas) != 0 )
            {
                throw new System.InvalidOperationException (                    "Stream is not seekable."                    );
            } 

            var                  newPosition         =                    0L;

            switch (origin)
            {
                case System.IO.SeekOrigin.Begin:
                                            newPosition =  offset;
                    break;
                case System.IO.SeekOrigin.Current:
                                            newPosition =  position +  offset;
                    break;
                case System.IO.SeekOrigin.End:
                                            // Length queries the remote side, so seeking from the
                                            // end costs a round trip. For example, length 1000 and
                                            // offset -10 gives 990.
                                            newPosition =  Length +  offset;
                    break;
                default:
                                            throw zjdis.cpbwk (                        "origin"                        ,                         origin                        ,                         "Argument is out of range of valid values."                        );
            }
                    
            // Only a negative result is rejected. For example, position 5 with Current and offset
            // -6 gives -1 and throws, and the stored position is left unchanged.
            if (   newPosition >= 0)
            {
            } 
            else
            {
                throw yqtvm.lasbj (                    "An attempt was made to move the position before the beginning of the stream."                    );
            }
            
            position =                    newPosition;

            return                                   position;
        }


        /// <summary>
        /// Resizes the remote file through an attribute update on the handle. It requires write
        /// access and a non-append stream, and it does not move the local position.
        /// </summary>
        public override void       SetLength      (long        value)
        {
            EnsureNotDisposed (                     );

            if (   (accessMode & stgmo.lpxas) != 0 )
            {
                throw new System.InvalidOperationException (                    "Stream is not seekable."                    );
            } 

            if (   (accessMode & stgmo.tsoeh) != 0)
            {
            } 
            else
            {
                throw new System.InvalidOperationException (                    "Stream is not writable."                    );
            }
            
            // Only gsvwf is assigned, set to the requested length; the other attributes stay at
            // their defaults.
            var                  attributes         =                    new Rebex.Net.SftpAttributes ();
            attributes.gsvwf =                    value;

            client.gegvd (fileHandle,                                         attributes,                            null);
        }


        /// <summary>
        /// Sends buffer[offset, offset+count) in chunks of at most blockSize bytes, each written at
        /// the current position. Unlike Read, every step advances by the full chunk size, since the
        /// client call returns no count.
        /// </summary>
        public override void       Write          (byte[]      buffer, int         offset,                     int      count         )
        {
            EnsureNotDisposed (                     );

            if (   buffer == null)
            {
                throw new System.ArgumentNullException (                    "buffer"                    ,                     "Buffer cannot be null."                    );
            } 
            
            if ( offset < 0)
            {
                throw zjdis.cpbwk (                    "offset"                    ,                     offset                    ,                     "Argument is out of range of valid values."                    );
            } 
            
            if ( count < 0)
            {
                throw zjdis.cpbwk (                    "count"                    ,                     count                    ,                     "Argument is out of range of valid values."                    );
            } 
            
            if ( ( buffer.Length - offset ) < count)
            {
                throw new System.ArgumentException (                    "Invalid offset."                    );
            } 

            if (   (accessMode & stgmo.tsoeh) != 0)
            {
            } 
            else
            {
                throw new System.InvalidOperationException (                    "Stream is not writable."                    );
            }
            
                                            // For count 150000 and blockSize 65536, three client
                                            // calls are made, at position, position+65536 and
                                            // position+131072.
                                            while (count > 0)
            {
                var                         chunkSize          =                        Math.Min (blockSize, count);
                client.omfqo (fileHandle, position, buffer, offset, chunkSize, null);

                // Position, offset and count all move by the same chunk size, so the next chunk
                // starts right where this one ended.
                position =
                                                                                                position +
                                                                                                    chunkSize;
                offset =
                                                                                            offset +
                                                                                                chunkSize;
                count =
                                                                                        count -
                                                                                            chunkSize;
            }
        }


        /// <summary>
        /// Disposal hook: runs the base cleanup, then closes the remote handle once.
        /// </summary>
        protected override void     rzymi           ()
        {
            // The base cleanup runs even if the handle is already gone, so repeated calls still
            // reach it.
            base.rzymi ();

            // Clearing fileHandle after the close makes later calls skip the close and makes
            // EnsureNotDisposed throw.
            if (fileHandle != null)
            {
                client.tfdbl (fileHandle, true, null);

                fileHandle =                    null;
            } 
        }
    } 

	/// <summary>
	/// Holds the fixed message texts used in exceptions; all members are constants.
	/// </summary>
	internal class SftpMessages:
        global::System.Object
    {
        public const string    IllegalCharactersInPath = "Illegal characters in path.";
        public const string    TimeoutExceeded = "Timeout exceeded.";
        public const string    OperationAborted = "The operation was aborted.";
        public const string    DisposedDuringOperation = "Sftp object was disposed while an operation was in progress.";
        public const string KeyOrPasswordRequired = "Either private key or password must be specified.";
        public const string    NotConnected = "Not connected to the server.";
        public const string    NotAuthenticated = "Not authenticated to the server.";
        public const string    AlreadyConnecting = "Already connecting to the server.";
        public const string AlreadyConnected = "Already connected to the server.";
        public const string    AlreadyInitializingSession = "Already initializing a session.";
        public const string    AlreadyAuthenticated = "Already authenticated to the server.";
        public const string GssapiTargetHostRequired = "Target host name needs to be specified for GSSAPI authentication.";
        public const string UnclassifiableError = "Unclassifiable SFTP error.";
        public const string  ConnectionClosed = "The server has closed the connection.";
        public const string     SingleItemNameReplyExpected = "A name reply with a single item was expected.";
        /// <summary>
        /// Texts with a {0} placeholder need a value to be formatted in before use, such as the
        /// reply type or the message length.
        /// </summary>
        public const string UnexpectedReply = "Unexpected reply {0} was received.";
        public const string  UnsupportedReply = "Unsupported reply {0} was received.";
        public const string  ReplyForUnknownRequest = "Reply for an unknown request was received.";
        public const string InvalidMessageLength = "Message with invalid length {0} was received.";
        public const string NoSuchDirectory = "No such directory.";
        public const string NoSuchFile = "No such file.";
        public const string SingleFileRawListNotSupported = "Server doesn't support retrieving GetRawList for single file, use GetInfo method instead.";
        public const string SeekBeforeBegin = "An attempt was made to move the position before the beginning of the stream.";
        public const string OperationNotSupported = "The requested operation is not supported.";
        public const string ExtensionNotSupported = "The '{0}' extension is not supported.";
        public const string WsFtpWorkaroundFailed = "Unable to apply workaround for WS_FTP SFTPv3 bug.";
        public const string UnableToReadFileData =         "Unable to read file data";
        public const string AuthenticationRequestNotRegistered = "AuthenticationRequest event must be registered first.";
        public const string ChecksumAlgorithmNotSupported = "Checksum algorithm is not supported by the server.";
        public const string    DuplicateItem = "Duplicate item '{0}' encountered.";


        /// <summary>
        /// Private constructor, so the class cannot be instantiated; only its constants are used.
        /// </summary>
        private SftpMessages ()
        {
        }
    }
}
