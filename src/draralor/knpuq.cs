namespace draralor
{
	internal class knpuq : iwnlf
	{
		public knpuq()
		{
		}

		public knpuq(bool value) : base(qliey.fxrte, EncodeValue(value))
		{
		}

		private static byte[] EncodeValue(bool value)
		{
			// True is encoded as the single byte 0xFF, false as 0x00.
			byte[] result = new byte[1];
			if (value)
			{
				result[0] = 255;
			}
			else
			{
				result[0] = 0;
			}
			return result;
		}

		public override void qprjn(qliey tag, bool isConstructed, int length)
		{
			// The tag is checked before the base class processes it.
			mmqvf.sbzcg(qliey.fxrte, tag, isConstructed);
			base.qprjn(tag, isConstructed, length);
		}

		public bool qjnnp()
		{
			byte[] array = this.pjqyl;
			// Content that is missing or not exactly one byte reads as false.
			if (array == null || array.Length != 1)
			{
				return false;
			}
			// Only 0xFF reads as true; any other byte value reads as false.
			return array[0] == 255;
		}

		public static knpuq Decode(byte[] data)
		{
			knpuq value = new knpuq();
			// A null array throws before any decoding starts.
			mmqvf.iixot(value, data, 0, data.Length);
			return value;
		}
	}
}
