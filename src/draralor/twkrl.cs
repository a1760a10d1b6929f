/*
 * Channel that serves prependData on reads before reading from realChannel. A read returns either
 * prepend bytes or channel data, never both in one call. A write is reported as complete without
 * reaching realChannel when ayjjy, through the private switch's gesqn, returns true. Disposal and
 * the yviyf and vuqgd calls always go to realChannel.
 */
using System;
using System.Threading.Tasks;
using Rebex.Utils;

namespace draralor
{
    internal class twkrl : eroju, eoyir, hmevj, unnqi, IDisposable, dsoxq
    {
        public twkrl(eroju realChannel, dzieq<byte> prependData)
        {
            bool flag = realChannel == null;
            if (flag)
            {
                throw new ArgumentNullException("realChannel");
            }

            this.realChannel = realChannel;
            this.prependData = prependData;
            // Each instance creates its own switch, and ayjjy queries it on every write.
            this.suppressSwitch = new fvldy();
        }

        public void Dispose()
        {
            this.realChannel.Dispose();
        }

        public Task yviyf()
        {
            return this.realChannel.yviyf();
        }

        public bool ayjjy()
        {
            return this.suppressSwitch.gesqn();
        }

        public Task<int> cfpiw(ArraySegment<byte> buffer)
        {
            // An empty buffer returns hympc.ypsgs without consuming prepend data or touching the
            // channel.
            bool flag3 = buffer.Count == 0;
            Task<int> result;
            Task<int> task;
            if (flag3)
            {
                result = hympc.ypsgs;
            }
            else
            {
                bool hgfpu = this.prependData.hgfpu;
                if (hgfpu)
                {
                    task = this.realChannel.cfpiw(buffer);
                }
                else
                {
                    // Example: with 10 prepend bytes and a 4-byte buffer, num is 4. Four bytes go
                    // to the buffer, prependData is reduced with dxmwr(4), and the read reports 4.
                    int num = Math.Min(this.prependData.pgxxk, buffer.Count);
                    this.prependData.vwwze(0, num).nfxdp(buffer);
                    this.prependData = this.prependData.dxmwr(num);
                    task = hympc.pmnhe<int>(num);
                }

                result = task;
            }

            return result;
        }

        public Task<int> yvkux(ArraySegment<byte> buffer)
        {
            Task<int> result;
            if (this.ayjjy())
            {
                // The full buffer count is reported even though nothing reaches realChannel.
                result = hympc.pmnhe<int>(buffer.Count);
            }
            else
            {
                result = this.realChannel.yvkux(buffer);
            }

            return result;
        }

        public Task vuqgd()
        {
            return this.realChannel.vuqgd();
        }

        [ReadOnlyField]
        private dzieq<byte> prependData;

        private readonly eroju realChannel;

        private readonly fvldy suppressSwitch;
    }
}
