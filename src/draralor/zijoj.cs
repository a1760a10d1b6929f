namespace draralor
{
	using Rebex.Security.Cryptography;

	/// <summary>
	/// The key schedule result built by sqlri.
	/// </summary>
	internal sealed class zijoj : tterw
	{
		private readonly exokn role;
		private readonly iooty stage;
		private readonly deqwe<fzxeg> encryptor;
		private readonly deqwe<glagu> decryptor;
		private readonly deqwe<fzxeg> pendingEncryptor;
		private readonly deqwe<glagu> pendingDecryptor;
		private readonly lhsom secrets;
		private readonly HashingAlgorithmId hashAlgorithm;
		private readonly mnahm cipherSuite;
		private readonly deqwe<tterw> attached;
		private readonly euqhz counters;

		public zijoj(exokn role, iooty stage, deqwe<fzxeg> encryptor, deqwe<glagu> decryptor, lhsom secrets, HashingAlgorithmId hashAlgorithm, mnahm cipherSuite, euqhz counters)
			: this(role, stage, encryptor, decryptor, deqwe<fzxeg>.pmvke, deqwe<glagu>.pmvke, secrets, hashAlgorithm, cipherSuite, deqwe<tterw>.pmvke, counters)
		{
		}

		public zijoj(exokn role, iooty stage, deqwe<fzxeg> encryptor, deqwe<glagu> decryptor, deqwe<fzxeg> pendingEncryptor, deqwe<glagu> pendingDecryptor, lhsom secrets, HashingAlgorithmId hashAlgorithm, mnahm cipherSuite, deqwe<tterw> attached, euqhz counters)
		{
			this.role = role;
			this.stage = stage;
			this.encryptor = encryptor ?? deqwe<fzxeg>.pmvke;
			this.decryptor = decryptor ?? deqwe<glagu>.pmvke;
			this.pendingEncryptor = pendingEncryptor ?? deqwe<fzxeg>.pmvke;
			this.pendingDecryptor = pendingDecryptor ?? deqwe<glagu>.pmvke;
			this.secrets = secrets;
			this.hashAlgorithm = hashAlgorithm;
			this.cipherSuite = cipherSuite;
			this.attached = attached ?? deqwe<tterw>.pmvke;
			this.counters = counters ?? euqhz.mdqtt;
		}

		public override exokn zxpbo { get { return role; } }

		public override iooty awxtc { get { return stage; } }

		public override deqwe<fzxeg> mkbkc { get { return encryptor; } }

		public override deqwe<glagu> bqzwd { get { return decryptor; } }

		public override deqwe<fzxeg> rftoe { get { return pendingEncryptor; } }

		public override deqwe<glagu> xgtjx { get { return pendingDecryptor; } }

		public override lhsom imypp { get { return secrets; } }

		public override HashingAlgorithmId eqxhc { get { return hashAlgorithm; } }

		public override mnahm vwcaq { get { return cipherSuite; } }

		public override deqwe<tterw> ijmwc { get { return attached; } }

		public override euqhz bgziy { get { return counters; } }
	}
}
