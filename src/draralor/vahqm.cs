/*
 * Builds the pre-shared-key extension for a client hello. qzalr resolves secrets for the given
 * tickets and hands them to mkgcf, which computes one binder per ticket over the truncated hello
 * and attaches identities and binders to it. qzalr then pairs each resulting hello with those
 * tickets in an lwlcu. zkkvq instead builds the extension with placeholder binders derived from
 * each ticket, without any secrets.
 */
namespace draralor {
    using System;
    using System.Linq;

    internal static class vahqm {
        public static mmylx<lwlcu> qzalr(
            usjzs clientHello,
            njuhw context,
            System.Collections.Generic.IEnumerable<hfpoe> tickets,
            dzieq<ibwxs> identities,
            zmrlm pskService,
            jkopr binderService) {
            // The same dzieq<byte>.pklaw value is passed here and again as the transcript prefix
            // for mkgcf.
            var ticketsWithSecrets = pskService.phkus(tickets, dzieq<byte>.pklaw, context.szjxu());
            var clientHellos = mkgcf(clientHello, ticketsWithSecrets, identities, dzieq<byte>.pklaw, binderService);
            var result = rlphg.dcwxw(clientHellos, hello => new lwlcu(hello, ticketsWithSecrets));
            return result;
        }

        public static mmylx<usjzs> mkgcf(usjzs clientHello,
                                         System.Collections.Generic.IEnumerable<qkbqa> ticketsWithEarlySecrets,
                                         dzieq<ibwxs> identities,
                                         dzieq<byte> transcriptPrefix,
                                         jkopr binderService) {
            // Every binder is computed over this one truncated hello. ToArray calls binderService
            // once per ticket in ticket order, so the identities must follow that same order for
            // drfxw to pair them correctly.
            var truncatedHello = qyepl.eknah(transcriptPrefix, clientHello.sfuvy);
            var binders = ticketsWithEarlySecrets.Select(ticket => new {
                EarlySecret = ticket.dzhfj.imypp.dfreo,
                HashAlgorithm = ticket.ayqrm
            }).Select(entry => binderService.kwxgo((vidak)entry.EarlySecret, truncatedHello, entry.HashAlgorithm)).ToArray();
            var extension = new ciipq(new drfxw(identities, binders));
            var result = clientHello.oisvx(extension);
            return result;
        }

        public static ciipq zkkvq(
            System.Collections.Generic.IEnumerable<hfpoe> tickets) {
            System.Collections.Generic.IEnumerable<hfpoe> source;
            var identities = tickets.Select(ticket => new ibwxs(ticket.decqq.pgzuq, ticket.ljqvy)).ToArray();
            source = tickets;
            // The tickets are enumerated a second time here, so identities and binders line up
            // one-to-one only while the sequence yields the same items on each pass.
            var binders = source.Select(ticket => {
                var placeholder = npjjf.hqxzi(ticket.ctpdf.frjbf);
                return new gzcdq(placeholder);
            }).ToArray();
            var payload = new drfxw(identities, binders);
            var extension = new ciipq(payload, true);
            return extension;
        }
    }

    /// <summary>
    /// Pairs a rebuilt client hello with the tickets and secrets its binders were computed from;
    /// both arguments must be non-null.
    /// </summary>
    internal class lwlcu {
        public lwlcu(usjzs newClientHelloMessage,
                     System.Collections.Generic.IEnumerable<qkbqa> ticketsWithEarlySecrets) {
            if (newClientHelloMessage == null) {
                throw new ArgumentNullException(nameof(newClientHelloMessage));
            }
            if (ticketsWithEarlySecrets == null) {
                throw new ArgumentNullException(nameof(ticketsWithEarlySecrets));
            }
            this.cpwoc = newClientHelloMessage;
            this.djdff = ticketsWithEarlySecrets;
        }

        public usjzs cpwoc { get; private set; }

        public System.Collections.Generic.IEnumerable<qkbqa> djdff { get; private set; }
    }
}
