/*
 * Turns single lines of FTP directory listings into FtpItem objects. hkojk sends MLSD lines to the
 * fact parser and otherwise trims the line and tries each text-format parser in a fixed order,
 * returning the first non-null result. Each parser returns null when the line does not fit its
 * layout, and a line of only dashes stops the chain as a header. The parsers share GetNextLexeme
 * for whitespace tokenizing, number helpers that return -1 on bad input, the month table, and
 * CreateFtpItem, which clamps negative sizes to 0 and drops items with empty names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Rebex.Net;

namespace draralor
{

	internal static class teqos
	{
		/// <summary>
		/// Lowercase three-letter month abbreviations in rows of twelve; ParseMonth scans linearly,
		/// so the first match wins and null slots never match.
		/// </summary>
		private static readonly string[] monthNames;
		/// <summary>
		/// Opening of an ANSI terminal escape sequence; UnixParseLine removes everything from here
		/// through the next 'm'.
		/// </summary>
		private static readonly string ansiEscapeStart;

		static teqos()
		{
			// twelve entries per language, so that (index % 12) + 1 is the month number
			monthNames = new string[]
			{
				"jan", "feb", "mar", "apr", "may", "jun", "jul", "aug", "sep", "oct", "nov", "dec",
				"gen", "fév", "mär", "avr", "mai", "jui", "jui", "aou", "set", "okt", null, "dຜ",
				"jän", "fev", "maa", "abr", "maj", "giu", "lug", "ago", null, "out", null, "dez",
				"ene", null, null, null, "mag", null, null, "ago", null, "ott", null, "dic",
				null, null, null, null, "mei", null, null, "ag", null, null, null, "des",
			};
			ansiEscapeStart = "\u001B[";
		}

		#region Entry point

		/// <summary>
		/// Parses one line of a directory listing, trying all known listing formats.
		/// </summary>
		public static FtpItem hkojk(string line, FtpListingType listingType, FtpSettings settings)
		{
			if (line == null)
				return null;

			// MLSD lines carry explicit facts, so they skip trimming and format guessing; the
			// current-directory entry is rejected here.
			if (listingType == FtpListingType.MachineProcessingList)
				return dvaiq(line, false);

			line = line.Trim();
			if (line.Length < 2)
				return null;

			// Order matters: the stricter layouts are tried first, and NameListParseLine comes
			// last because it accepts almost any single token.
			FtpItem item = EplfParseLine(line);
			if (item != null)
				return item;

			item = UnixParseLine(line);
			if (item != null)
				return item;

			item = OpenVmsParseLine(line);
			if (item != null)
				return item;

			item = WinParseLine(line);
			if (item != null)
				return item;

			item = Os2ParseLine(line);
			if (item != null)
				return item;

			item = MvsParseLine(line);
			if (item != null)
				return item;

			item = NonStopParseLine(line);
			if (item != null)
				return item;

			bool isHeader;
			item = MailboxParseLine(line, out isHeader);
			if (item != null)
				return item;
			// A dash-only separator line would otherwise reach NameListParseLine, which has no
			// reason to reject "-----" and would return it as a file.
			if (isHeader)
				return null;

			// settings only affects the OS/400 date column order; a bad format string there throws
			// rather than returning null.
			item = As400ParseLine(line, settings);
			if (item != null)
				return item;

			return NameListParseLine(line);
		}

		#endregion

		#region Parser for MLSD listings

		/// <summary>
		/// Parses one line of data provided by MLSD command.
		/// </summary>
		internal static FtpItem dvaiq(string line, bool acceptCurrentDirectory)
		{
			string name;
			// facts excludes the name; null here means there is no separator, or the entry is "."
			// or "..".
			string facts = SplitMlsdFacts(line, out name);
			if (facts == null)
				return null;

			long size = 0;
			FtpItemType type = FtpItemType.File;
			DateTime? modifyTime = null;
			DateTime? createTime = null;
			uint attributes = 0;
			FtpItemPermissions? permissions = null;
			string owner = null;
			string group = null;

			// Each fact is "name=value" ended by ';' or the end of the string. For
			// "size=10;type=file", the first pass finds '=' at 4 and ';' at 7, giving fact "size"
			// and value "10", and the next pass starts at 8.
			int start = 0;
			while (start < facts.Length)
			{
				int equals = facts.IndexOf('=', start);
				// A fact without '=' rejects the whole line, not just that fact.
				if (equals < 0)
					return null;

				int end = facts.IndexOf(';', equals);
				if (end < 0)
					end = facts.Length;

				// Fact names are lowercased invariantly, so "Size" and "SIZE" both match the cases
				// below.
				string fact = facts.Substring(start, equals - start).ToLower(CultureInfo.InvariantCulture);
				string value = facts.Substring(equals + 1, end - equals - 1);
				start = end + 1;

				switch (fact)
				{
					case "size":
						// A non-numeric size gives -1, which CreateFtpItem later clamps to 0.
						size = ParseLong(value);
						break;

					case "type":
						// "os.unix=slink:<target>" is reduced to one string so that a symlink to
						// any target reaches the symlink case.
						if (value.StartsWith("os.unix=slink:", StringComparison.OrdinalIgnoreCase))
							value = "os.unix=symlink";

						switch (value.ToLower(CultureInfo.InvariantCulture))
						{
							case "file":
								type = FtpItemType.File;
								break;
							case "dir":
								type = FtpItemType.Directory;
								break;
							case "os.unix=symlink":
							case "link":
								type = FtpItemType.Symlink;
								break;
							// cdir describes the listed directory itself; only callers that pass
							// acceptCurrentDirectory get it back, as a Directory.
							case "cdir":
								if (!acceptCurrentDirectory)
									return null;
								type = FtpItemType.Directory;
								break;
							// Unknown types such as pdir reject the line, which keeps parent
							// entries and unrecognized objects out of the results.
							default:
								return null;
						}
						break;

					case "modify":
						modifyTime = ParseMlsdTime(value);
						break;

					case "create":
						createTime = ParseMlsdTime(value);
						break;

					case "unix.owner":
						owner = value;
						break;

					case "unix.group":
						group = value;
						break;

					case "unix.mode":
						// Only 2 to 4 digit values with a leading zero are read, as octal: "0755"
						// becomes 493.
						if (value.StartsWith("0") && value.Length >= 2 && value.Length <= 4 && IsNumber(value))
							permissions = (FtpItemPermissions)Convert.ToInt32(value, 8);
						break;

					case "win32.ea":
						// The hex digits after "0x" are parsed; a parse failure leaves attributes
						// at 0.
						if (value.StartsWith("0x") && value.Length >= 3)
							attributes = ParseUInt32(value, 0);
						break;
				}
			}

			// reparse point
			if ((attributes & 1024) != 0)
				type = FtpItemType.Symlink;

			// MLSD gives no link target, so a symlink is marked by the flag alone.
			return CreateFtpItem(ucosz.Mlsd, name, size, type, type == FtpItemType.Symlink, modifyTime, createTime, null, permissions, owner, group);
		}

		/// <summary>
		/// Returns the value of the "type" fact of an MLSD line.
		/// </summary>
		internal static string dotxb(string line)
		{
			// Runs the same fact scan as dvaiq but returns at the first "type" fact, lowercased
			// and trimmed. It returns null when no such fact exists, when a fact lacks '=', or
			// when the name is "." or "..".
			string name;
			string facts = SplitMlsdFacts(line, out name);
			if (facts == null)
				return null;

			int start = 0;
			while (start < facts.Length)
			{
				int equals = facts.IndexOf('=', start);
				if (equals < 0)
					return null;

				int end = facts.IndexOf(';', equals);
				if (end < 0)
					end = facts.Length;

				string fact = facts.Substring(start, equals - start).ToLower(CultureInfo.InvariantCulture);
				string value = facts.Substring(equals + 1, end - equals - 1);
				start = end + 1;

				if (fact == "type")
					return value.ToLower(CultureInfo.InvariantCulture).Trim();
			}

			return null;
		}

		private static string SplitMlsdFacts(string line, out string name)
		{
			name = null;
			string facts;

			// Facts end with ';' followed by a space. The ';' is left out of facts, so
			// "type=dir;size=0; docs" gives facts "type=dir;size=0" and name "docs".
			int idx = line.IndexOf("; ", StringComparison.Ordinal);
			if (idx == -1)
			{
				// Without "; " the first space separates facts from name; a line with no space at
				// all is rejected.
				idx = line.IndexOf(' ');
				if (idx == -1)
					return null;
				facts = line.Substring(0, idx);
				name = line.Substring(idx + 1, line.Length - idx - 1);
			}
			else
			{
				facts = line.Substring(0, idx);
				name = line.Substring(idx + 2, line.Length - idx - 2);
			}

			// Dot entries are filtered here, so every caller skips them, including type lookups.
			if (name == "." || name == "..")
				return null;

			return facts;
		}

		private static DateTime? ParseMlsdTime(string str)
		{
			// The fraction keeps its dot and is read as a decimal: "20140528125412.045" yields
			// ".045", which becomes 45 ms.
			int o = str.IndexOf('.');
			double miliseconds = 0;

			if (o >= 0)
			{
				var milisecondsStr = str.Substring(o);
				if (!Double.TryParse(milisecondsStr, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out miliseconds))
				{
					miliseconds = 0;
				}
				else
				{
					miliseconds *= 1000;
				}
				str = str.Substring(0, o);
			}

			try
			{
				// Exactly fourteen digits are required. The parsed value is Unspecified, and
				// ToLocalTime treats that as UTC before converting.
				DateTime date = DateTime.ParseExact(str, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
				date = date.ToLocalTime();
				// Milliseconds are added after conversion; a fraction that fails to parse is
				// dropped.
				if (miliseconds != 0)
				{
					date = date.AddMilliseconds(miliseconds);
				}
				return date;
			}
			catch (FormatException)
			{
				// A bad timestamp gives a null time rather than rejecting the entry.
				return null;
			}
		}

		#endregion

		#region Parser for EPLF listings

		private static FtpItem EplfParseLine(string line)
		{
			// EPLF lines start with '+', list comma-terminated facts, and put a tab before the
			// name.
			if (line[0] != '+')
				return null;

			FtpItemType type = FtpItemType.File;
			long size = 0;
			DateTime? modifyTime = null;

			int start = 1;
			// start marks the first character of the current fact, and that character selects its
			// meaning when the following comma is reached. A fact with no comma after it is
			// ignored.
			for (int i = 1; i < line.Length; i++)
			{
				if (line[i] == '\t')
				{
					// Everything after the first tab is the name, spaces included; a line with no
					// tab returns null at the end.
					string name = line.Substring(i + 1, line.Length - i - 1);
					return CreateFtpItem(ucosz.Eplf, name, size, type, modifyTime, null);
				}

				if (line[i] == ',')
				{
					switch (line[start])
					{
						case '/':
							type = FtpItemType.Directory;
							break;
						case 'r':
							type = FtpItemType.File;
							break;
						case 's':
							// ParseLong returns -1 for sizes above long range or for non-digits,
							// and CreateFtpItem then clamps that to 0.
							size = ParseLong(line.Substring(start + 1, i - start - 1));
							break;
						case 'm':
							try
							{
								// The 'm' fact counts seconds since the Unix epoch. The constant
								// shifts it to seconds since 0001-01-01 before converting to
								// ticks, and a bad number leaves the time null.
								long time = long.Parse(line.Substring(start + 1, i - start - 1));
								const long c_UnixTimeZero = 62135596800L;  // is: new DateTime(1970, 1, 1).Ticks / TimeSpan.TicksPerSecond
								time = (time + c_UnixTimeZero) * TimeSpan.TicksPerSecond;
								modifyTime = new DateTime(time).ToLocalTime();
							}
							catch
							{ }
							break;
					}

					start = i + 1;
				}
			}

			return null;
		}

		#endregion

		#region Parser for UNIX listings

		/// <summary>
		/// Parses one line of data in following format: "permissions links owner group size date name". 
		/// </summary>
		private static FtpItem UnixParseLine(string line)
		{
			// The first character must be a known type letter; 'I' is accepted as well as the
			// usual ones.
			if ("-bcdlpsI".IndexOf(line[0]) < 0)
				return null;

			// remove ANSI color sequences
			int offset;
			while ((offset = line.IndexOf(ansiEscapeStart, StringComparison.Ordinal)) >= 0)
			{
				int end = line.IndexOf('m', offset);
				// An escape sequence with no closing 'm' rejects the line.
				if (end < 0)
					return null;
				line = line.Substring(0, offset) + line.Substring(end + 1);
			}

			offset = 0;
			long size = 0;
			int year = 0, month = 0, day = 0, hour = 0, minute = 0;
			string owner = null;
			string group = null;

			FtpItemType type;
			// Only 'd' and 'l' are distinguished; devices, pipes, sockets and plain files all
			// become File.
			switch (line[0])
			{
				case 'd':
					type = FtpItemType.Directory;
					break;
				case 'l':
					type = FtpItemType.Symlink;
					break;
				default:
					type = FtpItemType.File;
					break;
			}

			string lexeme = GetNextLexeme(line, ref offset);
			if (lexeme == null)
				return null;

			FtpItemPermissions permissions = FtpItemPermissions.None;
			// Characters 1 to 9 map to nine permission bits, from OwnerRead down by one right
			// shift each. Any character other than '-' sets its bit, so "-rw-r--r--" sets
			// positions 1, 2, 4 and 7.
			if (lexeme.Length == 10)
			{
				FtpItemPermissions fip = FtpItemPermissions.OwnerRead;
				for (int i = 1; i < 10; i++)
				{
					if (lexeme[i] != '-')
						permissions |= fip;
					fip = (FtpItemPermissions)((int)fip >> 1);
				}
			}

			lexeme = GetNextLexeme(line, ref offset);
			if (lexeme == null)
				return null;

			// columns between the permissions and the date; the indexes slide as more columns are found
			IList<string> fields = new List<string>();
			// Four null placeholders let idxA..idxD always point at the last four columns before
			// the date. Each newly found column slides all four indexes by one, so C ends on the
			// size, B on the group and A on the owner.
			fields.Add(null);
			fields.Add(null);
			fields.Add(null);
			fields.Add(null);
			int idxA = 0, idxB = 1, idxC = 2, idxD = 3;

			// "folder" is reported instead of the links and owner by OS/400
			if (lexeme == "folder")
			{
				lexeme = GetNextLexeme(line, ref offset);
				if (lexeme == null)
					return null;
			}
			else
			{
				// Slots 2 and 3 take the link count and the following column.
				fields[idxC] = lexeme;
				fields[idxD] = GetNextLexeme(line, ref offset);
			}

			// Columns are collected until a month name or an ISO date appears. For "-rw-r--r-- 1
			// user group 1234 Mar 5 12:00 f", "group" and "1234" are appended, and "Mar" ends the
			// loop with month 3.
			while (true)
			{
				lexeme = GetNextLexeme(line, ref offset);
				if (lexeme == null)
					return null;

				month = ParseMonth(lexeme);
				if (month != 0)
					break;

				DateTime isoDate;
				if (TryParseIsoDate(lexeme, out isoDate))
				{
					year = isoDate.Year;
					month = isoDate.Month;
					day = isoDate.Day;
					break;
				}

				idxA = idxB;
				idxB = idxC;
				idxC = idxD;
				idxD++;
				fields.Add(lexeme);
			}

			string timeOrYear = GetNextLexeme(line, ref offset);
			if (timeOrYear == null)
				return null;

			if (year == 0)
			{
				// A short token after the month is the day. The added null slot keeps C on the
				// size: in the example, C is 5 ("1234"), B is 4 ("group") and A is 3 ("user").
				if (timeOrYear.Length <= 2)
				{
					day = ParseInt32(timeOrYear);
					timeOrYear = GetNextLexeme(line, ref offset);
					if (timeOrYear == null)
						return null;

					idxA = idxB;
					idxB = idxC;
					idxC = idxD;
					idxD++;
					fields.Add(null);
				}
				else
				{
					// In day-before-month order, the column just before the month is the day.
					day = ParseInt32(fields[idxD]);
				}
			}

			if (day <= 0)
				return null;

			long sizeC = ParseLong(fields[idxC]);
			long sizeD = ParseLong(fields[idxD]);
			int? ownerIdx = null;
			int? groupIdx = null;

			// The size is taken from C if that column is numeric, otherwise from D, otherwise it
			// is 0 and no owner or group is set.
			if (sizeC >= 0)
			{
				// Device entries show "major, minor" in place of the size, so the column before
				// ends with ','. Owner and group then sit one column earlier, and the size is 0.
				if (fields[idxB] != null && fields[idxB].EndsWith(",", StringComparison.Ordinal))
				{
					// device major and minor numbers instead of the size
					if (idxA > 0)
					{
						ownerIdx = idxA - 1;
						groupIdx = idxB - 1;
					}
					size = 0;
				}
				else
				{
					ownerIdx = idxA;
					groupIdx = idxB;
					size = sizeC;
				}
			}
			else if (sizeD >= 0)
			{
				if (fields[idxC] != null && fields[idxC].EndsWith(",", StringComparison.Ordinal))
				{
					ownerIdx = idxB - 1;
					groupIdx = idxC - 1;
					size = 0;
				}
				else
				{
					ownerIdx = idxB;
					groupIdx = idxC;
					size = sizeD;
				}
			}
			else
			{
				size = 0;
			}

			// Index 4 or more means both owner and group columns were real tokens. Slots 0 and 1
			// are placeholders and slot 2 holds the link count.
			if (groupIdx.HasValue && groupIdx.Value >= 4)
			{
				owner = fields[ownerIdx.Value];
				group = fields[groupIdx.Value];
			}
			else if (groupIdx.HasValue && groupIdx.Value == 3)
			{
				// When only one column lies between the link count and the size, its value is
				// stored as group, and also as owner unless it reads "nogroup".
				string single = group = fields[groupIdx.Value];
				if (string.CompareOrdinal(single, "nogroup") == 0)
					group = single;
				else
					owner = single;
			}

			// "H:MM" and "HH:MM" give a time of day with no year; four or more other characters
			// are a year with time 00:00; anything shorter rejects the line.
			if (timeOrYear.Length == 4 && timeOrYear[1] == ':')
			{
				hour = ParseInt32(timeOrYear.Substring(0, 1));
				minute = ParseInt32(timeOrYear.Substring(2, 2));
			}
			else if (timeOrYear.Length == 5 && timeOrYear[2] == ':')
			{
				hour = ParseInt32(timeOrYear.Substring(0, 2));
				minute = ParseInt32(timeOrYear.Substring(3, 2));
			}
			else if (timeOrYear.Length >= 4)
			{
				year = ParseInt32(timeOrYear);
			}
			else
				return null;

			if (year <= 0)
				year = GuessYear(month, day);

			DateTime? modifyTime;
			try
			{
				// An impossible day such as 30 in February is retried as the first of the month;
				// if that also fails, the time is null.
				modifyTime = new DateTime(year, month, day, hour, minute, 0);
			}
			catch
			{
				try
				{
					modifyTime = new DateTime(year, month, 1, hour, minute, 0);
				}
				catch
				{
					modifyTime = null;
				}
			}

			// The name is the rest of the line after the time/year token, so spaces inside names
			// survive the final Trim.
			string name = line.Substring(offset);
			string linkTarget = null;

			if (type == FtpItemType.Symlink)
			{
				// The last " -> " splits name from target. Without an arrow, the whole name is
				// also used as the target.
				offset = name.LastIndexOf(" -> ", StringComparison.Ordinal);
				if (offset > 0)
				{
					linkTarget = name.Substring(offset + 4).Trim();
					name = name.Substring(0, offset);
				}
				else
				{
					linkTarget = name;
				}
			}

			name = name.Trim();
			if (name.Length == 0 || name == "." || name == "..")
				return null;

			return CreateFtpItem(ucosz.Unix, name, size, type, false, modifyTime, null, linkTarget, permissions, owner, group);
		}

		#endregion

		#region Parser for OpenVMS Listings

		private static FtpItem OpenVmsParseLine(string line)
		{
			// [USER.FTP]FTPD.CLUSTER-LOG;1           4  28-MAY-2014 12:54:12.04  ...
			// FTPD.CLUSTER-LOG;1                     4/4  28-MAY-2014 12:54:12.04  ...

			int offset = 0;
			// The first token must contain ';'. The text before it is the name, so the version
			// suffix is dropped, and a ".DIR" ending marks a directory and is removed.
			string lexeme = GetNextLexeme(line, ref offset);
			if (lexeme == null)
				return null;

			int semIndex = lexeme.IndexOf(';');
			if (semIndex < 0)
				return null;

			FtpItemType type = FtpItemType.File;
			string name = lexeme.Substring(0, semIndex);
			if (name.EndsWith(".DIR", StringComparison.Ordinal))
			{
				type = FtpItemType.Directory;
				name = name.Substring(0, name.Length - 4);
			}

			lexeme = GetNextLexeme(line, ref offset);
			if (lexeme == null)
				return null;

			long size = 0L;
			// A plain number counts 512-byte blocks, so 4 gives 2048. In the "used/allocated" form
			// "4/4", the allocated number is taken as-is, giving 4.
			long ovmsSize = ParseLong(lexeme);
			if (ovmsSize >= 0)
				size = ovmsSize * 512;
			else
			{
				int lastSlash = lexeme.LastIndexOf('/');
				if (lastSlash > 0)
				{
					ovmsSize = ParseLong(lexeme.Substring(lastSlash + 1));
					if (ovmsSize > 0)
						size = ovmsSize;
				}
			}

			// A '%' in the size column gives an item with only name and type.
			if (size == 0L && lexeme[0] == '%')
				return CreateFtpItem(ucosz.OpenVMSIncomplete, name, 0L, type, null, null);

			// and the date
			lexeme = GetNextLexeme(line, ref offset);
			if (lexeme == null)
				return null;

			// The date is day-MONTH-year: "28-MAY-2014" becomes 28, 5, 2014.
			string[] ovmsDate = lexeme.Split(new char[] { '-' });
			if (ovmsDate.Length != 3)
				return CreateFtpItem(ucosz.OpenVMSIncomplete, name, 0L, type, null, null);

			int ovmsDay = ParseInt32(ovmsDate[0]);
			int ovmsMonth = ParseMonth(ovmsDate[1]);
			int ovmsYear = ParseInt32(ovmsDate[2]);

			// get hours
			lexeme = GetNextLexeme(line, ref offset);
			if (lexeme == null)
				return null;

			// The appended ":00" supplies seconds when they are missing. "12:54:12.04" splits into
			// five chunks, and the hundredths are ignored.
			string[] chunks = (lexeme + ":00").Split(new char[] { ':', '.' });
			if (chunks.Length < 3 || chunks.Length > 5)
				return null;

			int ovmsHour = ParseInt32(chunks[0]);
			int ovmsMin = ParseInt32(chunks[1]);
			int ovmsSec = ParseInt32(chunks[2]);

			DateTime? modifyTime;
			try
			{
				modifyTime = new DateTime(ovmsYear, ovmsMonth, ovmsDay, ovmsHour, ovmsMin, ovmsSec);
			}
			catch
			{
				modifyTime = null;
			}

			return CreateFtpItem(ucosz.dwong, name, size, type, modifyTime, null);
		}

		#endregion

		#region Parser for MS Windows Listings

		private static FtpItem WinParseLine(string line)
		{
			int winOffset = 0;
			// The first token is an MM-DD-YY or MM-DD-YYYY date.
			string winDateStr = GetNextLexeme(line, ref winOffset);
			if (winDateStr == null)
				return null;

			string[] chunks = winDateStr.Split(new char[] { '-' });
			if (chunks.Length != 3)
				return null;

			int winMonth = ParseInt32(chunks[0]);
			int winDay = ParseInt32(chunks[1]);
			int winYear = ParseInt32(chunks[2]);

			// Two-digit years below 50 are put in the 2000s and 50 to 99 in the 1900s: 05 gives
			// 2005 and 98 gives 1998.
			if (winYear < 50)
			{
				winYear += 2000;
			}
			else if (winYear < 100)
			{
				winYear += 1900;
			}

			string winTimeStr = GetNextLexeme(line, ref winOffset);
			if (winTimeStr == null)
				return null;

			bool meridiemSignChars = false;
			bool pm = false;
			// The AM/PM suffix is removed. Hour 12 is first set to 0, then PM adds 12, so
			// "12:30AM" gives 0:30, "12:30PM" gives 12:30 and "01:15PM" gives 13:15.
			if (winTimeStr.EndsWith("M", StringComparison.Ordinal))
			{
				meridiemSignChars = true;
				pm = winTimeStr.EndsWith("PM", StringComparison.Ordinal);
				winTimeStr = winTimeStr.Substring(0, winTimeStr.Length - 2);
			}

			//  hours
			chunks = (winTimeStr + ":00").Split(new char[] { ':' });
			if ((chunks.Length < 3) || (chunks.Length > 4))
				return null;

			int winHour = ParseInt32(chunks[0]);
			int winMin = ParseInt32(chunks[1]);
			int winSec = ParseInt32(chunks[2]);

			if (meridiemSignChars)
			{
				if (winHour == 12)
					winHour = 0;
				if (pm)
					winHour += 12;
			}

			string winLexem = GetNextLexeme(line, ref winOffset);
			if (winLexem == null)
				return null;

			// A non-numeric third column, such as a directory marker, makes the entry a directory
			// of size 0.
			long winFileSize = ParseLong(winLexem);
			FtpItemType type;
			if (winFileSize < 0)
			{
				winFileSize = 0;
				type = FtpItemType.Directory;
			}
			else
			{
				type = FtpItemType.File;
			}

			DateTime? winDate;
			try
			{
				winDate = new DateTime(winYear, winMonth, winDay, winHour, winMin, winSec);
			}
			catch
			{
				winDate = null;
			}

			string name = line.Substring(winOffset + 1).Trim();

			return CreateFtpItem(ucosz.Win, name, winFileSize, type, winDate, null);
		}

		#endregion

		#region Parser for OS/2 Listings

		/// <summary>
		/// Parses one line of data provided by OS/2 listing.
		/// </summary>
		/// <param name="line">Line to be parsed.</param>
		private static FtpItem Os2ParseLine(string line)
		{
			int offset = 0;
			string lexeme = GetNextLexeme(line, ref offset);
			if (lexeme == null)
				return null;

			// OS/2 lines start with a numeric size; anything else is rejected immediately.
			long size = ParseLong(lexeme);
			if (size < 0)
				return null;

			FtpItemType type = FtpItemType.File;
			lexeme = GetNextLexeme(line, ref offset);

			string[] chunks;
			// Attribute columns such as "DIR" may sit between the size and the mm-dd-yy(yy) date.
			// The loop skips them until an 8- or 10-character dash-separated token appears.
			while (true)
			{
				if (lexeme == "DIR")
					type = FtpItemType.Directory;

				lexeme = GetNextLexeme(line, ref offset);
				if (lexeme == null)
					return null;

				// An 8 or 10 character token with three dash parts is the mm-dd-yy or mm-dd-yyyy
				// date.
				if (lexeme.Length == 10 || lexeme.Length == 8)
				{
					chunks = lexeme.Split(new char[] { '-' });
					if (chunks.Length == 3)
						break;
				}
			}

			int os2Month = ParseInt32(chunks[0]);
			int os2Day = ParseInt32(chunks[1]);
			int os2Year = ParseInt32(chunks[2]);

			if (os2Year < 50)
			{
				os2Year += 2000;
			}
			else if (os2Year < 100)
			{
				os2Year += 1900;
			}

			lexeme = GetNextLexeme(line, ref offset);
			if (lexeme == null)
				return null;

			chunks = (lexeme + ":00").Split(new char[] { ':' });
			if (chunks.Length < 3 || chunks.Length > 4)
				return null;

			int os2Hour = ParseInt32(chunks[0]);
			int os2Min = ParseInt32(chunks[1]);
			int os2Sec = ParseInt32(chunks[2]);

			DateTime? os2Date;
			try
			{
				os2Date = new DateTime(os2Year, os2Month, os2Day, os2Hour, os2Min, os2Sec);
			}
			catch
			{
				os2Date = null;
			}

			// The name starts one character past the time token and is trimmed.
			string name = line.Substring(offset + 1).Trim();

			return CreateFtpItem(ucosz.Os2, name, size, type, os2Date, null);
		}

		#endregion

		#region Parser for MVS Listings

		private static FtpItem MvsParseLine(string line)
		{
			int offset = 0;
			string volume = GetNextLexeme(line, ref offset);
			if (volume == null)
				return null;

			string unit = GetNextLexeme(line, ref offset);
			if (unit == null)
				return null;

			string referred = GetNextLexeme(line, ref offset);
			if (referred == null)
				return null;

			// header line
			if (volume == "Volume" && unit == "Unit" && referred == "Referred")
				return null;

			// The referred date must be exactly 10 characters and start with "19" or "20".
			if (referred.Length != 10)
				return null;

			string last = null;
			string previous = null;
			// Only the last two tokens are kept: the last is the data set name and the one before
			// it is its organization.
			while (true)
			{
				string lexeme = GetNextLexeme(line, ref offset);
				if (lexeme == null)
					break;
				previous = last;
				last = lexeme;
			}

			// data set organization precedes the name
			string dsorg = previous;
			if (dsorg == null || (dsorg != "PS" && dsorg != "PO" && dsorg != "PO-E"))
				return null;

			if (!referred.StartsWith("20", StringComparison.Ordinal) && !referred.StartsWith("19", StringComparison.Ordinal))
				return null;

			// MVS entries are always reported as files with no size or time.
			return CreateFtpItem(ucosz.Mvs, last, 0L, FtpItemType.File, null, null);
		}

		#endregion

		#region Parser for NONSTOP Listings

		private static FtpItem NonStopParseLine(string line)
		{
			int offset = 0;
			string name = GetNextLexeme(line, ref offset);
			if (name == null)
				return null;

			string code = GetNextLexeme(line, ref offset);
			if (code == null)
				return null;

			string eof = GetNextLexeme(line, ref offset);
			if (eof == null)
				return null;

			string dateStr = GetNextLexeme(line, ref offset);
			if (dateStr == null)
				return null;

			string timeStr = GetNextLexeme(line, ref offset);
			if (timeStr == null)
				return null;

			// header line
			if (name == "File" && code == "Code" && eof == "EOF" && dateStr == "Last" && timeStr == "Modification")
				return null;

			// The date must be 8 or 9 characters, such as "28-May-14", and the time 8, such as
			// "12:54:12".
			if (dateStr.Length != 9 && dateStr.Length != 8)
				return null;

			if (timeStr.Length != 8)
				return null;

			// The EOF column is used as the size; a non-numeric value becomes 0 in CreateFtpItem.
			long size = ParseLong(eof);

			string[] dateChunks = dateStr.Split(new char[] { '-' });
			// A date that does not split into three parts still yields an item, only without a
			// time.
			if (dateChunks.Length != 3)
				return CreateFtpItem(ucosz.NonStop, name, size, FtpItemType.File, null, null);

			int day = ParseInt32(dateChunks[0]);
			int month = ParseMonth(dateChunks[1]);
			int year = ParseInt32(dateChunks[2]);

			if (year < 50)
			{
				year += 2000;
			}
			else if (year < 100)
			{
				year += 1900;
			}

			string[] timeChunks = timeStr.Split(new char[] { ':' });

			int hour = ParseInt32(timeChunks[0]);
			int minute = ParseInt32(timeChunks[1]);
			int second = ParseInt32(timeChunks[2]);

			DateTime? modifyTime;
			try
			{
				modifyTime = new DateTime(year, month, day, hour, minute, second);
			}
			catch
			{
				modifyTime = null;
			}

			return CreateFtpItem(ucosz.NonStop, name, size, FtpItemType.File, modifyTime, null);
		}

		#endregion

		#region Parser for mailbox Listings

		private static FtpItem MailboxParseLine(string line, out bool isHeader)
		{
			// A line made only of dashes is a separator, reported through isHeader so hkojk stops
			// trying further parsers.
			bool onlyDashes = true;
			for (int i = 0; i < line.Length; i++)
			{
				if (line[i] != '-')
				{
					onlyDashes = false;
					break;
				}
			}

			isHeader = false;
			if (onlyDashes)
			{
				isHeader = true;
				return null;
			}

			int offset = 0;
			string lexeme1 = GetNextLexeme(line, ref offset);
			if (lexeme1 == null)
				return null;
			string lexeme2 = GetNextLexeme(line, ref offset);
			if (lexeme2 == null)
				return null;
			string lexeme3 = GetNextLexeme(line, ref offset);
			if (lexeme3 == null)
				return null;
			string lexeme4 = GetNextLexeme(line, ref offset);
			if (lexeme4 == null)
				return null;
			string name = GetNextLexeme(line, ref offset);
			if (name == null)
				return null;
			string sizeStr = GetNextLexeme(line, ref offset);
			if (sizeStr == null)
				return null;

			// Exactly six tokens are required. The first four are skipped, the fifth is the name
			// and the sixth is the size.
			if (GetNextLexeme(line, ref offset) != null)
				return null;

			long size;
			// long.TryParse accepts a sign, unlike ParseLong; a negative size is clamped to 0
			// later.
			if (!long.TryParse(sizeStr, out size))
				return null;

			return CreateFtpItem(ucosz.Mailbox, name, size, FtpItemType.File, null, null);
		}

		#endregion

		#region Parser for OS/400 (IBM AS/400) Listings

		private static FtpItem As400ParseLine(string line, FtpSettings settings)
		{
			int offset = 0;
			string owner = GetNextLexeme(line, ref offset);
			if (owner == null)
				return null;
			string sizeStr = GetNextLexeme(line, ref offset);
			if (sizeStr == null)
				return null;
			string dateStr = GetNextLexeme(line, ref offset);
			if (dateStr == null)
				return null;
			string timeStr = GetNextLexeme(line, ref offset);
			if (timeStr == null)
				return null;
			string objectType = GetNextLexeme(line, ref offset);
			if (objectType == null)
				return null;
			string name = GetNextLexeme(line, ref offset);
			if (name == null)
				return null;

			// Both date and time must be 8 characters, and the object type must start with '*'.
			if (dateStr.Length != 8 || timeStr.Length != 8 || objectType.Length == 0 || objectType[0] != '*' || name.Length == 0)
				return null;

			string[] dateChunks = dateStr.Split(new char[] { '.', '/', '-' });
			if (dateChunks.Length != 3)
				return null;

			int day, month, year;

			if (settings == null || settings.As400ListingDateFormat == null)
			{
				// The separator at index 2 picks the order: '.' is day.month.year, '/' is
				// month/day/year, '-' is year-month-day. "28.05.14" gives day 28, month 5, year
				// 14.
				switch (dateStr[2])
				{
					case '.':
						day = ParseInt32(dateChunks[0]);
						month = ParseInt32(dateChunks[1]);
						year = ParseInt32(dateChunks[2]);
						break;
					case '/':
						month = ParseInt32(dateChunks[0]);
						day = ParseInt32(dateChunks[1]);
						year = ParseInt32(dateChunks[2]);
						break;
					case '-':
						year = ParseInt32(dateChunks[0]);
						month = ParseInt32(dateChunks[1]);
						day = ParseInt32(dateChunks[2]);
						break;
					default:
						return null;
				}
			}
			else
			{
				// Each letter of the configured format names the date part at that position, so
				// "ymd" reads year, month, day. Any other letter throws instead of returning null.
				string format = settings.As400ListingDateFormat.ToLower(CultureInfo.InvariantCulture);
				year = month = day = 0;
				for (int i = 0; i < format.Length; i++)
				{
					switch (format[i])
					{
						case 'd':
							day = ParseInt32(dateChunks[i]);
							break;
						case 'm':
							month = ParseInt32(dateChunks[i]);
							break;
						case 'y':
							year = ParseInt32(dateChunks[i]);
							break;
						default:
							throw new InvalidOperationException("invalid character in As400ListingDateFormat.");
					}
				}
			}

			string[] timeChunks = timeStr.Split(new char[] { ':' });
			if (timeChunks.Length != 3)
				return null;

			int hour = ParseInt32(timeChunks[0]);
			int minute = ParseInt32(timeChunks[1]);
			int second = ParseInt32(timeChunks[2]);

			// Years below 80 go to the 2000s and the rest to the 1900s: 14 gives 2014 and 95 gives
			// 1995.
			if (year < 80)
				year += 2000;
			else
				year += 1900;

			DateTime? modifyTime;
			try
			{
				modifyTime = new DateTime(year, month, day, hour, minute, second);
			}
			catch
			{
				modifyTime = null;
			}

			int size = ParseInt32(sizeStr);
			FtpItemType type;
			if (objectType == "*DIR")
			{
				type = FtpItemType.Directory;
				// Directory names lose trailing slashes, and their size is forced to 0.
				name = name.TrimEnd(new char[] { '/' });
				size = 0;
			}
			else
			{
				type = FtpItemType.File;
			}

			return CreateFtpItem(ucosz.As400, name, size, type, false, modifyTime, null, null, null, owner, null);
		}

		#endregion

		#region Parser for plain name lists

		private static FtpItem NameListParseLine(string line)
		{
			// A token with none of these characters is taken as a bare file name. Lines with
			// spaces or bracket and colon characters are rejected, since they belong to richer
			// formats.
			if (line.IndexOfAny(new char[] { ' ', '$', ':', '[', ']', '<', '>' }) < 0)
				return CreateFtpItem(ucosz.NameList, line, 0L, FtpItemType.File, null, null);

			return null;
		}

		#endregion

		#region Tools

		/// <summary>
		/// Creates ftp item.
		/// </summary>
		/// <param name="format">Listing format.</param>
		/// <param name="name">Mandatory name.</param>
		/// <param name="size">Optional size.</param>
		/// <param name="type">File type.</param>
		/// <param name="time">Optional date time.</param>
		/// <param name="linkTarget">Optional link target.</param>
		/// <returns>New ftp item.</returns>
		private static FtpItem CreateFtpItem(ucosz format, string name, long size, FtpItemType type, DateTime? time, string linkTarget)
		{
			// Fills in no symlink flag, no creation time, no permissions and no owner or group.
			return CreateFtpItem(format, name, size, type, false, time, null, linkTarget, null, null, null);
		}

		private static FtpItem CreateFtpItem(ucosz format, string name, long size, FtpItemType type, bool isSymlink, DateTime? modifyTime, DateTime? createTime, string linkTarget, FtpItemPermissions? permissions, string owner, string group)
		{
			// Negative sizes, which mark parse failures in the helpers, become 0.
			if (size < 0)
				size = 0;

			// A null or empty name gives null, which in hkojk sends the line on to the next
			// parser.
			if (string.IsNullOrEmpty(name))
				return null;

			return new FtpItem(format, name, name, size, type, isSymlink, modifyTime, createTime, linkTarget, permissions, owner, group);
		}

		/// <summary>
		/// Tokens are split on spaces and tabs. After a token, offset points at the next delimiter
		/// or at the line end. When no token is left, offset becomes -1, so every later call also
		/// returns null. For "ab  cd", the calls give "ab", then "cd", then null.
		/// </summary>
		private static string GetNextLexeme(string line, ref int offset)
		{
			if (offset < 0 || offset >= line.Length)
			{
				offset = -1;
				return null;
			}

			// skip delimiters
			while (line[offset] == ' ' || line[offset] == '\t')
			{
				offset++;
				if (offset == line.Length)
				{
					offset = -1;
					return null;
				}
			}

			// now look for the end of the word
			int start = offset;
			while (line[offset] != ' ' && line[offset] != '\t')
			{
				offset++;
				if (offset == line.Length)
					break;
			}

			return line.Substring(start, offset - start);
		}

		private static int GuessYear(int month, int day)
		{
			try
			{
				// Listings without a year mean a recent file. Last year is chosen if the date then
				// lies less than 350 days back, otherwise this year: a December date seen in March
				// gets last year, and a January date gets this year.
				int year = DateTime.Now.Year - 1;
				if ((DateTime.Now - new DateTime(year, month, day)).TotalDays < 350)
					return year;
				return year + 1;
			}
			catch
			{
				// Dates that do not exist, such as February 29 in a non-leap year, fall back to
				// the current year.
				return DateTime.Now.Year;
			}
		}

		private static long ParseLong(string str)
		{
			if (str == null)
				return -1L;

			// Only digits are accepted, so signs and spaces give -1. Overflow and digits
			// long.Parse refuses are also caught and give -1.
			for (int i = 0; i < str.Length; i++)
			{
				if (!char.IsDigit(str[i]))
				{
					return -1L;
				}
			}

			try
			{
				return long.Parse(str);
			}
			catch
			{
				return -1L;
			}
		}

		private static uint ParseUInt32(string str, uint @default)
		{
			uint hex32;
			// The first two characters, the "0x" prefix, are skipped before reading hex.
			if (!UInt32.TryParse(str.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hex32))
				hex32 = @default;
			return hex32;
		}

		private static bool IsNumber(string str)
		{
			if (str == null)
				return false;

			// An empty string passes this check; ParseInt32 then relies on int.Parse failing to
			// return -1.
			for (int i = 0; i < str.Length; i++)
			{
				if (!char.IsDigit(str[i]))
				{
					return false;
				}
			}

			return true;
		}

		private static int ParseInt32(string str)
		{
			if (!IsNumber(str))
				return -1;

			try
			{
				return int.Parse(str);
			}
			catch
			{
				return -1;
			}
		}

		private static int ParseMonth(string str)
		{
			// Only three-letter tokens are tried, compared in lowercase: "MAY" is found at index 4
			// and gives 5, and "okt" at index 21 gives 21 % 12 + 1 = 10.
			if (str.Length != 3)
				return 0;

			str = str.ToLowerInvariant();
			for (int i = 0; i < monthNames.Length; i++)
			{
				if (str == monthNames[i])
					return i % 12 + 1;
			}

			return 0;
		}

		private static bool TryParseIsoDate(string dateString, out DateTime date)
		{
			date = new DateTime(2000, 1, 1);
			// Only the 10-character yyyy-MM-dd form is accepted; callers use date only when the
			// result is true.
			if (dateString.Length != 10)
				return false;

			try
			{
				date = DateTime.ParseExact(dateString, "yyyy-MM-dd", CultureInfo.InvariantCulture);
				return true;
			}
			catch (FormatException)
			{
				return false;
			}
		}

		#endregion Tools
	}
}
