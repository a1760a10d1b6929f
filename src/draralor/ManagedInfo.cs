/*
 * Packages a signature hash algorithm and a salt size for native code. CreateNativeInfoStruct
 * opens a hash handle through eibtm.fpxww using the algorithm's name, then fills a NativeInfo with
 * that handle and the salt size. CreateNativeInfoPointer copies that struct into unmanaged memory
 * held by the nativeInfo handle. Both factories are wrapped by qsgsb.uuhsg, and the implicit
 * conversions go through them. Dispose releases both handles.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Rebex.Security.Certificates;
using NativeInfo = jnrsv.bfr;
using NativeHandle = jnrsv.bgc;

namespace draralor {

[SecuritySafeCritical]
internal class ktzch :
	IDisposable
{
	#region Fields

	readonly SignatureHashAlgorithm hashingAlgorithm;
	readonly int saltSize;

	readonly Func<NativeInfo> nativeInfoFactoryStruct;
	readonly Func<IntPtr> nativeInfoFactoryPointer;

	bool isDisposed;

	NativeHandle hash;
	NativeHandle nativeInfo;

	#endregion

	#region Constructors

	public ktzch(SignatureHashAlgorithm hashingAlgorithm, int saltSize) {
		this.hashingAlgorithm = hashingAlgorithm;
		this.saltSize = saltSize;

		this.nativeInfoFactoryStruct =
			this.CreateNativeInfoStruct;
		this.nativeInfoFactoryStruct =
			qsgsb.uuhsg<NativeInfo>(this.nativeInfoFactoryStruct);
		this.nativeInfoFactoryPointer =
			this.CreateNativeInfoPointer;
		this.nativeInfoFactoryPointer =
			qsgsb.uuhsg<IntPtr>(this.nativeInfoFactoryPointer);
		this.isDisposed = false;
	}

	#endregion

	#region Properties

	public SignatureHashAlgorithm HashingAlgorithm {
		get {
			ThrowIfDisposed();
			return hashingAlgorithm;
		}
	}

	/// <summary>
	/// Unlike HashingAlgorithm, this getter still works after disposal.
	/// </summary>
	public int SaltSize {
		get { return saltSize; }
	}
	#endregion

	#region Methods

	#region Helper Methods
	[SecuritySafeCritical]
	public void Dispose() {
		// The loop body runs at most once. After that, isDisposed makes every later call do
		// nothing.
		while (isDisposed == false) {
			if (hash != null)
				hash.Dispose();
			if (nativeInfo != null)
				nativeInfo.Dispose();
			
			isDisposed = true;
			break;
		}
	}

	void ThrowIfDisposed() {
		if (isDisposed)
			throw new ObjectDisposedException(GetType().FullName);
	}

	void CreateFromThis() {
		// This reads the HashingAlgorithm property, so it throws ObjectDisposedException after
		// disposal.
		hash = new NativeHandle(eibtm.fpxww(
			HashingAlgorithm.ToString()));
	}
	#endregion

	public NativeInfo GetNativeInfoStruct() {
		ThrowIfDisposed();
		return nativeInfoFactoryStruct();
	}

	public static implicit operator NativeInfo(ktzch managedInfo) {
		if (managedInfo == null)
			throw new ArgumentNullException("managedInfo");
		return managedInfo.GetNativeInfoStruct();
	}

	#region Native Factory Methods
	public IntPtr tbwpa()
	{
		ThrowIfDisposed();
		return nativeInfoFactoryPointer();
	}

	public static implicit operator IntPtr(ktzch managedInfo)
	{
		if (managedInfo == null)
			throw new ArgumentNullException("managedInfo");
		return managedInfo.tbwpa();
	}

	public static implicit operator NativeHandle(ktzch managedInfo)
	{
		if (managedInfo == null)
			throw new ArgumentNullException("managedInfo");
		// This call is made only so that the nativeInfo handle gets filled in; its returned
		// pointer is ignored.
		managedInfo.tbwpa();
		return managedInfo.nativeInfo;
	}

	private NativeInfo CreateNativeInfoStruct() {
		CreateFromThis();
		return new NativeInfo {
			hijeo = hash.DangerousGetHandle(),
			ymyym = SaltSize
		};
	}

	IntPtr CreateNativeInfoPointer() {
		var value = nativeInfoFactoryStruct();

		// The block is sized from the marshalled layout of NativeInfo and is held by nativeInfo,
		// which Dispose releases.
		nativeInfo = new NativeHandle(Marshal.AllocHGlobal(Marshal.SizeOf(value)));
		// fDeleteOld is false because the block was just allocated and holds no earlier structure
		// to free.
		Marshal.StructureToPtr(value, nativeInfo.DangerousGetHandle(), false);
		return nativeInfo.DangerousGetHandle();
	}
	#endregion
	#endregion
}
}
