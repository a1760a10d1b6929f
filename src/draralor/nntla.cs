namespace draralor
{
	using System;
	using System.Collections.Generic;

	internal interface nntla : IDisposable
	{
		exokn jwnpc { get; }
		bgtxa tjpin { get; }
		long kokxc { get; }
		IEnumerable<nntla> qeezp { get; }
		deqwe<nntla> aiqmg { get; }
		IEnumerable<sbnsj> uupyv { get; }
		deqwe<tterw> jgzll { get; }
		mmylx<mptrx> ngzvj(sdver message);
		mmylx<mptrx> ejjll(webej message);
		mmylx<mptrx> qkmox(osdku message);
		mmylx<mptrx> gqbic(iwhee message);
		mmylx<mptrx> agbji(kjhkt message);
		mmylx<mptrx> ztqme(laqfu message);
		mmylx<mptrx> epymo(pkkpy message);
		mmylx<mptrx> kfjql(dlknq message);
		mmylx<mptrx> qzeaq(cjvmb message);
		mmylx<mptrx> jibbp(usjzs message);
		mmylx<mptrx> sfqjl(ufjml message);
		mmylx<mptrx> hfpmk(gpqce message);
		mmylx<mptrx> ksxhh(ohxfb message);
		mmylx<mptrx> alazm(oculp message);
		mmylx<mptrx> bhlwl(ohypl message);
		mmylx<mptrx> abasy(qaedd message);
		deqwe<tterw> qrpxm(iooty kind);
		deqwe<tterw> zzpag(iooty kind);
		void fpwfa();
	}
}
