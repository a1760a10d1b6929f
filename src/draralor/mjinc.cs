namespace draralor
{
    internal enum mjinc : byte
    {
        Disconnect = 1,
        Ignore = 2,
        Unimplemented = 3,
        Debug = 4,
        ServiceRequest = 5,
        ServiceAccept = 6,
        ExtensionInfo = 7,
        KexInit = 20,
        NewKeys = 21,
        KexDhInit = 30,
        KexDHReply = 31,
        /// <summary>
        /// Values 30 to 34 are used more than once because the meaning of a key-exchange message
        /// depends on which key-exchange method was negotiated. Switching on this enum cannot tell
        /// KexDhInit, KexDhGexRequestOld and KexEcdhInit apart.
        /// </summary>
        KexDhGexRequestOld = 30,
        KexDhGexGroup = 31,
        KexDhGexInit = 32,
        KexDHGexReply = 33,
        KexDhGexRequest = 34,
        KexEcdhInit = 30,
        KexEcdhReply = 31,
        UserAuthRequest = 50,
        UserAuthFailure = 51,
        UserAuthSuccess = 52,
        UserAuthBanner = 53,
        /// <summary>
        /// Value 60 is shared by four authentication-method replies, and 61 by two. Only the
        /// authentication method in progress tells which one a message is, and ToString on such a
        /// value returns just one of the names.
        /// </summary>
        UserAuthPublicKeyOk = 60,
        UserAuthPasswordChangeRequest = 60,
        UserAuthInfoRequest = 60,
        UserAuthInfoResponse = 61,
        UserAuthGssapiResponse = 60,
        UserAuthGssapiToken = 61,
        UserAuthGssapiExchangeComplete = 63,
        UserAuthGssapiError = 64,
        UserAuthGssapiErrorToken = 65,
        UserAuthGssapiMic = 66,
        GlobalRequest = 80,
        RequestSuccess = 81,
        RequestFailure = 82,
        ChannelOpen = 90,
        ChannelOpenConfirmation = 91,
        ChannelOpenFailure = 92,
        ChannelWindowAdjust = 93,
        ChannelData = 94,
        ChannelExtendedData = 95,
        ChannelEof = 96,
        ChannelClose = 97,
        ChannelRequest = 98,
        ChannelSuccess = 99,
        ChannelFailure = 100,
        /// <summary>
        /// The kinds nbaot writes: the four channel messages that carry only the recipient channel,
        /// and oxift, a fifth kind it accepts that nothing here sends.
        /// </summary>
        brjji = ChannelEof,
        hdpfj = ChannelClose,
        uhnzk = ChannelSuccess,
        exlbi = ChannelFailure,
        oxift = RequestFailure,
    }
}
