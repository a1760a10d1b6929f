/*
 * Defers construction of a pshef until first use and forwards every member unchanged to that
 * instance, including Dispose and the mhgpn property. The creator delegate passed to the
 * constructor runs at most once, even under concurrent first access. All callers then share the
 * same underlying channel.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace draralor
{
	internal class iuibo : pshef, eroju, eoyir, zytcq, hmevj, unnqi, IDisposable, dsoxq
	{
		private readonly Lazy<pshef> realChannel;

		public iuibo(Func<pshef> realDataflowChannelCreator)
		{
			if (realDataflowChannelCreator == null)
			{
				throw new ArgumentNullException("realDataflowChannelCreator");
			}
			// With ExecutionAndPublication, an exception thrown by the creator is cached and
			// rethrown on every later access to Value.
			realChannel = new Lazy<pshef>(realDataflowChannelCreator, LazyThreadSafetyMode.ExecutionAndPublication);
		}

		public void Dispose()
		{
			// Calling Dispose before any other member still runs the creator, which builds the
			// channel only to dispose it.
			realChannel.Value.Dispose();
		}

		public Task yviyf()
		{
			return realChannel.Value.yviyf();
		}

		public Task<int> cfpiw(ArraySegment<byte> buffer)
		{
			return realChannel.Value.cfpiw(buffer);
		}

		public Task<int> yvkux(ArraySegment<byte> buffer)
		{
			return realChannel.Value.yvkux(buffer);
		}

		public Task vuqgd()
		{
			return realChannel.Value.vuqgd();
		}

		public Task<int> tvsof(pgztk target)
		{
			return realChannel.Value.tvsof(target);
		}

		public Task<int> nrmxl(pgztk target, TimeSpan timeout)
		{
			return realChannel.Value.nrmxl(target, timeout);
		}

		public Task cvawl(pswyz item)
		{
			return realChannel.Value.cvawl(item);
		}

		public Task mhvzo(pmxws item)
		{
			return realChannel.Value.mhvzo(item);
		}

		public Task wvjtm(ounlc item)
		{
			return realChannel.Value.wvjtm(item);
		}

		public Task<int> hjdft(eurab target, deqwe<tterw> first, deqwe<tterw> second)
		{
			return realChannel.Value.hjdft(target, first, second);
		}

		public Task<int> uftcg(eurab target, deqwe<tterw> first, deqwe<tterw> second, bool flag)
		{
			return realChannel.Value.uftcg(target, first, second, flag);
		}

		public Task<eyypu> mzkuv()
		{
			return realChannel.Value.mzkuv();
		}

		public vbnbz<mmylx<ygpyk>> mhgpn
		{
			get
			{
				return realChannel.Value.mhgpn;
			}
		}

		public Task qfbiv(deqwe<tterw> item)
		{
			return realChannel.Value.qfbiv(item);
		}
	}
}
