namespace Rebex.Net
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using Rebex.IO;

    public partial class Ftp : NetworkSession, IFtp, draralor.djfhz, IDisposable
    {
        public static Task<string> CalculateLocalChecksumAsync(FtpChecksumType type, Stream sourceStream, object state = null)
        {
            wccep(sourceStream, 0L);
            draralor.leokt.nnnfx(type, "type");
            // This overload passes -1 as the length, while validation above receives 0.
            return pnpve<string>(null, Operation.CalculateLocalChecksum, state, new object[3] { type, sourceStream, -1L });
        }

        internal static IAsyncResult BeginCalculateLocalChecksumCore(FtpChecksumType type, Stream sourceStream, long length, AsyncCallback callback, object state)
        {
            wccep(sourceStream, length);
            draralor.leokt.nnnfx(type, "type");
            return rxspb(false, null, Operation.CalculateLocalChecksum, callback, state, new object[3] { type, sourceStream, length });
        }

        public static Task<string> CalculateLocalChecksumAsync(FtpChecksumType type, Stream sourceStream, long length, object state = null)
        {
            wccep(sourceStream, length);
            draralor.leokt.nnnfx(type, "type");
            // The stream is checked before the checksum type, so stream or length errors are
            // reported first.
            return pnpve<string>(null, Operation.CalculateLocalChecksum, state, new object[3] { type, sourceStream, length });
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static string EndCalculateLocalChecksum(IAsyncResult asyncResult)
        {
            // Both operation kinds are accepted, so this method can end operations started under
            // either one.
            return (string)mxaja(asyncResult, null, "CalculateLocalChecksum", new Enum[2] { Operation.LocalChecksum, Operation.CalculateLocalChecksum });
        }

        private static Exception CreateOperationFailure(string message)
        {
            return new FtpException(message, FtpExceptionStatus.OperationFailure);
        }

        internal struct bmd
        {
            public FtpResponse Response;

            public long qwril;

            /// <summary>
            /// Computed from Response on every read and never stored, so it always reflects the
            /// current Response field.
            /// </summary>
            public string yxehp => draralor.oqkor.zslbn(Response);

            public bmd(FtpResponse response, long length)
            {
                this.Response = response;
                this.qwril = length;
            }
        }

        /// <summary>
        /// TResult is covariant, so a converter that yields a derived type can stand in for one
        /// that yields its base type.
        /// </summary>
        private delegate TResult bmf<out TResult, TSource>(TSource source);

        internal static readonly char[] ControlChars = new char[] { '\0', '\u0008', '\u0010', '\u0011', '\u0012', '\u0014', '\u0015', '\u0016', '\u0017', '\u0018', '\u0019' };

        private static readonly char[] ReservedChars = draralor.vcxwq.ytoun();

        private enum Operation
        {
            Operation00,
            Operation01,
            Operation02,
            Operation03,
            Operation04,
            Operation05,
            Operation06,
            Operation07,
            Operation08,
            Operation09,
            Operation10,
            Operation11,
            Operation12,
            Operation13,
            Operation14,
            Operation15,
            Operation16,
            Operation17,
            Operation18,
            Operation19,
            Operation20,
            Operation21,
            Operation22,
            Operation23,
            Operation24,
            Operation25,
            Operation26,
            Operation27,
            Operation28,
            Operation29,
            Operation30,
            Operation31,
            Operation32,
            Operation33,
            Operation34,
            Operation35,
            Operation36,
            Operation37,
            Operation38,
            Operation39,
            Operation40,
            Operation41,
            LocalChecksum,
            CalculateLocalChecksum
        }

        private sealed class AsyncCompletion<TResult, TSource>
        {
            public TaskCompletionSource<TResult> Completion;

            public bool Observed;

            public Ftp Session;

            public Operation Kind;

            public bmf<TResult, TSource> Converter;

            public void OnCompleted(IAsyncResult asyncResult)
            {
                try
                {
                    Exception ex;
                    object o = byrnp(asyncResult, Session, null, out ex, new Enum[1] { Kind });
                    if (ex == null)
                    {
                        TResult result;
                        // Without a converter, the raw result must already be a TResult, or the
                        // cast throws and the task faults.
                        if (Converter != null)
                        {
                            result = Converter((TSource)o);
                        }
                        else
                        {
                            result = (TResult)o;
                        }

                        // The TrySet methods return false instead of throwing if the task has
                        // already completed, so a repeated callback cannot throw here.
                        Completion.TrySetResult(result);
                    }
                    else if (ex is OperationCanceledException)
                    {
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
                    // Reading Task.Exception marks a fault as observed, so an unawaited failed
                    // task does not raise TaskScheduler.UnobservedTaskException when it is
                    // finalized.
                    _ = Completion.Task.Exception;
                }
            }
        }

        private static long GetLength1(bmd response)
        {
            return response.qwril;
        }

        private static long GetLength2(bmd response)
        {
            return response.qwril;
        }

        private static long GetLength3(bmd response)
        {
            return response.qwril;
        }

        private static long GetLength4(bmd response)
        {
            return response.qwril;
        }

        private static long GetLength5(bmd response)
        {
            return response.qwril;
        }

        private static long GetLength6(bmd response)
        {
            return response.qwril;
        }

        private static string GetChecksum1(bmd response)
        {
            return response.yxehp;
        }

        private static string GetChecksum2(bmd response)
        {
            return response.yxehp;
        }

        private static string GetChecksumValue1(Checksum checksum)
        {
            return checksum.Value;
        }

        private static string GetChecksumValue2(Checksum checksum)
        {
            return checksum.Value;
        }
    }
}
