using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace draralor
{
	/// <summary>
	/// Contains common string operations.
	/// </summary>
	internal static class licmh
	{
		/// <summary>
		/// The maximum size of data to handle per encoding iteration.
		/// </summary>
		internal const int EncodeBufferSize = 2048;

		/// <summary>
		/// The maximum size of data to handle per decoding iteration.
		/// </summary>
		internal const int DecodeBufferSize = 4096;

		/// <summary>
		/// The characters used for Base32 encoding, followed by the padding character.
		/// </summary>
		private static char[] Base32Alphabet = new char[]
		{
			'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P',
			'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z', '2', '3', '4', '5', '6', '7', '='
		};

		/// <summary>
		/// The masks that select each 5-bit group of a 40-bit block.
		/// </summary>
		private static long[] Base32Masks = new long[]
		{
			1065151889408, 33285996544, 1040187392, 32505856, 1015808, 31744, 992, 31
		};

		/// <summary>
		/// The offset that maps a letter to its Base32 value.
		/// </summary>
		private static int LetterOffset = 65;

		/// <summary>
		/// The offset that maps a digit to its Base32 value.
		/// </summary>
		private static int DigitOffset = 24;

		/// <summary>
		/// The Base32 padding character.
		/// </summary>
		private static char PaddingChar = '=';

		/// <summary>
		/// The possible options for encoding or decoding.
		/// </summary>
		[Flags]
		public enum EncodingOptions
		{
			/// <summary>
			/// Represents an empty value.
			/// </summary>
			None = 0,
			/// <summary>
			/// Specifies that missing data is accepted instead of throwing an exception.
			/// </summary>
			AllowNull = 1
		}


		#region OverloadMethod
		/// <summary>
		/// Applies a reverse operator to this string.
		/// </summary>
		/// <param name="value">A string.</param>
		/// <returns>The reversed string.</returns>
		public static string ReverseString( this string value )
		{
			// If the value is null, throw an exception.
			if( value == null )
			{
				throw new ArgumentNullException( "value" );
			}

			// For an empty string lastIndex is -1, so the loop is skipped and an empty string is
			// returned.
			var lastIndex = value.Length - 1;
			var chars = new char[ value.Length ];
			for (var i = 0; i <= lastIndex; i++)
			{
				// Character i goes to the mirrored slot; for "abc", 'a' lands at index 2 and 'c'
				// at index 0.
				chars[ lastIndex - i ] = value[ i ];
			}

			return new String( chars );
		}


		/// <summary>
		/// Returns the last index of the specified character within the specified string.
		/// </summary>
		/// <param name="str">The string to evaluate.</param>
		/// <param name="value">The character to find.</param>
		/// <returns>The index of the specified character, if is is found; otherwise, -1.</returns>
		public static int LastIndexOfChar( string str, char value )
		{
			if( str == null )
			{
				throw new ArgumentNullException( "str", "String cannot be null." );
			}

			return str.LastIndexOf( value );
		}


		/// <summary>
		/// Returns the last index of any of the specified characters within the specified string.
		/// </summary>
		/// <param name="str">The string to evaluate.</param>
		/// <param name="values">The characters to find.</param>
		/// <returns>The index of a specified set of characters, if any are found; otherwise, -1.</returns>
		public static int uuzpf( string str, params char[] values )
		{
			if( str == null )
			{
				throw new ArgumentNullException( "str", "String cannot be null." );
			}

			return str.LastIndexOfAny( values );
		}


		/// <summary>
		/// Returns the first index of any of the specified characters within the specified string.
		/// </summary>
		/// <param name="str">The string to evaluate.</param>
		/// <param name="values">The characters to find.</param>
		/// <returns>The index of a specified set of characters, if any are found; otherwise, -1.</returns>
		public static int IndexOfAnyChar( string str, params char[] values )
		{
			if( str == null )
			{
				throw new ArgumentNullException( "str", "String cannot be null." );
			}

			return str.IndexOfAny( values );
		}


		/// <summary>
		/// Determines whether a string contains a specified search string.
		/// </summary>
		/// <param name="str">The string to evaluate.</param>
		/// <param name="value">The string to find.</param>
		/// <returns><b>true</b> if the value is found within the string; otherwise, <b>false</b>.</returns>
		public static bool ContainsOrdinal( this string str, string value )
		{
			if( str == null )
			{
				throw new ArgumentNullException( "str", "String cannot be null." );
			}

			// String.Contains compares ordinally, and a null value throws ArgumentNullException.
			return str.Contains( value );
		}


		/// <summary>
		/// Determines whether a string contains a specified search string.
		/// </summary>
		/// <param name="str">The string to evaluate.</param>
		/// <param name="value">The string to find.</param>
		/// <param name="comparisonType">The comparison type.</param>
		/// <returns><b>true</b> if the value is found within the string; otherwise, <b>false</b>.</returns>
		public static bool ContainsUsing( this string str, string value, StringComparison comparisonType )
		{
			if( str == null )
			{
				throw new ArgumentNullException( "str", "String cannot be null." );
			}

			return str.IndexOf( value, comparisonType ) >= 0;
		}


		/// <summary>
		/// Indicates whether a specified string is null, empty, or consists only of white-space characters.
		/// </summary>
		/// <param name="str">The string for evaluation.</param>
		/// <returns><b>true</b> if all the characters of the specified string are empty; otherwise, <b>false</b>.</returns>
		public static bool IsNullOrWhiteSpace( string str )
		{
			return String.IsNullOrWhiteSpace( str );
		}


		/// <summary>
		/// Returns the format string unchanged when no values are provided; otherwise, the formatted string.
		/// </summary>
		/// <param name="format">The format string.</param>
		/// <param name="args">The values to format.</param>
		/// <returns>The formatted string.</returns>
		public static string FormatIfArgs( string format, params object[] args )
		{
			// With no arguments the format is returned as is, so braces in it are not parsed;
			// "{x}" comes back unchanged instead of throwing FormatException.
			if( args == null || args.Length == 0 )
			{
				return format;
			}

			return String.Format( CultureInfo.InvariantCulture, format, args );
		}


		/// <summary>
		/// Concatenates the specified elements of a string array.
		/// </summary>
		/// <param name="values">An array that contains the elements to concatenate.</param>
		/// <returns>A string consisting of the elements of the string array.</returns>
		public static string nnuow( params string[] values )
		{
			if( values == null )
			{
				throw new ArgumentNullException( "values" );
			}

			return String.Concat( values );
		}


		/// <summary>
		/// Concatenates the specified objects.
		/// </summary>
		/// <param name="values">An array that contains the elements to concatenate.</param>
		/// <returns>The concatenated objects.</returns>
		public static string dmuzm( params object[] values )
		{
			if( values == null )
			{
				throw new ArgumentNullException( "values" );
			}

			var builder = new StringBuilder();
			foreach (Object item in values)
			{
				// Null items add nothing, so (null, "a") gives "a".
				if( item == null )
				{
					continue;
				}

				// Formatting uses the invariant culture, so 1.5 always becomes "1.5" whatever the
				// current culture is.
				builder.AppendFormat( CultureInfo.InvariantCulture, "{0}", item );
			}

			return builder.ToString();
		}


		/// <summary>
		/// Formats a string with the invariant culture.
		/// </summary>
		/// <param name="format">The format string.</param>
		/// <param name="args">The values to format.</param>
		/// <returns>The formatted string.</returns>
		public static string cubxy( this string format, params object[] args )
		{
			return String.Format( CultureInfo.InvariantCulture, format, args );
		}


		/// <summary>
		/// Finds and replaces a string.
		/// </summary>
		/// <param name="str">The string to search in.</param>
		/// <param name="oldString">The value to find.</param>
		/// <param name="newString">The value to replace.</param>
		/// <returns>The resulting string.</returns>
		public static string ReplaceText( string str, string oldString, string newString )
		{
			if( str == null )
			{
				throw new ArgumentNullException( "str", "String cannot be null." );
			}

			return str.Replace( oldString, newString );
		}


		/// <summary>
		/// Returns the lower-case equivalent of the specified Unicode character.
		/// </summary>
		/// <param name="value">The value to transform.</param>
		/// <returns>The transformed character as lower-case.</returns>
		public static char ToLowerChar( char value )
		{
			return Char.ToLower( value, CultureInfo.InvariantCulture );
		}


		/// <summary>
		/// Returns the upper-case equivalent of the specified Unicode character.
		/// </summary>
		/// <param name="value">The value to transform.</param>
		/// <returns>The transformed character as upper-case.</returns>
		public static char ToUpperChar( char value )
		{
			return Char.ToUpper( value, CultureInfo.InvariantCulture );
		}


		/// <summary>
		/// Determines whether the string contains the specified value at the specified index.
		/// </summary>
		/// <param name="string">The string to evaluate.</param>
		/// <param name="index">The index to start evaluation.</param>
		/// <param name="value">The value to evaluate against.</param>
		/// <returns><b>true</b> if the value was contained within the provided string; otherwise, <b>false</b>.</returns>
		static bool ContainsAt( string @string, int index, string value )
		{
			// The bounds check comes first, so the loop never reads past the end of the string; an
			// empty value matches at any index up to Length.
			if( index + value.Length <= @string.Length )
			{
				for( var i = 0; i < value.Length; i += 1 )
				{
					if( @string[index + i] != value[i] )
					{
						return false;
					}
				}

				return true;
			}

			return false;
		}
		#endregion


		#region Base16
		/// <summary>
		/// Decodes a separated base16 string to an array of bytes.
		/// </summary>
		/// <param name="data">The base16 string.</param>
		/// <returns>The byte array.</returns>
		public static byte[] FromSeparatedBase16( string data )
		{
			if( data == null )
			{
				throw new ArgumentNullException( "data", "String cannot be null." );
			}

			if( data.Length == 0 )
			{
				return new byte[0];
			}

			// Each byte takes two digits and one separator; the last byte has no separator.
			var array = new byte[( data.Length / 3 ) + 1];

			var count = 0; // Used for array position.
			// Two digits are read every three characters, and the character between them is
			// skipped without being checked; "0a-ff" has length 5, so 5 / 3 + 1 = 2 bytes, {0x0a,
			// 0xff}.
			for (var i = 0; count < array.Length; i += 3)
			{
				array[count++] = Convert.ToByte( data.Substring( i, 2 ), 16 );
			}

			return array;
		}


		/// <summary>
		/// Decodes a Base16 string to an array of bytes.
		/// </summary>
		/// <param name="data">The base16 string.</param>
		/// <returns>The byte array.</returns>
		public static byte[] dvnud( string data )
		{
			if( data == null )
			{
				throw new ArgumentNullException( "data", "String cannot be null." );
			}

			if( data.Length == 0 )
			{
				return new byte[0];
			}

			// Integer division drops an odd trailing digit; "abc" gives the single byte 0xab.
			var array = new byte[data.Length / 2];

			var count = 0; // Used for array position.
			for (var i = 0; count < array.Length; i += 2)
			{
				array[count++] = Convert.ToByte( data.Substring( i, 2 ), 16 );
			}

			return array;
		}


		/// <summary>
		/// Encodes an array of bytes to a Base16 string.
		/// </summary>
		/// <param name="data">The data to encode.</param>
		/// <returns>The Base16 string.</returns>
		public static string wclau( byte[] data )
		{
			var builder = new StringBuilder();
			for (var i = 0; i < data.Length; i++)
			{
				// The x2 format gives exactly two lower-case digits per byte, so the output is
				// twice the input length; 0x0A becomes "0a".
				pywhz.spwya( builder, "{0:x2}", data[i] );
			}

			return builder.ToString();
		}
		#endregion


		#region ValueParsing
		/// <summary>
		/// Converts a string to its equivalent integer.
		/// </summary>
		/// <param name="value">The string to convert.</param>
		/// <param name="result">The integer.</param>
		/// <returns>
		/// If the conversion succeeds, returns <b>true</b>; however, if the conversion fails, returns <b>false</b>.
		/// </returns>
		public static bool TryParseInt32( string value, out int result )
		{
			// This uses the current culture's number format, unlike the formatting helpers above,
			// which use the invariant culture.
			return Int32.TryParse( value, out result );
		}


		/// <summary>
		/// Converts a string to its equivalent long integer.
		/// </summary>
		/// <param name="value">The string to convert.</param>
		/// <param name="result">The long integer.</param>
		/// <returns>
		/// If teh conversion succeeds, returns <b>true</b>; however, if the conversion fails, returns <b>false</b>.
		/// </returns>
		public static bool TryParseInt64( string value, out long result )
		{
			return Int64.TryParse( value, out result );
		}


		/// <summary>
		/// Converts a string to its equivalent <see cref="DateTime" /> value.
		/// </summary>
		/// <param name="value">The string to convert.</param>
		/// <param name="result">The date value.</param>
		/// <returns>
		/// If the conversion succeeds, returns <b>true</b>; however, if the conversion fails, returns <b>false</b>.
		/// </returns>
		public static bool TryParseDateTime( string value, out DateTime result )
		{
			// This uses the current culture's date format, so the same text can parse differently
			// on another machine.
			return DateTime.TryParse( value, out result );
		}


		/// <summary>
		/// Converts the specified string representation of a logical name member or names of an enumerated constant to an equivalent enumerated object.
		/// </summary>
		/// <typeparam name="TEnum">The enum type.</typeparam>
		/// <param name="value">The string to convert.</param>
		/// <param name="ignoring">if set to <b>true</b> [ignore case].</param>
		/// <param name="result">The enumerated object.</param>
		/// <returns>
		/// If the conversion succeeds, returns <b>true</b>; however, if the conversion fails, returns <b>false</b>.
		/// </returns>
		public static bool TryParseEnum<TEnum>( string value, bool ignoring, out TEnum result ) where TEnum : struct
		{
			// Numeric strings and comma-separated names also succeed, even when the number is not
			// a defined member.
			return Enum.TryParse( value, ignoring, out result );
		}


		/// <summary>
		/// Converts a string representation of a hexdecimal number to its equivalent byte value.
		/// </summary>
		/// <param name="value">The string to convert.</param>
		/// <param name="result">The byte value.</param>
		/// <returns>
		/// If the conversion succeeds, returns <b>true</b>; however, if the conversion fails, returns <b>false</b>.
		/// </returns>
		public static bool TryParseHexByte( string value, out byte result )
		{
			// Guard against extra characters, which will throw off conversion.
			for (var i = 0; i < value.Length; i++)
			{
				var character = value[i];
				if( ( character < '0' || character > '9' ) && ( character < 'a' || character > 'f' ) && ( character < 'A' || character > 'F' ) )
				{
					result = 0;
					return false;
				}
			}

			// Only hex digits reach this line; an empty string or a value above 255 returns false.
			return Byte.TryParse( value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result );
		}
		#endregion

		#region Base32


		/// <summary>
		/// Without AllowNull, a null array throws ArgumentNullException.
		/// </summary>
		public static string ToBase32( byte[] data )
		{
			return ToBase32( data, EncodingOptions.None );
		}


		/// <summary>
		/// Each 5 bytes become 8 characters, and a trailing partial group is padded with '=' to 8,
		/// so the output length is always a multiple of 8.
		/// </summary>
		public static string ToBase32( byte[] data, EncodingOptions options )
		{
			// Validate as requested.
			if( data == null )
			{
				if( (options & EncodingOptions.AllowNull) == 0 )
				{
					throw new ArgumentNullException( "data" );
				}

				// "0" marks null; FromBase32 with AllowNull turns it back into null. It cannot
				// clash with real output, which uses only the alphabet and is always a multiple of
				// 8 long.
				return "0";
			}

			var builder = new StringBuilder();
			var stream = new MemoryStream( data );

			byte[] group;
			int count;
			// A fresh 5-byte buffer on each pass keeps bytes from the previous group out of a
			// short final group.
			while( ( count = stream.Read( group = new byte[5], 0, group.Length ) ) != 0 )
			{
				// A complete group is handled here.
				if( count == group.Length )
				{
					EncodeGroup( group, builder );
					continue;
				}

				// A partial group is handled here.
				EncodePartialGroup( group, count, builder );
				// A MemoryStream returns a short read only at its end, so a partial group is
				// always the last one.
				break;
			}

			return builder.ToString();
		}


		/// <summary>
		/// Packs 5 bytes big-endian into 40 bits and emits 8 characters, the most significant 5
		/// bits first.
		/// </summary>
		static void EncodeGroup( byte[] group, StringBuilder builder )
		{
			// 40 bits have to be broken into 8, 5-bit groups.
			long group0 = group[0];
			for (var i = 1; i < 5; i++)
			{
				group0 <<= 8;
				group0 += group[i];
			}

			var shift = 35;
			for (var i = 0; i < 8; i++)
			{
				// Mask i selects one 5-bit group, from bits 39-35 down to bits 4-0, and the shift
				// moves it to the bottom, giving 0..31; bytes 00 00 00 00 01 give "AAAAAAAB".
				var index = (int)( ( group0 & Base32Masks[i] ) >> shift );
				// The index is already 0..31, so % 32 never selects the padding character at slot
				// 32.
				builder.Append( Base32Alphabet[( index % 32 )] );
				shift -= 5;
			}
		}


		static void EncodePartialGroup( byte[] data, int count, StringBuilder builder )
		{
			// 40 bits have to be broken into 8, 5-bit groups.
			long group = 0;
			for (var i = 0; i < 5; i++)
			{
				// Missing bytes still shift in as zeros, so the data sits in the high bits just as
				// in a full group.
				if( i > 0 )
				{
					group <<= 8;
				}

				if( i < count )
				{
					group += data[i];
				}
			}

			// Count represents the number of bytes of data in the group.
			// Fill in the extra space in the group to ensure conversion is correct.
			// The blank spot will be represented as a pad value.
			var dataBitCount = count << 3;
			var encodeBitCount = 0;
			var shift = 35;
			for (var i = 0; i < 8; i++)
			{
				// Characters are emitted until they cover every data bit, rounding up. 1 byte (8
				// bits) gives 2 characters and 6 pads, 2 bytes give 4 and 4, 3 bytes give 5 and 3,
				// and 4 bytes give 7 and 1.
				if( encodeBitCount < dataBitCount )
				{
					var index = (int)( ( group & Base32Masks[i] ) >> shift );
					builder.Append( Base32Alphabet[( index % 32 )] );
					encodeBitCount += 5;
					shift -= 5;
				}
				else
				{
					builder.Append( PaddingChar );
				}
			}
		}


		/// <summary>
		/// Without AllowNull, null input throws ArgumentNullException.
		/// </summary>
		public static byte[] FromBase32( string data )
		{
			return FromBase32( data, EncodingOptions.None );
		}


		/// <summary>
		/// Empty input gives an empty array. Other input must be whole groups of 8 characters.
		/// </summary>
		public static byte[] FromBase32( string data, EncodingOptions options )
		{
			// Validate as requested.
			if( data == null )
			{
				if( (options & EncodingOptions.AllowNull) == 0 )
				{
					throw new ArgumentNullException( "data" );
				}

				return new byte[0];
			}

			if( data.Length == 0 )
			{
				return new byte[0];
			}

			// A single character is accepted only with AllowNull, and only "0", the null marker
			// from ToBase32, returns null; any other single character falls through to the length
			// check and throws.
			if( data.Length == 1 )
			{
				if( (options & EncodingOptions.AllowNull) == 0 )
				{
					throw new FormatException( "Data are not base32 encoded." );
				}

				if( data[0] == '0' )
				{
					return null;
				}
			}

			// & 7 is the remainder mod 8, so any length that is not a multiple of 8 is rejected.
			if( ( data.Length & 7 ) > 0 )
			{
				throw new FormatException( "Data are not base32 encoded." );
			}

			var bytes = new List<byte>();
			for (var i = 0; i < data.Length; i += 8)
			{
				DecodeGroup( data.Substring( i, 8 ), bytes );
			}

			return bytes.ToArray();
		}


		static void DecodeGroup( string data, List<byte> bytes )
		{
			long group = 0;

			// Obtain the number of padding and convert accordingly to know how many bytes are encoded.
			int count;
			// The position of the first '=' gives the byte count, matching the pad layouts
			// EncodePartialGroup produces; a pad at any other position throws.
			var indexPad = data.IndexOf( PaddingChar );
			switch( indexPad )
			{
				default:
					throw new FormatException( "Padding does not match base32 encoding." );

				case -1:
					count = 5;
					break;

				case 2:
					count = 1;
					break;

				case 4:
					count = 2;
					break;

				case 5:
					count = 3;
					break;

				case 7:
					count = 4;
					break;
			}

			for (var i = 0; i < data.Length; i++)
			{
				if( i > 0 )
				{
					group <<= 5;
				}

				// '=' is neither a letter nor a digit, so a pad position adds nothing and leaves
				// zero bits.
				if( Char.IsLetter( data[i] ) )
				{
					// 'A' (65) maps to 0 through 'Z' to 25.
					group += data[i] - (long)LetterOffset;
				}
				else if( Char.IsDigit( data[i] ) )
				{
					// '2' (50) minus 24 maps to 26 through '7' to 31.
					group += data[i] - (long)DigitOffset;
				}
			}

			// Eight characters fill 40 bits, and starting the shift at 32 takes the top byte
			// first, so bytes come out in encoding order.
			var shift = 32;
			for (var i = 0; i < count; i++)
			{
				bytes.Add( (byte)( ( group >> shift ) & 255 ) );
				shift -= 8;
			}
		}
		#endregion


		#region IO
		/// <summary>
		/// Reads all of the characters into a string from the provided stream using the specified encoding.
		/// </summary>
		/// <param name="input">The stream.</param>
		/// <param name="encoding">The encoding.</param>
		/// <returns>The string.</returns>
		internal static string ReadString( Stream input, Encoding encoding )
		{
			if( input == null )
			{
				throw new ArgumentNullException( "input" );
			}

			if( encoding == null )
			{
				throw new ArgumentNullException( "encoding" );
			}

			// A single decoder keeps state across reads, so a multibyte character split between
			// two buffers is still decoded.
			var decoder = encoding.GetDecoder();
			var output = new StringBuilder();

			var input2 = new byte[DecodeBufferSize];
			// The buffer is sized for the worst case of a full input buffer, so GetChars always
			// has room.
			var output2 = new char[encoding.GetMaxCharCount( DecodeBufferSize )];
			for (int count; ( count = input.Read( input2, 0, input2.Length ) ) > 0;)
			{
				int decodedCount;
				try
				{
					decodedCount = decoder.GetChars( input2, 0, count, output2, 0 );
				}
				catch( DecoderFallbackException ex )
				{
					// The original exception is kept as the inner exception. This only arises when
					// the encoding uses an exception fallback.
					throw new InvalidOperationException( "Unable to decode string. " + ex.Message, ex );
				}

				output.Append( output2, 0, decodedCount );
			}

			return output.ToString();
		}


		/// <summary>
		/// Writes the provided string to the provided stream using the specified encoding.
		/// </summary>
		/// <param name="data">The string to write.</param>
		/// <param name="output">The output stream.</param>
		/// <param name="encoding">The encoding to use.</param>
		public static void WriteString( string data, Stream output, Encoding encoding )
		{
			if( data == null )
			{
				throw new ArgumentNullException( "data" );
			}

			if( encoding == null )
			{
				throw new ArgumentNullException( "encoding" );
			}

			if( output == null )
			{
				throw new ArgumentNullException( "output" );
			}

			// A single encoder carries state across chunks, so a surrogate pair split at a chunk
			// boundary is encoded together. No byte order mark is written.
			var encoder = encoding.GetEncoder();
			var output2 = new byte[encoding.GetMaxByteCount( EncodeBufferSize )];
			var input = new char[EncodeBufferSize];

			// Each pass handles at most EncodeBufferSize characters, and i advances inside the
			// copy loop. 5000 characters go as 2048, 2048 and 904; an empty string writes nothing.
			for (int i = 0, max; ( max = Math.Min( EncodeBufferSize, data.Length - i ) ) > 0;)
			{
				for( var j = 0; j < max; ++j, ++i )
				{
					input[j] = data[i];
				}

				try
				{
					var count = encoder.GetBytes( input, 0, max, output2, 0, false );
					output.Write( output2, 0, count );
				}
				catch( EncoderFallbackException ex )
				{
					throw new InvalidOperationException( "Unable to encode string. " + ex.Message, ex );
				}
			}
		}
		#endregion
	}
}
