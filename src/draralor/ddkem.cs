/*
 * Wraps a channel and forwards reads and writes to it unchanged. While the fvldy switch's akfzm
 * flag is set, Dispose, yviyf and vuqgd skip the inner channel: Dispose does nothing, and the
 * other two return hympc tasks instead. The flag is read on every call, so it governs each call at
 * the moment it happens.
 */
using System;
using System.Threading.Tasks;

namespace draralor
{
    internal class ddkem : eroju, eoyir, hmevj, unnqi, IDisposable, dsoxq
    {
        public ddkem(eroju innerChannel, fvldy suppressCleanupSwitch)
        {
            bool flag = innerChannel == null;
            if (flag)
            {
                throw new ArgumentNullException("innerChannel");
            }

            bool flag2 = suppressCleanupSwitch == null;
            if (flag2)
            {
                throw new ArgumentNullException("suppressCleanupSwitch");
            }

            this.innerChannel = innerChannel;
            this.suppressCleanupSwitch = suppressCleanupSwitch;
        }

        public void Dispose()
        {
            bool akfzm = this.suppressCleanupSwitch.akfzm;
            if (!akfzm)
            {
                this.innerChannel.Dispose();
            }
        }

        public Task yviyf()
        {
            return this.suppressCleanupSwitch.akfzm ? hympc.lwjdz : this.innerChannel.yviyf();
        }

        /// <summary>
        /// Data transfer is never affected by the switch; only the closing steps are.
        /// </summary>
        public Task<int> cfpiw(ArraySegment<byte> buffer)
        {
            return this.innerChannel.cfpiw(buffer);
        }

        public Task<int> yvkux(ArraySegment<byte> buffer)
        {
            return this.innerChannel.yvkux(buffer);
        }

        public Task vuqgd()
        {
            return this.suppressCleanupSwitch.akfzm ? hympc.gsqfc : this.innerChannel.vuqgd();
        }

        private readonly eroju innerChannel;

        private readonly fvldy suppressCleanupSwitch;
    }
}
