using System;
using System.Threading.Tasks;

namespace draralor
{
	internal static partial class cmkgi
	{
		private sealed partial class bun
		{
			/// <summary>
			/// Sends the messages of a handshake transition, each protected with its own key
			/// schedule; the last one switches the channel to the next state's schedule. Before the
			/// first message protected with a new key schedule, the compatibility
			/// change_cipher_spec is sent once (RFC 8446 D.4). The transition itself is passed on.
			/// </summary>
			public idwis<bum, mmylx<mptrx>> vxaxo(mptrx transition, bum state)
			{
				if (transition == null)
				{
					throw new ArgumentNullException("transition");
				}
				if (state == null)
				{
					state = new bum();
				}
				dzieq<wuquk> items = transition.xerdv;
				int count = items.pgxxk;
				for (int index = 0; index < count; index++)
				{
					wuquk item = items[index];
					deqwe<tterw> schedule = item.ezokd;
					if (schedule.xtkrj && upohv(state.xwmng, schedule))
					{
						state.qihih = true;
						sknee(mifal, state);
					}
					deqwe<tterw> next = index == count - 1 ? transition.jmlqm : deqwe<tterw>.pmvke;
					Task<int> send = mifal.hjdft(new eurab(item.xjckx.naguw, wjbac.kppcl, new deqwe<object>(item)), schedule, next);
					izmys.oqyyh(send, dbbmk);
					// After the last message the channel holds the next schedule, so a transition
					// that sends nothing under it later does not switch to it again.
					state.xwmng = next.xtkrj ? next : schedule;
				}
				if (count == 0 && transition.jmlqm.xtkrj && upohv(state.xwmng, transition.jmlqm))
				{
					// No message, but new keys (for example after the ServerHello): an empty send
					// hands the channel the next key schedule, so the records that follow are read
					// with it.
					Task<int> switchKeys = mifal.hjdft(new eurab(dzieq<byte>.pklaw, wjbac.ucqsb, deqwe<object>.pmvke), deqwe<tterw>.pmvke, transition.jmlqm);
					izmys.oqyyh(switchKeys, dbbmk);
				}
				return ltdpr.ixvpb<mmylx<mptrx>, bum>(state, new mmylx<mptrx>(transition));
			}
		}
	}
}
