/*
 * Sets up FTP operations to run asynchronously, either as Begin/End pairs with a callback and
 * state, or as methods returning a Task. Each public entry point checks its arguments, packs them
 * into an object array in a fixed positional order, and hands that array to a shared dispatcher
 * together with an Ftp.bme operation code. Begin methods go through rxspb, Task methods go through
 * pnpve or yrqjk, and End methods go through mxaja, which is given the operation name and the
 * operation codes it may accept. The static local-checksum methods pass null where the other
 * methods pass the session.
 */
namespace Rebex.Net {
public partial class Ftp : NetworkSession, IFtp, draralor.djfhz, System.IDisposable {
/// <summary>
/// Throws before logging or dispatch when the set is null, so nothing is queued for a missing set.
/// </summary>
internal System.IAsyncResult BeginDeleteCore(Rebex.IO.FileSet fileSet, System.AsyncCallback callback, object state) {
if(fileSet==null) {
throw new System.ArgumentNullException("set", "Set cannot be null.");
}
// Logs the set's BasePath before the operation is queued, so the log entry appears even if the
// dispatch later fails.
labne(LogLevel.Info, "Batch", "Calling Delete(FileSet = '{0}').", new object[] { fileSet.BasePath });
// FileSet batch deletion is queued as operation fntro, with the set wrapped in a draralor.ygftc.
return rxspb(false, this, Ftp.bme.fntro, callback, state, new object[] { new draralor.ygftc(fileSet) });
}
/// <summary>
/// Does the same checks and sends the same operation code and argument as BeginDeleteCore, but
/// returns a Task from pnpve instead of taking a callback.
/// </summary>
public System.Threading.Tasks.Task DeleteAsync(Rebex.IO.FileSet @set, object state=null) {
if(@set==null) {
throw new System.ArgumentNullException("set", "Set cannot be null.");
}
labne(LogLevel.Info, "Batch", "Calling Delete(FileSet = '{0}').", new object[] { @set.BasePath });
return pnpve<object>(this, Ftp.bme.fntro, state, new object[] { new draralor.ygftc(@set) });
}
/// <summary>
/// Discards the result that mxaja returns, because Delete produces no value; only the completion
/// and any exception matter.
/// </summary>
internal void EndDeleteCore(System.IAsyncResult asyncResult) {
mxaja(asyncResult, this, "Delete", new System.Enum[] { Ftp.bme.fntro });
}
/// <summary>
/// Rejects a null path and any path that contains a character from unkpk before anything is
/// dispatched.
/// </summary>
internal System.IAsyncResult BeginChangeDirectoryCore(string remotePath, System.AsyncCallback callback, object state) {
if(remotePath==null) {
throw new System.ArgumentNullException("remotePath", "Path cannot be null.");
}
if(remotePath.IndexOfAny(unkpk)>= 0) {
throw new System.ArgumentException("Illegal characters in path.", "remotePath");
}
// The trailing false is passed as the second positional argument; ChangeDirectoryAsync passes the
// same value, so both forms behave the same.
return rxspb(false, this, Ftp.bme.fkact, callback, state, new object[] { remotePath, false });
}
public System.Threading.Tasks.Task ChangeDirectoryAsync(string remotePath, object state=null) {
if(remotePath==null) {
throw new System.ArgumentNullException("remotePath", "Path cannot be null.");
}
if(remotePath.IndexOfAny(unkpk)>= 0) {
throw new System.ArgumentException("Illegal characters in path.", "remotePath");
}
return pnpve<object>(this, Ftp.bme.fkact, state, new object[] { remotePath, false });
}
internal void EndChangeDirectoryCore(System.IAsyncResult asyncResult) {
mxaja(asyncResult, this, "ChangeDirectory", new System.Enum[] { Ftp.bme.fkact });
}
/// <summary>
/// ueats(remotePath) is evaluated here, on the calling thread, and its result travels with the path
/// as the second argument.
/// </summary>
internal System.IAsyncResult BeginRemoveDirectoryCore(string remotePath, System.AsyncCallback callback, object state) {
fxdya(remotePath);
return rxspb(false, this, Ftp.bme.heawq, callback, state, new object[] { remotePath, ueats(remotePath) });
}
public System.Threading.Tasks.Task RemoveDirectoryAsync(string remotePath, object state=null) {
fxdya(remotePath);
return pnpve<object>(this, Ftp.bme.heawq, state, new object[] { remotePath, ueats(remotePath) });
}
internal void EndRemoveDirectoryCore(System.IAsyncResult asyncResult) {
mxaja(asyncResult, this, "RemoveDirectory", new System.Enum[] { Ftp.bme.heawq });
}
/// <summary>
/// Sends an empty argument array; the operation code alone identifies the request.
/// </summary>
internal System.IAsyncResult BeginGetCurrentDirectoryCore(System.AsyncCallback callback, object state) {
return rxspb(false, this, Ftp.bme.vyrhy, callback, state, new object[0]);
}
public System.Threading.Tasks.Task<string> GetCurrentDirectoryAsync(object state=null) {
return pnpve<string>(this, Ftp.bme.vyrhy, state, new object[0]);
}
/// <summary>
/// Casts the dispatcher's object result to string, which the Task form receives directly as
/// pnpve&lt;string&gt;.
/// </summary>
internal string EndGetCurrentDirectoryCore(System.IAsyncResult asyncResult) {
return(string)mxaja(asyncResult, this, "GetCurrentDirectory", new System.Enum[] { Ftp.bme.vyrhy });
}
/// <summary>
/// Checks the path with fxdya and passes false as the second argument, in the same way as the Task
/// form below.
/// </summary>
internal System.IAsyncResult BeginGetFileDateTimeCore(string remotePath, System.AsyncCallback callback, object state) {
fxdya(remotePath);
return rxspb(false, this, Ftp.bme.tjkkq, callback, state, new object[] { remotePath, false });
}
public System.Threading.Tasks.Task<System.DateTime> GetFileDateTimeAsync(string remotePath, object state=null) {
fxdya(remotePath);
return pnpve<System.DateTime>(this, Ftp.bme.tjkkq, state, new object[] { remotePath, false });
}
internal System.DateTime EndGetFileDateTimeCore(System.IAsyncResult asyncResult) {
return(System.DateTime)mxaja(asyncResult, this, "GetFileDateTime", new System.Enum[] { Ftp.bme.tjkkq });
}
/// <summary>
/// Uses 0 for the remote offset and -1 for the length, the values the shorter overloads pass when
/// no range is given.
/// </summary>
internal System.IAsyncResult BeginPutFileCore(System.IO.Stream sourceStream, string remotePath, System.AsyncCallback callback, object state) {
wccep(sourceStream, 0L);
fxdya(remotePath);
// Stream uploads use six positional slots: command, remote path, stream, remote offset, length,
// and the object built by hsrxj. Put takes its command from ryedk(), while Append uses a literal
// command string.
object[] args=new object[] {
ryedk(),
remotePath,
sourceStream,
0L,
-1L,
hsrxj(Rebex.IO.TransferAction.Uploading, remotePath, sourceStream)
};
return rxspb(false, this, Ftp.bme.gxwgy, callback, state, args);
}
public System.Threading.Tasks.Task<long> PutFileAsync(System.IO.Stream sourceStream, string remotePath, object state=null) {
wccep(sourceStream, 0L);
fxdya(remotePath);
// The Ftp.bmf instance is created on the first call and kept in mlbhj for later calls. Its type
// arguments pair long with Ftp.bmd, the same types that EndPutFileCore casts to and reads qwril
// from.
if(mlbhj==null) {
mlbhj=new Ftp.bmf<long, Ftp.bmd>(pzeaf);
}
object[] args=new object[] {
ryedk(),
remotePath,
sourceStream,
0L,
-1L,
hsrxj(Rebex.IO.TransferAction.Uploading, remotePath, sourceStream)
};
return yrqjk<long, Ftp.bmd>(this, Ftp.bme.gxwgy, mlbhj, state, args);
}
/// <summary>
/// The local file is checked through uktdo with a zero offset and zero length before the remote
/// path is checked.
/// </summary>
internal System.IAsyncResult BeginPutFileCore(string localPath, string remotePath, System.AsyncCallback callback, object state) {
uktdo(localPath, 0L, 0L);
fxdya(remotePath);
// Local-file uploads use seven slots, one more than stream uploads. The slots are command, remote
// path, local path, remote offset, local offset, length, and the object built by rqalx. The
// operation code is uqusn here instead of gxwgy.
object[] args=new object[] {
ryedk(),
remotePath,
localPath,
0L,
0L,
-1L,
rqalx(Rebex.IO.TransferAction.Uploading, remotePath, localPath)
};
return rxspb(false, this, Ftp.bme.uqusn, callback, state, args);
}
public System.Threading.Tasks.Task<long> PutFileAsync(string localPath, string remotePath, object state=null) {
uktdo(localPath, 0L, 0L);
fxdya(remotePath);
// gplwg caches the Ftp.bmf for this overload alone; each PutFileAsync and AppendFileAsync overload
// keeps its own field.
if(gplwg==null) {
gplwg=new Ftp.bmf<long, Ftp.bmd>(wbrgl);
}
object[] args=new object[] {
ryedk(),
remotePath,
localPath,
0L,
0L,
-1L,
rqalx(Rebex.IO.TransferAction.Uploading, remotePath, localPath)
};
return yrqjk<long, Ftp.bmd>(this, Ftp.bme.uqusn, gplwg, state, args);
}
internal System.IAsyncResult BeginPutFileCore(System.IO.Stream sourceStream, string remotePath, long remoteOffset, long length, System.AsyncCallback callback, object state) {
wccep(sourceStream, length);
// When a remote offset is given, gkswp checks the path together with that offset, instead of fxdya
// checking the path alone.
gkswp(remotePath, remoteOffset);
object[] args=new object[] {
ryedk(),
remotePath,
sourceStream,
remoteOffset,
length,
hsrxj(Rebex.IO.TransferAction.Uploading, remotePath, sourceStream)
};
return rxspb(false, this, Ftp.bme.gxwgy, callback, state, args);
}
public System.Threading.Tasks.Task<long> PutFileAsync(System.IO.Stream sourceStream, string remotePath, long remoteOffset, long length, object state=null) {
wccep(sourceStream, length);
gkswp(remotePath, remoteOffset);
if(sdizs==null) {
sdizs=new Ftp.bmf<long, Ftp.bmd>(sdfsh);
}
object[] args=new object[] {
ryedk(),
remotePath,
sourceStream,
remoteOffset,
length,
hsrxj(Rebex.IO.TransferAction.Uploading, remotePath, sourceStream)
};
return yrqjk<long, Ftp.bmd>(this, Ftp.bme.gxwgy, sdizs, state, args);
}
/// <summary>
/// The length is checked against the local file together with localOffset, so the local range is
/// validated before any remote work starts.
/// </summary>
internal System.IAsyncResult BeginPutFileCore(string localPath, string remotePath, long localOffset, long remoteOffset, long length, System.AsyncCallback callback, object state) {
uktdo(localPath, localOffset, length);
gkswp(remotePath, remoteOffset);
// The remote offset comes before the local offset in the array, which is the reverse of the
// parameter order. Swapping them would send the wrong offset to each side.
object[] args=new object[] {
ryedk(),
remotePath,
localPath,
remoteOffset,
localOffset,
length,
rqalx(Rebex.IO.TransferAction.Uploading, remotePath, localPath)
};
return rxspb(false, this, Ftp.bme.uqusn, callback, state, args);
}
public System.Threading.Tasks.Task<long> PutFileAsync(string localPath, string remotePath, long localOffset, long remoteOffset, long length, object state=null) {
uktdo(localPath, localOffset, length);
gkswp(remotePath, remoteOffset);
if(gepun==null) {
gepun=new Ftp.bmf<long, Ftp.bmd>(eednd);
}
object[] args=new object[] {
ryedk(),
remotePath,
localPath,
remoteOffset,
localOffset,
length,
rqalx(Rebex.IO.TransferAction.Uploading, remotePath, localPath)
};
return yrqjk<long, Ftp.bmd>(this, Ftp.bme.uqusn, gepun, state, args);
}
/// <summary>
/// Accepts both upload operation codes, because either a stream or a local-file Begin overload can
/// start the operation. It returns the qwril field of the Ftp.bmd result.
/// </summary>
internal long EndPutFileCore(System.IAsyncResult asyncResult) {
return((Ftp.bmd)mxaja(asyncResult, this, "PutFile", new System.Enum[] { Ftp.bme.uqusn, Ftp.bme.gxwgy })).qwril;
}
/// <summary>
/// Append builds the same layout as Put, but with a fixed remote offset of 0 and the literal FTP
/// APPE command in place of ryedk().
/// </summary>
internal System.IAsyncResult BeginAppendFileCore(System.IO.Stream sourceStream, string remotePath, System.AsyncCallback callback, object state) {
wccep(sourceStream, 0L);
fxdya(remotePath);
object[] args=new object[] {
"APPE",
remotePath,
sourceStream,
0L,
-1L,
hsrxj(Rebex.IO.TransferAction.Uploading, remotePath, sourceStream)
};
return rxspb(false, this, Ftp.bme.gxwgy, callback, state, args);
}
/// <summary>
/// This overload has no offset or length, so it checks the local path with wwojb instead of uktdo.
/// </summary>
internal System.IAsyncResult BeginAppendFileCore(string localPath, string remotePath, System.AsyncCallback callback, object state) {
wwojb(localPath);
fxdya(remotePath);
object[] args=new object[] {
"APPE",
remotePath,
localPath,
0L,
0L,
-1L,
rqalx(Rebex.IO.TransferAction.Uploading, remotePath, localPath)
};
return rxspb(false, this, Ftp.bme.uqusn, callback, state, args);
}
/// <summary>
/// Checks the caller's length against the stream with wccep and leaves the remote offset at 0.
/// </summary>
internal System.IAsyncResult BeginAppendFileCore(System.IO.Stream sourceStream, string remotePath, long length, System.AsyncCallback callback, object state) {
wccep(sourceStream, length);
fxdya(remotePath);
object[] args=new object[] {
"APPE",
remotePath,
sourceStream,
0L,
length,
hsrxj(Rebex.IO.TransferAction.Uploading, remotePath, sourceStream)
};
return rxspb(false, this, Ftp.bme.gxwgy, callback, state, args);
}
public System.Threading.Tasks.Task<long> AppendFileAsync(System.IO.Stream sourceStream, string remotePath, long length, object state=null) {
wccep(sourceStream, length);
fxdya(remotePath);
// kjzmg is created on the first call and reused afterwards for this overload only.
if(kjzmg==null) {
kjzmg=new Ftp.bmf<long, Ftp.bmd>(htoyx);
}
object[] args=new object[] {
"APPE",
remotePath,
sourceStream,
0L,
length,
hsrxj(Rebex.IO.TransferAction.Uploading, remotePath, sourceStream)
};
return yrqjk<long, Ftp.bmd>(this, Ftp.bme.gxwgy, kjzmg, state, args);
}
/// <summary>
/// The remote offset slot is always 0 for appends, while localOffset and length still select the
/// part of the local file to send.
/// </summary>
internal System.IAsyncResult BeginAppendFileCore(string localPath, string remotePath, long localOffset, long length, System.AsyncCallback callback, object state) {
uktdo(localPath, localOffset, length);
fxdya(remotePath);
object[] args=new object[] {
"APPE",
remotePath,
localPath,
0L,
localOffset,
length,
rqalx(Rebex.IO.TransferAction.Uploading, remotePath, localPath)
};
return rxspb(false, this, Ftp.bme.uqusn, callback, state, args);
}
public System.Threading.Tasks.Task<long> AppendFileAsync(string localPath, string remotePath, long localOffset, long length, object state=null) {
uktdo(localPath, localOffset, length);
fxdya(remotePath);
// yqmem caches the Ftp.bmf used by this overload.
if(yqmem==null) {
yqmem=new Ftp.bmf<long, Ftp.bmd>(iybrv);
}
object[] args=new object[] {
"APPE",
remotePath,
localPath,
0L,
localOffset,
length,
rqalx(Rebex.IO.TransferAction.Uploading, remotePath, localPath)
};
return yrqjk<long, Ftp.bmd>(this, Ftp.bme.uqusn, yqmem, state, args);
}
/// <summary>
/// Accepts the same two operation codes as EndPutFileCore and reads the same qwril field from the
/// Ftp.bmd result.
/// </summary>
internal long EndAppendFileCore(System.IAsyncResult asyncResult) {
return((Ftp.bmd)mxaja(asyncResult, this, "AppendFile", new System.Enum[] { Ftp.bme.uqusn, Ftp.bme.gxwgy })).qwril;
}
/// <summary>
/// Converts the checksum type through draralor.leokt.wvcqz before packing it, so the operation
/// receives the converted value and not the raw FtpChecksumType.
/// </summary>
internal System.IAsyncResult BeginGetRemoteChecksumCore(FtpChecksumType type, string remotePath, System.AsyncCallback callback, object state) {
draralor.leokt.nnnfx(type, "type");
fxdya(remotePath);
// Slots are checksum kind, path, offset 0, count -1 and true. GetChecksum uses the same layout and
// the same qpncu code.
object[] args=new object[] {
draralor.leokt.wvcqz(type),
remotePath,
0L,
-1L,
true
};
return rxspb(false, this, Ftp.bme.qpncu, callback, state, args);
}
public System.Threading.Tasks.Task<string> GetRemoteChecksumAsync(FtpChecksumType type, string remotePath, object state=null) {
draralor.leokt.nnnfx(type, "type");
fxdya(remotePath);
// The Ftp.bmf pairs string with Checksum, matching EndGetRemoteChecksumCore, which returns the
// Value property of the Checksum result.
if(qpwxx==null) {
qpwxx=new Ftp.bmf<string, Rebex.IO.Checksum>(fqkuc);
}
object[] args=new object[] {
draralor.leokt.wvcqz(type),
remotePath,
0L,
-1L,
true
};
return yrqjk<string, Rebex.IO.Checksum>(this, Ftp.bme.qpncu, qpwxx, state, args);
}
/// <summary>
/// A negative offset and a count below -1 are rejected. A count of -1 is allowed only with offset
/// 0, so offset 0 and count -1 passes, offset 10 and count -1 throws, and offset 10 and count 0
/// passes.
/// </summary>
internal System.IAsyncResult BeginGetRemoteChecksumCore(FtpChecksumType type, string remotePath, int offset, long count, System.AsyncCallback callback, object state) {
if(offset<0) {
throw draralor.zjdis.cpbwk("offset", offset, "Argument is out of range of valid values.");
}
if(count<-1L) {
throw draralor.zjdis.cpbwk("count", count, "Argument is out of range of valid values.");
}
if(offset>0&&count<0L) {
throw draralor.zjdis.cpbwk("count", count, "Argument is out of range of valid values.");
}
draralor.leokt.nnnfx(type, "type");
fxdya(remotePath);
// The int offset is widened to long, so the operation receives the same slot type as the
// long-offset GetChecksum overloads.
object[] args=new object[] {
draralor.leokt.wvcqz(type),
remotePath,
(long)offset,
count,
true
};
return rxspb(false, this, Ftp.bme.qpncu, callback, state, args);
}
public System.Threading.Tasks.Task<string> GetRemoteChecksumAsync(FtpChecksumType type, string remotePath, int offset, long count, object state=null) {
if(offset<0) {
throw draralor.zjdis.cpbwk("offset", offset, "Argument is out of range of valid values.");
}
if(count<-1L) {
throw draralor.zjdis.cpbwk("count", count, "Argument is out of range of valid values.");
}
if(offset>0&&count<0L) {
throw draralor.zjdis.cpbwk("count", count, "Argument is out of range of valid values.");
}
draralor.leokt.nnnfx(type, "type");
fxdya(remotePath);
if(smxro==null) {
smxro=new Ftp.bmf<string, Rebex.IO.Checksum>(ypnrj);
}
object[] args=new object[] {
draralor.leokt.wvcqz(type),
remotePath,
(long)offset,
count,
true
};
return yrqjk<string, Rebex.IO.Checksum>(this, Ftp.bme.qpncu, smxro, state, args);
}
/// <summary>
/// Returns only the string Value of the Checksum, while GetChecksum returns the whole Checksum
/// object.
/// </summary>
internal string EndGetRemoteChecksumCore(System.IAsyncResult asyncResult) {
return((Rebex.IO.Checksum)mxaja(asyncResult, this, "GetRemoteChecksum", new System.Enum[] { Ftp.bme.qpncu })).Value;
}
/// <summary>
/// Delegates with offset 0 and count -1, so it passes the range checks of the full overload.
/// </summary>
internal System.IAsyncResult BeginGetChecksumCore(string remotePath, Rebex.IO.ChecksumAlgorithm algorithm, System.AsyncCallback callback, object state) {
return BeginGetChecksumCore(remotePath, algorithm, 0L, -1L, callback, state);
}
public System.Threading.Tasks.Task<Rebex.IO.Checksum> GetChecksumAsync(string remotePath, Rebex.IO.ChecksumAlgorithm algorithm, object state=null) {
return GetChecksumAsync(remotePath, algorithm, 0L, -1L, state);
}
internal System.IAsyncResult BeginGetChecksumCore(string remotePath, Rebex.IO.ChecksumAlgorithm algorithm, long offset, long count, System.AsyncCallback callback, object state) {
if(offset<0L) {
throw draralor.zjdis.cpbwk("offset", offset, "Argument is out of range of valid values.");
}
if(count<-1L) {
throw draralor.zjdis.cpbwk("count", count, "Argument is out of range of valid values.");
}
if(offset>0L&&count<0L) {
throw draralor.zjdis.cpbwk("count", count, "Argument is out of range of valid values.");
}
fxdya(remotePath);
// The path is checked before the algorithm here, which is the reverse of the remote-checksum
// methods, so a bad path is reported first.
draralor.leokt.djbfm(algorithm, "algorithm");
object[] args=new object[] {
algorithm,
remotePath,
offset,
count,
true
};
return rxspb(false, this, Ftp.bme.qpncu, callback, state, args);
}
public System.Threading.Tasks.Task<Rebex.IO.Checksum> GetChecksumAsync(string remotePath, Rebex.IO.ChecksumAlgorithm algorithm, long offset, long count, object state=null) {
if(offset<0L) {
throw draralor.zjdis.cpbwk("offset", offset, "Argument is out of range of valid values.");
}
if(count<-1L) {
throw draralor.zjdis.cpbwk("count", count, "Argument is out of range of valid values.");
}
if(offset>0L&&count<0L) {
throw draralor.zjdis.cpbwk("count", count, "Argument is out of range of valid values.");
}
fxdya(remotePath);
draralor.leokt.djbfm(algorithm, "algorithm");
object[] args=new object[] {
algorithm,
remotePath,
offset,
count,
true
};
// Uses pnpve without a cached Ftp.bmf, because the Task result type is the same Checksum that the
// operation produces.
return pnpve<Rebex.IO.Checksum>(this, Ftp.bme.qpncu, state, args);
}
/// <summary>
/// Returns the Checksum directly, cast from the dispatcher's object result.
/// </summary>
internal Rebex.IO.Checksum EndGetChecksumCore(System.IAsyncResult asyncResult) {
return(Rebex.IO.Checksum)mxaja(asyncResult, this, "GetChecksum", new System.Enum[] { Ftp.bme.qpncu });
}
/// <summary>
/// This method is static and passes null in place of the session, so it needs no connection. The
/// raw FtpChecksumType is packed without the wvcqz conversion used for remote checksums.
/// </summary>
internal static System.IAsyncResult BeginCalculateLocalChecksumCore(FtpChecksumType type, string localPath, System.AsyncCallback callback, object state) {
uktdo(localPath, 0L, 0L);
draralor.leokt.nnnfx(type, "type");
// The offset slot holds a boxed int 0, while the length slot holds a long -1.
object[] args=new object[] {
type,
localPath,
0,
-1L
};
return rxspb(false, null, Ftp.bme.LocalFileChecksum, callback, state, args);
}
public static System.Threading.Tasks.Task<string> CalculateLocalChecksumAsync(FtpChecksumType type, string localPath, object state=null) {
uktdo(localPath, 0L, 0L);
draralor.leokt.nnnfx(type, "type");
object[] args=new object[] {
type,
localPath,
0,
-1L
};
return pnpve<string>(null, Ftp.bme.LocalFileChecksum, state, args);
}
/// <summary>
/// localOffset stays an int in its slot, and it is checked with length against the file through
/// uktdo first.
/// </summary>
internal static System.IAsyncResult BeginCalculateLocalChecksumCore(FtpChecksumType type, string localPath, int localOffset, long length, System.AsyncCallback callback, object state) {
uktdo(localPath, localOffset, length);
draralor.leokt.nnnfx(type, "type");
object[] args=new object[] {
type,
localPath,
localOffset,
length
};
return rxspb(false, null, Ftp.bme.LocalFileChecksum, callback, state, args);
}
public static System.Threading.Tasks.Task<string> CalculateLocalChecksumAsync(FtpChecksumType type, string localPath, int localOffset, long length, object state=null) {
uktdo(localPath, localOffset, length);
draralor.leokt.nnnfx(type, "type");
object[] args=new object[] {
type,
localPath,
localOffset,
length
};
return pnpve<string>(null, Ftp.bme.LocalFileChecksum, state, args);
}
/// <summary>
/// The stream variant packs three slots: type, stream and -1 as the length. There is no offset
/// slot, and the call uses the separate LocalStreamChecksum operation code.
/// </summary>
internal static System.IAsyncResult BeginCalculateLocalChecksumCore(FtpChecksumType type, System.IO.Stream sourceStream, System.AsyncCallback callback, object state) {
wccep(sourceStream, 0L);
draralor.leokt.nnnfx(type, "type");
object[] args=new object[] {
type,
sourceStream,
-1L
};
return rxspb(false, null, Ftp.bme.LocalStreamChecksum, callback, state, args);
}
}
}
