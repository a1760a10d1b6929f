namespace draralor
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// The settings of a TLS 1.3 channel: its role, the services it uses, the versions it may
	/// speak and its timeouts.
	/// </summary>
	internal sealed class dzgdv
	{
		public dzgdv(exokn role, mskqc services, IEnumerable<fwocq> versions, jjpoe timeouts)
		{
			if (services == null) throw new ArgumentNullException("services");
			if (versions == null) throw new ArgumentNullException("versions");
			if (timeouts == null) throw new ArgumentNullException("timeouts");
			bbzaz = role;
			gputa = services;
			rytnl = versions;
			kryml = timeouts;
		}

		public exokn bbzaz { get; private set; }

		public mskqc gputa { get; private set; }

		public IEnumerable<fwocq> rytnl { get; private set; }

		public jjpoe kryml { get; private set; }
	}
}
