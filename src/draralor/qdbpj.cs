/*
 * Renders handshake messages and their extensions as indented text through a yddbw writer. Each
 * message method opens a section labelled by the message's tarnj(), writes one line per field,
 * hands each extension to DumpExtension through WriteBlock, and closes the section, returning the
 * writer for chaining. DumpExtension picks a typed renderer from the extension's fhyzd and
 * otherwise falls back to a one-line raw form. Byte fields are written in Length mode, so only
 * their sizes appear, never their contents. Because BeginSection writes its label without
 * indentation, nested sections rely on the caller, through WriteBlock or an explicit WriteIndent,
 * to indent first.
 */
using System;
using System.Collections.Generic;

namespace draralor
{
    internal static class qdbpj
    {
        /// <summary>
        /// The numeric cipher suite and compression values are cast to mnahm and ntuno only to pick
        /// their display names, and each list prints comma-separated inside angle brackets on one
        /// line, e.g. cipher_suites=&lt;name1, name2&gt;.
        /// </summary>
        public static yddbw DumpClientHello(this usjzs message, yddbw writer)
        {
            writer.BeginSection(message.tarnj());
            writer.WriteFieldLine("legacy_version", lokxk.lsfsl(message.uyerw));
            writer.WriteDataLine("random", message.buxes, yddbw.DataMode.Length);
            writer.WriteDataLine("legacy_session_id", message.qhexq, yddbw.DataMode.Length);
            IEnumerable<ushort> cipherSuites = message.ftaqt;
            writer.WriteListLine<ushort>("cipher_suites", cipherSuites, (ushort alg) => lokxk.ptdpc((mnahm)alg));
            IEnumerable<byte> legacyCompressionMethods = message.jgplv;
            writer.WriteListLine<byte>("legacy_compression_methods", legacyCompressionMethods, (byte meth) => lokxk.tqdcp((ntuno)meth));
            // WriteBlock indents each item before calling DumpExtension, which is why the
            // extension's section label lands at the block's depth; an empty extension list prints
            // {EMPTY} instead.
            writer.WriteBlock<vdxbb>("extensions", message.pypko, ext => DumpExtension(ext, writer));
            return writer.EndSection();
        }

        /// <summary>
        /// Follows the same pattern as DumpClientHello, but a single cipher suite and compression
        /// method are written as named fields rather than lists, and the session id is labelled as
        /// an echo.
        /// </summary>
        public static yddbw oqaoy(this laqfu message, yddbw writer)
        {
            writer.BeginSection(message.tarnj());
            writer.WriteFieldLine("legacy_version", lokxk.lsfsl(message.tgner));
            writer.WriteDataLine("random", message.efrsv, yddbw.DataMode.Length);
            writer.WriteDataLine("legacy_session_id_echo", message.utoom, yddbw.DataMode.Length);
            writer.WriteFieldLine("cipher_suite", lokxk.ptdpc((mnahm)message.hstqo));
            writer.WriteFieldLine("legacy_compression_method", lokxk.tqdcp((ntuno)message.dbggc));
            writer.WriteBlock<vdxbb>("extensions", message.pypko, ext => DumpExtension(ext, writer));
            return writer.EndSection();
        }

        /// <summary>
        /// Writes the request context length, then nests one CertificateEntry section per element
        /// of hzvfx through szvdz.
        /// </summary>
        public static yddbw tuvuq(this iwhee message, yddbw writer)
        {
            writer.BeginSection(message.tarnj());
            writer.WriteDataLine("certificate_request_context", message.lymad, yddbw.DataMode.Length);
            writer.WriteBlock<lskat>("certificate_list", message.hzvfx, entry => szvdz(entry, writer));
            return writer.EndSection();
        }

        /// <summary>
        /// The key-info and certificate data lengths are both written for every entry whatever
        /// certificate_type holds; the entry's own extensions nest one level deeper.
        /// </summary>
        public static yddbw szvdz(this lskat entry, yddbw writer)
        {
            writer.BeginSection("CertificateEntry");
            writer.WriteFieldLine("certificate_type", lokxk.kiavd(entry.ddjzu));
            writer.WriteDataLine("ASN1_subjectPublicKeyInfo", entry.eguxh, yddbw.DataMode.Length);
            writer.WriteDataLine("cert_data", entry.aelgi, yddbw.DataMode.Length);
            writer.WriteBlock<vdxbb>("extensions", entry.pypko, ext => DumpExtension(ext, writer));
            return writer.EndSection();
        }

        public static yddbw DumpEncryptedExtensions(this pkkpy message, yddbw writer)
        {
            writer.BeginSection(message.tarnj());
            writer.WriteBlock<vdxbb>("extensions", message.pypko, ext => DumpExtension(ext, writer));
            return writer.EndSection();
        }

        /// <summary>
        /// Writes only the hnnpq context length and the extensions block.
        /// </summary>
        public static yddbw orolo(this osdku message, yddbw writer)
        {
            writer.BeginSection(message.tarnj());
            writer.WriteDataLine("certificate_request_context", message.hnnpq, yddbw.DataMode.Length);
            writer.WriteBlock<vdxbb>("extensions", message.pypko, ext => DumpExtension(ext, writer));
            return writer.EndSection();
        }

        public static yddbw DumpCertificateVerify(this kjhkt message, yddbw writer)
        {
            writer.BeginSection(message.tarnj());
            writer.WriteFieldLine("algorithm", lokxk.anqyz(message.ajxyv));
            writer.WriteDataLine("signature", message.tmgpi, yddbw.DataMode.Length);
            return writer.EndSection();
        }

        public static yddbw DumpFinished(this dlknq message, yddbw writer)
        {
            writer.BeginSection(message.tarnj());
            writer.WriteDataLine("verify_data", message.aujrq, yddbw.DataMode.Length);
            return writer.EndSection();
        }

        public static yddbw DumpKeyUpdate(this webej message, yddbw writer)
        {
            writer.BeginSection(message.tarnj());
            writer.WriteFieldLine("request_update", lokxk.tqfac(message.rrvqp));
            return writer.EndSection();
        }

        /// <summary>
        /// ticket_lifetime and ticket_age_add are passed as raw values, so they print through their
        /// own ToString, and a null would print {NULL}.
        /// </summary>
        public static yddbw DumpNewSessionTicket(this cjvmb message, yddbw writer)
        {
            writer.BeginSection(message.tarnj());
            writer.WriteFieldLine("ticket_lifetime", message.xqhbk);
            writer.WriteFieldLine("ticket_age_add", message.srocf);
            writer.WriteDataLine("ticket_nonce", message.siuje, yddbw.DataMode.Length);
            writer.WriteDataLine("ticket", message.vfwfe, yddbw.DataMode.Length);
            writer.WriteBlock<vdxbb>("extensions", message.pypko, ext => DumpExtension(ext, writer));
            return writer.EndSection();
        }

        /// <summary>
        /// Returns the writer so callers can chain; every path ends in either a typed renderer or
        /// the raw inline form below.
        /// </summary>
        public static yddbw DumpExtension(this vdxbb extension, yddbw writer)
        {
            try
            {
                switch (extension.fhyzd)
                {
                    // Key share has three shapes that share one extension type, so the concrete
                    // hntcv type decides which renderer runs; if none matches, the break leads to
                    // the raw form.
                    case hvxvq.mnadf:
                        if (extension is hntcv<vkurk>)
                            return DumpClientKeyShare(extension.jyfjm<vkurk>(), writer);
                        if (extension is hntcv<gynnq>)
                            return DumpServerKeyShare(extension.jyfjm<gynnq>(), writer);
                        if (extension is hntcv<lkegs>)
                            return DumpRetryKeyShare(extension.jyfjm<lkegs>(), writer);
                        break;
                    case hvxvq.cnyjs:
                        return DumpPreSharedKey(extension.jyfjm<ciipq>(), writer);
                    case hvxvq.aocdu:
                        return DumpPskKeyExchangeModes(extension.jyfjm<ynfek>(), writer);
                    case hvxvq.fwdut:
                        return DumpServerName(extension.jyfjm<wldjl>(), writer);
                    case hvxvq.utfij:
                        return DumpSupportedGroups(extension.jyfjm<xcyjm>(), writer);
                    case hvxvq.kokob:
                        return DumpSignatureAlgorithms(extension.jyfjm<lzigc>(), writer);
                    case hvxvq.qgalo:
                        return DumpSupportedVersions(extension.jyfjm<pjvwk>(), writer);
                    case hvxvq.kdmfx:
                        return DumpProtocolNames(extension.jyfjm<pdkac>(), writer);
                }
            }
            catch (Exception ex)
            {
                // A failure in jyfjm or a renderer is not rethrown: the exception text goes out
                // first, then an indented prefix, and control falls through so the raw inline form
                // completes that prefix on the same line.
                writer.Write(ex.ToString());
                writer.NewLine();
                writer.WriteIndented("Failed to parse extension: ");
            }

            // The raw fallback writes no indentation of its own and relies on the caller; with
            // indent false the data follows the label directly, giving label<data=byte[12]> and a
            // newline for a 12-byte payload.
            writer.BeginInline(lokxk.bkkqu(extension.fhyzd));
            writer.WriteData("data", extension.cnvrn, yddbw.DataMode.Length, false);
            return writer.EndInline();
        }

        /// <summary>
        /// The enumerator from dmxzf is disposed by the using block even if rendering throws.
        /// BeginSection does not indent its label, so WriteIndent runs first to put each
        /// client_share at the inner depth.
        /// </summary>
        public static yddbw DumpClientKeyShare(this vkurk keyShare, yddbw writer)
        {
            writer.BeginSection(lokxk.bkkqu(hvxvq.mnadf));

            using (var shares = keyShare.vzoso.dmxzf())
            {
                while (shares.MoveNext())
                {
                    lbqgu share = shares.Current;
                    writer.WriteIndent();
                    writer.BeginSection("client_share");
                    writer.WriteFieldLine("group", lokxk.dmkjw(share.dwwza));
                    writer.WriteDataLine("key_exchange", share.wkzdz, yddbw.DataMode.Length);
                    writer.EndSection();
                }
            }

            return writer.EndSection();
        }

        /// <summary>
        /// Uses the client layout but with exactly one nested server_share taken from tpjkb; the
        /// two EndSection calls close the inner section, then the outer one.
        /// </summary>
        public static yddbw DumpServerKeyShare(this gynnq keyShare, yddbw writer)
        {
            writer.BeginSection(lokxk.bkkqu(hvxvq.mnadf));
            writer.WriteIndent();
            writer.BeginSection("server_share");
            writer.WriteFieldLine("group", lokxk.dmkjw(keyShare.tpjkb.dwwza));
            writer.WriteDataLine("key_exchange", keyShare.tpjkb.wkzdz, yddbw.DataMode.Length);
            writer.EndSection();
            return writer.EndSection();
        }

        /// <summary>
        /// Only the pfcvn group is written; this form has no key_exchange line.
        /// </summary>
        public static yddbw DumpRetryKeyShare(this lkegs keyShare, yddbw writer)
        {
            writer.BeginSection(lokxk.bkkqu(hvxvq.mnadf));
            writer.WriteFieldLine("group", lokxk.dmkjw(keyShare.pfcvn));
            return writer.EndSection();
        }

        /// <summary>
        /// selected_identity and the offered list are written independently, so either, both or
        /// neither may appear; for the offered list only the counts of identities and binders are
        /// shown, e.g. PskIdentity[2] for two identities.
        /// </summary>
        public static yddbw DumpPreSharedKey(this ciipq preSharedKey, yddbw writer)
        {
            writer.BeginSection(lokxk.bkkqu(hvxvq.cnyjs));

            if (preSharedKey.wstrj)
            {
                writer.WriteFieldLine("selected_identity", preSharedKey.oyuxg);
            }

            if (preSharedKey.pzwrj)
            {
                writer.WriteIndent();
                writer.BeginSection("OfferedPsks");
                writer.WriteFieldLine("identities", licmh.cubxy("PskIdentity[{0}]", new object[] { preSharedKey.lxpvl.qdsai.pgxxk }));
                writer.WriteFieldLine("binders", licmh.cubxy("PskBinderEntry[{0}]", new object[] { preSharedKey.lxpvl.yobmx.pgxxk }));
                writer.EndSection();
            }

            return writer.EndSection();
        }

        public static yddbw DumpPskKeyExchangeModes(this ynfek modes, yddbw writer)
        {
            writer.BeginSection(lokxk.bkkqu(hvxvq.aocdu));
            // ke_modes here and host_names in DumpServerName print each element's ToString, since
            // no stringifier is passed.
            writer.WriteListLine<uuxsf>("ke_modes", modes.nebuh);
            return writer.EndSection();
        }

        public static yddbw DumpServerName(this wldjl serverName, yddbw writer)
        {
            writer.BeginSection(lokxk.bkkqu(hvxvq.fwdut));
            writer.WriteListLine<rieji>("host_names", serverName.upuve);
            return writer.EndSection();
        }

        public static yddbw DumpSupportedGroups(this xcyjm supportedGroups, yddbw writer)
        {
            writer.BeginSection(lokxk.bkkqu(hvxvq.utfij));
            writer.WriteListLine<hyeyu>("named_groups", supportedGroups.hwovw, (hyeyu group) => lokxk.dmkjw(group));
            return writer.EndSection();
        }

        public static yddbw DumpSignatureAlgorithms(this lzigc signatureAlgorithms, yddbw writer)
        {
            writer.BeginSection(lokxk.bkkqu(hvxvq.kokob));
            writer.WriteListLine<allxv>("signature_algorithms", signatureAlgorithms.abqww, (allxv alg) => lokxk.anqyz(alg));
            return writer.EndSection();
        }

        /// <summary>
        /// Unlike DumpProtocolNames, both lines always appear: when a part is absent the value
        /// passed is null and WriteField prints {NULL}.
        /// </summary>
        public static yddbw DumpSupportedVersions(this pjvwk supportedVersions, yddbw writer)
        {
            writer.BeginSection(lokxk.bkkqu(hvxvq.qgalo));

            if (supportedVersions.qsgrp)
            {
                writer.WriteListLine<fwocq>("versions", supportedVersions.vlfim, (fwocq version) => lokxk.lsfsl(version));
            }
            else
            {
                writer.WriteFieldLine("versions", null);
            }

            if (supportedVersions.rfnow)
            {
                writer.WriteFieldLine("selected_version", lokxk.lsfsl(supportedVersions.rudni));
            }
            else
            {
                writer.WriteFieldLine("selected_version", null);
            }

            return writer.EndSection();
        }

        /// <summary>
        /// Absent parts are left out entirely rather than shown as {NULL}, so the section may have
        /// nothing between its brackets.
        /// </summary>
        public static yddbw DumpProtocolNames(this pdkac protocols, yddbw writer)
        {
            writer.BeginSection(lokxk.bkkqu(hvxvq.kdmfx));

            if (protocols.ictrp)
            {
                writer.WriteListLine<string>("ProtocolNames", protocols.mnbqv);
            }

            if (protocols.ouazj)
            {
                writer.WriteFieldLine("SelectedProtocol", protocols.qkfra);
            }

            return writer.EndSection();
        }
    }
}
