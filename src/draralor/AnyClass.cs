/*
 * Models protocol extensions as a 16-bit type code plus a body that starts with a ushort length,
 * and converts them between bytes and typed struct values. vdxbb holds either received bytes or a
 * writer delegate. gqpmt picks the typed hntcv<T> wrapper and parser for a type code, and hntcv<T>
 * yields T either by running that parser or by returning the value it was built from. Each struct
 * (jexme, vkurk, lkegs, with lbqgu entries) pairs a Deserialize that reads the body with a
 * conversion whose writer emits the same layout. ywdow groups extensions for lookup by type and
 * total encoded size.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Text;
namespace draralor
    {
    /// <summary>
    /// initialized (zywfc) stays false for default(jexme), which lets Equals tell a default value
    /// from one built with a null size.
    /// </summary>
    struct jexme:IEquatable<jexme>
        {
        /// <summary>
        /// Only type hvxvq.dwfed is accepted. The body from cnvrn holds a ushort length, then a
        /// uint only when that length is nonzero, so a zero length yields a null size. Afterwards
        /// xawuw.lbnql must accept the reader or iqeyd is thrown.
        /// </summary>
        private static jexme Deserialize(vdxbb extension)
            {
            if(extension.fhyzd!=hvxvq.dwfed)
                throw new InvalidCastException();
            using(var reader=uduht.uonkx.zgjxp(extension.cnvrn))
                {
                ushort length=reader.wiroe();
                uint?maxSize=(length!=0)?(uint?)reader.gperx():null;
                if(!xawuw.lbnql(reader))
                    throw new iqeyd("Invalid raw (byte[]) data for extension.");
                return new jexme(maxSize);
                }
            }
        /// <summary>
        /// Worked sizes: size 1024 gives length 4, a writer body of 2+4 bytes, and gpnji() of the
        /// result 4+4=8; a null size gives length 0 and gpnji() 4.
        /// </summary>
        public vdxbb itryf()
            {
            // A default jexme is passed to ywjvt.yavjm before any encoding.
            if(!zywfc)
                ywjvt.yavjm<jexme>();
            // Lambdas inside a struct cannot capture this, so the values the writer needs are
            // copied into locals first.
            uint?maxSize=kcaav;
            bool?hasMaxSize=maxSize!=null;
            ushort length=(ushort)(hasMaxSize==true?4:0);
            // This hntcv constructor keeps this value, so jyfjm/ubcwz returns it without parsing
            // bytes.
            return new hntcv<jexme>(hvxvq.dwfed,this,(writer)=>
                {
                writer.wmfah(length);
                if(hasMaxSize==true)
                    writer.qjjgl(maxSize.Value);
				},length);
			}
        public static implicit operator vdxbb(jexme earlyDataIndication)
            {
            return earlyDataIndication.itryf();
            }
        public static explicit operator jexme(vdxbb extension)
            {
            return Deserialize(extension);
            }
        public jexme(uint?maxEarlyDataSize)
            {
            // Assigning default first lets the constructor set just two fields; initialized
            // becomes true even when the size is null.
            this=default(jexme);
            this.maxEarlyDataSizeValue=maxEarlyDataSize;
            this.initialized=true;
            }
        public bool Equals(jexme other)
            {
            return zywfc==other.zywfc&&kcaav==other.kcaav;
            }
        public override bool Equals(object obj)
            {
            if(ReferenceEquals(null,obj))
                return false;
            return obj is jexme&&Equals((jexme)obj);
            }
        public override int GetHashCode()
            {
            return zywfc.GetHashCode()*397^kcaav.GetHashCode();
            }
        [global::Rebex.Utils.ReadOnlyField]
        static Func<vdxbb,jexme>deserializeFunc=Deserialize;
        [global::Rebex.Utils.ReadOnlyField]
        bool initialized;
        [global::Rebex.Utils.ReadOnlyField]
        uint?maxEarlyDataSizeValue;
        public bool zywfc
            {
            get
                {
                return initialized;
				}
            }
        public uint?kcaav
            {
            get
                {
                return maxEarlyDataSizeValue;
				}
            }
        public static Func<vdxbb,jexme>vvrai
            {
            get
                {
                return deserializeFunc;
				}
            }
        }
	/// <summary>
	/// One extension, built either from received bytes (rawData kept, the writer copies them out)
	/// or from a writer delegate that produces the body on demand. tlsLength is the full encoded
	/// size including the 2-byte type code.
	/// </summary>
	internal abstract class vdxbb:IEquatable<vdxbb>
		{
		const string CastErrorMessage="Could not return TExtension.";
		/// <summary>
		/// Each case attaches the matching struct's static parser delegate to the bytes; unlisted
		/// codes fall back to phbmp.
		/// </summary>
		public static vdxbb gqpmt(hvxvq extensionType,dzieq<byte>extensionData,wiesh handshakeType)
			{
			switch (extensionType)
				{
				case hvxvq.kdmfx:
					return new hntcv<pdkac>(extensionType,extensionData,handshakeType,pdkac.wswxt);
				case hvxvq.frzke:
					return new hntcv<yjmqx>(extensionType,extensionData,handshakeType,yjmqx.yldxt);
				case hvxvq.oueed:
					return new hntcv<gtned>(extensionType,extensionData,handshakeType,gtned.ypfdl);
				case hvxvq.dwfed:
					return new hntcv<jexme>(extensionType,extensionData,handshakeType,jexme.vvrai);
				// One type code maps to three layouts. With handshake eprpw the body is a share
				// list (vkurk). Otherwise size decides: an lkegs body is exactly 4 bytes (2-byte
				// length plus 2-byte group), so anything longer goes to gynnq and 4 or fewer to
				// lkegs.
				case hvxvq.mnadf:
					if(handshakeType==wiesh.eprpw)
						return new hntcv<vkurk>(extensionType,extensionData,handshakeType,vkurk.zgsjk);
					if(extensionData.pgxxk>4)
						return new hntcv<gynnq>(extensionType,extensionData,handshakeType,gynnq.gyevf);
					return new hntcv<lkegs>(extensionType,extensionData,handshakeType,lkegs.cvwtq);
				case hvxvq.utfij:
					return new hntcv<xcyjm>(extensionType,extensionData,handshakeType,xcyjm.nsclk);
				case hvxvq.hxknf:
					return new hntcv<rlhzq>(extensionType,extensionData,handshakeType,rlhzq.iivoa);
				case hvxvq.cnyjs:
					return new hntcv<ciipq>(extensionType,extensionData,handshakeType,ciipq.nsler);
				case hvxvq.aocdu:
					return new hntcv<ynfek>(extensionType,extensionData,handshakeType,ynfek.omrdy);
				case hvxvq.kokob:
					return new hntcv<lzigc>(extensionType,extensionData,handshakeType,lzigc.qvrbm);
				case hvxvq.fwdut:
					return new hntcv<wldjl>(extensionType,extensionData,handshakeType,wldjl.qwkaj);
				case hvxvq.qgalo:
					return new hntcv<pjvwk>(extensionType,extensionData,handshakeType,pjvwk.zhwwp);
				default:
					return new hntcv<phbmp>(extensionType,extensionData,handshakeType,phbmp.zeowu);
				}
			}
		/// <summary>
		/// The stored bytes already begin with their length field, so the size is 2 for the type
		/// code plus pgxxk of the data; the writer just copies them.
		/// </summary>
		protected vdxbb(hvxvq extensionType,dzieq<byte>extensionData,wiesh handshakeType)
			{
			{
			dzieq<byte>data=extensionData;
			gtnng=stream=>fmuzo.nuitk(stream,data);
			}
			typeValue=extensionType;
			rawData=extensionData;
			handshake=handshakeType;
			tlsLength=(ushort)(2+extensionData.pgxxk);
		    }
		/// <summary>
		/// Same as the constructor below, then replaces its default handshake fbulr with the given
		/// one.
		/// </summary>
		protected vdxbb(hvxvq extensionType,Action<estfw>writeDataWithoutTypeFunc,wiesh handshakeType,ushort extensionTlsLength):this(extensionType,writeDataWithoutTypeFunc,extensionTlsLength)
			{
			handshake=handshakeType;
			}
		/// <summary>
		/// extensionTlsLength counts the body after the length field, so 4 adds the type code and
		/// the length field. Example: a 2-byte body gives tlsLength 6.
		/// </summary>
		protected vdxbb(hvxvq extensionType,Action<estfw>writeDataWithoutTypeFunc,ushort extensionTlsLength)
			{
			if(writeDataWithoutTypeFunc==null)
                throw new ArgumentNullException("writeDataWithoutTypeFunc");
			typeValue=extensionType;
			gtnng=writeDataWithoutTypeFunc;
			tlsLength=(ushort)(4+extensionTlsLength);
			handshake=wiesh.fbulr;
		    }
		[global::Rebex.Utils.ReadOnlyField]
		ushort tlsLength;
		[global::Rebex.Utils.ReadOnlyField]
		dzieq<byte>rawData;
		[global::Rebex.Utils.ReadOnlyField]
		hvxvq typeValue;
		[global::Rebex.Utils.ReadOnlyField]
		wiesh handshake;
		/// <summary>
		/// Set only in the constructors, through gtnng's private setter.
		/// </summary>
		Action<estfw>writeFunc;
		public hvxvq fhyzd
			{
			get
				{
				return typeValue;
				}
			}
		public bool cbuaz
		    {
		    get
		        {
		        return lokxk.nzpaw(typeValue);
		        }
		    }
		/// <summary>
		/// Returns the body from the length field onward, without the type code. When rawData.hgfpu
		/// holds, the writer runs into a fresh estfw and its contents are returned, so every such
		/// call serializes again.
		/// </summary>
		public dzieq<byte>cnvrn
		    {
		    get
		        {
				if(rawData.hgfpu)
					{
					var stream=new estfw();
					gtnng(stream);
					return (dzieq<byte>)stream.mtbyb();
					}
		        return rawData;
		        }
		    }
		public Action<estfw>gtnng
		    {
		    get
		        {
		        return writeFunc;
		        }
		    private set
		        {
		        writeFunc=value;
		        }
		    }
		public ushort gpnji()
			{
			return tlsLength;
			}
		public wiesh flena
			{
			get
				{
				return handshake;
				}
			}
		/// <summary>
		/// Type code first via nutdf, then the writer's body; this is the order gpnji counts.
		/// </summary>
		public void sqqwd(estfw packetStream)
			{
			if(packetStream==null)
				throw new ArgumentNullException("packetStream");
			nutdf(packetStream);
			gtnng(packetStream);
			}
		public void nutdf(estfw stream)
			{
			stream.wmfah((ushort)typeValue);
			}
		/// <summary>
		/// When rawData.hgfpu holds, returns a new bytes-backed instance built through gqpmt;
		/// otherwise returns this same instance.
		/// </summary>
		public vdxbb shddm()
			{
			if(rawData.hgfpu)
				{
				var stream=new estfw();
				gtnng(stream);
				// gqpmt is called with the serialized bytes, so the copy parses them as if received.
				var data=(dzieq<byte>)stream.mtbyb();
				var copy=gqpmt(typeValue,data,handshake);
				copy.rawData=data;
				return copy;
				}
			return this;
			}
		/// <summary>
		/// Only the type code and rawData are compared; the writer delegate and handshake are not.
		/// </summary>
		public bool Equals(vdxbb other)
			{
			return fhyzd==other.fhyzd&&rawData.Equals(other.rawData);
			}
		/// <summary>
		/// Succeeds only when this instance is an hntcv of exactly TExtension, as made by gqpmt or
		/// a struct's conversion; any other shape throws InvalidOperationException.
		/// </summary>
		public TExtension jyfjm<TExtension>()where TExtension:struct
			{
			var typed=this as hntcv<TExtension>;
			if(typed==null)
				throw new InvalidOperationException(CastErrorMessage);
			return typed.ubcwz();
			}
		public override bool Equals(object obj)
			{
			if(ReferenceEquals(null,obj))
				return false;
			var other=obj as vdxbb;
			return other!=null&&Equals(other);
			}
		public override int GetHashCode()
			{
			var hash=rawData.GetHashCode();
			hash=hash*397^(ushort)fhyzd;
			return hash;
			}
		public override string ToString()
			{
			// The reported size comes from cnvrn, which may run the writer.
			return licmh.cubxy("{0}: data=byte[{1}]",lokxk.bkkqu(fhyzd),cnvrn.pgxxk);
			}
		}
	/// <summary>
	/// Adds the delegate that turns this extension into its T0 value.
	/// </summary>
	internal class hntcv<T0>:vdxbb where T0:struct
		{
		/// <summary>
		/// Bytes form: the parser is wrapped by qsgsb.dfnof and invoked by ubcwz with this
		/// instance.
		/// </summary>
		public hntcv(hvxvq extensionType,dzieq<byte>extensionData,wiesh handshakeType,Func<vdxbb,T0>deserializeTypedExtension):base(extensionType,extensionData,handshakeType)
			{
			if(deserializeTypedExtension==null)
				throw new ArgumentNullException("deserializeTypedExtension");
			deserialize=qsgsb.dfnof<T0,vdxbb>(deserializeTypedExtension);
		    }
		/// <summary>
		/// Value form: deserialize ignores its argument and returns the captured value.
		/// </summary>
		public hntcv(hvxvq extensionType,T0 extension,Action<estfw>writeDataWithoutTypeFunc,wiesh handshakeType,ushort extensionTlsLength):base(extensionType,writeDataWithoutTypeFunc,handshakeType,extensionTlsLength)
			{
			{
			deserialize=source=>extension;
			}
		    }
		public hntcv(hvxvq extensionType,T0 extension,Action<estfw>writeDataWithoutTypeFunc,ushort extensionTlsLength):base(extensionType,writeDataWithoutTypeFunc,extensionTlsLength)
			{
			{
			deserialize=source=>extension;
			}
		    }
		public T0 ubcwz()
			{
			return deserialize(this);
			}
		readonly Func<vdxbb,T0>deserialize;
		}
	/// <summary>
	/// Extension list with lookup by type and total length, both reached through delegates built
	/// from qsgsb helpers.
	/// </summary>
	class ywdow:dnbcv
		{
		public ywdow(dzieq<vdxbb>extensions)
			{
			extensionList=extensions;
			findByType=qsgsb.dfnof<IEnumerable<vdxbb>,hvxvq>(nkuon);
			totalLength=qsgsb.uuhsg(ComputeLength);
			}
		public dzieq<vdxbb> pypko
			{
			get
				{
				return extensionList;
				}
			}
		/// <summary>
		/// Returns the shared empty instance when the list's hgfpu holds, otherwise wraps the list.
		/// </summary>
		public static dnbcv mwuzf(dzieq<vdxbb>extensions)
			{
			return extensions.hgfpu?whkoa:new ywdow(extensions);
			}
		public static dnbcv whkoa
			{
			get
			    {
			    return empty;
			    }
			}
		public IEnumerable<vdxbb>rixbd(hvxvq type)
			{
			return findByType(type);
			}
		/// <summary>
		/// Sum of every extension's gpnji(), i.e. full encoded sizes; sizes 8 and 6 give 14.
		/// </summary>
		public int pzont()
			{
			return totalLength();
			}
		public bool lhcvv(hvxvq type)
			{
			return rixbd(type).Any();
			}
		/// <summary>
		/// Exact type match, materialized as an array; several extensions of one type are all
		/// returned in list order.
		/// </summary>
		public IEnumerable<vdxbb>nkuon(hvxvq type)
			{
			return extensionList.Where(extension=>extension.fhyzd==type).ToArray();
			}
		private int ComputeLength()
			{
			return extensionList.dalss(0,(sum,extension)=>sum+extension.gpnji());
			}
		/// <summary>
		/// Fixed results for no extensions: empty list, no matches, length 0.
		/// </summary>
		private class EmptyExtensions:dnbcv
			{
			public dzieq<vdxbb> pypko
				{
				get
					{
					return dzieq<vdxbb>.pklaw;
					}
				}
			public IEnumerable<vdxbb>rixbd(hvxvq type)
				{
				return Enumerable.Empty<vdxbb>();
				}
			public int pzont()
				{
				return 0;
				}
			public bool lhcvv(hvxvq type)
				{
				return false;
				}
			}
		static dnbcv empty=new EmptyExtensions();
		[global::Rebex.Utils.ReadOnlyField]
		dzieq<vdxbb> extensionList;
		readonly Func<hvxvq,IEnumerable<vdxbb>>findByType;
		readonly Func<int>totalLength;
		}
	/// <summary>
	/// Body holds an outer length, an inner list length, then lbqgu entries.
	/// </summary>
	struct vkurk:IEquatable<vkurk>
		{
		/// <summary>
		/// An outer length below 2 is rejected because the inner ushort list length must follow it;
		/// the reader must then pass xawuw.lbnql.
		/// </summary>
		private static vkurk Deserialize(vdxbb extension)
			{
			if(extension.fhyzd!=hvxvq.mnadf)
				throw new InvalidCastException();
			using(var reader=uduht.uonkx.zgjxp(extension.cnvrn))
				{
				ushort length=reader.wiroe();
				if(length<2)
					throw new iqeyd("Invalid raw (byte[]) data for extension.");
				dzieq<lbqgu>shares=ReadShares(reader);
				if(!xawuw.lbnql(reader))
					throw new iqeyd("Invalid raw (byte[]) data for extension.");
				return new vkurk(shares);
				}
			}
		/// <summary>
		/// Outer length is the sum of fkgxk() plus 2, inner length is outer minus 2. Example: one
		/// share with a 32-byte key gives fkgxk 36, outer 38, inner 36, and gpnji() 42.
		/// </summary>
		public vdxbb vkboj()
			{
			if(!aynfv)
				ywjvt.yavjm<vkurk>();
			var shares=vzoso;
			ushort length=(ushort)(shares.dalss(0,(sum,share)=>sum+share.fkgxk())+2);
			return new hntcv<vkurk>(hvxvq.mnadf,this,writer=>
				{
				writer.wmfah(length);
				writer.wmfah((ushort)(length-2));
				shares.ftian(share=>share.wpdmk(writer));
				},length);
			}
		public static implicit operator vdxbb(vkurk keyShareClientHelloExtension)
			{
			return keyShareClientHelloExtension.vkboj();
			}
		public static explicit operator vkurk(vdxbb extension)
			{
			return Deserialize(extension);
			}
		/// <summary>
		/// A zero list length yields pklaw without reading further; otherwise xawuw.xrbcd reads
		/// entries with readShareFunc and that length.
		/// </summary>
		static dzieq<lbqgu>ReadShares(hywmj reader)
			{
			ushort length=reader.wiroe();
			return(length==0)?dzieq<lbqgu>.pklaw:xawuw.xrbcd(reader,readShareFunc,length);
			}
		[global::Rebex.Utils.ReadOnlyField]
		static Func<hywmj,lbqgu>readShareFunc=ReadShare;
		static lbqgu ReadShare(hywmj reader)
			{
			return lbqgu.jhexh(reader);
			}
		public vkurk(dzieq<lbqgu>clientShares)
			{
			this=default(vkurk);
			this.clientSharesValue=clientShares;
			this.initialized=true;
			}
		/// <summary>
		/// Equality and hash use only the share list, not initialized.
		/// </summary>
		public bool Equals(vkurk other)
			{
			return vzoso.Equals(other.vzoso);
			}
		public override bool Equals(object obj)
			{
			if(ReferenceEquals(null,obj))
				return false;
			return obj is vkurk&&Equals((vkurk)obj);
			}
		public override int GetHashCode()
			{
			return vzoso.GetHashCode();
			}
		[global::Rebex.Utils.ReadOnlyField]
		static Func<vdxbb,vkurk>deserializeFunc=Deserialize;
		[global::Rebex.Utils.ReadOnlyField]
		dzieq<lbqgu>clientSharesValue;
		[global::Rebex.Utils.ReadOnlyField]
		bool initialized;
		public bool aynfv
			{
			get
				{
				return initialized;
				}
			}
		public dzieq<lbqgu>vzoso
			{
			get
				{
				return clientSharesValue;
				}
			}
		public static Func<vdxbb,vkurk>zgsjk
			{
			get
				{
				return deserializeFunc;
				}
			}
		}
	/// <summary>
	/// One entry: a group code and key bytes, encoded as group, key length, key bytes.
	/// </summary>
	struct lbqgu:IEquatable<lbqgu>
		{
		public lbqgu(hyeyu namedGroup,dzieq<byte>keyExchange)
			{
			this=default(lbqgu);
			// keyExchange with hgfpu set is rejected with ArgumentNullException.
			if(keyExchange.hgfpu)
				throw new ArgumentNullException("keyExchange");
			this.namedGroupValue=namedGroup;
			this.keyExchangeValue=keyExchange;
			this.initialized=true;
			}
		/// <summary>
		/// Reads group and length, rejects a length outside lmwim..emprc (1..65535) with iqeyd,
		/// then passes the length to kztuj for the key bytes.
		/// </summary>
		public static lbqgu jhexh(hywmj bigEndianReader)
			{
			if(bigEndianReader==null)
				throw new ArgumentNullException("bigEndianReader");
			var group=(hyeyu)bigEndianReader.wiroe();
			ushort length=bigEndianReader.wiroe();
			if((length<1)||(length>emprc))
				throw new iqeyd("Invalid raw (byte[]) data for extension.");
			dzieq<byte>keyExchange=bigEndianReader.kztuj(length);
			return new lbqgu(group,keyExchange);
			}
		public hyeyu dwwza
			{
			get
				{
				return namedGroupValue;
				}
			}
		public dzieq<byte>wkzdz
			{
			get
				{
				return keyExchangeValue;
				}
			}
		public bool pregu
			{
			get
				{
				return initialized;
				}
			}
		/// <summary>
		/// 2 bytes for the group, 2 for the length, plus the key; a 32-byte key gives 36.
		/// </summary>
		public ushort fkgxk()
			{
			return (ushort)(4+wkzdz.pgxxk);
			}
		/// <summary>
		/// Writes the fields in the order jhexh reads them, matching fkgxk().
		/// </summary>
		public void wpdmk(estfw stream)
			{
			if(stream==null)
				throw new ArgumentNullException("stream");
			if(!pregu)
				ywjvt.yavjm<lbqgu>();
			stream.wmfah((ushort)dwwza);
			stream.wmfah((ushort)wkzdz.pgxxk);
			fmuzo.nuitk(stream,wkzdz);
			}
		public bool Equals(lbqgu other)
			{
			return pregu==other.pregu&&dwwza==other.dwwza&&wkzdz.Equals(other.wkzdz);
			}
		public override bool Equals(object obj)
			{
			if(ReferenceEquals(null,obj))
				return false;
			return obj is lbqgu&&Equals((lbqgu)obj);
			}
		public override int GetHashCode()
			{
			var hash=pregu.GetHashCode();
			hash=hash*397^(ushort)dwwza;
			hash=hash*397^wkzdz.GetHashCode();
			return hash;
			}
		public const int lmwim=1;
		public const int emprc=65535;
		[global::Rebex.Utils.ReadOnlyField]
		hyeyu namedGroupValue;
		[global::Rebex.Utils.ReadOnlyField]
		dzieq<byte>keyExchangeValue;
		[global::Rebex.Utils.ReadOnlyField]
		bool initialized;
		}
	/// <summary>
	/// Single selected group; the body is a length field of 2 followed by the group.
	/// </summary>
	struct lkegs:IEquatable<lkegs>
		{
		/// <summary>
		/// The length field must equal 2 (yvqsl) before the group is read.
		/// </summary>
		private static lkegs Deserialize(vdxbb extension)
			{
			if(extension.fhyzd!=hvxvq.mnadf)
				throw new InvalidCastException();
			using(var reader=uduht.uonkx.zgjxp(extension.cnvrn))
				{
				ushort length=reader.wiroe();
				if(length!=2)
					throw new iqeyd("Invalid raw (byte[]) data for extension.");
				hyeyu namedGroup=(hyeyu)reader.wiroe();
				if(!xawuw.lbnql(reader))
					throw new iqeyd("Invalid raw (byte[]) data for extension.");
				return new lkegs(namedGroup);
				}
			}
		/// <summary>
		/// Body size 2 after the length field, so gpnji() of the result is 6.
		/// </summary>
		public vdxbb ltela()
			{
			if(!ntjpq)
				ywjvt.yavjm<lkegs>();
			var group=pfcvn;
			return new hntcv<lkegs>(hvxvq.mnadf,this,writer=>
				{
				writer.wmfah(2);
				writer.wmfah((ushort)group);
				},2);
			}
		/// <summary>
		/// Unlike the other structs, conversion from vdxbb is implicit, so assigning a vdxbb to
		/// lkegs parses it and can throw.
		/// </summary>
		public static implicit operator lkegs(vdxbb extension)
			{
			return Deserialize(extension);
			}
		public static implicit operator vdxbb(lkegs keyShareHelloRetryRequestExtension)
			{
			return keyShareHelloRetryRequestExtension.ltela();
			}
		/// <summary>
		/// lokxk.tjwhw is called on the group before it is stored.
		/// </summary>
		public lkegs(hyeyu selectedGroup)
			{
			this=default(lkegs);
			lokxk.tjwhw(selectedGroup);
			this.selectedGroupValue=selectedGroup;
			this.initialized=true;
			}
		public bool Equals(lkegs other)
			{
			return pfcvn==other.pfcvn;
			}
		public override bool Equals(object obj)
			{
			if(ReferenceEquals(null,obj))
				return false;
			return obj is lkegs&&Equals((lkegs)obj);
			}
		public override int GetHashCode()
			{
			return (ushort)pfcvn;
			}
		[global::Rebex.Utils.ReadOnlyField]
		static Func<vdxbb,lkegs>deserializeFunc=Deserialize;
		public const int yvqsl=2;
		[global::Rebex.Utils.ReadOnlyField]
		bool initialized;
		[global::Rebex.Utils.ReadOnlyField]
		hyeyu selectedGroupValue;
		public bool ntjpq
			{
			get
				{
				return initialized;
				}
			}
		public hyeyu pfcvn
			{
			get
				{
				return selectedGroupValue;
				}
			}
		public static Func<vdxbb,lkegs>cvwtq
			{
			get
				{
				return deserializeFunc;
				}
			}
		}
}
