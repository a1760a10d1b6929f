/*
 * Exposes a vdxbb-to-phbmp factory, zeowu, whose only implementation throws
 * InvalidOperationException, so no phbmp is ever produced through it.
 */
namespace draralor {
    using System;
    using Rebex.Net;
    using Rebex.Utils;

    internal struct phbmp {
        const string CreateErrorMessage = "Could not create typed unknown extension {0}.";
        public static Func<vdxbb, phbmp> zeowu => factory;
        private static phbmp Create(vdxbb extension) => throw new InvalidOperationException(CreateErrorMessage);
        [ReadOnlyField]
        private static Func<vdxbb, phbmp> factory = Create;
    }
}
