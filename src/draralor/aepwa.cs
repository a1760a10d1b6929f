/*
 * Builds aykff stages over mmylx-wrapped inputs and outputs from a caller's function, and holds
 * two shared uajbq dispatchers. Each ntgql factory either hands the function straight to a jzjob
 * constructor, or first adapts it through honfi.ajzfb (Task-returning functions) or honfi.xwntp
 * (synchronous converters) into a form with an object-typed state, then forwards it to a sibling
 * factory or constructor. The overloads differ only in the function's shape: element or mmylx
 * input, with or without an eyypu argument, a Task or a direct idwis result, and whether a
 * termination test or a dispatcher goes along. pseik exposes its two dispatchers as static
 * instances created once.
 */
using System;
using Rebex.Net;
using System.Threading.Tasks;
using System.Collections.Concurrent;

namespace draralor
{
    /// <summary>
    /// Every member only builds and returns a new object and keeps no state between calls, so the
    /// factories can be called in any order.
    /// </summary>
    static class ntgql
    {
        /// <summary>
        /// Stateful async overload over whole batches. The function receives the incoming mmylx and
        /// a TState and returns a Task of idwis typed over TState and the output mmylx. jzjob gets
        /// no termination test or dispatcher here.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> rnpyl<TInput, TOutput, TState>(Func<mmylx<TInput>, TState, Task<idwis<TState, mmylx<TOutput>>>> func)
        {
            return new jzjob<TInput, TOutput, TState>(func);
        }

        /// <summary>
        /// Stateless form of rnpyl. The one-argument function is adapted to take an extra object
        /// state, which fixes TState to object, and the result goes through rnpyl.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> eanuj<TInput, TOutput>(Func<mmylx<TInput>, Task<mmylx<TOutput>>> func, params vbnbz<mmylx<TOutput>>[] subtransducts)
        {
            // The declared type fixes the adapted shape: mmylx input, object state, and a Task of
            // idwis<object, mmylx<TOutput>>.
            Func<mmylx<TInput>, object, Task<idwis<object, mmylx<TOutput>>>> modifiedFunc = honfi.ajzfb(func);
            return rnpyl(modifiedFunc);
        }

        /// <summary>
        /// Like rnpyl, but the function also receives an eyypu value, and a termination test typed
        /// over the input mmylx and eyypu is passed to jzjob.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> vtruy<TInput, TOutput, TState>(
            Func<mmylx<TInput>, TState, eyypu, Task<idwis<TState, mmylx<TOutput>>>> func,
            Func<mmylx<TInput>, eyypu, bool> terminationTest)
        {
            return new jzjob<TInput, TOutput, TState>(func, terminationTest);
        }
        
        /// <summary>
        /// Same as vtruy without the eyypu argument to the function. dxaeb forwards to this
        /// overload.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> hsneq<TInput, TOutput, TState>(Func<mmylx<TInput>, TState, Task<idwis<TState, mmylx<TOutput>>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest)
        {
            return new jzjob<TInput, TOutput, TState>(func, terminationTest);
        }

        /// <summary>
        /// Stateless counterpart of hsneq. The function is adapted to object state, and the
        /// termination test is forwarded unchanged.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> dxaeb<TInput, TOutput>(
            Func<mmylx<TInput>, Task<mmylx<TOutput>>> func, 
            Func<mmylx<TInput>, eyypu, bool> terminationTest)
        {
            Func<mmylx<TInput>, object, Task<idwis<object, mmylx<TOutput>>>> modifiedFunc = honfi.ajzfb(func);
            return hsneq(modifiedFunc, terminationTest);
        }

        /// <summary>
        /// Builds jzjob from the eyypu-taking function alone. Unlike vtruy, no termination test
        /// reaches the constructor.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> rnjny<TInput, TOutput, TState>(
            Func<mmylx<TInput>, TState, eyypu, Task<idwis<TState, mmylx<TOutput>>>> func, params vbnbz<mmylx<TOutput>>[] subtransducts)
        {
            return new jzjob<TInput, TOutput, TState>(func);
        }

        /// <summary>
        /// Element-level overload: the function maps one TInput and a state to one TOutput. The
        /// termination test is still typed over the whole input mmylx.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> acuqy<TInput, TOutput, TState>(
            Func<TInput, TState, Task<idwis<TState, TOutput>>> func,
            Func<mmylx<TInput>, eyypu, bool> terminationTest, 
            params vbnbz<mmylx<TOutput>>[] subtransducts)
        {
            return new jzjob<TInput, TOutput, TState>(func, terminationTest);
        }

        /// <summary>
        /// Stateless element-level form. The adapted function, with object state, is passed through
        /// acuqy together with the test.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> lzvem<TInput, TOutput>(Func<TInput, Task<TOutput>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest)
        {
            Func<TInput, object, Task<idwis<object, TOutput>>> modifiedFunc = honfi.ajzfb(func);
            return acuqy(modifiedFunc, terminationTest);
        }
        
        /// <summary>
        /// Element-level and stateful, with neither a termination test nor a dispatcher.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> trusk<TInput, TOutput, TState>(Func<TInput, TState, Task<idwis<TState, TOutput>>> func)
        {
            return new jzjob<TInput, TOutput, TState>(func);
        }
        /// <summary>
        /// Same as trusk, but with an explicit uajbq dispatcher, such as one of the two exposed by
        /// pseik.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> zzada<TInput, TOutput, TState>(Func<TInput, TState, Task<idwis<TState, TOutput>>> func, uajbq dispatcher)
        {
            return new jzjob<TInput, TOutput, TState>(func, dispatcher);
        }
        
        /// <summary>
        /// Stateless element-level form, routed through trusk.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> xkbkl<TInput, TOutput>(Func<TInput, Task<TOutput>> func)
        {
            Func<TInput, object, Task<idwis<object, TOutput>>> modifiedFunc = honfi.ajzfb(func);
            return trusk(modifiedFunc);
        }

        /// <summary>
        /// Stateless element-level form routed through zzada, so the caller's dispatcher still
        /// reaches jzjob.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> unlwu<TInput, TOutput>(Func<TInput, Task<TOutput>> func, uajbq dispatcher)
        {
            Func<TInput, object, Task<idwis<object, TOutput>>> modifiedFunc = honfi.ajzfb(func);
            return zzada(modifiedFunc, dispatcher);
        }

        /// <summary>
        /// Element-level function that also receives an eyypu argument and yields one TOutput per
        /// call.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> rrzvi<TInput, TOutput, TState>(Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> func)
        {
            return new jzjob<TInput, TOutput, TState>(func);
        }

        /// <summary>
        /// Element-level input, but the function yields a whole mmylx&lt;TOutput&gt; rather than a
        /// single TOutput.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> tzawm<TInput, TOutput, TState>(Func<TInput, TState, eyypu, Task<idwis<TState, mmylx<TOutput>>>> func)
        {
            return new jzjob<TInput, TOutput, TState>(func);
        }

        /// <summary>
        /// Takes the same function shape as rnjny, without the params argument.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> hwisw<TInput, TOutput, TState>(Func<mmylx<TInput>, TState, eyypu, Task<idwis<TState, mmylx<TOutput>>>> func)
        {
            return new jzjob<TInput, TOutput, TState>(func);
        }
        
        /// <summary>
        /// Element-level function with eyypu and a single TOutput result, plus a termination test.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> mcitb<TInput, TOutput, TState>(Func<TInput, TState, eyypu, Task<idwis<TState, TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest)
        {
            return new jzjob<TInput, TOutput, TState>(func, terminationTest);
        }
        
        /// <summary>
        /// Batch input, but the function yields a single TOutput per call instead of a mmylx.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> rmfmb<TInput, TOutput, TState>(Func<mmylx<TInput>, TState, Task<idwis<TState, TOutput>>> func)
        {
            return new jzjob<TInput, TOutput, TState>(func);
        }
        /// <summary>
        /// rmfmb with an explicit dispatcher.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> qbjfd<TInput, TOutput, TState>(Func<mmylx<TInput>, TState, Task<idwis<TState, TOutput>>> func, uajbq dispatcher)
        {
            return new jzjob<TInput, TOutput, TState>(func, dispatcher);
        }
        
        /// <summary>
        /// Stateless form of rmfmb, with the state fixed to object by the adapter.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> ynzku<TInput, TOutput>(Func<mmylx<TInput>, Task<TOutput>> func)
        {
            Func<mmylx<TInput>, object, Task<idwis<object, TOutput>>> modifiedFunc = honfi.ajzfb(func);
            return rmfmb(modifiedFunc);
        }

        /// <summary>
        /// rmfmb plus a termination test. ayeqs forwards to this overload.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> cryjr<TInput, TOutput, TState>(Func<mmylx<TInput>, TState, Task<idwis<TState, TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest)
        {
            return new jzjob<TInput, TOutput, TState>(func, terminationTest);
        }

        /// <summary>
        /// Stateless form of cryjr, passing the test through unchanged.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> ayeqs<TInput, TOutput>(Func<mmylx<TInput>, Task<TOutput>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest)
        {
            Func<mmylx<TInput>, object, Task<idwis<object, TOutput>>> modifiedFunc = honfi.ajzfb(func);
            return cryjr(modifiedFunc, terminationTest);
        }
        
        /// <summary>
        /// Batch input with eyypu and a single TOutput result, and no termination test.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> abioy<TInput, TOutput, TState>(Func<mmylx<TInput>, TState, eyypu, Task<idwis<TState, TOutput>>> func)
        {
            return new jzjob<TInput, TOutput, TState>(func);
        }
        
        /// <summary>
        /// The only factory that passes an explicit zero-length vbnbz array as a third constructor
        /// argument, alongside the termination test.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> sfruc<TInput, TOutput, TState>(
            Func<mmylx<TInput>, TState, eyypu, Task<idwis<TState, TOutput>>> func, 
            Func<mmylx<TInput>, eyypu, bool> terminationTest)
        {
            return new jzjob<TInput, TOutput, TState>(func, terminationTest, new vbnbz<mmylx<TOutput>>[0]);
        }
        
        /// <summary>
        /// Element input with eyypu, a mmylx result and a termination test.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> elmus<TInput, TOutput, TState>(
            Func<TInput, TState, eyypu, Task<idwis<TState, mmylx<TOutput>>>> func, 
            Func<mmylx<TInput>, eyypu, bool> terminationTest)
        {
            return new jzjob<TInput, TOutput, TState>(func, terminationTest);
        }

        /// <summary>
        /// Element input with a mmylx result, and no test or dispatcher.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> spvso<TInput, TOutput, TState>(Func<TInput, TState, Task<idwis<TState, mmylx<TOutput>>>> func)
        {
            return new jzjob<TInput, TOutput, TState>(func);
        }

        /// <summary>
        /// Stateless form of spvso, with the adapted function taking object state.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> txyxt<TInput, TOutput>(
            Func<TInput, Task<mmylx<TOutput>>> func)
        {
            Func<TInput, object, Task<idwis<object, mmylx<TOutput>>>> modifiedFunc = honfi.ajzfb(func);
            return spvso(modifiedFunc);
        }

        /// <summary>
        /// spvso plus a termination test.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> vdycb<TInput, TOutput, TState>(Func<TInput, TState, Task<idwis<TState, mmylx<TOutput>>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest)
        {
            return new jzjob<TInput, TOutput, TState>(func, terminationTest);
        }

        /// <summary>
        /// Synchronous variant: the function returns idwis directly rather than a Task. jzjob
        /// receives it with the termination test.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> sipua<TInput, TOutput, TState>(Func<TInput, TState, eyypu, idwis<TState, mmylx<TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest)
        {
            return new jzjob<TInput, TOutput, TState>(func, terminationTest);
        }
        
        /// <summary>
        /// Synchronous batch variant with eyypu and a termination test.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> osvhl<TInput, TOutput, TState>(Func<mmylx<TInput>, TState, eyypu, idwis<TState, mmylx<TOutput>>> func, Func<mmylx<TInput>, eyypu, bool> terminationTest)
        {
            return new jzjob<TInput, TOutput, TState>(func, terminationTest);
        }

        /// <summary>
        /// Synchronous element variant without eyypu.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> swehq<TInput, TOutput, TState>(Func<TInput, TState, idwis<TState, mmylx<TOutput>>> func,
            Func<mmylx<TInput>, eyypu, bool> terminationTest)
        {
            return new jzjob<TInput, TOutput, TState>(func, terminationTest);
        }

        /// <summary>
        /// The caller supplies no termination test. efixg.bns&lt;mmylx&lt;TInput&gt;&gt;.gmoyl
        /// fills the constructor slot where other overloads pass one.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> reerz<TInput, TOutput, TState>(Func<TInput, TState, idwis<TState, mmylx<TOutput>>> func)
        {
            return new jzjob<TInput, TOutput, TState>(func, efixg.bns<mmylx<TInput>>.gmoyl);
        }

        /// <summary>
        /// Same as reerz, but the function also receives eyypu.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> kdlby<TInput, TOutput, TState>(
            Func<TInput, TState, eyypu, idwis<TState, mmylx<TOutput>>> func)
        {
            return new jzjob<TInput, TOutput, TState>(func, efixg.bns<mmylx<TInput>>.gmoyl);
        }
        
        /// <summary>
        /// Synchronous stateless converter over whole batches. honfi.xwntp lifts it to the
        /// object-state form, and TState is fixed to object on jzjob.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> ddkud<TInput, TOutput>(Func<mmylx<TInput>, mmylx<TOutput>> convert, Func<mmylx<TInput>, eyypu, bool> terminationTest)
        {
            Func<mmylx<TInput>, object, idwis<object, mmylx<TOutput>>> modifiedFunc = honfi.xwntp(convert);
            return new jzjob<TInput, TOutput, object>(modifiedFunc, terminationTest);
        }

        /// <summary>
        /// ddkud with a dispatcher as the third constructor argument.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> ogptj<TInput, TOutput>(Func<mmylx<TInput>, mmylx<TOutput>> convert, Func<mmylx<TInput>, eyypu, bool> terminationTest, uajbq dispatcher)
        {
            Func<mmylx<TInput>, object, idwis<object, mmylx<TOutput>>> modifiedFunc = honfi.xwntp(convert);
            return new jzjob<TInput, TOutput, object>(modifiedFunc, terminationTest, dispatcher);
        }
        
        /// <summary>
        /// Element-level converter that yields a whole mmylx for each TInput.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> wvsud<TInput, TOutput>(Func<TInput, mmylx<TOutput>> convert, Func<mmylx<TInput>, eyypu, bool> terminationTest)
        {
            Func<TInput, object, idwis<object, mmylx<TOutput>>> modifiedFunc = honfi.xwntp(convert);
            return new jzjob<TInput, TOutput, object>(modifiedFunc, terminationTest);
        }

        /// <summary>
        /// wvsud with a dispatcher.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> zunhv<TInput, TOutput>(Func<TInput, mmylx<TOutput>> convert, Func<mmylx<TInput>, eyypu, bool> terminationTest, uajbq dispatcher)
        {
            Func<TInput, object, idwis<object, mmylx<TOutput>>> modifiedFunc = honfi.xwntp(convert);
            return new jzjob<TInput, TOutput, object>(modifiedFunc, terminationTest, dispatcher);
        }

        /// <summary>
        /// Element-level converter with no caller test. The efixg value takes the test slot, as in
        /// reerz.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> xsqhc<TInput, TOutput>(Func<TInput, mmylx<TOutput>> convert)
        {
            Func<TInput, object, idwis<object, mmylx<TOutput>>> modifiedFunc = honfi.xwntp(convert);
            return new jzjob<TInput, TOutput, object>(modifiedFunc, efixg.bns<mmylx<TInput>>.gmoyl);
        }

        /// <summary>
        /// xsqhc with a dispatcher after the efixg value.
        /// </summary>
        public static aykff<mmylx<TInput>, mmylx<TOutput>> qzhdq<TInput, TOutput>(Func<TInput, mmylx<TOutput>> convert, uajbq dispatcher)
        {
            Func<TInput, object, idwis<object, mmylx<TOutput>>> modifiedFunc = honfi.xwntp(convert);
            return new jzjob<TInput, TOutput, object>(modifiedFunc, efixg.bns<mmylx<TInput>>.gmoyl, dispatcher);
        }

        /// <summary>
        /// Passes its four arguments to the gmmlt constructor in the same order. Nothing is checked
        /// here, so null handling rests with gmmlt.
        /// </summary>
        public static gmmlt pwnvw(pshef rkiic, vbnbz<mmylx<sbnsj>> wsbgw, exokn htwio, wopvz empqh)
        {
            return new gmmlt(rkiic, wsbgw, htwio, empqh);
        }

        /// <summary>
        /// Passes the argument straight to the honbd constructor, with no checks of its own.
        /// </summary>
        public static honbd kiaew(rkhif irrgr)
        {
            return new honbd(irrgr);
        }
    }

    /// <summary>
    /// Holds the two uajbq dispatchers shared by every caller.
    /// </summary>
    class pseik
    {
        /// <summary>
        /// The private constructor prevents instances; callers use only the static properties.
        /// </summary>
        private pseik()
        {
        }

        /// <summary>
        /// Returns the same instance on every read, so all callers share one dispatcher.
        /// </summary>
        public static uajbq mglxt
        {
            get { return defaultDispatcher; }
        }

        /// <summary>
        /// Differs from mglxt only in the first constructor argument, ekyon.qlvid instead of
        /// ekyon.vaabr.
        /// </summary>
        public static uajbq vljnz
        {
            get { return alternateDispatcher; }
        }

        /// <summary>
        /// Static readonly, so it is created once during pseik's type initialisation, before either
        /// property is first read, and is never replaced.
        /// </summary>
        private static readonly uajbq defaultDispatcher =
            new uajbq(ekyon.vaabr, dlbzx.dwmfn, true);

        /// <summary>
        /// Shares dlbzx.dwmfn and the true flag with defaultDispatcher.
        /// </summary>
        private static readonly uajbq alternateDispatcher =
            new uajbq(ekyon.qlvid, dlbzx.dwmfn, true);

    }
}
