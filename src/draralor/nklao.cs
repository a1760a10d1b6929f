/*
 * Pairs serialized record bytes with the number of records they contain.
 */
namespace draralor
{
	internal struct nklao
	{
		public nklao(dzieq<byte> records, ulong recordsCount)
		{
			this.sohru = records;
			this.RecordsCount = recordsCount;
		}

		public dzieq<byte> sohru { get; }
		public ulong RecordsCount { get; }
	}
}
