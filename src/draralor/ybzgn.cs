/*
 * Decides which extension types may appear in which handshake message type. A static table, built
 * once in the static constructor, maps each wiesh message type to a list of allowed hvxvq values.
 * jrgje accepts an extension whose type is not a named hvxvq member, or one that appears in the
 * list for that message type. movtc runs the same test using a header's oaakm.
 */
namespace draralor
{
    using System;
    using System.Collections.Generic;

    internal class ybzgn
    {
        /// <summary>
        /// An empty list, such as those for types 15, 20, 5 and 24, admits only extension values
        /// that hvxvq does not define.
        /// </summary>
        private static readonly Dictionary<wiesh, List<hvxvq>> allowedExtensions;
        static ybzgn()
        {
            Dictionary<wiesh, List<hvxvq>> dictionary = new Dictionary<wiesh, List<hvxvq>>();
            dictionary[(wiesh)1] = new List<hvxvq>
            {
                (hvxvq)0,
                (hvxvq)1,
                (hvxvq)5,
                (hvxvq)10,
                (hvxvq)13,
                (hvxvq)14,
                (hvxvq)15,
                (hvxvq)16,
                (hvxvq)18,
                (hvxvq)19,
                (hvxvq)20,
                (hvxvq)21,
                (hvxvq)51,
                (hvxvq)41,
                (hvxvq)45,
                (hvxvq)42,
                (hvxvq)44,
                (hvxvq)43,
                (hvxvq)47,
                (hvxvq)49,
                (hvxvq)50
            };
            dictionary[(wiesh)2] = new List<hvxvq>
            {
                (hvxvq)51,
                (hvxvq)41,
                (hvxvq)43,
                (hvxvq)44,
                (hvxvq)16
            };
            dictionary[(wiesh)8] = new List<hvxvq>
            {
                (hvxvq)0,
                (hvxvq)1,
                (hvxvq)10,
                (hvxvq)14,
                (hvxvq)15,
                (hvxvq)16,
                (hvxvq)19,
                (hvxvq)20,
                (hvxvq)42
            };
            dictionary[(wiesh)13] = new List<hvxvq>
            {
                (hvxvq)5,
                (hvxvq)13,
                (hvxvq)18,
                (hvxvq)47,
                (hvxvq)48,
                (hvxvq)50
            };
            dictionary[(wiesh)11] = new List<hvxvq>
            {
                (hvxvq)5,
                (hvxvq)18
            };
            dictionary[(wiesh)15] = new List<hvxvq>();
            dictionary[(wiesh)20] = new List<hvxvq>();
            dictionary[(wiesh)5] = new List<hvxvq>();
            dictionary[(wiesh)4] = new List<hvxvq>
            {
                (hvxvq)42
            };
            dictionary[(wiesh)24] = new List<hvxvq>();
            // The table is assigned once it is complete, and no member of ybzgn changes it after
            // this point.
            allowedExtensions = dictionary;
        }

        public bool jrgje(wiesh messageType, hvxvq extensionType)
        {
            // The unknown-extension test runs first, so an undefined extension is accepted even
            // for a message type missing from the table. A defined one with such a type makes the
            // indexer throw KeyNotFoundException. Example: for type 11, (hvxvq)5 is accepted, and
            // (hvxvq)0 is rejected if 0 is a defined hvxvq member.
            return IsUnknownExtension(extensionType) || allowedExtensions[messageType].Contains(extensionType);
        }

        private static bool IsUnknownExtension(hvxvq extensionType)
        {
            // Any number outside hvxvq's named values counts as unknown here.
            return !Enum.IsDefined(typeof(hvxvq), (object)extensionType);
        }
        
        public bool movtc(eadmj header, hvxvq extensionType)
        {
            return jrgje(header.oaakm, extensionType);
        }
    }
}
