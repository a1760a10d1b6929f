namespace Rebex.Net
{
	/// <summary>
	/// One or more serialized records in a single buffer, with the number of records written.
	/// </summary>
	internal struct SerializedRecord
	{
		public SerializedRecord(ArrayView<byte> records, ulong recordsCount)
		{
			this.Records = records;
			this.RecordsCount = recordsCount;
		}

		public ArrayView<byte> Records { get; }
		public ulong RecordsCount { get; }
	}
}
