using System;
using System.Collections.Generic;
using System.Linq;

namespace ScReverending.Fte.AdoptionStack.InstallationHash.Ranking
{
    /// <summary>
    /// Represents the state of an established server connection.
    /// </summary>
    internal class ServerEstablishedState : ConnectionState
    {
        private readonly KeyScheduleService keyScheduleService;
        private readonly ServerPskSessionTicketService serverPskSessionTicketService;

        public ServerEstablishedState(
            HandshakeConnectionStateFactory handshakeConnectionStateFactory,
            MessageSerializer messageSerializer,
            ConnectionState previousState,
            KeyScheduleService keyScheduleService,
            ServerPskSessionTicketService serverPskSessionTicketService)
            : base(handshakeConnectionStateFactory, messageSerializer, previousState, ConnectionStateKind.Established)
        {
            // Both services are required; null fails at construction instead of on first use.
            if (keyScheduleService == null)
            {
                throw new ArgumentNullException(nameof(keyScheduleService));
            }

            if (serverPskSessionTicketService == null)
            {
                throw new ArgumentNullException(nameof(serverPskSessionTicketService));
            }

            this.keyScheduleService = keyScheduleService;
            this.serverPskSessionTicketService = serverPskSessionTicketService;
        }

        protected override Result<StateTransition> HandleFinished(FinishedMessage message)
        {
            // Tickets are placed ahead of the pending messages in the returned array, and they are
            // created only after the base Finished handling and handshake verification both
            // succeed.
            return from transition in base.HandleFinished(message)
                   from verified in this.VerifyHandshake()
                   from tickets in this.CreateSessionTickets()
                   let pending = message.PendingTransition.GetValue()
                   select new StateTransition(transition.NextState, tickets.Concat(pending.Messages).ToArray());
        }

        protected override Result<StateTransition> HandleKeyUpdate(KeyUpdateMessage message)
        {
            return from accepted in AcceptKeyUpdate(message)
                   from recorded in this.UpdateTranscript(message)
                   from response in this.RespondToKeyUpdate(message)
                   select new StateTransition(this, OptionalExtensions.ToEnumerable(response).ToArray());
        }

        protected override Result<StateTransition> HandleUpdateKeys(UpdateKeysCommand command)
        {
            return from recorded in this.UpdateTranscript(command)
                   from keyUpdate in this.CreateKeyUpdate()
                   from secret in this.UpdateSendingSecret()
                   select new StateTransition(this, new[] { new OutgoingMessage(keyUpdate, secret.Clone(), false, MessageFlags.None) });
        }

        // Creates a key update message that asks the peer to update its keys as well.
        private Result<KeyUpdateMessage> CreateKeyUpdate()
        {
            // UpdateRequested makes the peer answer with a key update of its own.
            return from keyUpdate in Result.Success(new KeyUpdateMessage(KeyUpdateRequest.UpdateRequested))
                   from encoded in this.EncodeMessage(keyUpdate)
                   from recorded in this.UpdateTranscript(encoded)
                   select keyUpdate;
        }

        // Advances the sending secret and returns the secret in use before.
        private Result<TrafficSecret> UpdateSendingSecret()
        {
            // GetValue fails when no application secret exists, so this path needs a completed
            // handshake.
            var secret = this.GetSecret(SecretKind.Application).GetValue();
            this.ApplicationSecret = this.keyScheduleService.DeriveNextSendingSecret(secret);
            return secret;
        }

        // Creates the session tickets that are sent to the client.
        private Result<IEnumerable<OutgoingMessage>> CreateSessionTickets()
        {
            // Both tickets are bound to this single application secret, read before the sequence
            // is built; an empty ApplicationSecret makes GetValue fail here rather than during
            // enumeration.
            var secret = this.ApplicationSecret.GetValue();
            // The sequence is lazy: tickets are created, encoded and added to the transcript only
            // when the caller enumerates them, and again on every further enumeration.
            return Result.Success(Enumerable.Range(0, 2).Select(index =>
            {
                var ticket = this.serverPskSessionTicketService.CreateTicket(this.Session, secret);
                var ticketMessage = new NewSessionTicketMessage(ticket.Payload);
                var recorded = Result.Bind<HandshakeMessage, HandshakeMessage>(this.EncodeMessage(ticketMessage), this.UpdateTranscript);
                // recorded.Value is read without checking the result, so an encoding or transcript
                // failure surfaces here instead of as a failed Result.
                return new OutgoingMessage(recorded.Value, secret, false, MessageFlags.None);
            }));
        }

        private static Result<Unit> AcceptKeyUpdate(KeyUpdateMessage message)
        {
            // Every key update is accepted; nothing in the message is checked here.
            return Unit.Default;
        }

        // Answers a key update received from the peer.
        private Result<Optional<OutgoingMessage>> RespondToKeyUpdate(KeyUpdateMessage message)
        {
            // Only an explicit request is answered; any other request value just moves the
            // receiving side forward.
            if (message.RequestUpdate != KeyUpdateRequest.UpdateRequested)
            {
                return this.UpdateReceivingSecret();
            }

            return Result.Select<OutgoingMessage, Optional<OutgoingMessage>>(this.CreateKeyUpdateResponse(), Optional.Some<OutgoingMessage>);
        }

        // Advances the receiving secret; no answer is sent.
        private Optional<OutgoingMessage> UpdateReceivingSecret()
        {
            var secret = this.GetSecret(SecretKind.Application).GetValue();
            this.ApplicationSecret = this.keyScheduleService.DeriveNextReceivingSecret(secret);
            // The old receiving secret is disposed once the next one is derived, since it is no
            // longer referenced here.
            secret.Dispose();
            return Optional<OutgoingMessage>.None;
        }

        // Creates the key update message that answers the peer's request.
        private Result<OutgoingMessage> CreateKeyUpdateResponse()
        {
            // The previous secret is captured before the key is advanced, so the response is still
            // sent under the old keys; only later traffic uses the new one.
            return from secret in this.AdvanceSecret()
                   let keyUpdate = new KeyUpdateMessage(KeyUpdateRequest.UpdateNotRequested)
                   from encoded in this.EncodeMessage(keyUpdate)
                   from recorded in this.UpdateTranscript(encoded)
                   select new OutgoingMessage(keyUpdate, secret.Clone(), true, MessageFlags.None);
        }

        // Advances the application secret and returns the secret in use before.
        private Result<TrafficSecret> AdvanceSecret()
        {
            var secret = this.GetSecret(SecretKind.Application);
            this.ApplicationSecret = OptionalExtensions.Map<TrafficSecret, TrafficSecret>(
                this.ApplicationSecret,
                current => this.keyScheduleService.DeriveNextSecret(current));
            return secret.GetValue();
        }
    }
}
