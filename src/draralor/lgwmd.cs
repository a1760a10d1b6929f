/*
 * Copies managed cryptographic parameters into unmanaged memory and builds the native structures
 * that point to them, so a pointer or handle can be passed to native calls. lgwmd keeps a nonce,
 * tag, associated data and an optional MAC context, rebuilds its native structure lazily on
 * GetPointer or conversion after kpmjc marks it stale, and reuses buffers that are already large
 * enough. jinkr turns one typed value into a native buffer, and qfwjv packs a list of jinkr into
 * one contiguous array plus a descriptor. slksf and abjsd allocate a hash-algorithm name, plus a
 * label for slksf, and a structure pointing at them. Each class owns what it allocates and frees
 * it in Dispose, so the pointers and handles it hands out are valid only until then.
 */
using System;
using System.Security;
using draralor;

namespace draralor
{
    /// <summary>
    /// Managed representation of structure <see cref="jnrsv.bfs" />.
    /// Holds reserved pointers to unmanaged memory
    /// </summary>
    [SecuritySafeCritical]
    internal sealed class lgwmd : IDisposable
    {
        /// <summary>
        /// Unmanaged copies of the nonce, associated data, MAC context and tag. CopyToUnmanaged
        /// allocates a new buffer for one of them only when the data outgrows the size recorded in
        /// info; otherwise the old buffer is reused.
        /// </summary>
        private jnrsv.bgc nonceHandle;

        private jnrsv.bgc authDataHandle;

        private jnrsv.bgc macContextHandle;

        private jnrsv.bgc tagHandle;

        // pointer to the native structure in unmanaged memory
        private jnrsv.bgc infoHandle;

        private bool disposed;

        /// <summary>
        /// Shared zero-length substitute for null associated data; its length of zero makes
        /// PrepareAuthData release authDataHandle instead of allocating.
        /// </summary>
        public static readonly byte[] EmptyData = new byte[0];

        private dzieq<byte> authTag;

        private byte[] associatedData;

        private byte[] nonce;

        /// <summary>
        /// Created with MaxAuthTagSize bytes on the first chained build and copied into
        /// macContextHandle on every later rebuild.
        /// </summary>
        private dzieq<byte> macContext;

        /// <summary>
        /// Set by kynyn and cleared by kpmjc; while it is false and MaxAuthTagSize is above zero,
        /// builds set flag 1 and keep a MAC context buffer.
        /// </summary>
        private bool chainingFinished;

        /// <summary>
        /// Managed copy of the native structure. Its length fields (zappt, edgvn, mgtal, lcwgo) are
        /// read by the Prepare methods as the sizes of the buffers currently allocated.
        /// </summary>
        private jnrsv.bfs info;

        /// <summary>
        /// True from kpmjc until the next GetPointer writes a fresh structure; while true the
        /// unmanaged structure is not read back.
        /// </summary>
        private bool infoChanged;

        private int maxAuthTagSize;

        /// <summary>
        /// Gets maximum size of the authentication tag.
        /// </summary>
        public int MaxAuthTagSize
        {
            get
            {
                return maxAuthTagSize;
            }
            private set
            {
                maxAuthTagSize = value;
            }
        }

        /// <summary>
        /// Gets the authentication tag.
        /// </summary>
        public dzieq<byte> AuthTag
        {
            get
            {
                ThrowIfDisposed();
                return authTag;
            }
        }

        /// <summary>
        /// Gets additional authentication data.
        /// </summary>
        public byte[] AssociatedData
        {
            get
            {
                ThrowIfDisposed();
                return associatedData;
            }
        }

        /// <summary>
        /// Gets initialization vector.
        /// </summary>
        public byte[] Nonce
        {
            get
            {
                ThrowIfDisposed();
                return nonce;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="lgwmd" /> class.
        /// </summary>
        public lgwmd()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="lgwmd" /> class.
        /// </summary>
        /// <param name="nonce">Initialization vector.</param>
        public lgwmd(byte[] nonce)
            : this(nonce, dzieq<byte>.pklaw, 0)
        {
        }

        /// <summary>
        /// Copies the authentication tag from unmanaged memory to <paramref name="destination" />.
        /// </summary>
        public void cpbjb(ref dzieq<byte> destination)
        {
            ThrowIfDisposed();
            // The native structure is only read back when it reflects the current parameters;
            // after kpmjc and before GetPointer the unmanaged copy is stale, so no tag can
            // be returned.
            if (!IsNativeInfoCurrent())
            {
                throw new InvalidOperationException("Auth tag not available.");
            }
            // The tag pointer and length come from the unmanaged structure, not from info, so the
            // copy uses the values held there at this moment; destination needs room for mgtal
            // bytes from its ymzvh offset.
            jnrsv.bfs nativeInfo = ReadInfo();
            CopyTag(nativeInfo, ref destination);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="lgwmd" /> class.
        /// </summary>
        /// <param name="nonce">Initialization vector.</param>
        /// <param name="authTag">The authenticated data tag.</param>
        /// <param name="maxAuthTagSize">Maximum size of the authenticated tag.</param>
        public lgwmd(byte[] nonce, dzieq<byte> authTag, int maxAuthTagSize)
            : this(nonce, authTag, maxAuthTagSize, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="lgwmd" /> class.
        /// </summary>
        /// <param name="nonce">Initialization vector.</param>
        /// <param name="authTag">The authenticated data tag.</param>
        /// <param name="maxAuthTagSize">Maximum size of the authentication tag.</param>
        /// <param name="associatedData">Additional authentication data.</param>
        public lgwmd(byte[] nonce, dzieq<byte> authTag, int maxAuthTagSize, byte[] associatedData)
        {
            // The structure buffer is allocated once, sized from the marshaled size of the default
            // info value, and reused for every rebuild; kpmjc never reallocates it.
            infoHandle = new jnrsv.bgc(System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf((object)info)));
            // Info starts with all length fields at zero, so the first BuildInfo allocates a fresh
            // buffer for every non-empty array.
            nonceHandle = (authDataHandle = (macContextHandle = (tagHandle = skbaf.bqnmn)));
            kpmjc(nonce, authTag, maxAuthTagSize, associatedData);
        }

        /// <summary>
        /// Clears the chain-calls flag so that the next operation completes the authentication tag.
        /// </summary>
        public void kynyn()
        {
            // A second call does nothing, so the flag bit is cleared at most once per kpmjc.
            if (chainingFinished)
            {
                return;
            }
            chainingFinished = true;
            // With a stale native structure only the managed copy is edited; the next BuildInfo
            // sets odxik from GetFlags anyway, which gives 0 now that chainingFinished is true.
            if (!IsNativeInfoCurrent())
            {
                info.odxik = info.odxik & -2;
                return;
            }
            // Patching the written structure in place leaves the unmanaged buffers, including the
            // MAC context, untouched; a full rebuild would copy the managed arrays over them.
            // Clearing bit 0 turns 1 into 0 and 3 into 2.
            jnrsv.bfs nativeInfo = ReadInfo();
            nativeInfo.odxik = nativeInfo.odxik & -2;
            WriteInfo(ref nativeInfo);
        }

        private void CopyTag(jnrsv.bfs nativeInfo, ref dzieq<byte> destination)
        {
            // Uses the Marshal.Copy overload from an IntPtr into a managed array: mgtal bytes go
            // into uwori starting at index ymzvh.
            System.Runtime.InteropServices.Marshal.Copy(nativeInfo.ticod, destination.uwori, destination.ymzvh, nativeInfo.mgtal);
        }

        private bool IsNativeInfoCurrent()
        {
            // After kpmjc the unmanaged structure still holds the previous parameters, so it
            // counts as not current.
            if (infoChanged)
            {
                return false;
            }
            if (infoHandle == null)
            {
                return false;
            }
            return !infoHandle.IsInvalid;
        }

        public IntPtr GetPointer()
        {
            ThrowIfDisposed();
            // Nothing changed since the last build, so the structure already written is returned
            // without copying anything again.
            if (!infoChanged)
            {
                return infoHandle.DangerousGetHandle();
            }
            // BuildInfo refreshes the buffers and info first; only then is the flag cleared and
            // the structure written, so a failure inside BuildInfo leaves infoChanged true.
            BuildInfo();
            infoChanged = false;
            return WriteInfo(ref info);
        }

        [SecuritySafeCritical]
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            // The structure buffer is released before the data buffers it points to; disposed is
            // set last, so a second Dispose returns at once.
            ReleaseInfoHandle();
            ReleaseBuffers();
            disposed = true;
        }

        /// <summary>
        /// Sets <paramref name="nonce" /> (<see cref="Nonce" />), <paramref name="authTag" /> (<see cref="AuthTag" />),
        ///             <paramref name="maxAuthTagSize" /> (<see cref="MaxAuthTagSize" />) and <paramref name="associatedData" /> (<see cref="AssociatedData" />).
        /// </summary>
        public void kpmjc(byte[] nonce, dzieq<byte> authTag, int maxAuthTagSize, byte[] associatedData)
        {
            ThrowIfDisposed();
            // Only null or exactly 12 bytes is accepted; 11 or 16 bytes throw before any field
            // changes.
            if (nonce != null && nonce.Length != 12)
            {
                throw new ArgumentException("AesGcmBcryptAlgorithm  - Nonce (IV) should have size 12 bytes.");
            }
            if (maxAuthTagSize < 0)
            {
                throw new ArgumentOutOfRangeException("maxAuthTagSize");
            }
            if (authTag.hgfpu)
            {
                throw new ArgumentNullException("authTag");
            }
            if (authTag.pgxxk == 0)
            {
                throw new ArgumentException("authTag");
            }
            // A null nonce becomes 12 zero bytes, so Nonce is never null after this call.
            byte[] array = nonce;
            if (nonce == null)
            {
                array = new byte[12];
            }
            this.nonce = array;
            this.authTag = authTag;
            byte[] array2 = associatedData;
            if (associatedData == null)
            {
                array2 = EmptyData;
            }
            this.associatedData = array2;
            disposed = false;
            MaxAuthTagSize = maxAuthTagSize;
            chainingFinished = false;
            // Marks the native structure as stale so the next GetPointer rebuilds it and
            // cpbjb refuses to read it until then.
            infoChanged = true;
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="lgwmd" /> to <see cref="T:System.IntPtr" />.
        /// </summary>
        /// <param name="managedInfo">The managed information.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator IntPtr(lgwmd managedInfo)
        {
            // Each conversion calls GetPointer, so the structure is rebuilt here when kpmjc
            // changed the parameters.
            if (managedInfo == null)
            {
                throw new ArgumentNullException("managedInfo");
            }
            return managedInfo.GetPointer();
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="lgwmd" /> to <see cref="jnrsv.bgc" />.
        /// </summary>
        /// <param name="managedInfo">The managed information.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator jnrsv.bgc(lgwmd managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException("managedInfo");
            }
            // GetPointer runs for its side effect of writing the structure; the returned handle is
            // the same object Dispose releases, so the caller does not own it.
            managedInfo.GetPointer();
            return managedInfo.infoHandle;
        }

        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        private IntPtr WriteInfo(ref jnrsv.bfs nativeInfo)
        {
            // Passes false so Marshal does not try to free anything referenced by the previous
            // contents; the buffers those pointers refer to belong to this object's handles.
            System.Runtime.InteropServices.Marshal.StructureToPtr((object)nativeInfo, infoHandle.DangerousGetHandle(), false);
            return infoHandle.DangerousGetHandle();
        }

        /// <summary>
        /// Copies the managed values to unmanaged memory and fills the native structure pointing to them.
        /// </summary>
        public jnrsv.bfs BuildInfo()
        {
            ThrowIfDisposed();
            // The Prepare steps must run before the info fields below are overwritten, because
            // they read the old lengths from info to decide whether a buffer can be reused.
            PrepareNonce();
            PrepareTag();
            PrepareAuthData();
            PrepareMacContext();
            // Set on each build to the marshaled size of the structure type.
            info.wlbaw = System.Runtime.InteropServices.Marshal.SizeOf(typeof(jnrsv.bfs));
            info.sjtwe = 1;
            info.cwgmx = nonceHandle.DangerousGetHandle();
            info.zappt = Nonce.Length;
            info.fpkgo = authDataHandle.DangerousGetHandle();
            info.edgvn = AssociatedData.Length;
            info.ticod = tagHandle.DangerousGetHandle();
            // The tag length comes from the tag's pgxxk count, which kpmjc requires to be
            // non-zero.
            info.mgtal = AuthTag.pgxxk;
            info.dbzqy = macContextHandle.DangerousGetHandle();
            // MaxAuthTagSize while a MAC context buffer exists, 0 after PrepareMacContext has
            // released it.
            info.lcwgo = GetMacContextSize();
            info.ywifg = 0;
            info.hbums = 0L;
            // Computed here from IsChaining, so a flag change made by kynyn on the managed copy is
            // carried into the rebuilt structure.
            info.odxik = GetFlags();
            return info;
        }

        private int GetMacContextSize()
        {
            // Follows PrepareMacContext: a valid handle means chaining is on and the buffer holds
            // MaxAuthTagSize bytes.
            if (!macContextHandle.IsInvalid)
            {
                return MaxAuthTagSize;
            }
            return 0;
        }

        private int GetFlags()
        {
            if (!IsChaining())
            {
                return 0;
            }
            return 1;
        }

        private jnrsv.bfs ReadInfo()
        {
            Type type = typeof(jnrsv.bfs);
            jnrsv.bfs result = (jnrsv.bfs)System.Runtime.InteropServices.Marshal.PtrToStructure(infoHandle.DangerousGetHandle(), type);
            return result;
        }

        private void PrepareMacContext()
        {
            if (IsChaining())
            {
                // The managed context array is created once and kept, so later rebuilds copy the
                // same array rather than a new zeroed one.
                if (macContext.hgfpu)
                {
                    macContext = (dzieq<byte>)new byte[MaxAuthTagSize];
                }
                // lcwgo still holds the previous context size here, e.g. 0 on the first chained
                // build, which forces an allocation of MaxAuthTagSize bytes.
                CopyToUnmanaged(macContext, info.lcwgo, ref macContextHandle);
                return;
            }
            // Without chaining no context is passed; the buffer is released and the handle reset
            // to skbaf.bqnmn, which GetMacContextSize then reports as size 0.
            ReleaseHandle(macContextHandle);
            macContextHandle = skbaf.bqnmn;
        }

        private bool IsChaining()
        {
            // For example, MaxAuthTagSize 16 before kynyn gives true, after kynyn false;
            // MaxAuthTagSize 0 gives false in both cases.
            return !chainingFinished && MaxAuthTagSize > 0;
        }

        private void PrepareAuthData()
        {
            CopyToUnmanaged((dzieq<byte>)AssociatedData, info.edgvn, ref authDataHandle);
        }

        private void PrepareTag()
        {
            CopyToUnmanaged(AuthTag, info.mgtal, ref tagHandle);
        }

        private void PrepareNonce()
        {
            CopyToUnmanaged((dzieq<byte>)Nonce, info.zappt, ref nonceHandle);
        }

        private void CopyToUnmanaged(dzieq<byte> data, int previousSize, ref jnrsv.bgc handle)
        {
            // Empty data gets no buffer: the old one is released and the handle reset, e.g. for
            // associated data set to EmptyData.
            if (data.pgxxk == 0)
            {
                ReleaseHandle(handle);
                handle = skbaf.bqnmn;
                return;
            }
            // A buffer is reallocated only when it is too small: a previous 12-byte nonce with a
            // new 12-byte nonce reuses the buffer, and an old 16-byte tag with a new 8-byte tag
            // reuses it and copies 8 bytes, while a previous size of 0 always allocates.
            if (previousSize < data.pgxxk)
            {
                ReleaseHandle(handle);
                handle = new jnrsv.bgc(System.Runtime.InteropServices.Marshal.AllocHGlobal(data.pgxxk));
            }
            // Copies pgxxk bytes of uwori, starting at index ymzvh, into the start of the
            // unmanaged buffer.
            System.Runtime.InteropServices.Marshal.Copy(data.uwori, data.ymzvh, handle.DangerousGetHandle(), data.pgxxk);
        }

        private static void ReleaseHandle(jnrsv.bgc handle)
        {
            // Null, invalid and already closed handles are skipped, so the release helpers can run
            // on handles never allocated or already freed.
            if (handle == null || handle.IsInvalid)
            {
                return;
            }
            if (!handle.IsClosed)
            {
                handle.Dispose();
            }
        }

        private void ReleaseBuffers()
        {
            ReleaseHandle(nonceHandle);
            ReleaseHandle(authDataHandle);
            ReleaseHandle(tagHandle);
            ReleaseHandle(macContextHandle);
        }

        private void ReleaseInfoHandle()
        {
            if (infoHandle == null)
            {
                return;
            }
            // Nulled after disposal so IsNativeInfoCurrent reports false from then on.
            infoHandle.Dispose();
            infoHandle = null;
        }
    }

    [SecuritySafeCritical]
    internal sealed class jinkr : IDisposable
    {
        /// <summary>
        /// Native buffer description, filled once by ToNative and cached; the data it points to is
        /// owned by dataHandle.
        /// </summary>
        private jnrsv.bfo buffer;

        private bool isBuilt;

        private bool disposed;

        private jnrsv.bgc dataHandle;

        private int dataSize;

        private readonly jnrsv.bfe bufferType;

        private readonly object value;

        public jnrsv.bfe BufferType
        {
            get
            {
                ThrowIfDisposed();
                return bufferType;
            }
        }

        public object Value
        {
            get
            {
                ThrowIfDisposed();
                return value;
            }
        }

        public jinkr(jnrsv.bfe bufferType, object value)
        {
            this.bufferType = bufferType;
            this.value = value;
            isBuilt = false;
            dataHandle = null;
            dataSize = 0;
            disposed = false;
        }

        internal jnrsv.bfo ToNative()
        {
            ThrowIfDisposed();
            if (isBuilt)
            {
                return buffer;
            }
            // Only the first call allocates; later calls return the cached buffer, so the data
            // pointer stays the same across conversions.
            buffer.huntg = BufferType;
            switch (BufferType)
            {
                case jnrsv.bfe.juuov:
                case jnrsv.bfe.zible:
                    // Any value is turned into text with ToString before it is copied to unmanaged
                    // memory.
                    SetString(Value.ToString());
                    break;
                case jnrsv.bfe.wkptm:
                case jnrsv.bfe.dswmj:
                case jnrsv.bfe.rewlr:
                case jnrsv.bfe.uuveo:
                case jnrsv.bfe.qmcfl:
                    {
                        // Value must be a byte[]; any other type gives null here and SetBytes then
                        // fails on its Length.
                        byte[] bytes = Value as byte[];
                        SetBytes(bytes);
                        break;
                    }
                case jnrsv.bfe.jrnxj:
                    // Unboxes Value, so it must be a boxed int; other numeric types throw
                    // InvalidCastException.
                    SetInt32((int)Value);
                    break;
                case jnrsv.bfe.meilu:
                // meilu and any unlisted type throw; buffer.huntg has already been set, but
                // isBuilt stays false.
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // The data pointer and size come from whichever setter ran in the switch.
            buffer.alfhw = dataHandle.DangerousGetHandle();
            buffer.jxhnu = dataSize;
            isBuilt = true;
            return buffer;
        }

        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(typeof(jinkr).FullName);
            }
        }

        private void SetInt32(int number)
        {
            // BitConverter uses the machine's byte order, giving a 4-byte buffer.
            SetBytes(BitConverter.GetBytes(number));
        }

        private void SetBytes(byte[] bytes)
        {
            // Allocates exactly the array length and copies the whole array into it.
            dataHandle = new jnrsv.bgc(System.Runtime.InteropServices.Marshal.AllocHGlobal(bytes.Length));
            System.Runtime.InteropServices.Marshal.Copy(bytes, 0, dataHandle.DangerousGetHandle(), bytes.Length);
            dataSize = bytes.Length;
        }

        private void SetString(string text)
        {
            dataHandle = new jnrsv.bgc(eibtm.fpxww(text));
            // Counts the UTF-16 bytes of the text plus two more, so "abc" gives 6 + 2 = 8.
            dataSize = System.Text.Encoding.Unicode.GetByteCount(text) + 2;
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="jinkr" /> to <see cref="jnrsv.bfo" />.
        /// </summary>
        /// <param name="managedBuffer">The managed buffer.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator jnrsv.bfo(jinkr managedBuffer)
        {
            // Each conversion returns the cached buffer after the first one, so converting
            // repeatedly does not allocate again.
            return managedBuffer.ToNative();
        }

        [SecuritySafeCritical]
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            // dataHandle exists only once ToNative has finished, so an unbuilt instance has
            // nothing to free.
            if (isBuilt)
            {
                dataHandle.Dispose();
            }
            disposed = true;
        }
    }

    /// <summary>
    /// Owns the array of native buffers passed to CNG and the jinkr instances inside it.
    /// </summary>
    [SecuritySafeCritical]
    internal sealed class qfwjv : IDisposable
    {
        /// <summary>
        /// Descriptor with count 0 and a zero pointer, returned for an empty buffer list so no
        /// unmanaged array is allocated.
        /// </summary>
        private static jnrsv.bfn emptyDesc;

        private bool isBuilt;

        private jnrsv.bfn desc;

        private readonly System.Collections.Generic.List<jinkr> buffers;

        private jnrsv.bgc buffersHandle;

        private bool disposed;

        public static jnrsv.bfn uchpj
        {
            get
            {
                return emptyDesc;
            }
        }

        static qfwjv()
        {
            jnrsv.bfn empty = default(jnrsv.bfn);
            empty.irjxk = 0;
            empty.fudik = IntPtr.Zero;
            emptyDesc = empty;
        }

        public qfwjv(System.Collections.Generic.IEnumerable<jinkr> buffers)
        {
            if (buffers == null)
            {
                throw new ArgumentNullException("buffers");
            }
            // The input is copied into a new list, so later changes to the caller's collection do
            // not affect the array; the jinkr objects themselves are shared.
            this.buffers = new System.Collections.Generic.List<jinkr>(buffers);
            disposed = false;
        }

        public qfwjv() : this(new jinkr[0])
        {
        }

        public jnrsv.bfn uneot()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(typeof(jinkr).FullName);
            }
            if (isBuilt)
            {
                return desc;
            }
            // tzrfm is set to 0 on the first build, before the empty check.
            desc.tzrfm = 0u;
            // An empty list is marked built and gets emptyDesc; later calls return desc, which
            // then also has a count of 0 and a zero pointer.
            if (buffers.Count == 0)
            {
                isBuilt = true;
                return emptyDesc;
            }
            desc.irjxk = buffers.Count;
            int bufferSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(jnrsv.bfo));
            // One block holds all native buffer structures back to back: 3 buffers of marshaled
            // size S take 3S bytes.
            buffersHandle = new jnrsv.bgc(System.Runtime.InteropServices.Marshal.AllocHGlobal(bufferSize * buffers.Count));
            IntPtr start = buffersHandle.DangerousGetHandle();
            desc.fudik = start;
            IntPtr position = start;
            foreach (jinkr current in buffers)
            {
                jnrsv.bfo nativeBuffer = current.ToNative();
                System.Runtime.InteropServices.Marshal.StructureToPtr((object)nativeBuffer, position, false);
                // Each structure goes at the next offset, so with size S they land at 0, S, 2S and
                // so on, matching the count in irjxk.
                position = new IntPtr(position.ToInt64() + bufferSize);
            }
            isBuilt = true;
            return desc;
        }

        [SecuritySafeCritical]
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            // The contained jinkr objects and the array are disposed only when the array was
            // built; an unbuilt instance leaves the jinkr objects to their other owners.
            if (isBuilt)
            {
                foreach (jinkr current in buffers)
                {
                    current.Dispose();
                }
                if (buffersHandle != null)
                {
                    buffersHandle.Dispose();
                }
            }
            disposed = true;
        }
    }

    [SecuritySafeCritical]
    internal sealed class slksf : IDisposable
    {
        private readonly Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithm;

        private readonly byte[] label;

        /// <summary>
        /// Holds the delegate returned by qsgsb.uuhsg for CreateInfo; GetInfo and CreatePointer
        /// both obtain the structure through it.
        /// </summary>
        private readonly Func<jnrsv.bfp> infoFactory;

        private readonly Func<System.IntPtr> pointerFactory;

        private bool disposed;

        private jnrsv.bgc algorithmIdHandle;

        private jnrsv.bgc labelHandle;

        private jnrsv.bgc infoHandle;

        public Rebex.Security.Cryptography.HashingAlgorithmId HashAlgorithm
        {
            get
            {
                ThrowIfDisposed();
                return hashAlgorithm;
            }
        }

        public byte[] Label
        {
            get
            {
                ThrowIfDisposed();
                return label;
            }
        }

        public slksf(Rebex.Security.Cryptography.HashingAlgorithmId hashingAlgorithm, byte[] label)
        {
            hashAlgorithm = hashingAlgorithm;
            byte[] array = label;
            if (label == null)
            {
                array = new byte[0];
            }
            this.label = array;
            // Each factory is wrapped with qsgsb.uuhsg right after creation, and only the wrapped
            // delegate is kept.
            infoFactory = new Func<jnrsv.bfp>(CreateInfo);
            infoFactory = qsgsb.uuhsg(infoFactory);
            pointerFactory = new Func<System.IntPtr>(CreatePointer);
            pointerFactory = qsgsb.uuhsg(pointerFactory);
            disposed = false;
        }

        private System.IntPtr CreatePointer()
        {
            // The structure comes through infoFactory, so building it also allocates the algorithm
            // name and label buffers it points to.
            jnrsv.bfp nativeInfo = infoFactory.Invoke();
            infoHandle = new jnrsv.bgc(System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf((object)nativeInfo)));
            System.Runtime.InteropServices.Marshal.StructureToPtr((object)nativeInfo, infoHandle.DangerousGetHandle(), false);
            return infoHandle.DangerousGetHandle();
        }

        public slksf(Rebex.Security.Cryptography.HashingAlgorithmId hashingAlgorithm) : this(hashingAlgorithm, new byte[0])
        {
        }

        [SecuritySafeCritical]
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            if (algorithmIdHandle != null)
            {
                algorithmIdHandle.Dispose();
            }
            if (labelHandle != null)
            {
                labelHandle.Dispose();
            }
            if (infoHandle != null)
            {
                infoHandle.Dispose();
            }
            disposed = true;
        }

        public jnrsv.bfp GetInfo()
        {
            ThrowIfDisposed();
            return infoFactory.Invoke();
        }

        public static implicit operator jnrsv.bfp(slksf managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException("managedInfo");
            }
            return managedInfo.GetInfo();
        }

        public static implicit operator System.IntPtr(slksf managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException("managedInfo");
            }
            return managedInfo.GetPointer();
        }

        public static implicit operator jnrsv.bgc(slksf managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException("managedInfo");
            }
            // GetPointer runs for its side effect of creating infoHandle; the returned handle
            // stays owned by this instance and is freed by its Dispose.
            managedInfo.GetPointer();
            return managedInfo.infoHandle;
        }

        public System.IntPtr GetPointer()
        {
            ThrowIfDisposed();
            return pointerFactory.Invoke();
        }

        private jnrsv.bfp CreateInfo()
        {
            // Both buffers are allocated before the structure is filled, because it stores their
            // pointers.
            AllocateAlgorithmId();
            AllocateLabel();
            jnrsv.bfp result = default(jnrsv.bfp);
            result.nmkjm = algorithmIdHandle.DangerousGetHandle();
            result.ghbba = labelHandle.DangerousGetHandle();
            // The label length is taken from the managed array; an empty label gives length 0 with
            // the zero pointer set by AllocateLabel.
            result.xhuxd = Label.Length;
            return result;
        }

        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        private void AllocateAlgorithmId()
        {
            // The algorithm name is the enum value's ToString text, passed to eibtm.fpxww, and the
            // resulting pointer is wrapped in a handle this instance disposes.
            algorithmIdHandle = new jnrsv.bgc(eibtm.fpxww(HashAlgorithm.ToString()));
        }

        private void AllocateLabel()
        {
            // An empty label gets a handle around a zero pointer instead of an allocation.
            if (Label.Length == 0)
            {
                labelHandle = new jnrsv.bgc(System.IntPtr.Zero);
                return;
            }
            labelHandle = new jnrsv.bgc(System.Runtime.InteropServices.Marshal.AllocHGlobal(Label.Length));
            System.Runtime.InteropServices.Marshal.Copy(Label, 0, labelHandle.DangerousGetHandle(), Label.Length);
        }
    }

    [SecuritySafeCritical]
    internal class abjsd : IDisposable
    {
        private readonly Rebex.Security.Certificates.SignatureHashAlgorithm hashAlgorithm;

        /// <summary>
        /// Holds the delegate returned by qsgsb.uuhsg for CreateInfo; GetInfo and CreatePointer
        /// both obtain the structure through it.
        /// </summary>
        private readonly Func<jnrsv.bfq> infoFactory;

        private readonly Func<System.IntPtr> pointerFactory;

        private bool disposed;

        private jnrsv.bgc algorithmIdHandle;

        private jnrsv.bgc infoHandle;

        public Rebex.Security.Certificates.SignatureHashAlgorithm HashAlgorithm
        {
            get
            {
                ThrowIfDisposed();
                return hashAlgorithm;
            }
        }

        public abjsd(Rebex.Security.Certificates.SignatureHashAlgorithm hashingAlgorithm)
        {
            hashAlgorithm = hashingAlgorithm;
            infoFactory = new Func<jnrsv.bfq>(CreateInfo);
            // As in slksf, each factory is wrapped with qsgsb.uuhsg and only the wrapped delegate
            // is kept.
            infoFactory = qsgsb.uuhsg(infoFactory);
            pointerFactory = new Func<System.IntPtr>(CreatePointer);
            pointerFactory = qsgsb.uuhsg(pointerFactory);
            disposed = false;
        }

        [SecuritySafeCritical]
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            if (algorithmIdHandle != null)
            {
                algorithmIdHandle.Dispose();
            }
            if (infoHandle != null)
            {
                infoHandle.Dispose();
            }
            disposed = true;
        }

        public jnrsv.bfq GetInfo()
        {
            ThrowIfDisposed();
            return infoFactory.Invoke();
        }

        public static implicit operator jnrsv.bfq(abjsd managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException("managedInfo");
            }
            return managedInfo.GetInfo();
        }

        public static implicit operator System.IntPtr(abjsd managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException("managedInfo");
            }
            return managedInfo.dasga();
        }

        public static implicit operator jnrsv.bgc(abjsd managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException("managedInfo");
            }
            // dasga runs first so infoHandle exists before it is returned.
            managedInfo.dasga();
            return managedInfo.infoHandle;
        }

        public System.IntPtr dasga()
        {
            ThrowIfDisposed();
            return pointerFactory.Invoke();
        }

        private jnrsv.bfq CreateInfo()
        {
            // The name buffer is allocated before the structure is filled, because nuvua stores
            // its pointer.
            AllocateAlgorithmId();
            jnrsv.bfq result = new jnrsv.bfq
            {
                nuvua = algorithmIdHandle.DangerousGetHandle()
            };
            return result;
        }

        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        private void AllocateAlgorithmId()
        {
            algorithmIdHandle = new jnrsv.bgc(eibtm.fpxww(HashAlgorithm.ToString()));
        }

        private System.IntPtr CreatePointer()
        {
            // The structure comes through infoFactory, so building it also allocates the algorithm
            // name buffer it points to, and both handles are later freed by Dispose.
            jnrsv.bfq nativeInfo = infoFactory.Invoke();
            infoHandle = new jnrsv.bgc(System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf((object)nativeInfo)));
            System.Runtime.InteropServices.Marshal.StructureToPtr((object)nativeInfo, infoHandle.DangerousGetHandle(), false);
            return infoHandle.DangerousGetHandle();
        }
    }
}
