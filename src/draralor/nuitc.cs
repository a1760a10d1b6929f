namespace draralor
{
	internal enum nuitc : byte
	{
		ytrrz = 0,
		vgekc = 1,
		zbzqa = ytrrz,
	}
}
