namespace draralor
{
	internal interface pmxws : ygpyk
	{
		rmlmk upasq
		{
			get;
		}

		int cwswt
		{
			get;
		}
	}
}
