/*
 * Links ISafeSerializable objects to .NET ISerializable. When writing, the owner adds pairs
 * through tjugw, and those pairs are copied into SerializationInfo. When reading, the protected
 * constructor loads every entry, and ehpre or ralug read them back. ylkfd hands pending values to
 * a target's Deserialize. Encodings are stored as their WebName strings. Neither field is
 * serialized.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using Rebex;

namespace draralor
{
	[Serializable]
	internal class sstcd : ISerializable
	{
		public sstcd(ISafeSerializable obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			this.owner = obj;
		}

		/// <summary>
		/// Only values is filled here. The owner stays null until ylkfd assigns one.
		/// </summary>
		protected sstcd(SerializationInfo info, StreamingContext context)
		{
			this.ReadValues(info);
		}

		[SecurityCritical]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Clears values first so that owner.Serialize starts from an empty set when it adds
			// entries through tjugw. WriteValues then copies them and drops the set.
			this.values = null;
			this.owner.Serialize(this);
			this.WriteValues(info);
		}

		private void WriteValues(SerializationInfo info)
		{
			Dictionary<string, object> dictionary = this.values;
			if (dictionary != null)
			{
				foreach (KeyValuePair<string, object> keyValuePair in dictionary)
				{
					info.AddValue(keyValuePair.Key, keyValuePair.Value);
				}
				// Clearing the set and setting it to null means a later serialization starts
				// empty.
				dictionary.Clear();
				this.values = null;
			}
		}

		private void ReadValues(SerializationInfo info)
		{
			// The ordinal comparer makes key lookup exact and case-sensitive.
			this.values = new Dictionary<string, object>(StringComparer.Ordinal);
			SerializationInfoEnumerator enumerator = info.GetEnumerator();
			while (enumerator.MoveNext())
			{
				this.values.Add(enumerator.Name, enumerator.Value);
			}
		}

		public T ralug<T>(string key)
		{
			// A missing key yields null, which throws on the cast when T is a non-nullable value
			// type.
			return (T)this.ehpre(key, typeof(T));
		}

		/// <summary>
		/// Needs values to be loaded, as after the deserialization constructor.
		/// </summary>
		public object ehpre(string key, Type type)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			object obj;
			if (!this.values.TryGetValue(key, out obj))
			{
				return null;
			}
			ISafeSerializable nested = obj as ISafeSerializable;
			if (nested != null)
			{
				// A nested ISafeSerializable has ylkfd run on it through its unubm before it is
				// returned.
				nested.unubm.ylkfd(nested);
			}
			else if (obj is string && typeof(Encoding).IsAssignableFrom(type))
			{
				// This reverses tjugw. For example, a stored "utf-8" requested as Encoding comes
				// back as the result of EncodingTools.GetEncoding("utf-8").
				obj = EncodingTools.GetEncoding((string)obj);
			}
			return obj;
		}

		public void tjugw(string key, object value)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			// The Encoding is stored as its WebName string so it serializes as plain text.
			if (value is Encoding)
			{
				value = ((Encoding)value).WebName;
			}
			Dictionary<string, object> dictionary2 = this.values;
			if (dictionary2 == null)
			{
				this.values = (dictionary2 = new Dictionary<string, object>(StringComparer.Ordinal));
			}
			// Adding a duplicate key throws ArgumentException.
			dictionary2.Add(key, value);
		}

		public sstcd ylkfd(ISafeSerializable obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			Dictionary<string, object> dictionary = this.values;
			// With nothing pending, returns this unchanged. Otherwise the values go to obj.Deserialize,
			// the owner becomes obj, and a new empty sstcd for obj is returned.
			if (dictionary == null)
			{
				return this;
			}
			obj.Deserialize(this);
			this.owner = obj;
			this.values = null;
			return new sstcd(obj);
		}

		[NonSerialized]
		private Dictionary<string, object> values;

		[NonSerialized]
		private ISafeSerializable owner;
	}
}
