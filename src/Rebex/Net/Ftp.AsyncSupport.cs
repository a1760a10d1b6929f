/*
 * Runs the checksum of a local stream as an asynchronous operation, exposed both as a Task and as
 * a Begin/End pair. The same three values (type, stream and length) go to pnpve or rxspb tagged
 * with bme.CalculateLocalChecksum. EndCalculateLocalChecksum reads the result back through mxaja.
 * AsyncCompletion turns a finished IAsyncResult into the outcome of a TaskCompletionSource,
 * optionally passing the raw value through a bmf converter. The small static helpers at the end
 * have the bmf shape, taking a bmd or Checksum and returning its length or text.
 */
namespace Rebex.Net
{
    using System;
    using draralor;
    using System.IO;
    using System.Threading.Tasks;
    using Rebex.IO;

    public partial class Ftp : NetworkSession, IFtp, draralor.djfhz, IDisposable
    {
        public static Task<string> CalculateLocalChecksumAsync(FtpChecksumType type, Stream sourceStream, object state = null)
        {
            // This overload has no length, so wccep is given 0L while the argument array carries
            // -1L in the length slot, where the other overloads pass the caller's length to both.
            wccep(sourceStream, 0L);
            draralor.leokt.nnnfx(type, "type");
            // The argument array keeps a fixed order of type, stream, length, which is the same in
            // every overload.
            return pnpve<string>(null, bme.CalculateLocalChecksum, state, new object[3] { type, sourceStream, -1L });
        }

        /// <summary>
        /// This is the callback-based twin of the Task overloads. It builds the same array but
        /// hands it to rxspb with the caller's callback and state.
        /// </summary>
        internal static IAsyncResult BeginCalculateLocalChecksumCore(FtpChecksumType type, Stream sourceStream, long length, AsyncCallback callback, object state)
        {
            wccep(sourceStream, length);
            draralor.leokt.nnnfx(type, "type");
            return rxspb(false, null, bme.CalculateLocalChecksum, callback, state, new object[3] { type, sourceStream, length });
        }

        public static Task<string> CalculateLocalChecksumAsync(FtpChecksumType type, Stream sourceStream, long length, object state = null)
        {
            wccep(sourceStream, length);
            draralor.leokt.nnnfx(type, "type");
            return pnpve<string>(null, bme.CalculateLocalChecksum, state, new object[3] { type, sourceStream, length });
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static string EndCalculateLocalChecksum(IAsyncResult asyncResult)
        {
            // Both LocalChecksum and CalculateLocalChecksum are listed as kinds mxaja may receive.
            // The returned object is cast straight to string, so any other result type throws
            // InvalidCastException here.
            return (string)mxaja(asyncResult, null, "CalculateLocalChecksum", new Enum[2] { bme.LocalChecksum, bme.CalculateLocalChecksum });
        }

        private static Exception CreateOperationFailure(string message)
        {
            // Every failure built here carries the OperationFailure status, whatever the message.
            return new FtpException(message, FtpExceptionStatus.OperationFailure);
        }

        /// <summary>
        /// Pairs a server response with a length. yxehp is recomputed from Response by zslbn on
        /// each read rather than being stored.
        /// </summary>
        internal struct bmd
        {
            public FtpResponse Response;

            public long qwril;

            public string yxehp => draralor.oqkor.zslbn(Response);

            public bmd(FtpResponse response, long length)
            {
                this.Response = response;
                this.qwril = length;
            }
        }

        /// <summary>
        /// TResult is covariant, so a converter producing a derived type can be assigned where a
        /// base result type is expected.
        /// </summary>
        private delegate TResult bmf<out TResult, TSource>(TSource source);

        internal static readonly char[] ControlChars = new char[] { '\0', '\u0008', '\u0010', '\u0011', '\u0012', '\u0014', '\u0015', '\u0016', '\u0017', '\u0018', '\u0019' };

        /// <summary>
        /// Filled once when the type is initialized, by vcxwq.ytoun.
        /// </summary>
        private static readonly char[] ReservedChars = draralor.vcxwq.ytoun();

        /// <summary>
        /// The operations an asynchronous call runs; the order is the order of the cases in
        /// InvokeOperation, and the second group gives the same operations the names the
        /// obfuscated callers use.
        /// </summary>
        internal enum bme
        {
            GetDownloadStream,
            GetUploadStream,
            Connect,
            Disconnect,
            Secure,
            Site,
            CopyToAnotherServer,
            TransferFile,
            TransferStream,
            CreateDirectory,
            GetNameList,
            DeleteFile,
            KeepAlive,
            Rename,
            GetList,
            GetItems,
            QueryItems,
            GetFileToStream,
            PutFile,
            GetFiles,
            Download,
            PutFiles,
            Upload,
            GetFileLength,
            Login,
            ClearCommandChannel,
            SetFileDateTime,
            GetFileDateTime,
            FileExists,
            DirectoryExists,
            GetChecksum,
            ChangeDirectory,
            GetCurrentDirectory,
            ChangeDirectoryUp,
            GetSystemName,
            GetRawList,
            RemoveDirectory,
            DeleteItems,
            SendCommand,
            DeleteDirectory,
            ReadResponse,
            GetFileInfo,
            LocalChecksum,
            CalculateLocalChecksum,
            ryvyz,
            GetFileToPath,
            /// <summary>
            /// Each alias reuses an earlier member's value instead of taking the next number. For
            /// example, LocalFileChecksum equals LocalChecksum at 42, and the last distinct value
            /// is GetFileToPath at 45. Inserting a member in the first group renumbers everything
            /// after it, and the aliases follow.
            /// </summary>
            LocalFileChecksum = LocalChecksum,
            LocalStreamChecksum = CalculateLocalChecksum,
            qdhjp = GetUploadStream,
            bbxng = Login,
            cwfcr = GetSystemName,
            eixim = Site,
            fkact = ChangeDirectory,
            fntro = DeleteItems,
            gemvc = CreateDirectory,
            gxwgy = TransferStream,
            uqusn = TransferFile,
            heawq = RemoveDirectory,
            lxszf = FileExists,
            oyxsu = KeepAlive,
            ptjct = Download,
            qpncu = GetChecksum,
            tjkkq = GetFileDateTime,
            tvjcb = DirectoryExists,
            uavmk = SetFileDateTime,
            votwj = DeleteFile,
            vyrhy = GetCurrentDirectory,
            wkrgu = GetNameList,
            wttgd = SendCommand,
            xzrrx = GetFiles,
            zdhgs = GetFileLength,
            zesrc = ReadResponse,
        }

        private sealed class AsyncCompletion<TResult, TSource>
        {
            public TaskCompletionSource<TResult> Completion;

            /// <summary>
            /// When set, the task's exception is read after completion so a fault left unawaited
            /// counts as observed by the task runtime.
            /// </summary>
            public bool Observed;

            public Ftp Session;

            public bme Kind;

            /// <summary>
            /// When this is null, the raw result must already be a TResult.
            /// </summary>
            public bmf<TResult, TSource> Converter;

            public void OnCompleted(IAsyncResult asyncResult)
            {
                try
                {
                    Exception ex;
                    // byrnp reports failure through ex instead of throwing. Exceptions it does
                    // throw are caught by the handlers below.
                    object o = byrnp(asyncResult, Session, null, out ex, new Enum[1] { Kind });
                    if (ex == null)
                    {
                        TResult result;
                        if (Converter != null)
                        {
                            // A result of the wrong runtime type throws InvalidCastException here,
                            // and the outer catch turns that into a faulted task.
                            result = Converter((TSource)o);
                        }
                        else
                        {
                            result = (TResult)o;
                        }

                        // The Try methods are used so a second completion attempt is ignored
                        // rather than throwing.
                        Completion.TrySetResult(result);
                    }
                    else if (ex is OperationCanceledException)
                    {
                        // Cancellation is mapped to a canceled task, not a faulted one, whether it
                        // is returned in ex or thrown.
                        Completion.TrySetCanceled();
                    }
                    else
                    {
                        Completion.TrySetException(ex);
                    }
                }
                catch (OperationCanceledException)
                {
                    Completion.TrySetCanceled();
                }
                catch (Exception exception)
                {
                    Completion.TrySetException(exception);
                }

                if (Observed)
                {
                    _ = Completion.Task.Exception;
                }
            }
        }

        /// <summary>
        /// These six helpers and the four below all fit bmf: they take a bmd or a Checksum and
        /// return one field. That lets them serve as a Converter when the caller wants only the
        /// length or the text.
        /// </summary>
        private static long eednd(bmd response)
        {
            return response.qwril;
        }

        private static long htoyx(bmd response)
        {
            return response.qwril;
        }

        private static long iybrv(bmd response)
        {
            return response.qwril;
        }

        private static long pzeaf(bmd response)
        {
            return response.qwril;
        }

        private static long sdfsh(bmd response)
        {
            return response.qwril;
        }

        private static long wbrgl(bmd response)
        {
            return response.qwril;
        }

        private static string fyhks(bmd response)
        {
            return response.yxehp;
        }

        private static string gurjd(bmd response)
        {
            return response.yxehp;
        }

        private static string fqkuc(Checksum checksum)
        {
            return checksum.Value;
        }

        private static string ypnrj(Checksum checksum)
        {
            return checksum.Value;
        }
    }
}
