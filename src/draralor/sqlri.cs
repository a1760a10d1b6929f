/*
 * Runs a staged key schedule in which each public method takes the previous tterw result (gymzl
 * starts from a pre-shared key) and returns a new zijoj result carrying the secrets, hash
 * algorithm id, cipher suite, encryptor, decryptor and counter state. New secrets come from the
 * sqfbp deriver as an extract step (qtbxn, salt plus key) followed by labelled derivations (upauo,
 * ljyzx). Keys and IVs cut from the client and server traffic secrets are turned into encryptors
 * and decryptors by the AEAD provider. The iooty stage checks impose an order: ujedh results are
 * promoted to tlwql by ujaxl, ofjql pairs a tlwql result with an rjkhy one, and jxlyh unwraps that
 * pairing. dhmjx holds a key size in bits and sets how many key bytes are derived.
 */
namespace draralor
{
    using Rebex.Security.Cryptography;
    using Rebex.Utils;
    using System;

    /// <summary>
    /// Holds four providers and a disposed flag, and keeps no secrets between calls, so every step
    /// depends only on the result passed in. The flag blocks later calls through ogsoz.
    /// </summary>
    internal class sqlri : udqbj, IDisposable
    {
        private const string HmacKeyDerivationFunction = "HMAC";
        private readonly pemgt aeadTransformProvider;
        private readonly sqfbp deriver;
        private readonly mublk handshakeSecretDeriverProvider;
        private readonly dcdxd hashServiceProvider;
        private bool disposed;

        /// <summary>
        /// All four dependencies are required, and a null one throws ArgumentNullException naming
        /// that parameter.
        /// </summary>
        public sqlri(sqfbp deriver, mublk handshakeSecretDeriverProvider, dcdxd hashServiceProvider, pemgt aeadTransformProvider)
        {
            if (deriver == null)
            {
                throw new ArgumentNullException("deriver");
            }
            
            if (handshakeSecretDeriverProvider == null)
            {
                throw new ArgumentNullException("handshakeSecretDeriverProvider");
            }
            
            if (hashServiceProvider == null)
            {
                throw new ArgumentNullException("hashServiceProvider");
            }
            
            if (aeadTransformProvider == null)
            {
                throw new ArgumentNullException("aeadTransformProvider");
            }

            this.deriver = deriver;
            this.handshakeSecretDeriverProvider = handshakeSecretDeriverProvider;
            this.hashServiceProvider = hashServiceProvider;
            this.aeadTransformProvider = aeadTransformProvider;
        }

        /// <summary>
        /// Starts the schedule and needs no earlier result. It requires a non-default role, a psk
        /// whose mouli is true and a non-null hashService. The result is at stage mklqm, holds no
        /// encryptor or decryptor, uses a default cipher suite and passes the optional encryptor
        /// through.
        /// </summary>
        public tterw gymzl(exokn role, ciqvx psk, fgycu hashService, euqhz encryptor = null)
        {
            this.ogsoz();
            if (role == default(exokn))
            {
                throw new ArgumentException("role");
            }

            if (!psk.mouli)
            {
                throw new ArgumentException("psk");
            }
            
            if (hashService == null)
            {
                throw new ArgumentNullException("hashService");
            }
            
            // The using block disposes the hashing algorithm once the result is built, so the
            // result keeps only hashingAlgorithm.Algorithm, the id, and later steps create a fresh
            // instance from it.
            using (HashingAlgorithm hashingAlgorithm = this.CreateHashingAlgorithmFor(hashService))
            {
                dmopn salt = dmopn.bibbr(hashService.ookfi);
                dzieq<byte> instance = psk.zjirj;
                // When the psk's zjirj is hgfpu, the extract key is an all-zero array of ookfi
                // bytes, so ookfi 32 gives 32 zero bytes. Otherwise the psk itself is the key.
                ciqvx key = (instance.hgfpu ? new ciqvx((dzieq<byte>)new byte[(int)hashService.ookfi]) : psk);
                tcwmq earlySecret = new tcwmq(this.deriver.qtbxn(new phcfq(salt, key, hashService.ookfi, hashingAlgorithm)), ofjvg.ofcnk(hashingAlgorithm));
                // The early traffic and exporter secrets both come from the early secret and
                // differ only in the label and in which hashService value is used, xxgqf or tuhoy.
                tokkc earlyTrafficSecret = new tokkc(this.deriver.upauo(new utumy((vidak)earlySecret, lrotn.gmdai, hashService.xxgqf, hashingAlgorithm)), ofjvg.ofcnk(hashingAlgorithm));
                vjoam exporterSecret = new vjoam(this.deriver.upauo(new utumy((vidak)earlySecret, lrotn.zwttk, hashService.tuhoy, hashingAlgorithm)), npjjf.zlbsm(hashingAlgorithm.Algorithm));
                // The server traffic and resumption slots stay default at this stage. fzeet later
                // fills the resumption slot.
                lhsom secrets = new lhsom(earlySecret, earlyTrafficSecret, default(tvrum), exporterSecret, default(zigah));
                return new zijoj(role, iooty.mklqm, deqwe<fzxeg>.pmvke, deqwe<glagu>.pmvke, secrets, hashingAlgorithm.Algorithm, default(mnahm), encryptor).tgmjr();
            }
        }

        /// <summary>
        /// Adds a resumption secret to an rjkhy result and changes nothing else. The secret comes
        /// from the base secret hwfvw with label liooe. The hash algorithm is rebuilt from the
        /// result's stored id eqxhc, not from hashService.
        /// </summary>
        public tterw fzeet(tterw lastKeyScheduleResult, fgycu hashService)
        {
            this.ogsoz();
            CheckArguments(lastKeyScheduleResult, hashService);
            if (lastKeyScheduleResult.awxtc != iooty.rjkhy)
            {
                throw new ArgumentException("lastKeyScheduleResult");
            }
            lhsom secrets = lastKeyScheduleResult.imypp;

            zigah resumptionSecret;
            using (HashingAlgorithm hashingAlgorithm = this.CreateHashingAlgorithm(lastKeyScheduleResult.eqxhc))
            {
                resumptionSecret = new zigah(this.deriver.upauo(new utumy((vidak)secrets.hwfvw, lrotn.liooe, hashService.xxgqf, hashingAlgorithm)), ofjvg.ofcnk(hashingAlgorithm));
            }
            lhsom updatedSecrets = new lhsom(secrets.hwfvw, secrets.iwmko, secrets.hwoxy, secrets.dfreo, resumptionSecret);
            // Role, stage, encryptor, decryptor, cipher suite and counter state are copied
            // unchanged, so only the fifth secret slot differs from the input.
            return new zijoj(lastKeyScheduleResult.zxpbo, iooty.rjkhy, lastKeyScheduleResult.mkbkc, lastKeyScheduleResult.bqzwd, updatedSecrets, lastKeyScheduleResult.eqxhc, lastKeyScheduleResult.vwcaq, lastKeyScheduleResult.bgziy).tgmjr();
        }
        
        /// <summary>
        /// jgvpy and ffstr run the same derivation and differ only in the stage they record. With
        /// ujedh, CreateKeyScheduleResult puts one direction in a pending slot, and with tlwql both
        /// directions are active.
        /// </summary>
        public tterw jgvpy(tterw lastKeyScheduleResult, fgycu hashService, deqwe<dacrg> psk, hyeyu? pskKdf, mnahm cipherSuite)
        {
            this.ogsoz();
            return this.DeriveHandshakeSecrets(lastKeyScheduleResult, hashService, psk, pskKdf, cipherSuite, iooty.ujedh);
        }
        
        public tterw ffstr(tterw lastKeyScheduleResult, fgycu hashService, deqwe<dacrg> psk, hyeyu? pskKdf, mnahm cipherSuite)
        {
            this.ogsoz();
            return this.DeriveHandshakeSecrets(lastKeyScheduleResult, hashService, psk, pskKdf, cipherSuite, iooty.tlwql);
        }

        /// <summary>
        /// Combines a tlwql handshake result and an rjkhy application result into one uwlso result.
        /// Both must have role rtjkj, or ArgumentException names the one that fails.
        /// </summary>
        public tterw ofjql(tterw handshakeSecrets, tterw appSecrets)
        {
            this.ogsoz();
            if (handshakeSecrets == null)
            {
                throw new ArgumentNullException("handshakeSecrets");
            }
            
            if (appSecrets == null)
            {
                throw new ArgumentNullException("appSecrets");
            }

            if (handshakeSecrets.awxtc != iooty.tlwql || handshakeSecrets.zxpbo != exokn.rtjkj)
            {
                throw new ArgumentException("handshakeSecrets");
            }

            if (appSecrets.awxtc != iooty.rjkhy || appSecrets.zxpbo != exokn.rtjkj)
            {
                throw new ArgumentException("appSecrets");
            }

            // Sending uses the application encryptor mkbkc, while receiving keeps the handshake
            // decryptor bqzwd and the handshake secrets. The application result itself is stored
            // as ijmwc for jxlyh to return later. The counter state is the handshake one, updated
            // through vsuoi with the application's pwxsn value.
            return new zijoj(handshakeSecrets.zxpbo, iooty.uwlso, appSecrets.mkbkc, handshakeSecrets.bqzwd, deqwe<fzxeg>.pmvke, deqwe<glagu>.pmvke, handshakeSecrets.imypp, handshakeSecrets.eqxhc, handshakeSecrets.vwcaq, (deqwe<tterw>)appSecrets, handshakeSecrets.bgziy.vsuoi(default(ulong?), appSecrets.bgziy.pwxsn, default(ulong?)));
        }

        /// <summary>
        /// Promotes a ujedh result to tlwql and returns a tlwql result unchanged. This method does
        /// not call ogsoz, so it still works after Dispose.
        /// </summary>
        public tterw ujaxl(tterw lastKeyScheduleResult)
        {
            if (lastKeyScheduleResult == null)
            {
                throw new ArgumentNullException("lastKeyScheduleResult");
            }
            if (lastKeyScheduleResult.awxtc != iooty.ujedh && lastKeyScheduleResult.awxtc != iooty.tlwql)
            {
                throw new ArgumentException("lastKeyScheduleResult");
            }
            if (lastKeyScheduleResult.awxtc == iooty.tlwql)
            {
                return lastKeyScheduleResult;
            }
            // A client (aixxt) takes its pending encryptor rftoe and keeps its active decryptor
            // bqzwd. Any other role keeps encryptor mkbkc and takes pending decryptor xgtjx, so
            // after promotion both directions are active.
            bool isClient = lastKeyScheduleResult.zxpbo == exokn.aixxt;
            lhsom secrets = lastKeyScheduleResult.imypp;
            // Exporter and resumption slots are reset to default here, and the counter state is
            // passed through zxtsd.
            return new zijoj(lastKeyScheduleResult.zxpbo, iooty.tlwql, isClient ? lastKeyScheduleResult.rftoe : lastKeyScheduleResult.mkbkc, isClient ? lastKeyScheduleResult.bqzwd : lastKeyScheduleResult.xgtjx, new lhsom(secrets.hwfvw, secrets.iwmko, secrets.hwoxy, default(vjoam), default(zigah)), lastKeyScheduleResult.eqxhc, lastKeyScheduleResult.vwcaq, lastKeyScheduleResult.bgziy.zxtsd()).tgmjr();
        }

        /// <summary>
        /// Derives the next stage from the base secret. A salt secret is derived from hwfvw with
        /// label jmgwk, then extracted with an all-zero key of ookfi bytes. The traffic secrets use
        /// labels fydsv and dueol, the result is at stage rjkhy, and the previous cipher suite
        /// vwcaq is kept.
        /// </summary>
        public tterw mrecv(tterw lastKeyScheduleResult, fgycu hashService)
        {
            this.ogsoz();
            CheckArguments(lastKeyScheduleResult, hashService);
            HashingAlgorithm hashingAlgorithm = this.CreateHashingAlgorithm(lastKeyScheduleResult.eqxhc);
            tterw result;
            try
            {
                // The hashing algorithm is created outside the try block, so the finally block
                // disposes it on success and on failure.
                dmopn saltSecret = this.DeriveSaltSecret(lastKeyScheduleResult.imypp.hwfvw, hashingAlgorithm, hashService);
                tcwmq baseSecret = new tcwmq(this.deriver.qtbxn(new phcfq(saltSecret, new ciqvx((dzieq<byte>)new byte[(int)hashService.ookfi]), hashService.ookfi, hashingAlgorithm)), ofjvg.ofcnk(hashingAlgorithm));
                result = this.DeriveTrafficSecrets(new TrafficSecretContext(lastKeyScheduleResult, iooty.rjkhy, hashService, lastKeyScheduleResult.vwcaq, baseSecret, hashingAlgorithm, lrotn.fydsv, lrotn.dueol));
            }
            finally
            {
                if (hashingAlgorithm != null)
                {
                    hashingAlgorithm.Dispose();
                }
            }
            return result;
        }
        
        /// <summary>
        /// Re-derives both traffic secrets from their current values and rebuilds both encryptor
        /// and decryptor while keeping base secret hwfvw and cipher suite vwcaq. The result is at
        /// stage rjkhy, and its counters are reset to zero by CreateKeyScheduleResult.
        /// </summary>
        public tterw hnoyn(tterw lastKeyScheduleResult)
        {
            this.ogsoz();
            lhsom secrets = lastKeyScheduleResult.imypp;
            HashingAlgorithm hashingAlgorithm = this.CreateHashingAlgorithm(lastKeyScheduleResult.eqxhc);
            tterw result;
            try
            {
                tokkc newClientSecret = this.UpdateClientTrafficSecret(secrets.iwmko, hashingAlgorithm);
                tvrum newServerSecret = this.UpdateServerTrafficSecret(secrets.hwoxy, hashingAlgorithm);
                // A plain KeyScheduleContext is enough here because the update derivation uses its
                // own fixed label and needs no HashService or client and server labels.
                result = this.CreateKeyScheduleResult(new KeyScheduleContext(lastKeyScheduleResult, iooty.rjkhy, lastKeyScheduleResult.vwcaq, secrets.hwfvw, hashingAlgorithm), newClientSecret, newServerSecret);
            }
            finally
            {
                if (hashingAlgorithm != null)
                {
                    hashingAlgorithm.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// Sending-side update. It runs hnoyn, which derives both directions, and then builds a
        /// result that takes only the sending part of that update.
        /// </summary>
        public tterw dkxzi(tterw lastKeyScheduleResult)
        {
            this.ogsoz();
            tterw updated = this.hnoyn(lastKeyScheduleResult);
            bool client = lastKeyScheduleResult.zxpbo == exokn.aixxt;
            // Only our own traffic secret (the client's for a client, the server's for a server)
            // and the encryptor move forward. The decryptor and the other secrets come from the
            // previous result. Afterwards the unused half of each result is released.
            tterw result = new zijoj(updated.zxpbo, updated.awxtc, updated.mkbkc, lastKeyScheduleResult.bqzwd, deqwe<fzxeg>.pmvke, deqwe<glagu>.pmvke, new lhsom(lastKeyScheduleResult.imypp.hwfvw, client ? updated.imypp.iwmko : lastKeyScheduleResult.imypp.iwmko, client ? lastKeyScheduleResult.imypp.hwoxy : updated.imypp.hwoxy, lastKeyScheduleResult.imypp.dfreo, lastKeyScheduleResult.imypp.yurkt), lastKeyScheduleResult.eqxhc, lastKeyScheduleResult.vwcaq, (deqwe<tterw>)null, lastKeyScheduleResult.bgziy.pynyj()).tgmjr();
            lastKeyScheduleResult.xkmvh();
            // The old result gets xkmvh and the update gets iuyos. mftgn uses the opposite pairing
            // because it keeps the opposite half of each result.
            updated.iuyos();
            return result;
        }

        /// <summary>
        /// Receiving-side update, built on the same hnoyn call as dkxzi. Counter state goes through
        /// hkfoe instead of pynyj.
        /// </summary>
        public tterw mftgn(tterw lastKeyScheduleResult)
        {
            this.ogsoz();
            tterw updated = this.hnoyn(lastKeyScheduleResult);
            bool client = lastKeyScheduleResult.zxpbo == exokn.aixxt;
            // This mirrors dkxzi for the receiving side. The decryptor and the peer's traffic
            // secret come from the update, and the encryptor and our own secret stay unchanged.
            tterw result = new zijoj(updated.zxpbo, updated.awxtc, lastKeyScheduleResult.mkbkc, updated.bqzwd, deqwe<fzxeg>.pmvke, deqwe<glagu>.pmvke, new lhsom(lastKeyScheduleResult.imypp.hwfvw, client ? lastKeyScheduleResult.imypp.iwmko : updated.imypp.iwmko, client ? updated.imypp.hwoxy : lastKeyScheduleResult.imypp.hwoxy, lastKeyScheduleResult.imypp.dfreo, lastKeyScheduleResult.imypp.yurkt), lastKeyScheduleResult.eqxhc, lastKeyScheduleResult.vwcaq, (deqwe<tterw>)null, lastKeyScheduleResult.bgziy.hkfoe()).tgmjr();
            lastKeyScheduleResult.iuyos();
            updated.xkmvh();
            return result;
        }

        /// <summary>
        /// Returns the application result stored by ofjql. The input must be at stage uwlso, its
        /// ijmwc must not be gdtyz, and the stored result must be at stage rjkhy, or
        /// ArgumentException is thrown.
        /// </summary>
        public tterw jxlyh(tterw handshakeSecretsWithAppSecretsEncryptor)
        {
            this.ogsoz();
            if (handshakeSecretsWithAppSecretsEncryptor == null)
            {
                throw new ArgumentNullException("handshakeSecretsWithAppSecretsEncryptor");
            }

            if (handshakeSecretsWithAppSecretsEncryptor.awxtc != iooty.uwlso || handshakeSecretsWithAppSecretsEncryptor.ijmwc.gdtyz || handshakeSecretsWithAppSecretsEncryptor.ijmwc.rfcmq().awxtc != iooty.rjkhy)
            {
                throw new ArgumentException("handshakeSecretsWithAppSecretsEncryptor");
            }

            return handshakeSecretsWithAppSecretsEncryptor.ijmwc.rfcmq();
        }
        
        /// <summary>
        /// Only sets the flag, so a second call returns at once. Hashing algorithms are disposed
        /// per call, and nothing else is released here.
        /// </summary>
        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }
            
            this.disposed = true;
        }
        
        /// <summary>
        /// Every public method except ujaxl calls this first. Once disposed, it hands the runtime
        /// type to ywjvt.uycel.
        /// </summary>
        protected virtual void ogsoz()
        {
            if (this.disposed)
            {
                ywjvt.uycel(this.GetType());
            }
        }

        protected void jxnii(bool disposing)
        {
        }

        /// <summary>
        /// Both update helpers derive with ljyzx, label enzye and an empty nkjey context. The
        /// output length is the value HashingAlgorithm.ftpcd returns for the algorithm. They differ
        /// only in the wrapper type they return, tokkc for the client and tvrum for the server.
        /// </summary>
        private tokkc UpdateClientTrafficSecret(tokkc handshakeSecret, HashingAlgorithm hashingAlgorithm)
        {
            return new tokkc(this.deriver.ljyzx(new utumy((vidak)handshakeSecret, lrotn.enzye, new nkjey(dzieq<byte>.pklaw), HashingAlgorithm.ftpcd(hashingAlgorithm.Algorithm).Value, hashingAlgorithm)), ofjvg.ofcnk(hashingAlgorithm));
        }

        private tvrum UpdateServerTrafficSecret(tvrum handshakeSecret, HashingAlgorithm hashingAlgorithm)
        {
            return new tvrum(this.deriver.ljyzx(new utumy((vidak)handshakeSecret, lrotn.enzye, new nkjey(dzieq<byte>.pklaw), HashingAlgorithm.ftpcd(hashingAlgorithm.Algorithm).Value, hashingAlgorithm)), ofjvg.ofcnk(hashingAlgorithm));
        }
        
        private static void CheckArguments(tterw lastKeyScheduleResult, fgycu hashService)
        {
            if (lastKeyScheduleResult == null)
            {
                throw new ArgumentNullException("lastKeyScheduleResult");
            }

            if (hashService == null)
            {
                throw new ArgumentNullException("hashService");
            }
        }
        
        /// <summary>
        /// Derives the client and server traffic secrets from the same base secret with the
        /// context's two labels. Both use hashService.xxgqf, and the two derived secrets then feed
        /// CreateKeyScheduleResult.
        /// </summary>
        private tterw DeriveTrafficSecrets(TrafficSecretContext context)
        {
            ykcia hashInfo = ofjvg.ofcnk(context.Hasher);
            tokkc clientSecret = new tokkc(this.deriver.upauo(new utumy((vidak)context.BaseSecret, context.ClientLabel, context.HashService.xxgqf, context.Hasher)), hashInfo);
            tvrum serverSecret = new tvrum(this.deriver.upauo(new utumy((vidak)context.BaseSecret, context.ServerLabel, context.HashService.xxgqf, context.Hasher)), hashInfo);
            return this.CreateKeyScheduleResult(context, clientSecret, serverSecret);
        }

        /// <summary>
        /// Despite the parameter names, the tokkc argument is the client traffic secret and the
        /// tvrum argument is the server traffic secret. Client key and IV come from the first and
        /// server key and IV from the second, and keySize comes from the cipher suite.
        /// </summary>
        private tterw CreateKeyScheduleResult(KeyScheduleContext context, tokkc newHandshakeTrafficSecret, tvrum newApplicationTrafficSecret)
        {
            mnahm cipherSuite = context.CipherSuite;
            dhmjx keySize = this.aeadTransformProvider.wvfwq(context.CipherSuite);
            HashingAlgorithm hashingAlgorithm = context.Hasher;
            jxzta clientKey = this.DeriveClientKey(newHandshakeTrafficSecret, keySize, hashingAlgorithm);
            ojdzc aead = this.aeadTransformProvider.ulios(cipherSuite);
            tcied clientIv = this.DeriveClientIv(newHandshakeTrafficSecret, aead, hashingAlgorithm);
            ayuop serverKey = this.DeriveServerKey(newApplicationTrafficSecret, keySize, hashingAlgorithm);
            weyou serverIv = this.DeriveServerIv(newApplicationTrafficSecret, aead, hashingAlgorithm);
            exokn role = context.LastResult.zxpbo;
            bool isClient = role == exokn.aixxt;
            // Each side encrypts with its own keys and decrypts with the peer's. A client (aixxt)
            // encrypts with client keys and decrypts with server keys, and every other role does
            // the reverse.
            fzxeg encryptor = isClient ? CreateEncryptorFromClientKeys(this.aeadTransformProvider, cipherSuite, clientKey, clientIv) : CreateEncryptorFromServerKeys(this.aeadTransformProvider, cipherSuite, serverKey, serverIv);
            glagu decryptor = isClient ? CreateDecryptorFromServerKeys(this.aeadTransformProvider, cipherSuite, serverKey, serverIv) : CreateDecryptorFromClientKeys(this.aeadTransformProvider, cipherSuite, clientKey, clientIv);
            iooty type = context.Type;
            // At stage ujedh a client's encryptor, or another role's decryptor, goes into the
            // pending slot and the active slot is left empty. At any other stage both are active
            // and the pending slots are empty.
            bool isPendingEncryptor = isClient && type == iooty.ujedh;
            bool isPendingDecryptor = !isClient && type == iooty.ujedh;
            lhsom secrets = context.LastResult.imypp;
            // Exporter dfreo and resumption yurkt are copied from the previous result. The counter
            // state gets 0 and 0 in its first two places and null in the third.
            return new zijoj(role, context.Type, isPendingEncryptor ? deqwe<fzxeg>.pmvke : jjgzg.fxdua<fzxeg>(encryptor), isPendingDecryptor ? deqwe<glagu>.pmvke : jjgzg.fxdua<glagu>(decryptor), isPendingEncryptor ? jjgzg.fxdua<fzxeg>(encryptor) : deqwe<fzxeg>.pmvke, isPendingDecryptor ? jjgzg.fxdua<glagu>(decryptor) : deqwe<glagu>.pmvke, new lhsom(context.BaseSecret, newHandshakeTrafficSecret, newApplicationTrafficSecret, secrets.dfreo, secrets.yurkt), hashingAlgorithm.Algorithm, context.CipherSuite, (deqwe<tterw>)null, context.LastResult.bgziy.vsuoi(new ulong?(0uL), new ulong?(0uL), default(ulong?))).tgmjr();
        }

        /// <summary>
        /// Each of the four factory helpers creates the transform from the provider with a cipher
        /// suite and key, then applies the matching IV before returning it.
        /// </summary>
        private static glagu CreateDecryptorFromServerKeys(xugju instance, mnahm cipherSuite, ayuop secret, weyou encoder)
        {
            vfwap decryptor = instance.kmwkl(cipherSuite, secret);
            decryptor.ilxyj(encoder);
            return decryptor;
        }

        private static glagu CreateDecryptorFromClientKeys(ndukb instance, mnahm cipherSuite, jxzta secret, tcied encoder)
        {
            aauhy decryptor = instance.odrxq(cipherSuite, secret);
            decryptor.vunjg(encoder);
            return decryptor;
        }

        private static fzxeg CreateEncryptorFromServerKeys(zrggp instance, mnahm cipherSuite, ayuop secret, weyou encoder)
        {
            umhlx encryptor = instance.vqsjt(cipherSuite, secret);
            encryptor.xzdod(encoder);
            return encryptor;
        }

        private static fzxeg CreateEncryptorFromClientKeys(yooyk instance, mnahm cipherSuite, jxzta secret, tcied encoder)
        {
            swyqk encryptor = instance.gubnt(cipherSuite, secret);
            encryptor.meyzs(encoder);
            return encryptor;
        }
        
        private weyou DeriveServerIv(tvrum applicationTrafficSecret, ojdzc aead, HashingAlgorithm hashingAlgorithm)
        {
            return new weyou(this.ExpandIv((vidak)applicationTrafficSecret, hashingAlgorithm, aead), aead);
        }

        private tcied DeriveClientIv(tokkc handshakeTrafficSecret, ojdzc aead, HashingAlgorithm hashingAlgorithm)
        {
            return new tcied(this.ExpandIv((vidak)handshakeTrafficSecret, hashingAlgorithm, aead), aead);
        }

        private ayuop DeriveServerKey(tvrum applicationTrafficSecret, dhmjx keySize, HashingAlgorithm hashingAlgorithm)
        {
            return new ayuop(this.ExpandKey((vidak)applicationTrafficSecret, hashingAlgorithm, keySize), keySize);
        }

        private jxzta DeriveClientKey(tokkc handshakeTrafficSecret, dhmjx keySize, HashingAlgorithm hashingAlgorithm)
        {
            return new jxzta(this.ExpandKey((vidak)handshakeTrafficSecret, hashingAlgorithm, keySize), keySize);
        }

        /// <summary>
        /// The IV length in bytes is the ojdzc value cast to int. The output is derived with label
        /// lrrvs and an empty context.
        /// </summary>
        private dzieq<byte> ExpandIv(vidak baseSecret, HashingAlgorithm hashingAlgorithm, ojdzc aead)
        {
            return (dzieq<byte>)this.deriver.ljyzx(new utumy(baseSecret, lrotn.lrrvs, new nkjey(dzieq<byte>.pklaw), (int)aead, hashingAlgorithm));
        }

        /// <summary>
        /// The key length is keySize.vvlrq bytes, so a 256-bit size gives 32 bytes. The output is
        /// derived with label mbnnn and an empty context.
        /// </summary>
        private dzieq<byte> ExpandKey(vidak baseSecret, HashingAlgorithm hashingAlgorithm, dhmjx key)
        {
            return (dzieq<byte>)this.deriver.ljyzx(new utumy(baseSecret, lrotn.mbnnn, new nkjey(dzieq<byte>.pklaw), key.vvlrq, hashingAlgorithm));
        }
        
        private HashingAlgorithm CreateHashingAlgorithmFor(fgycu tlsHashService)
        {
            return this.CreateHashingAlgorithm(tlsHashService.vwtnv);
        }
        
        /// <summary>
        /// All hashing algorithms come from this provider call, and each caller disposes the
        /// instance it receives.
        /// </summary>
        private HashingAlgorithm CreateHashingAlgorithm(HashingAlgorithmId algorithmId)
        {
            return this.hashServiceProvider.mkcwq(algorithmId);
        }

        /// <summary>
        /// Derived with label jmgwk and hashService.tuhoy. The result serves as the salt for the
        /// next extract step, either with a zero key or as the HMAC key for the psk path.
        /// </summary>
        private dmopn DeriveSaltSecret(tcwmq secret, HashingAlgorithm hashingAlgorithm, fgycu hashService)
        {
            dmopn saltSecret = new dmopn(this.deriver.upauo(new utumy((vidak)secret, lrotn.jmgwk, hashService.tuhoy, hashingAlgorithm)), ofjvg.ofcnk(hashingAlgorithm));
            return saltSecret;
        }

        /// <summary>
        /// Used when there is no psk. The extract key is an all-zero array of ookfi bytes, as in
        /// mrecv.
        /// </summary>
        private vidak DeriveSecretWithoutPsk(fgycu hashService, dmopn saltSecret, HashingAlgorithm hashingAlgorithm)
        {
            mstdn psk = this.deriver.qtbxn(new phcfq(saltSecret, new ciqvx((dzieq<byte>)new byte[(int)hashService.ookfi]), hashService.ookfi, hashingAlgorithm));
            return (vidak)psk;
        }
        
        /// <summary>
        /// Gets a kxltp deriver for the given KDF and for psk.rwwfh's inner value, and runs it on
        /// psk.sfcfe. The parameters are the hash algorithm id, the salt secret's bytes as the HMAC
        /// key, and the function name "HMAC". The deriver is disposed in finally even when
        /// derivation throws.
        /// </summary>
        private vidak DeriveSecretFromPsk(fgycu hashService, dacrg psk, hyeyu pskKdf, dmopn saltSecret)
        {
            kxltp secretDeriver = this.handshakeSecretDeriverProvider.dgpqg(pskKdf, psk.rwwfh.rfcmq());
            try
            {
                dzieq<byte> sfcfe = psk.sfcfe;
                KeyDerivationParameters keyDerivationParameters = new KeyDerivationParameters();
                keyDerivationParameters.HashAlgorithm = hashService.vwtnv;
                keyDerivationParameters.HmacKey = saltSecret.xrwmf.dxivr();
                keyDerivationParameters.KeyDerivationFunction = HmacKeyDerivationFunction;
                return secretDeriver.tifee(sfcfe, keyDerivationParameters);
            }
            finally
            {
                if (secretDeriver != null)
                {
                    secretDeriver.Dispose();
                }
            }
        }

        private tterw DeriveHandshakeSecrets(tterw lastKeyScheduleResult, fgycu hashService, deqwe<dacrg> psk, hyeyu? pskKdf, mnahm cipherSuite, iooty type)
        {
            CheckArguments(lastKeyScheduleResult, hashService);
            HashingAlgorithm hashingAlgorithm = this.CreateHashingAlgorithmFor(hashService);
            try
            {
                dmopn saltSecret = this.DeriveSaltSecret(lastKeyScheduleResult.imypp.hwfvw, hashingAlgorithm, hashService);
                // odmne chooses between the two lambdas, one that takes a dacrg and one that takes
                // nothing. pskKdf.Value is read only inside the first, so a null pskKdf throws
                // InvalidOperationException only when that branch runs.
                tcwmq newBaseSecret = new tcwmq((mstdn)psk.odmne<vidak>(
                    new Func<dacrg, vidak>(value => this.DeriveSecretFromPsk(hashService, value, pskKdf.Value, saltSecret)),
                    new Func<vidak>(() => this.DeriveSecretWithoutPsk(hashService, saltSecret, hashingAlgorithm))),
                    ofjvg.ofcnk(hashingAlgorithm));
                // Labels hruhf and jciia select the traffic secrets for this stage. The stage
                // passed in by jgvpy or ffstr decides whether CreateKeyScheduleResult leaves one
                // direction pending.
                return this.DeriveTrafficSecrets(new TrafficSecretContext(lastKeyScheduleResult, type, hashService, cipherSuite, newBaseSecret, hashingAlgorithm, lrotn.hruhf, lrotn.jciia));
            }
            finally
            {
                if (hashingAlgorithm != null)
                {
                    hashingAlgorithm.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds what DeriveTrafficSecrets needs on top of the base context: the hash service and
        /// the two labels used for the client and server secrets.
        /// </summary>
        private class TrafficSecretContext : sqlri.KeyScheduleContext
        {
            public TrafficSecretContext(tterw lastKeyScheduleResult, iooty type, fgycu hashService, mnahm cipherSuite, tcwmq newBaseSecret, HashingAlgorithm hashingAlgorithm, ogvxn clientLabel, ogvxn serverLabel) : base(lastKeyScheduleResult, type, cipherSuite, newBaseSecret, hashingAlgorithm)
            {
                this.HashService = hashService;
                this.ClientLabel = clientLabel;
                this.ServerLabel = serverLabel;
            }
            
            public fgycu HashService
            {
                get;
                private set;
            }
            
            public ogvxn ClientLabel
            {
                get;
                private set;
            }
            
            public ogvxn ServerLabel
            {
                get;
                private set;
            }
        }
        
        /// <summary>
        /// Carries one derivation step's inputs. Hasher is owned by the calling method and disposed
        /// after the step, so a context must not outlive that call.
        /// </summary>
        private class KeyScheduleContext
        {
            public tterw LastResult
            {
                get;
                private set;
            }
            
            public iooty Type
            {
                get;
                private set;
            }
            
            public mnahm CipherSuite
            {
                get;
                private set;
            }
            
            public tcwmq BaseSecret
            {
                get;
                private set;
            }
            
            public HashingAlgorithm Hasher
            {
                get;
                private set;
            }
            
            public KeyScheduleContext(tterw lastKeyScheduleResult, iooty type, mnahm cipherSuite, tcwmq newBaseSecret, HashingAlgorithm hashingAlgorithm)
            {
                this.LastResult = lastKeyScheduleResult;
                this.Type = type;
                this.CipherSuite = cipherSuite;
                this.BaseSecret = newBaseSecret;
                this.Hasher = hashingAlgorithm;
            }
        }
    }
    
    /// <summary>
    /// Key size in bits with an explicit set flag. Instances made by default(dhmjx) are unset, and
    /// then both nbqft and vvlrq return -1, the same value as kdbur.
    /// </summary>
    internal struct dhmjx : IEquatable<dhmjx>
    {
        [ReadOnlyField]
        private int sizeInBits;
        private bool isSet;
        public const int kdbur = -1;

        public bool pornt
        {
            get
            {
                return this.isSet;
            }
            private set
            {
                this.isSet = value;
            }
        }
        
        public int nbqft
        {
            get
            {
                if (!this.pornt)
                {
                    return -1;
                }
                return this.sizeInBits;
            }
        }
        
        /// <summary>
        /// Size in whole bytes, computed by integer division, so 256 gives 32 and 130 gives 16.
        /// </summary>
        public int vvlrq
        {
            get
            {
                if (!this.pornt)
                {
                    return -1;
                }
                return this.sizeInBits / 8;
            }
        }
        
        /// <summary>
        /// Rejects zero and negative sizes with ArgumentOutOfRangeException, so a set instance
        /// always holds a positive size.
        /// </summary>
        public dhmjx(int keySizeInBits)
        {
            this = default(dhmjx);
            if (keySizeInBits <= 0)
            {
                throw new ArgumentOutOfRangeException("keySizeInBits");
            }
            this.sizeInBits = keySizeInBits;
            this.pornt = true;
        }
        
        /// <summary>
        /// Compares through nbqft, so two unset instances are equal (both -1) and an unset one
        /// never equals a set one.
        /// </summary>
        public bool Equals(dhmjx other)
        {
            return this.nbqft == other.nbqft;
        }
        
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }

            return obj is dhmjx && this.Equals((dhmjx)obj);
        }
        
        public override int GetHashCode()
        {
            return this.nbqft;
        }
        
        public static bool operator ==(dhmjx left, dhmjx right)
        {
            return left.Equals(right);
        }
        
        public static bool operator !=(dhmjx left, dhmjx right)
        {
            return !left.Equals(right);
        }
        
        /// <summary>
        /// Converts to the bit count, or to -1 when the size is unset.
        /// </summary>
        public static implicit operator int(dhmjx @this)
        {
            return @this.nbqft;
        }
    }
}
