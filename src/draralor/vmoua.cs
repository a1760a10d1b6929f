namespace draralor
{
	/// <summary>
	/// An alert's level and description as the two bytes sent on the wire.
	/// </summary>
	internal struct vmoua
	{
		public readonly byte Level;

		public readonly byte Description;

		public vmoua(byte level, byte description)
		{
			Level = level;
			Description = description;
		}
	}
}
