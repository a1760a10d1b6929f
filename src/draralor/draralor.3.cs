/*
 * Extension methods add timeout and cancellation overloads to channel calls. Each overload wraps
 * the channel's own cfpiw or yvkux task, or a whole-buffer write loop, in izmys helpers that take
 * an int or TimeSpan timeout, a CancellationToken, or both. The OrAbort variants add a
 * continuation that disposes the channel when the wrapped task faulted with a TimeoutException as
 * its first inner exception. uojgv builds its inner eroju through a Lazy, on the first call that
 * needs it. PrebufferedChannel returns bytes it already holds before it reads from its inner
 * channel, and both classes forward their other members to that channel.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace draralor {

    internal static partial class vcaqz {
    
        /// <summary>
        /// Reads into data until it is full, calling cfpiw as many times as needed, because a
        /// single call may return fewer bytes than asked for.
        /// </summary>
        public static async Task ReadExactAsync(this hmevj channel, dzieq<byte> data) {
            // Counts down from the full length; the difference pgxxk - remaining is the number of
            // bytes already read.
            int remaining = data.pgxxk;
            while (remaining > 0)
            {
                // The argument to dxmwr is the count already read. With pgxxk of 10 and a first
                // read of 4, remaining drops to 6, so the second call passes 4.
                int read = await channel.cfpiw((ArraySegment<byte>)data.dxmwr(data.pgxxk - remaining)).ConfigureAwait(false);
                // A zero-byte read before data is full ends the loop with an exception. Bytes read
                // so far stay in data.
                if (read == 0)
                {
                    throw new System.IO.EndOfStreamException();
                }
                remaining -= read;
            }
        }
    
        /// <summary>
        /// An eoyir sends at once and holds nothing back, so there is nothing to flush.
        /// </summary>
        public static Task FlushAsync(this eoyir channel) {
            return hympc.gsqfc;
        }
    
        /// <summary>
        /// Forwards to the ArraySegment overload with CancellationToken.None, so this write can't
        /// be cancelled. The timeout overloads below build on it.
        /// </summary>
        public static Task WriteAllAsync(this eoyir channel, dzieq<byte> data) {
            return WriteAllAsync(channel, (ArraySegment<byte>)data, CancellationToken.None);
        }
    
        public static Task WriteAllAsync(this eoyir channel, dzieq<byte> data, int timeout) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            // The int timeout goes to izmys.mzxfg; the TimeSpan overload below uses izmys.xtrde
            // instead.
            return izmys.mzxfg(channel.WriteAllAsync(data), timeout);
        }
    
        public static Task WriteAllAsync(this eoyir channel, dzieq<byte> data, TimeSpan timeout) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.xtrde(channel.WriteAllAsync(data), timeout);
        }
    
        public static Task WriteAllAsync(this eoyir channel, ArraySegment<byte> data, CancellationToken cancellationToken) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            // A default ArraySegment has a null Array. It is rejected here, before any write
            // starts.
            if (data.Array == null)
            {
                throw new ArgumentException("Array cannot be null.", "data");
            }
            // WriteAllCoreAsync does the looping. ihwvq is also given the token, besides the
            // loop's own check between writes.
            return izmys.ihwvq(WriteAllCoreAsync(channel, (dzieq<byte>)data, cancellationToken), cancellationToken);
        }
    
        public static Task WriteAllAsync(this eoyir channel, dzieq<byte> data, TimeSpan timeout, CancellationToken cancellationToken) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            // Here the timeout wrap sits inside the cancellation wrap; the int overload below
            // nests them the same way.
            return izmys.ihwvq(izmys.xtrde(channel.WriteAllAsync((ArraySegment<byte>)data, cancellationToken), timeout), cancellationToken);
        }
    
        public static Task WriteAllAsync(this eoyir channel, dzieq<byte> data, int timeout, CancellationToken cancellationToken) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.ihwvq(izmys.mzxfg(channel.WriteAllAsync((ArraySegment<byte>)data, cancellationToken), timeout), cancellationToken);
        }
    
        public static Task WriteAllOrAbortAsync(this eoyir channel, ArraySegment<byte> data, int timeout, CancellationToken cancellationToken) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            // The write is wrapped for cancellation first, then for the timeout. oqyyh then runs
            // DisposeIfTimedOut on the result, so a timed-out write disposes the channel.
            return izmys.oqyyh(izmys.mzxfg(izmys.ihwvq(channel.WriteAllAsync(data, cancellationToken), cancellationToken), timeout), task => DisposeIfTimedOut(channel, task));
        }
    
        public static Task WriteAllOrAbortAsync(this eoyir channel, ArraySegment<byte> data, TimeSpan timeout, CancellationToken cancellationToken) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.oqyyh(izmys.xtrde(izmys.ihwvq(channel.WriteAllAsync(data, cancellationToken), cancellationToken), timeout), task => DisposeIfTimedOut(channel, task));
        }
    
        public static Task WriteAllOrAbortAsync(this eoyir channel, ArraySegment<byte> data, TimeSpan timeout) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.oqyyh(izmys.xtrde(channel.WriteAllAsync((dzieq<byte>)data), timeout), task => DisposeIfTimedOut(channel, task));
        }
    
        public static Task WriteAllOrAbortAsync(this eoyir channel, ArraySegment<byte> data, int timeout) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.oqyyh(izmys.mzxfg(channel.WriteAllAsync((dzieq<byte>)data), timeout), task => DisposeIfTimedOut(channel, task));
        }
    
        /// <summary>
        /// The ReadAsync overloads pass cfpiw's task through ihyjk (int) or kazno (TimeSpan) for
        /// the timeout, and through hjsvb for the token. When both apply, the token wrap is
        /// innermost. The channel itself is left open.
        /// </summary>
        public static Task<int> ReadAsync(this hmevj channel, ArraySegment<byte> data, int timeout) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.ihyjk<int>(channel.cfpiw(data), timeout);
        }
    
        public static Task<int> ReadAsync(this hmevj channel, ArraySegment<byte> data, TimeSpan timeout) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.kazno<int>(channel.cfpiw(data), timeout);
        }
    
        public static Task<int> ReadAsync(this hmevj channel, ArraySegment<byte> data, CancellationToken cancellationToken) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.hjsvb<int>(channel.cfpiw(data), cancellationToken);
        }
    
        public static Task<int> ReadAsync(this hmevj channel, ArraySegment<byte> data, int timeout, CancellationToken cancellationToken) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.ihyjk<int>(izmys.hjsvb<int>(channel.cfpiw(data), cancellationToken), timeout);
        }
    
        public static Task<int> ReadAsync(this hmevj channel, ArraySegment<byte> data, TimeSpan timeout, CancellationToken cancellationToken) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.kazno<int>(izmys.hjsvb<int>(channel.cfpiw(data), cancellationToken), timeout);
        }
    
        /// <summary>
        /// The WriteAsync overloads follow the ReadAsync pattern, but around a single yvkux call.
        /// The returned count may be less than buffer.Count; WriteAllAsync is the looping form.
        /// </summary>
        public static Task<int> WriteAsync(this eoyir channel, ArraySegment<byte> buffer, int timeout) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.ihyjk<int>(channel.yvkux(buffer), timeout);
        }
    
        public static Task<int> WriteAsync(this eoyir channel, ArraySegment<byte> buffer, TimeSpan timeout) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.kazno<int>(channel.yvkux(buffer), timeout);
        }
    
        public static Task<int> WriteAsync(this eoyir channel, ArraySegment<byte> buffer, CancellationToken cancellationToken) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.hjsvb<int>(channel.yvkux(buffer), cancellationToken);
        }
    
        public static Task<int> WriteAsync(this eoyir channel, ArraySegment<byte> buffer, TimeSpan timeout, CancellationToken cancellationToken) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.kazno<int>(izmys.hjsvb<int>(channel.yvkux(buffer), cancellationToken), timeout);
        }
    
        public static Task<int> WriteAsync(this eoyir channel, ArraySegment<byte> buffer, int timeout, CancellationToken cancellationToken) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.ihyjk<int>(izmys.hjsvb<int>(channel.yvkux(buffer), cancellationToken), timeout);
        }
    
        /// <summary>
        /// Like ReadAsync, but rppnw routes the outcome through GetResultOrDispose. The caller gets
        /// the byte count, and a timed-out read first disposes the channel.
        /// </summary>
        public static Task<int> ReadOrAbortAsync(this hmevj channel, ArraySegment<byte> buffer, int timeout, CancellationToken cancellationToken) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.rppnw<int, int>(izmys.ihyjk<int>(izmys.hjsvb<int>(channel.cfpiw(buffer), cancellationToken), timeout), task => GetResultOrDispose(channel, task));
        }
    
        public static Task<int> ReadOrAbortAsync(this hmevj channel, ArraySegment<byte> buffer, TimeSpan timeout, CancellationToken cancellationToken) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.rppnw<int, int>(izmys.kazno<int>(izmys.hjsvb<int>(channel.cfpiw(buffer), cancellationToken), timeout), task => GetResultOrDispose(channel, task));
        }
    
        public static Task<int> ReadOrAbortAsync(this hmevj channel, ArraySegment<byte> data, int timeout) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.rppnw<int, int>(izmys.ihyjk<int>(channel.cfpiw(data), timeout), task => GetResultOrDispose(channel, task));
        }
    
        public static Task<int> ReadOrAbortAsync(this hmevj channel, ArraySegment<byte> data, TimeSpan timeout) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.rppnw<int, int>(izmys.kazno<int>(channel.cfpiw(data), timeout), task => GetResultOrDispose(channel, task));
        }
    
        /// <summary>
        /// The write counterpart of ReadOrAbortAsync: one yvkux call, with the channel disposed
        /// when that call times out.
        /// </summary>
        public static Task<int> WriteOrAbortAsync(this eoyir channel, ArraySegment<byte> buffer, int timeout, CancellationToken cancellationToken) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.rppnw<int, int>(izmys.ihyjk<int>(izmys.hjsvb<int>(channel.yvkux(buffer), cancellationToken), timeout), task => GetResultOrDispose(channel, task));
        }
    
        public static Task<int> WriteOrAbortAsync(this eoyir channel, ArraySegment<byte> buffer, TimeSpan timeout, CancellationToken cancellationToken) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.rppnw<int, int>(izmys.kazno<int>(izmys.hjsvb<int>(channel.yvkux(buffer), cancellationToken), timeout), task => GetResultOrDispose(channel, task));
        }
    
        public static Task<int> WriteOrAbortAsync(this eoyir channel, ArraySegment<byte> buffer, TimeSpan timeout) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.rppnw<int, int>(izmys.kazno<int>(channel.yvkux(buffer), timeout), task => GetResultOrDispose(channel, task));
        }
    
        public static Task<int> WriteOrAbortAsync(this eoyir channel, ArraySegment<byte> buffer, int timeout) {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            return izmys.rppnw<int, int>(izmys.ihyjk<int>(channel.yvkux(buffer), timeout), task => GetResultOrDispose(channel, task));
        }
    
        /// <summary>
        /// Disposal runs before izmys.vqhcr, so it happens no matter how vqhcr treats the faulted
        /// task. task.Result on a faulted task throws an AggregateException, so only a completed
        /// read or write returns its count.
        /// </summary>
        private static int GetResultOrDispose(IDisposable disposable, Task<int> task) {
            if (IsTimedOut(task))
            {
                disposable.Dispose();
            }
            izmys.vqhcr(task);
            return task.Result;
        }
    
        /// <summary>
        /// Used by the WriteAllOrAbortAsync overloads, which have no result to pass on. The task's
        /// fault is not rethrown here.
        /// </summary>
        private static void DisposeIfTimedOut(IDisposable disposable, Task task) {
            if (IsTimedOut(task))
            {
                disposable.Dispose();
            }
        }
    
        /// <summary>
        /// Only the first inner exception is checked, so a TimeoutException in a later position
        /// returns false. Cancelled and completed tasks also return false.
        /// </summary>
        private static bool IsTimedOut(Task task) {
            if (task.IsFaulted)
            {
                AggregateException exception = task.Exception;
                if (((exception != null) ? exception.InnerExceptions : null) != null && task.Exception.InnerExceptions.Count > 0)
                {
                    return task.Exception.InnerExceptions[0] is TimeoutException;
                }
            }
            return false;
        }
    
        /// <summary>
        /// Writes until data.hgfpu is true, so a write that yvkux only partly takes is retried with
        /// the rest. The token is checked before each pass, so cancellation stops the loop between
        /// writes, not during one.
        /// </summary>
        private static async Task WriteAllCoreAsync(eoyir channel, dzieq<byte> data, CancellationToken cancellationToken) {
            while (!data.hgfpu)
            {
                cancellationToken.ThrowIfCancellationRequested();
                int written = await channel.yvkux((ArraySegment<byte>)data).ConfigureAwait(false);
                // dxmwr is given the count just written. If 10 bytes are pending and yvkux returns
                // 6, the next pass starts after those 6.
                data = data.dxmwr(written);
            }
        }
    }

    /// <summary>
    /// Wraps an eroju that does not exist until first needed. cfpiw, yvkux and EnsureCreated always
    /// build it, while Dispose and yviyf build it only when behavior has the nabbg flag. vuqgd
    /// never builds it.
    /// </summary>
    internal class uojgv : eroju, eoyir, hmevj, unnqi, IDisposable, dsoxq {
    
        public uojgv(Func<eroju> createChannelFunc)
            : this(createChannelFunc, mgqpo.ktigy) {
        }
    
        public uojgv(Func<eroju> createChannelFunc, mgqpo behavior) {
            if (createChannelFunc == null)
            {
                throw new ArgumentNullException("createChannelFunc");
            }
            // Lazy built from a Func uses ExecutionAndPublication by default, so createChannelFunc
            // runs at most once even under concurrent first access. An exception it throws is
            // cached and rethrown on later reads of Value.
            this.channel = new Lazy<eroju>(createChannelFunc);
            this.behavior = behavior;
        }
    
        public bool IsCreated {
            get {
                // Becomes true once anything reads channel.Value.
                return this.channel.IsValueCreated;
            }
        }
    
        public void Dispose() {
            // With the nabbg flag, disposing an uncreated channel first creates it, so
            // createChannelFunc runs just to be disposed. Without the flag, nothing happens.
            if (this.channel.IsValueCreated || this.CreatesOnClose())
            {
                this.channel.Value.Dispose();
            }
        }
    
        public Task yviyf() {
            if (this.channel.IsValueCreated || this.CreatesOnClose())
            {
                return this.channel.Value.yviyf();
            }
            // Reached only when the channel was never created and nabbg is clear; the inner yviyf
            // is not called.
            return hympc.lwjdz;
        }
    
        public Task<int> cfpiw(ArraySegment<byte> item)
        {
            return this.channel.Value.cfpiw(item);
        }
    
        public Task<int> yvkux(ArraySegment<byte> item)
        {
            return this.channel.Value.yvkux(item);
        }
    
        public Task vuqgd()
        {
            if (!this.channel.IsValueCreated)
            {
                // Skips creation; an uncreated channel returns hympc.gsqfc instead of being built
                // for this call.
                return hympc.gsqfc;
            }
            return this.channel.Value.vuqgd();
        }
    
        public void EnsureCreated()
        {
            // Reading Value forces createChannelFunc to run now instead of on the first read or
            // write.
            _ = this.channel.Value;
        }
    
        private bool CreatesOnClose() {
            // behavior is a flag set; only the nabbg bit is tested.
            return (this.behavior & mgqpo.nabbg) != 0;
        }
    
        private readonly mgqpo behavior;
    
        private readonly Lazy<eroju> channel;
    }

    /// <summary>
    /// Puts bytes already taken from a stream in front of the inner channel's reads. Reads hand out
    /// the held bytes first, then go straight to inner. Writes, disposal, vuqgd and yviyf pass
    /// through unchanged.
    /// </summary>
    internal class PrebufferedChannel : eroju, eoyir, hmevj, unnqi, IDisposable, dsoxq
    {
        public PrebufferedChannel(eroju inner, ArraySegment<byte> prebuffered)
        {
            this.inner = inner;
            this.prebuffered = prebuffered;
        }

        public void Dispose()
        {
            this.inner.Dispose();
        }

        public Task yviyf()
        {
            return this.inner.yviyf();
        }

        public Task<int> cfpiw(ArraySegment<byte> item)
        {
            if (this.prebuffered.Count > 0)
            {
                // A single read never mixes held bytes with inner bytes. With 10 held and a 4-byte
                // request, 4 are copied and 6 stay. A following 8-byte request gets only those 6,
                // and inner is not called until the held bytes run out.
                int num = Math.Min(this.prebuffered.Count, item.Count);
                Array.Copy(this.prebuffered.Array, this.prebuffered.Offset, item.Array, item.Offset, num);
                // Advances the segment past the copied bytes; once Count reaches zero, every later
                // read goes to inner.
                this.prebuffered = new ArraySegment<byte>(this.prebuffered.Array, this.prebuffered.Offset + num, this.prebuffered.Count - num);
                return hympc.pmnhe<int>(num);
            }
            return this.inner.cfpiw(item);
        }

        public Task<int> yvkux(ArraySegment<byte> item)
        {
            return this.inner.yvkux(item);
        }

        public Task vuqgd()
        {
            return this.inner.vuqgd();
        }

        private readonly eroju inner;

        /// <summary>
        /// Not readonly, because each read that uses it moves its Offset forward and shrinks its
        /// Count.
        /// </summary>
        private ArraySegment<byte> prebuffered;
    }
}
