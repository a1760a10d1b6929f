/*
 * Builds handshake message objects on demand from one set of services that the constructor
 * assembles: cryptographic, credential, session, pre-shared-key, policy and diagnostics services.
 * A table keyed by bgtxa maps each message type to a factory that constructs the matching message
 * class. Callers start a sequence with hkdcp or tibsa, which create a first message with no
 * predecessor, then ask mfbfg or bveum for each following message and pass the previous one along.
 * Each factory receives this creator plus services taken first from the per-call overrides,
 * falling back to the creator's own instances. Every message-creating entry point runs the
 * disposed check before doing any work.
 */
namespace draralor {
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;

    // An implementation of a messages creator which creates messages depending on the exchanged message type id.
    internal class qzgrl : cnmoq, IDisposable {
        private readonly pemgt keyExchangeService;
        private readonly amrjj serverCredentialService;
        /// <summary>
        /// Keyed by message type, each factory takes the previous message (default for the opening
        /// types) and the overrides for that call; the table is filled once in the constructor and
        /// cleared only on dispose.
        /// </summary>
        private readonly ConcurrentDictionary<bgtxa, Func<qgtic, mskqc, qgtic>> messageFactories;
        private readonly rbinn randomService;
        private readonly lyixp extensionContextFactory;
        private readonly dcdxd hashService;
        private readonly udqbj keyScheduleService;
        private readonly sqfbp cipherService;
        private readonly qokde sessionService;
        private readonly cpgov serverSignatureService;
        private readonly jotrq clientSignatureService;
        private readonly zmrlm pskService;
        private readonly jkopr binderService;
        private readonly imbqi pskCache;
        private readonly dxcxy clientCredentialService;
        private readonly ygjac policyService;
        private readonly wopvz diagnosticsService;
        /// <summary>
        /// A single static instance shared by every creator: the parameterless constructor and
        /// every overload without explicit overrides use it.
        /// </summary>
        private readonly static mskqc defaultOverrides = new mskqc();
        private bool disposed = false;

        public qzgrl(mskqc servicesOverrides) {
            // Order matters: cipher, hash, random and key exchange are resolved first because the
            // default key schedule and signature services below are built from these fields, and
            // reading them earlier would pass null. Each default object is constructed before
            // guwmf is called, even when the override slot supplies its own instance.
            this.cipherService = servicesOverrides.oqsop.guwmf(new jcckl());
            this.hashService = servicesOverrides.iuffp.guwmf(new iyldm());
            this.randomService = servicesOverrides.uabbh.guwmf(new rbinn());
            this.keyExchangeService = servicesOverrides.kcyni.guwmf(new hqtgm());
            this.keyScheduleService = servicesOverrides.kntgh.guwmf(new sqlri(this.cipherService, this.randomService, this.hashService, this.keyExchangeService));
            this.sessionService = servicesOverrides.isgag.guwmf(new wslqf());
            this.serverSignatureService = servicesOverrides.njsqg.guwmf(new mwfcg(this.cipherService, this.hashService));
            this.clientSignatureService = servicesOverrides.thkwa.guwmf(new mwfcg(this.cipherService, this.hashService));
            this.serverCredentialService = servicesOverrides.fjfig.guwmf(new nvvkm());
            this.clientCredentialService = servicesOverrides.jpyxe.guwmf(new nvvkm());
            this.policyService = servicesOverrides.yubkr.guwmf(new wpeuk());

            // The extension context factory table is rebuilt on every construction, whatever the
            // override slot ends up choosing.
            this.extensionContextFactory = servicesOverrides.kbwfa.guwmf(qzgrl.CreateExtensionContextFactory());
            this.pskService = servicesOverrides.wwsqq.guwmf(new qaewn(this.cipherService, this.hashService, this.keyScheduleService, rhhpr.cpxko()));
            // The default cache wraps the pskService resolved just above, so an overridden
            // pskService also feeds the default cache.
            this.pskCache = servicesOverrides.hbmuj.guwmf(new ljmmp(new knqfa(this.pskService, new orndy()), 100, 50));
            this.binderService = servicesOverrides.ycozw.guwmf(new avptp(this.hashService, this.cipherService));
            this.diagnosticsService = servicesOverrides.btavt.guwmf(xuwkh.flcwv);

            // Each lambda captures this creator and, for every service, asks the per-call
            // overrides first with the creator's field as the fallback, so one message can swap a
            // single service while sharing the rest. The factories for the opening types ignore
            // previous; the others hand it to the new message. Several factories create a fresh
            // orndy for each message instead of sharing one.
            this.messageFactories = new ConcurrentDictionary<bgtxa, Func<qgtic, mskqc, qgtic>>(new Dictionary<bgtxa, Func<qgtic, mskqc, qgtic>> {
                [bgtxa.iyfee] = ((previous, overrides) => new dpiuv(this, overrides.kbwfa.guwmf(this.extensionContextFactory), -1, new orndy(), overrides.isgag.guwmf(this.sessionService), overrides.wwsqq.guwmf(this.pskService), this.binderService)),
                [bgtxa.ktdui] = ((previous, overrides) => new blkoz(this, previous, overrides.kbwfa.guwmf(this.extensionContextFactory), overrides.isgag.guwmf(this.sessionService), overrides.iuffp.guwmf(this.hashService), overrides.kntgh.guwmf(this.keyScheduleService), overrides.ycozw.guwmf(this.binderService), overrides.btavt.guwmf(this.diagnosticsService))),
                [bgtxa.urmlb] = ((previous, overrides) => new fuchn(this, previous, overrides.kbwfa.guwmf(this.extensionContextFactory), overrides.btavt.guwmf(this.diagnosticsService))),
                [bgtxa.ybwer] = ((previous, overrides) => new oiaap(this, overrides.kbwfa.guwmf(this.extensionContextFactory), previous)),
                [bgtxa.xxtah] = ((previous, overrides) => new kffoa(this, previous, overrides.kbwfa.guwmf(this.extensionContextFactory), bgtxa.xxtah)),
                [bgtxa.onget] = ((previous, overrides) => new sdrlq(this, previous, overrides.kbwfa.guwmf(this.extensionContextFactory), overrides.fjfig.guwmf(this.serverCredentialService), overrides.btavt.guwmf(this.diagnosticsService))),
                [bgtxa.vixap] = ((previous, overrides) => new tlfvk(this, previous, overrides.kbwfa.guwmf(this.extensionContextFactory), overrides.kntgh.guwmf(this.keyScheduleService), overrides.njsqg.guwmf(this.serverSignatureService), overrides.fjfig.guwmf(this.serverCredentialService), overrides.btavt.guwmf(this.diagnosticsService))),
                [bgtxa.fiikj] = ((previous, overrides) => new ljgwf(this, previous, overrides.kbwfa.guwmf(this.extensionContextFactory), overrides.kntgh.guwmf(this.keyScheduleService), overrides.fjfig.guwmf(this.serverCredentialService), overrides.njsqg.guwmf(this.serverSignatureService), overrides.wwsqq.guwmf(this.pskService), overrides.btavt.guwmf(this.diagnosticsService))),
                [bgtxa.kbnlo] = ((previous, overrides) => new larhc(this, previous, overrides.kbwfa.guwmf(this.extensionContextFactory))),
                [bgtxa.deiqi] = ((previous, overrides) => new oefqz(this, overrides.kbwfa.guwmf(this.extensionContextFactory), -1)),
                [bgtxa.pevbp] = ((previous, overrides) => new jrpqs(this, overrides.kbwfa.guwmf(this.extensionContextFactory), previous, overrides.iuffp.guwmf(this.hashService), overrides.hbmuj.guwmf(this.pskCache), overrides.yubkr.guwmf(this.policyService))),
                [bgtxa.rirft] = ((previous, overrides) => new lmczy(this, overrides.kbwfa.guwmf(this.extensionContextFactory), previous, new orndy(), overrides.isgag.guwmf(this.sessionService), overrides.kntgh.guwmf(this.keyScheduleService), overrides.iuffp.guwmf(this.hashService), overrides.jpyxe.guwmf(this.clientCredentialService), overrides.thkwa.guwmf(this.clientSignatureService), overrides.ycozw.guwmf(this.binderService), overrides.btavt.guwmf(this.diagnosticsService))),
                [bgtxa.xltah] = ((previous, overrides) => new owrjh(this, overrides.kbwfa.guwmf(this.extensionContextFactory), previous)),
                [bgtxa.vwung] = ((previous, overrides) => new xihcl(this, overrides.kbwfa.guwmf(this.extensionContextFactory), previous)),
                [bgtxa.cdvjy] = ((previous, overrides) => new ikrfm(this, overrides.kbwfa.guwmf(this.extensionContextFactory), previous, overrides.jpyxe.guwmf(this.clientCredentialService), overrides.btavt.guwmf(this.diagnosticsService))),
                [bgtxa.nlsjb] = ((previous, overrides) => new akysg(this, overrides.kbwfa.guwmf(this.extensionContextFactory), previous, overrides.thkwa.guwmf(this.clientSignatureService), overrides.kntgh.guwmf(this.keyScheduleService), overrides.btavt.guwmf(this.diagnosticsService))),
                [bgtxa.vixas] = ((previous, overrides) => new sltee(this, overrides.kbwfa.guwmf(this.extensionContextFactory), previous, overrides.kntgh.guwmf(this.keyScheduleService), overrides.hbmuj.guwmf(this.pskCache))),
                [bgtxa.kbnln] = ((previous, overrides) => new pebtt(this, previous, overrides.kbwfa.guwmf(this.extensionContextFactory))),
            });

            this.disposed = false;
        }

        /// <summary>
        /// Takes every service from the shared default overrides.
        /// </summary>
        public qzgrl()
            : this(qzgrl.defaultOverrides) {
        }

        /// <summary>
        /// Shortcut for hkdcp with the shared default overrides; cjncb does the same for tibsa.
        /// </summary>
        public nntla dhvld(int id, vujbm log) {
            return this.hkdcp(id, qzgrl.defaultOverrides, log);
        }

        public nntla cjncb(int id, vujbm log) {
            return this.tibsa(id, qzgrl.defaultOverrides, log);
        }

        /// <summary>
        /// The disposed check runs before the log check, so a disposed creator is reported even
        /// when log is null. The iyfee factory yields a dpiuv, which receives the id through ehiav
        /// and the log through xhboo before it is returned.
        /// </summary>
        public virtual nntla hkdcp(int id, mskqc servicesOverrides, vujbm log) {
            this.lcjys();
            if (log == null) {
                throw new ArgumentNullException(nameof(log));
            }
            var message = this.rcgta(default(qgtic), bgtxa.iyfee, servicesOverrides) as dpiuv;
            message.ehiav(id);
            message.xhboo = log;
            return message;
        }

        /// <summary>
        /// Counterpart of hkdcp for the deiqi type: builds an oefqz, sets the id through pdnwo and
        /// attaches the log.
        /// </summary>
        public nntla tibsa(int id, mskqc servicesOverrides, vujbm log) {
            this.lcjys();
            if (log == null) {
                throw new ArgumentNullException(nameof(log));
            }
            var message = this.rcgta(default(qgtic), bgtxa.deiqi, servicesOverrides) as oefqz;
            message.pdnwo(id);
            message.xhboo = log;
            return message;
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException when previousMessage is another nntla
        /// implementation, while a null previousMessage passes through the cast unchanged.
        /// </summary>
        public virtual nntla mfbfg(nntla previousMessage, bgtxa messageType) {
            this.lcjys();
            return this.rcgta(((qgtic)previousMessage), messageType, qzgrl.defaultOverrides);
        }

        /// <summary>
        /// Like mfbfg, but the given overrides replace the shared defaults for every service the
        /// chosen factory resolves.
        /// </summary>
        public nntla bveum(nntla previousMessage, bgtxa messageType, mskqc servicesOverrides) {
            this.lcjys();
            return this.rcgta(((qgtic)previousMessage), messageType, servicesOverrides);
        }

        /// <summary>
        /// The disposed flag turns every call after the first into a no-op.
        /// </summary>
        public void Dispose() {
            if (!this.disposed) {
                this.bdwxa(true);
                this.disposed = true;
            }
        }

        /// <summary>
        /// Disposes the services held in fields and then empties the factory table; with disposing
        /// false nothing is released.
        /// </summary>
        protected virtual void bdwxa(bool disposing) {
            if (disposing) {
                this.keyExchangeService.Dispose();
                this.serverCredentialService.Dispose();
                this.clientCredentialService.Dispose();
                this.randomService.Dispose();
                this.hashService.Dispose();
                this.keyScheduleService.Dispose();
                this.cipherService.Dispose();
                this.sessionService.Dispose();
                this.serverSignatureService.Dispose();
                this.clientSignatureService.Dispose();
                this.pskService.Dispose();
                this.binderService.Dispose();
                this.pskCache.Dispose();
                this.messageFactories.Clear();
            }
        }

        /// <summary>
        /// Once Dispose has run, hands the runtime type to ywjvt.uycel; before that it returns
        /// without effect.
        /// </summary>
        protected virtual void lcjys() {
            if (this.disposed) {
                ywjvt.uycel(this.GetType());
            }
        }

        /// <summary>
        /// Looks up the factory for messageType and invokes it with the previous message and the
        /// overrides chosen by the caller.
        /// </summary>
        private nntla rcgta(qgtic previous, bgtxa messageType, mskqc servicesOverrides) {
            this.messageFactories.TryGetValue(messageType, out var factory);
            return factory.Invoke(previous, servicesOverrides);
        }

        /// <summary>
        /// Maps ten wiesh values to their own lyixp and wraps the table in an fbnjk, which becomes
        /// the default lyixp handed to messages.
        /// </summary>
        private static lyixp CreateExtensionContextFactory() {
            var factories = new Dictionary<wiesh, lyixp> {
                [wiesh.xvoev] = new jjsxa(),
                [wiesh.drpoj] = new xjnzm(),
                [wiesh.nusbx] = new dgton(),
                [wiesh.avgvl] = new rtmea(),
                [wiesh.jaqqx] = new vijud(),
                [wiesh.bgxlc] = new glrzu(),
                [wiesh.kbnlm] = new xaifj(),
                [wiesh.peppy] = new xwxqj(),
                [wiesh.vdupg] = new byfny(),
                [wiesh.pstxe] = new vmzqw(),
            };

            // Copied into a ConcurrentDictionary so the finished table can be read from several
            // threads.
            var concurrentFactories = new ConcurrentDictionary<wiesh, lyixp>(factories);
            return new fbnjk(concurrentFactories);
        }
    }
}
