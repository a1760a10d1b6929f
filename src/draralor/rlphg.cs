namespace draralor
{
    internal static class rlphg
    {
        public static mmylx<TResult> jhbhy<TResult>(this hcgfj error)
        {
            if (error == null)
                throw new System.ArgumentNullException("error");
            return new mmylx<TResult>(error);
        }
        public static mmylx<TResult> trabs<TResult>(this TResult result)
        {
            return new mmylx<TResult>(result);
        }
        public static mmylx<TRR> dcwxw<TR, TRR>(
          this mmylx<TR> asyncResult,
          System.Func<TR, TRR> selectResultFunc)
        {
            if (selectResultFunc == null)
                throw new System.ArgumentNullException("selectResultFunc");
            // An error short-circuits the chain: the same hcgfj is carried into the new result
            // type and selectResultFunc is not called.
            if (asyncResult.nzijp)
                return new mmylx<TRR>(asyncResult.iausw);
            return new mmylx<TRR>(selectResultFunc(asyncResult.otyfh));
        }
        public static mmylx<TRR> SelectBoth<TR, TRR>(
          this mmylx<TR> asyncResult,
          System.Func<hcgfj, hcgfj> selectErrorFunc,
          System.Func<TR, TRR> selectResultFunc)
        {
            if (selectErrorFunc == null)
                throw new System.ArgumentNullException("selectErrorFunc");
            if (selectResultFunc == null)
                throw new System.ArgumentNullException("selectResultFunc");
            // Only the function that matches the state runs, so selectErrorFunc never sees a
            // success value.
            if (asyncResult.nzijp)
                return new mmylx<TRR>(selectErrorFunc(asyncResult.iausw));
            return new mmylx<TRR>(selectResultFunc(asyncResult.otyfh));
        }
        public static mmylx<TRR> lzsxw<TR, TRR>(
          this mmylx<TR> asyncResult,
          System.Func<TR, mmylx<TRR>> selector)
        {
            if (selector == null)
                throw new System.ArgumentNullException("selector");
            if (asyncResult.nzijp)
                return new mmylx<TRR>(asyncResult.iausw);
            return selector(asyncResult.otyfh);
        }

        public static mmylx<TRR> SelectMany<TR, TRR>(
          this mmylx<TR> asyncResult,
          System.Func<TR, mmylx<TRR>> selector)
        {
            // SelectMany with one selector delegates to Bind, which lets C# query syntax chain
            // mmylx values.
            return asyncResult.lzsxw(selector);
        }

        /// <summary>
        /// The query-syntax names for dcwxw (select, let) and gfcao (a second from), so C#
        /// queries over mmylx values compile (tlfvk).
        /// </summary>
        public static mmylx<TRR> Select<TR, TRR>(this mmylx<TR> asyncResult, System.Func<TR, TRR> selector)
        {
            return asyncResult.dcwxw(selector);
        }

        public static mmylx<TRRR> SelectMany<TR, TRR, TRRR>(
          this mmylx<TR> asyncResult,
          System.Func<TR, mmylx<TRR>> selector,
          System.Func<TR, TRR, TRRR> resultSelector)
        {
            return asyncResult.gfcao(selector, resultSelector);
        }

        public static mmylx<TRRR> gfcao<TR, TRR, TRRR>(
          this mmylx<TR> asyncResult,
          System.Func<TR, mmylx<TRR>> selector,
          System.Func<TR, TRR, TRRR> resultSelector)
        {
            if (selector == null)
                throw new System.ArgumentNullException("selector");
            if (resultSelector == null)
                throw new System.ArgumentNullException("resultSelector");
            // The first error stops the chain before selector runs, and an error from selector
            // stops it before resultSelector runs.
            if (asyncResult.nzijp)
                return new mmylx<TRRR>(asyncResult.iausw);
            // The original value is passed to resultSelector together with the selected value, as
            // query syntax requires.
            mmylx<TRR> selected = selector(asyncResult.otyfh);
            if (selected.nzijp)
                return new mmylx<TRRR>(selected.iausw);
            return new mmylx<TRRR>(resultSelector(asyncResult.otyfh, selected.otyfh));
        }

        public static mmylx<TRR> jannr<TR, TA1, TRR>(
          this mmylx<TR> asyncResult,
          System.Func<TR, TA1, mmylx<TRR>> selector,
          TA1 arg1)
        {
            if (selector == null)
                throw new System.ArgumentNullException("selector");
            if (asyncResult.nzijp)
                return new mmylx<TRR>(asyncResult.iausw);
            return selector(asyncResult.otyfh, arg1);
        }

        public static mmylx<TRR> Bind<TR, TA1, TA2, TRR>(
          this mmylx<TR> asyncResult,
          System.Func<TR, TA1, TA2, mmylx<TRR>> selector,
          TA1 arg1,
          TA2 arg2)
        {
            if (selector == null)
                throw new System.ArgumentNullException("selector");
            if (asyncResult.nzijp)
                return new mmylx<TRR>(asyncResult.iausw);
            return selector(asyncResult.otyfh, arg1, arg2);
        }

        public static mmylx<TRR> Bind<TR, TA1, TA2, TA3, TRR>(
          this mmylx<TR> asyncResult,
          System.Func<TR, TA1, TA2, TA3, mmylx<TRR>> selector,
          TA1 arg1,
          TA2 arg2,
          TA3 arg3)
        {
            if (selector == null)
                throw new System.ArgumentNullException("selector");
            if (asyncResult.nzijp)
                return new mmylx<TRR>(asyncResult.iausw);
            return selector(asyncResult.otyfh, arg1, arg2, arg3);
        }

        public static mmylx<TRR> Bind<TR, TA1, TA2, TA3, TA4, TRR>(
          this mmylx<TR> asyncResult,
          System.Func<TR, TA1, TA2, TA3, TA4, mmylx<TRR>> selector,
          TA1 arg1,
          TA2 arg2,
          TA3 arg3,
          TA4 arg4)
        {
            if (selector == null)
                throw new System.ArgumentNullException("selector");
            if (asyncResult.nzijp)
                return new mmylx<TRR>(asyncResult.iausw);
            return selector(asyncResult.otyfh, arg1, arg2, arg3, arg4);
        }

        public static mmylx<TRR> Bind<TR, TA1, TA2, TA3, TA4, TA5, TRR>(
          this mmylx<TR> asyncResult,
          System.Func<TR, TA1, TA2, TA3, TA4, TA5, mmylx<TRR>> selector,
          TA1 arg1,
          TA2 arg2,
          TA3 arg3,
          TA4 arg4,
          TA5 arg5)
        {
            if (selector == null)
                throw new System.ArgumentNullException("selector");
            if (asyncResult.nzijp)
                return new mmylx<TRR>(asyncResult.iausw);
            return selector(asyncResult.otyfh, arg1, arg2, arg3, arg4, arg5);
        }
    }
}
