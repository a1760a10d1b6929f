using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace draralor
{
	/// <summary>
	/// Builds indented text in memory. Indentation is a string of spaces that grows by two per
	/// level and never shrinks below the starting level.
	/// </summary>
	internal class yddbw
	{
		private const string NullText = "{NULL}";
		private const string EmptyText = "{EMPTY}";

		private const int InitialCapacity = 128;

		private const int IndentSize = 2;

		private readonly StringBuilder builder;
		private readonly int baseIndentLength;
		private static readonly string indentUnit = new string(' ', IndentSize);

		private string currentIndent;

		public yddbw()
			: this(1)
		{}

		/// <summary>
		/// Level 1 starts every line two spaces in; level 0 starts at column zero.
		/// </summary>
		public yddbw(int initialIdent)
		{
			if (initialIdent < 0)
				throw new ArgumentOutOfRangeException("initialIdent", initialIdent,
					"Argument must not be negative number.");

			builder = new StringBuilder(InitialCapacity);

			// Each level is two spaces, so a level of 3 gives a base indent of 6 spaces.
			baseIndentLength = initialIdent * IndentSize;
			currentIndent = initialIdent == 0
				? string.Empty
				: new string(' ', baseIndentLength);
		}

		public void WriteIndent()
		{
			builder.Append(currentIndent);
		}

		public void NewLine()
		{
			builder.Append('\n');
		}

		public void Write(object value)
		{
			if (value == null)
			{
				builder.Append(NullText);
			}
			else
			{
				builder.Append(value);
			}
		}

		/// <summary>
		/// Indent then append.
		/// </summary>
		public void WriteIndented(object value)
		{
			WriteIndent();
			Write(value);
		}

		/// <summary>
		/// <see cref="WriteIndented(object)"/> then <see cref="NewLine"/>.
		/// </summary>
		public void WriteIndentedLine(object value)
		{
			WriteIndented(value);
			NewLine();
		}

		public void WriteField(string label, object value)
		{
			WriteIndent();
			builder.Append(label);
			builder.Append('=');
			// Unlike Write, this takes no indentation flag; a field line always starts at the
			// current indent.
			builder.Append(value ?? NullText);
		}

		/// <summary>
		/// As for <see cref="WriteField(string, object)"/>, then <see cref="NewLine"/>.
		/// </summary>
		public void WriteFieldLine(string label, object value)
		{
			WriteField(label, value);
			NewLine();
		}

		public void WriteData(string label, dzieq<byte> data, DataMode mode)
		{
			WriteData(label, data, mode, true);
		}

		/// <param name="label">Label</param>
		/// <param name="data">Value</param>
		/// <param name="mode">Display mode for data</param>
		/// <param name="indent">Whether to write the current indentation first</param>
		public void WriteData(string label, dzieq<byte> data, DataMode mode, bool indent)
		{
			if (indent)
			{
				WriteIndent();
			}

			builder.Append(label);
			builder.Append('=');

			switch (mode)
			{
				case DataMode.Length:
				{
					builder.Append("byte[");
					// Length mode reads only the count, so it also covers empty data.
					builder.Append(data.pgxxk);
					builder.Append(']');
					return;
				}
				case DataMode.Hex:
				{
					// Empty data prints "{EMPTY}" rather than an empty string, so it stays visible
					// in the dump.
					builder.Append(data.hgfpu ? EmptyText : BitConverter.ToString(data.uwori, data.ymzvh, data.pgxxk));
					return;
				}
				case DataMode.Base64:
				{
					builder.Append(data.hgfpu ? EmptyText : Convert.ToBase64String(data.uwori, data.ymzvh, data.pgxxk));
					return;
				}
				case DataMode.Utf8:
				{
					builder.Append(data.hgfpu ? EmptyText : Encoding.UTF8.GetString(data.uwori, data.ymzvh, data.pgxxk));
					return;
				}
				default:
				{
					// None and any undefined value are rejected.
					throw new ArgumentException("mode");
				}
			}
		}

		/// <summary>
		/// As for <see cref="WriteData(string, dzieq{byte}, DataMode)"/>, then <see cref="NewLine"/>.
		/// </summary>
		public void WriteDataLine(string label, dzieq<byte> data, DataMode mode)
		{
			WriteDataLine(label, data, mode, true);
		}

		/// <summary>
		/// As for <see cref="WriteData(string, dzieq{byte}, DataMode, bool)"/>, then <see cref="NewLine"/>.
		/// </summary>
		public void WriteDataLine(string label, dzieq<byte> data, DataMode mode, bool indent)
		{
			WriteData(label, data, mode, indent);
			NewLine();
		}

		/// <summary>
		/// As for <see cref="WriteListLine{T}(string, IEnumerable{T}, Func{T, string})"/> with <see cref="object.ToString"/> as <c>Func</c>.
		/// </summary>
		public void WriteListLine<T>(string label, IEnumerable<T> values)
		{
			// A null element throws here; use the overload with a stringifier for values that may
			// be null.
			WriteListLine<T>(label, values, (T value) => value.ToString());
		}

		/// <summary>
		/// Write <paramref name="label" /> then <c>=&lt;</c>, then comma-separated stringified values
		/// of <paramref name="values"/>, then <c>>\n</c>.
		/// </summary>
		/// <param name="label">Label</param>
		/// <param name="values">Values</param>
		/// <param name="stringifier">Stringifier for <typeparamref name="T"/>.</param>
		public void WriteListLine<T>(string label, IEnumerable<T> values, Func<T, string> stringifier)
		{
			WriteIndent();
			builder.Append(label);
			builder.Append("=<");

			bool first = true;

			foreach (var element in values)
			{
				if (first)
				{
					first = false;
				}
				else
				{
					builder.Append(", ");
				}

				builder.Append(stringifier(element));
			}

			builder.Append(">\n");
		}

		/// <summary>
		/// Write <c>label = </c> and then, for each <c>T item in items</c>, <c>writeItem(item)</c>,
		/// then <c>>\n</c>.
		/// </summary>
		public void WriteBlock<T>(string label, IEnumerable<T> items, Action<T> writeItem)
		{
			WriteIndent();
			builder.Append(label);
			builder.Append('=');

			// This probe starts a separate enumeration, so items is enumerated twice and must give
			// the same sequence each time.
			if (!items.GetEnumerator().MoveNext())
			{
				builder.Append(EmptyText);
				builder.Append('\n');

				return;
			}

			builder.Append("<\n");

			Indent();

			foreach (T element in items)
			{
				// The indent is written before each item, because the item writers start with
				// BeginSection or BeginInline, which do not indent.
				WriteIndent();
				writeItem(element);
			}

			Unindent();

			WriteIndent();
			builder.Append(">\n");
		}

		/// <summary>
		/// Write <paramref name="label" /> then <c>&lt;</c> and return for caller to continue.
		/// </summary>
		public void BeginInline(string label)
		{
			builder.Append(label);
			builder.Append('<');
		}

		/// <summary>
		/// Write <c>>\n</c> and return for chaining.
		/// </summary>
		/// 
		/// <remarks>Use only after <see cref="BeginInline"/> (internal).</remarks>
		public yddbw EndInline()
		{
			builder.Append(">\n");

			return this;
		}

		public void BeginSection(string label)
		{
			builder.Append(label);
			builder.Append("<\n");

			Indent();
		}

		public yddbw EndSection()
		{
			Unindent();

			WriteIndent();
			builder.Append(">\n");

			return this;
		}

		public void Indent()
		{
			currentIndent += indentUnit;
		}

		public void Unindent()
		{
			// The base indent is a floor, so a surplus EndSection cannot push lines left of the
			// starting column.
			if (currentIndent.Length <= baseIndentLength)
				return;

			currentIndent = currentIndent.Substring(0, currentIndent.Length - IndentSize);
		}

		public override string ToString()
		{
			int n = builder.Length;

			if (n > 0)
			{
				// Only one trailing newline is dropped, so the result does not end with a blank
				// line; earlier newlines stay.
				if (builder[builder.Length - 1] == '\n')
					return builder.ToString(0, builder.Length - 1);
			}

			return builder.ToString();
		}

		public enum DataMode
		{
			None,
			Length,
			Hex,
			Base64,
			Utf8
		};
	}
}
