/*
 * Turns FTP reply text into file names, paths, sizes, timestamps, data endpoints, checksums and
 * one-time-password challenges, and builds PORT and EPRT commands from a local endpoint. The
 * methods are static and keep no state. ejcws, icgho, leuht and yqbnp first cut the reply down to
 * its last line through GetResponseDescription. Where a value is required, a parse failure throws
 * FtpException with ServerProtocolViolation; the other parsers return null, an empty string or
 * false.
 */
using System;

namespace draralor
{
    /// <summary>
    ///   Contains various FTP commands and related functions.
    /// </summary>
    internal sealed class oqkor
    {
        private oqkor()
        {
        }

        /// <summary>
        /// Reads the stored file name from a STOU reply and takes the first of these forms that
        /// matches: a description starting with "FILE:", a raw reply starting with "150-FILE: " up
        /// to its CR, the text after the last " for ", or else the last word, with dots and spaces
        /// trimmed. "Opening data connection for a.txt." gives "a.txt". A description ending in
        /// "Transfer starting." gives null, and one with no usable space throws.
        /// </summary>
        public static string zslbn(Rebex.Net.FtpResponse response)
        {
            string description = response.Description;
            if (description.StartsWith("FILE:", StringComparison.Ordinal))
                return description.Substring(5).Trim();

            string prefix = "150-FILE: ";
            string raw = response.Raw;
            int index;
            if (raw.StartsWith(prefix, StringComparison.Ordinal))
            {
                int start = prefix.Length;
                index = raw.IndexOf('\r', start);
                if (index > start)
                    return raw.Substring(start, index - start);
            }

            index = description.LastIndexOf(" for ", StringComparison.Ordinal);
            if (index > 0)
                index += 5;
            else
            {
                if (description.EndsWith("Transfer starting.", StringComparison.Ordinal))
                    return null;
                index = description.LastIndexOf(' ');
                if (index > 0)
                    ++index;
            }

            if (index > 0)
                return description.Substring(index).Trim(new char[2]
                {
          '.',
          ' '
                });

            throw new Rebex.Net.FtpException(licmh.cubxy("Unable to parse server response to {0} command.", (object)"STOU"), Rebex.Net.FtpExceptionStatus.ServerProtocolViolation);
        }

        public static string jriec(string response)
        {
            string responseDescription;
            return ejcws(response, out responseDescription);
        }

        /// <summary>
        /// Takes the path between the first and last double quote of the last reply line, turns
        /// doubled quotes into single ones, and puts any text after the closing quote into
        /// description. For 257 "/a ""b""" created, the path is /a "b" and description is "
        /// created". Returns null when the line is shorter than two characters or has fewer than
        /// two quotes.
        /// </summary>
        public static string ejcws(string response, out string description)
        {
            description = string.Empty;
            response = GetResponseDescription(response);
            if (response.Length < 2)
                return (string)null;
            int index1 = response.IndexOf('"');
            int index2 = response.LastIndexOf('"');
            if (index2 <= index1)
                return (string)null;
            if (index2 + 1 < response.Length)
                description = response.Substring(index2 + 1);
            string path = response.Substring(index1 + 1, index2 - index1 - 1);
            path = path.Replace("\"\"", "\"");
            return path;
        }

        /// <summary>
        /// Returns the last line of a reply after its four-character code prefix, trimmed and
        /// without CRs; text after the final LF is ignored. For "200-a\r\n200 Done\r\n" the earlier
        /// LF is at 6, the line starts at 11 and the result is "Done". A single line has no earlier
        /// LF, so -1 + 5 starts it at index 4. Throws when the final LF is before index 4 or
        /// nothing follows the prefix, as in "200\r\n".
        /// </summary>
        public static string GetResponseDescription(string response)
        {
            int length = response.LastIndexOf('\n');
            if (length < 4)
                throw new Rebex.Net.FtpException(licmh.cubxy("Invalid FTP response ({0}).", (object)"C"), Rebex.Net.FtpExceptionStatus.ServerProtocolViolation);
            int startIndex = response.LastIndexOf('\n', length - 1) + 5;
            if (length <= startIndex)
                throw new Rebex.Net.FtpException(licmh.cubxy("Invalid FTP response ({0}).", (object)"D"), Rebex.Net.FtpExceptionStatus.ServerProtocolViolation);
            return response.Substring(startIndex, length - startIndex).Trim().Replace("\r", "");
        }

        /// <summary>
        /// Reads a SIZE reply as a number and allows a trailing "bytes" and periods: "1024 bytes."
        /// gives 1024. Any failure, including one from GetResponseDescription, is rethrown as a
        /// single FtpException naming SIZE.
        /// </summary>
        public static long icgho(string response)
        {
            try
            {
                string str = GetResponseDescription(response);
                str = str.TrimEnd(new char[1] { '.' });
                if (str.EndsWith("bytes"))
                {
                    string str2 = str.Substring(0, str.Length - 5);
                    str = str2.TrimEnd(new char[1] { ' ' });
                }
                return long.Parse(str);
            }
            catch
            {
                throw new Rebex.Net.FtpException(licmh.cubxy("Unable to parse server response to {0} command.", (object)"SIZE"), Rebex.Net.FtpExceptionStatus.ServerProtocolViolation);
            }
        }

        /// <summary>
        /// Parses an MDTM value of 14 to 18 characters: fixed-position digits for year, month, day,
        /// hour, minute and second, then a fraction after index 14 read as milliseconds. The value
        /// is padded to 18 characters first: 14 digits get ".000", a 15th digit 5 becomes ".500",
        /// and ".12" becomes ".120". Returns false for other lengths, for a 15-character value
        /// holding a dot, or for any field DateTime rejects.
        /// </summary>
        public static bool leuht(string response, out DateTime? timestamp)
        {
            timestamp = new DateTime?();
            string value = GetResponseDescription(response);
            if (value.Length < 14)
                return false;
            if (value.Length > 18)
                return false;
            if (value.Length == 15)
            {
                if (value.IndexOf(".") >= 0)
                    return false;
                value = value.Insert(14, ".");
            }
            if (value.Length == 14)
                value += ".0";
            value = value.PadRight(18, '0');
            try
            {
                timestamp = new DateTime?(new DateTime(int.Parse(value.Substring(0, 4)), int.Parse(value.Substring(4, 2)), int.Parse(value.Substring(6, 2)), int.Parse(value.Substring(8, 2)), int.Parse(value.Substring(10, 2)), int.Parse(value.Substring(12, 2)), int.Parse(value.Substring(15, 3))));
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static DateTime jwncm(string response)
        {
            DateTime? nullable;
            if (!leuht(response, out nullable))
                throw new Rebex.Net.FtpException(licmh.cubxy("Unable to parse server response to {0} command.", (object)"MDTM"), Rebex.Net.FtpExceptionStatus.ServerProtocolViolation);
            return nullable.Value;
        }

        /// <summary>
        /// After CRs are dropped and the text is split at LFs, the first line whose trimmed text
        /// does not start with "250" is returned trimmed, so an indented MLST fact line loses its
        /// leading space. A blank line throws. If every line starts with 250, only a three-line
        /// reply whose middle line starts with "250-" and contains "type=" gives that line minus
        /// its prefix; anything else gives an empty string.
        /// </summary>
        public static string yyrfs(string response)
        {
            // Lines are compared without regard to case, and the returned line keeps its case.
            response = response.Replace("\r", "").TrimEnd(new char[0]);
            string[] strArray = response.Split(new char[1]
            {
          '\n'
            });
            for (int index = 0; index < strArray.Length; index++)
            {
                string str = strArray[index].Trim();
                if (str.Length == 0)
                    throw new Rebex.Net.FtpException(licmh.cubxy("Unable to parse server response to {0} command.", (object)"MLST"), Rebex.Net.FtpExceptionStatus.ServerProtocolViolation);
                if (!str.StartsWith("250", StringComparison.Ordinal))
                    return str;
            }
            if (strArray.Length != 3)
                return "";
            string str1 = strArray[1].Trim();
            if (!str1.StartsWith("250-", StringComparison.Ordinal))
                return "";
            if (str1.IndexOf("type=", StringComparison.OrdinalIgnoreCase) >= 0)
                return str1.Substring(4);
            return "";
        }

        /// <summary>
        /// An IPv6 address gives EPRT protocol 2, with its scope after '%' removed and its letters
        /// upper-cased. An IPv4 address gives EPRT protocol 1 when extended is set and PORT
        /// otherwise. PORT sends the port as a high and a low byte: 5001 is sent as 19,137, because
        /// 19 * 256 + 137 = 5001.
        /// </summary>
        public static string jwign(
          System.Net.EndPoint endPoint,
          bool extended)
        {
            System.Net.IPEndPoint ipEndPoint = endPoint as System.Net.IPEndPoint;
            if (ipEndPoint == null)
                throw new Rebex.Net.FtpException("Unable to transfer data because the FTP control channel is running over a non-TCP socket.", Rebex.Net.FtpExceptionStatus.OperationFailure);
            int port = ipEndPoint.Port;
            byte[] addressBytes = ipEndPoint.Address.GetAddressBytes();
            if (addressBytes.Length != 4)
            {
                if (ipEndPoint.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                {
                    string str1 = ipEndPoint.Address.ToString();
                    int num1 = str1.IndexOf('%');
                    if (num1 >= 0)
                        str1 = str1.Substring(0, num1);
                    return licmh.cubxy("EPRT |2|{0}|{1}|", (object)str1.ToUpper(System.Globalization.CultureInfo.InvariantCulture), (object)port);
                }
                addressBytes = new byte[4];
            }
            else if (extended)
            {
                string str2 = licmh.cubxy("EPRT |1|{0}|{1}|", (object)ipEndPoint.Address, (object)port);
                return str2;
            }
            return licmh.cubxy("PORT {0},{1},{2},{3},{4},{5}", (object)addressBytes[0], (object)addressBytes[1], (object)addressBytes[2], (object)addressBytes[3], (object)(port >> 8 & (int)byte.MaxValue), (object)(port & (int)byte.MaxValue));
        }

        /// <summary>
        /// For PASV, looks for six numbers anywhere in the last line. For any other command, takes
        /// the port between the last "||" and the last "|)", so "(|||6446|)" gives 6446, and pairs
        /// it with the control connection's address or IPAddress.None. If nothing parses, it throws
        /// naming the command.
        /// </summary>
        public static System.Net.IPEndPoint yqbnp(
          System.Net.EndPoint controlEndPoint,
          string command,
          string response)
        {
            string s = GetResponseDescription(response);
            if (command == "PASV")
            {
                string str1 = "";
                // Digits are kept, commas and dots become dots, runs of spaces shrink to one with
                // leading spaces dropped, and other characters vanish. So "Mode (a,b,c,d,19,137)."
                // reduces to the number list plus a final dot, which the Trim below removes.
                for (int index1 = 0; index1 < s.Length; index1++)
                {
                    char ch1 = s[index1];
                    if (ch1 == ' ' && (str1.Length == 0 || str1[str1.Length - 1] == ' '))
                        continue;
                    if (ch1 >= '0' && ch1 <= '9')
                        str1 += ch1.ToString();
                    else if (ch1 == '.' || ch1 == ',')
                        str1 += ".";
                    else if (ch1 == ' ')
                        str1 += " ";
                }
                string str2 = str1.Trim(new char[2]
                {
          ' ',
          '.'
                });
                foreach (string str3 in str2.Split(new char[1] { ' ' }))
                {
                    string str4 = str3.Trim(new char[2] { ' ', '.' });
                    if (str4.Length >= 11 && str4.Length <= 23)
                    {
                        string[] strArray = str4.Split(new char[1] { '.' });
                        if (strArray.Length == 6)
                        {
                            try
                            {
                                // The first number goes into the lowest byte, which the long
                                // IPAddress constructor reads as the first octet; 19 and 137 give
                                // port 5001. A number above 255 throws inside byte.Parse, and the
                                // next token is tried.
                                uint num1 = (uint)byte.Parse(strArray[0]) + ((uint)byte.Parse(strArray[1]) << 8) + ((uint)byte.Parse(strArray[2]) << 16) + ((uint)byte.Parse(strArray[3]) << 24);
                                int num2 = ((int)byte.Parse(strArray[4]) << 8) + (int)byte.Parse(strArray[5]);
                                return new System.Net.IPEndPoint((long)num1, num2);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            else
            {
                int index = s.LastIndexOf("|)", StringComparison.Ordinal);
                if (index >= 0)
                {
                    int num3 = s.LastIndexOf("||", index, StringComparison.Ordinal);
                    if (num3 >= 0)
                    {
                        int num1 = index - num3 - 2;
                        if (num1 > 0)
                        {
                            string s1 = s.Substring(num3 + 2, num1);
                            try
                            {
                                int port = (int)ushort.Parse(s1);
                                System.Net.IPEndPoint ipEndPoint = controlEndPoint as System.Net.IPEndPoint;
                                if (ipEndPoint == null)
                                    return new System.Net.IPEndPoint(System.Net.IPAddress.None, port);
                                return new System.Net.IPEndPoint(ipEndPoint.Address, port);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            throw new Rebex.Net.FtpException(licmh.cubxy("Unable to parse server response to {0} command.", (object)command), Rebex.Net.FtpExceptionStatus.ServerProtocolViolation);
        }

        /// <summary>
        /// Reads bare hexadecimal text as an unsigned 32-bit value widened to long, so "FFFFFFFF"
        /// gives 4294967295 rather than -1. Failures are rethrown naming XCRC.
        /// </summary>
        public static long ParseCrc(string response)
        {
            try
            {
                return (long)Convert.ToUInt32(response, 16);
            }
            catch
            {
                throw new Rebex.Net.FtpException(licmh.cubxy("Unable to parse server response to {0} command.", (object)"XCRC"), Rebex.Net.FtpExceptionStatus.ServerProtocolViolation);
            }
        }

        /// <summary>
        /// Needs a 331 reply whose description starts with "Response to otp-". The rest is
        /// lower-cased and split at spaces into algorithm, sequence and seed, so "otp-md5 499
        /// ke1234" sets MD5 and 499 and returns "ke1234". Returns null for another code or prefix,
        /// fewer than three words, an algorithm other than md4 or md5, or a sequence outside Int16.
        /// </summary>
        public static string glbpr(Rebex.Net.FtpResponse response, out Rebex.Security.Cryptography.HashingAlgorithm algorithm, out int sequence)
        {
            algorithm = null;
            sequence = 0;
            string str1 = "Response to otp-";
            if (response.Code != 331 || !response.Description.StartsWith(str1, StringComparison.Ordinal))
                return (string)null;
            string str2 = response.Description.Substring(str1.Length).ToLower(System.Globalization.CultureInfo.InvariantCulture);
            string[] strArray = str2.Split(' ');
            if (strArray.Length < 3)
                return (string)null;
            switch (strArray[0])
            {
                case "md4":
                    algorithm = new Rebex.Security.Cryptography.HashingAlgorithm(Rebex.Security.Cryptography.HashingAlgorithmId.MD4);
                    break;
                case "md5":
                    algorithm = new Rebex.Security.Cryptography.HashingAlgorithm(Rebex.Security.Cryptography.HashingAlgorithmId.MD5);
                    break;
                default:
                    return (string)null;
            }
            try
            {
                sequence = Convert.ToInt16(strArray[1]);
            }
            catch
            {
                return (string)null;
            }
            return strArray[2];
        }

        public static string catno(Rebex.Net.FtpResponse response)
        {
            string local = response.Raw;
            if (local == null)
                return (string)null;
            // Removes leading spaces, the reply code prefix with its "-" or space, and trailing
            // whitespace from every line. The code prefix is tried first, because the empty match
            // of the leading spaces would otherwise win at every line start.
            string format = "(?:(?:^{0}(?:-{1}| ))|^\\x20*|[ \t\r]*$)";
            string pattern = licmh.cubxy(format, (object)response.Code, (object)"");
            // For code 211 and "211-Features:\r\n MDTM\r\n211 End\r\n", the result is
            // "Features:\nMDTM\nEnd\n".
            return new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.Multiline).Replace(response.Raw, "");
        }
    }
}
