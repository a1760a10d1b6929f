using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace draralor
{
    /// <summary>
    /// A set of useful extension methods that don't conflict in Intellisense with other classes/extensions
    /// </summary>
    internal static class qsgsb
    {
        /// <summary>
        /// Returns a lazy-loading version of the function that will
        /// cache its return value the first time it is called. Except in the case
        /// where the function throws an exception all future calls will return the cached result.
        /// </summary>
        /// <typeparam name="T">The type of value returned by the function</typeparam>
        /// <param name="original">The underlying function that is executed the first time only</param>
        /// <returns>A function that proxies the original but only calls it once</returns>
        public static Func<T> uuhsg<T>(this Func<T> original)
        {
            // These locals are captured by the returned closure. They hold the one-time state for
            // that delegate alone.
            bool executed = false;
            T item = default(T);
            // This check runs when LazyLoad is called, not when the returned function is first
            // invoked.
            if (original == null) throw new ArgumentNullException("originalFunction");

            return () =>
            {
                // If original throws, executed stays false and the exception propagates. The next
                // call then runs original again. Once a value has been stored, that same value is
                // returned every time, including a null or default one.
                if (!executed)
                {
                    item = original();
                    executed = true;
                }
                return item;
            };
        }

        /// <summary>
        /// Returns a thread-safe function that proxies the original function
        /// caching it's return value signature by the arguments passed to the function.
        /// This is useful for loading and caching app configuration throughout the
        /// lifetime of the App where the config is loaded on demand.
        /// </summary>
        /// <typeparam name="TR">The type of the proxied function return value</typeparam>
        /// <typeparam name="TA1">The type of the proxied function argument</typeparam>
        /// <param name="original">The function whose results should be cached</param>
        /// <returns>A threadsafe function proxy</returns>
        /// <remarks>When you should NOT use this:
        /// * high-volume result sets. If your function could return more than 100 unique results
        ///     your app is not a good candidate for this pattern. This is a simple pattern
        ///     for low-volume reuse of function results that shouldn't change during the lifetime of a process
        /// * If the arguments to the function include "state" that changes during the lifetime
        ///     of your app. Only use this is the arguments that will be passed in all cases
        ///     result in the same return value over the lifetime of the app.
        /// Note: Be careful when using this pattern due to the fact that is can create a process "memory leak"
        ///     if the resultset signature generation is not correct or high-volume results are returned.
        /// </remarks>
        public static Func<TA1, TR> dfnof<TR, TA1>(this Func<TA1, TR> original)
        {
            // Create a dictionary to store the cached values
            // Use the ConcurrentDictionary
            // that implements IDictionary and is threadsafe
            var cache = new ConcurrentDictionary<TA1, TR>();

            // Every call to Memoize creates its own cache. Only callers that share the same
            // returned delegate share cached results.
            return arg1 =>
            {
                // try to get the current cache value
                // check the cache first
                TR value;
                // A cache hit never calls original again for this key. Each distinct key keeps its
                // entry for as long as the returned delegate is alive. ConcurrentDictionary
                // rejects a null key, so a reference-type TA1 cannot be null here.
                if (cache.TryGetValue(arg1, out value))
                {
                    return value;
                }

                // if not in the cache
                // Thread contention may result in multiple executions until they warm up.

                // call the actual function and store the result into the cache
                var item = original(arg1);
                // GetOrAdd keeps whichever value was stored first for this key. If two threads
                // both missed the cache, each one has run original, but both return the same
                // stored value. The result computed by the losing thread is discarded.
                value = cache.GetOrAdd(arg1, item);

                // finally return the cache value
                return value;
            };
        }

        /// <summary>
        /// Creates a function that, when executed, will execute each function in the list
        /// starting with funcFirst until one of them return non-null. If no functions
        /// return non-null then return null.
        /// </summary>
        /// <typeparam name="TR">The return type of the each of the functions and the return type of the function.</typeparam>
        /// <param name="funcFirst">The first function to try.</param>
        /// <param name="funcOthers">If the first function doesn't return non-null then try these functions one after another.</param>
        /// <returns>A function that tries to return non-null or return default(TR).</returns>
        public static Func<TR> Or<TR>(this Func<TR> funcFirst, IEnumerable<Func<TR>> funcOthers) where TR : class
        {
            if (funcFirst == null)
            {
                throw new ArgumentNullException("firstFunc");
            }
            if (funcOthers == null)
            {
                throw new ArgumentNullException("otherFuncs");
            }

            return () =>
            {
                var result = funcFirst();
                if (result == null)
                {
                    // funcOthers is enumerated again on every invocation, so a lazy sequence is
                    // re-evaluated each time. Any later function runs only when every earlier one
                    // has returned null.
                    result = Any(funcOthers.ToArray());
                }

                return result;
            };
        }

        /// <summary>
        /// Executes the functions until the first one returns non-null. Once one returns non-null
        /// the value is returned. If all return null then default(TR) is returned.
        /// </summary>
        /// <typeparam name="TR">The type of the return value of all the functions.</typeparam>
        /// <param name="funcs">The list of functions to execute.</param>
        /// <returns>The first value returned or default(TR).</returns>
        private static TR Any<TR>(Func<TR>[] funcs) where TR : class
        {
            // Functions run in array order and stop at the first non-null result. An empty array
            // returns null without calling anything.
            foreach (var function in funcs)
            {
                TR item = function();
                // Only null counts as "no value", because TR is constrained to a reference type.
                if (item != null)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a function that chains the exectuion of a list of functions.
        /// </summary>
        /// <typeparam name="TR">The Type of the return value of all the functions.</typeparam>
        /// <param name="funcFirst">The first function to execute.</param>
        /// <param name="funcOthers">Each successive function is executed until
        /// one of the functions returns non-null.
        /// Once one returns non-null their value is returned.</param>
        /// <returns>A function that executes the list of functions until non-null is returned.</returns>
        public static Func<TR> Or<TR>(this Func<TR> funcFirst, params Func<TR>[] funcOthers) where TR : class
        {
            if (funcFirst == null)
            {
                throw new ArgumentNullException("firstFunc");
            }
            if (funcOthers == null)
            {
                throw new ArgumentNullException("otherFuncs");
            }

            // This is computed once, so calling the result with an empty params array never
            // indexes funcOthers[0]. Changing the array's contents later does not change this
            // flag.
            bool anyArguments = funcOthers.Length > 0;

            return () =>
            {
                var result = funcFirst();
                // funcFirst runs on every call and is never cached. The others run only when it
                // returns null.
                if (result == null && anyArguments)
                {
                    // execute all the other functions until we have a result
                    // the first of the other functions leads the chain, the rest follow it.
                    result = funcOthers[0].Or(funcOthers.Skip(1)).Invoke();
                }

                return result;
            };
        }

        /// <summary>
        /// Returns a function that when executed will execute a List of functions
        /// until the first one returns non-null.  It will return the first non-null
        /// result or null.
        /// </summary>
        /// <typeparam name="TA1">The type of the input parameter for all the functions (e.g. int x)</typeparam>
        /// <typeparam name="TR">The type of the result for all the functions (e.g. int y);</typeparam>
        /// <param name="funcFirst">The first function to try.</param>
        /// <param name="funcOthers">Each successive function that should be tried until the first non-null is returned</param>
        /// <returns>A new function that when executed will execute each function until the first one returns non-null or default(TR).</returns>
        public static Func<TA1, TR> jslyx<TA1, TR>(this Func<TA1, TR> funcFirst, params Func<TA1, TR>[] funcOthers) where TR : class
        {
            if (funcFirst == null)
            {
                throw new ArgumentNullException("firstFunc");
            }
            if (funcOthers == null)
            {
                throw new ArgumentNullException("otherFuncs");
            }

            return arg1 =>
            {
                // Each function is bound to arg1 and then chained through the parameterless Or.
                // For example, with arg1 = 5, each candidate is invoked as f(5) in order until one
                // returns non-null. Select is lazy, so the bound functions are created anew on
                // each invocation.
                return funcFirst.Partial(arg1).Or(funcOthers.Select(f1 => f1.Partial(arg1))).Invoke();
            };
        }

        /// <summary>
        /// Returns a function that when executed, will execute the original function
        /// with the param you passed to this function.
        /// </summary>
        /// <typeparam name="TA1">The Type of the single param that the function takes</typeparam>
        /// <typeparam name="TR">The Type of the result</typeparam>
        /// <param name="originalFunc">The underlying func that will be executed.</param>
        /// <param name="arg1">The first argument of the new function.</param>
        /// <returns>A new function that takes 0 arguments and returns TR.</returns>
        public static Func<TR> Partial<TA1, TR>(this Func<TA1, TR> originalFunc, TA1 arg1)
        {
            if (originalFunc == null)
            {
                throw new ArgumentNullException("originalFunc");
            }

            // arg1 is captured when Partial is called. Every invocation passes that same value,
            // for example the same object reference.
            return () => originalFunc(arg1);
        }

        /// <summary>
        /// Wraps an existing Action and returns a function that
        /// returns a "zhqce" or zhqce.lpeqd - a "void" that is actually a struct
        /// that represents a functional unit/void type.
        /// </summary>
        /// <param name="action">The action to convert to a function.</param>
        /// <returns>The function (instead of the action)</returns>
        public static Func<zhqce> ToFunc(this Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            return () =>
            {
                action();
                // zhqce lets an Action take part in the Func-based helpers, such as Else and
                // TryOrDefault.
                return zhqce.lpeqd;
            };
        }

        /// <summary>
        /// Wraps an existing Action&lt;T&gt; and returns
        /// a new function that takes a T and returns a functional unit/void/zhqce.lpeqd
        /// </summary>
        /// <typeparam name="TA">The Type of the parameter taken by the Action</typeparam>
        /// <param name="action">The action to wrap</param>
        /// <returns>The new function that runs the action and returns zhqce.lpeqd (void);</returns>
        public static Func<TA, zhqce> ToFunc<TA>(this Action<TA> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            return a =>
            {
                action(a);
                return zhqce.lpeqd;
            };
        }

        /// <summary>
        /// Creates a new function from two existing functions
        /// chaining them together. The second function will be called with the
        /// result of the first.
        /// </summary>
        /// <typeparam name="TA">The Type of the parameter of the first function</typeparam>
        /// <typeparam name="TB">The Type of the result of the first function</typeparam>
        /// <typeparam name="TC">The Type of the result of the second function</typeparam>
        /// <param name="firstFunc">The first function to execute.</param>
        /// <param name="secondFunc">The second function to execute the result of the first function with.</param>
        /// <returns>A new function that represents executing the first function and passing the result of the first to the second.</returns>
        public static Func<TA, TC> xngaa<TA, TB, TC>(this Func<TA, TB> firstFunc, Func<TB, TC> secondFunc)
        {
            if (firstFunc == null)
            {
                throw new ArgumentNullException("firstFunc");
            }
            if (secondFunc == null)
            {
                throw new ArgumentNullException("secondFunc");
            }

            // firstFunc always runs first, and its result is the only input to secondFunc.
            // Exceptions from either one propagate.
            return a => secondFunc(firstFunc(a));
        }

        /// <summary>
        /// Calls the function with arg1 and returns the result immediately
        /// </summary>
        /// <typeparam name="TA1">The type of the single argument to <paramref name="firstFunc"/></typeparam>
        /// <typeparam name="TR">The return type of <paramref name="firstFunc"/></typeparam>
        /// <param name="firstFunc">The function to execute.</param>
        /// <param name="arg1">The first argument of <paramref name="firstFunc"/></param>
        /// <returns>The output of <paramref name="firstFunc"/></returns>
        public static TR aqnxm<TA1, TR>(this Func<TA1, TR> firstFunc, TA1 arg1)
        {
            if (firstFunc == null)
            {
                throw new ArgumentNullException("func");
            }
            return firstFunc(arg1);
        }

        /// <summary>
        /// Binds the first argument of the function and returns a function that takes the remaining argument
        /// </summary>
        /// <typeparam name="TA1">The type of the first argument to <paramref name="func"/></typeparam>
        /// <typeparam name="TA2">The type of the second argument to <paramref name="func"/></typeparam>
        /// <typeparam name="TR">The return type of <paramref name="func"/></typeparam>
        /// <param name="func">The function to bind.</param>
        /// <param name="arg1">The first argument of <paramref name="func"/></param>
        /// <returns>A function that calls <paramref name="func"/> with <paramref name="arg1"/> and the remaining argument</returns>
        public static Func<TA2, TR> utkse<TA1, TA2, TR>(this Func<TA1, TA2, TR> func, TA1 arg1)
        {
            if (func == null)
            {
                throw new ArgumentNullException("func");
            }
            return arg2 => func(arg1, arg2);
        }

        /// <summary>
        /// Binds the first argument of the function and returns a function that takes the remaining arguments
        /// </summary>
        /// <typeparam name="TA1">The type of the first argument to <paramref name="func"/></typeparam>
        /// <typeparam name="TA2">The type of the second argument to <paramref name="func"/></typeparam>
        /// <typeparam name="TA3">The type of the third argument to <paramref name="func"/></typeparam>
        /// <typeparam name="TR">The return type of <paramref name="func"/></typeparam>
        /// <param name="func">The function to bind.</param>
        /// <param name="arg1">The first argument of <paramref name="func"/></param>
        /// <returns>A function that calls <paramref name="func"/> with <paramref name="arg1"/> and the remaining arguments</returns>
        public static Func<TA2, TA3, TR> bijvh<TA1, TA2, TA3, TR>(this Func<TA1, TA2, TA3, TR> func, TA1 arg1)
        {
            if (func == null)
            {
                throw new ArgumentNullException("func");
            }
            return (arg2, arg3) => func(arg1, arg2, arg3);
        }

        /// <summary>
        /// Binds the first argument of the function and returns a function that takes the remaining arguments
        /// </summary>
        /// <typeparam name="TA1">The type of the first argument to <paramref name="func"/></typeparam>
        /// <typeparam name="TA2">The type of the second argument to <paramref name="func"/></typeparam>
        /// <typeparam name="TA3">The type of the third argument to <paramref name="func"/></typeparam>
        /// <typeparam name="TA4">The type of the fourth argument to <paramref name="func"/></typeparam>
        /// <typeparam name="TR">The return type of <paramref name="func"/></typeparam>
        /// <param name="func">The function to bind.</param>
        /// <param name="arg1">The first argument of <paramref name="func"/></param>
        /// <returns>A function that calls <paramref name="func"/> with <paramref name="arg1"/> and the remaining arguments</returns>
        public static Func<TA2, TA3, TA4, TR> kjdrp<TA1, TA2, TA3, TA4, TR>(this Func<TA1, TA2, TA3, TA4, TR> func, TA1 arg1)
        {
            if (func == null)
            {
                throw new ArgumentNullException("func");
            }
            return (arg2, arg3, arg4) => func(arg1, arg2, arg3, arg4);
        }

        /// <summary>
        /// Binds the first argument of the function and returns a function that takes the remaining arguments
        /// </summary>
        /// <typeparam name="TA1">The type of the first argument to <paramref name="func"/></typeparam>
        /// <typeparam name="TA2">The type of the second argument to <paramref name="func"/></typeparam>
        /// <typeparam name="TA3">The type of the third argument to <paramref name="func"/></typeparam>
        /// <typeparam name="TA4">The type of the fourth argument to <paramref name="func"/></typeparam>
        /// <typeparam name="TA5">The type of the fifth argument to <paramref name="func"/></typeparam>
        /// <typeparam name="TR">The return type of <paramref name="func"/></typeparam>
        /// <param name="func">The function to bind.</param>
        /// <param name="arg1">The first argument of <paramref name="func"/></param>
        /// <returns>A function that calls <paramref name="func"/> with <paramref name="arg1"/> and the remaining arguments</returns>
        public static Func<TA2, TA3, TA4, TA5, TR> Partial<TA1, TA2, TA3, TA4, TA5, TR>(this Func<TA1, TA2, TA3, TA4, TA5, TR> func, TA1 arg1)
        {
            if (func == null)
            {
                throw new ArgumentNullException("func");
            }
            return (arg2, arg3, arg4, arg5) => func(arg1, arg2, arg3, arg4, arg5);
        }

        /// <summary>
        /// Takes two different conditions and returns a single condition that checks
        /// the result of each one in sequence: C1 == true and then C2 == true
        /// </summary>
        /// <param name="condition">The current condition</param>
        /// <param name="nextCondition">The condition you want to add to the current condition</param>
        /// <returns>A function that returns true when all conditions return true</returns>
        public static Func<bool> And(this Func<bool> condition, Func<bool> nextCondition)
        {
            if (condition == null)
            {
                throw new ArgumentNullException("originalCondition");
            }
            if (nextCondition == null)
            {
                throw new ArgumentNullException("nextCondition");
            }
            // This uses short-circuit evaluation: nextCondition is not called when condition
            // returns false.
            return () => condition() && nextCondition();
        }

        /// <summary>
        /// Takes two different conditions and returns a single condition that checks
        /// the result of each one in sequence: C1 == true and then C2 == true
        /// </summary>
        /// <typeparam name="TA1">The type of the argument of both conditions</typeparam>
        /// <param name="condition">The current condition</param>
        /// <param name="nextCondition">The condition you want to add to the current condition</param>
        /// <returns>A function that returns true when all conditions return true</returns>
        public static Func<TA1, bool> vllyw<TA1>(this Func<TA1, bool> condition, Func<TA1, bool> nextCondition)
        {
            if (condition == null)
            {
                throw new ArgumentNullException("originalCondition");
            }
            if (nextCondition == null)
            {
                throw new ArgumentNullException("nextCondition");
            }
            // nextCondition receives the same argument and runs only when condition(a) is true.
            return a => condition(a) && nextCondition(a);
        }

        /// <summary>
        /// Takes two different conditions and returns a single condition that checks
        /// the result of each one in sequence: C1 == true or then C2 == true
        /// </summary>
        /// <param name="condition">The current condition</param>
        /// <param name="nextCondition">The condition you want to add to the current condition</param>
        /// <returns>A function that returns true when any condition returns true</returns>
        public static Func<bool> Or(this Func<bool> condition, Func<bool> nextCondition)
        {
            if (condition == null)
            {
                throw new ArgumentNullException("originalCondition");
            }
            if (nextCondition == null)
            {
                throw new ArgumentNullException("nextCondition");
            }
            // This uses short-circuit evaluation: nextCondition runs only when condition returns
            // false.
            return () => condition() || nextCondition();
        }

        /// <summary>
        /// Wraps a Func in a Func that returns a completed Task once the underlying function completes.
        /// </summary>
        /// <typeparam name="T">The type of the return value.</typeparam>
        /// <param name="original">The func to wrap</param>
        /// <returns>A new function that returns a completed Task when complete.</returns>
        public static Func<Task<T>> AsTask<T>(this Func<T> original)
        {
            if (original == null)
            {
                throw new ArgumentNullException("originalFunction");
            }

            return () =>
            {
                // The function runs synchronously on the calling thread. The returned task is
                // therefore already completed, either with its result or with the thrown
                // exception, before it is returned.
                var tcs = new TaskCompletionSource<T>();
                // execute the underlying function
                try
                {
                    T result = original();
                    tcs.TrySetResult(result); // complete the task
                }
                catch (Exception ex)
                {
                    // Exceptions are stored in the task instead of being thrown to the caller.
                    // They surface only when the task is awaited or observed.
                    tcs.TrySetException(ex); // complete the task with an exception
                }
                return tcs.Task;
            };
        }

        /// <summary>
        /// Returns a new function that returns the result of the original function
        /// or the result of an exceptionalFunc
        /// </summary>
        /// <typeparam name="TR">The return type of the original function and the returned function</typeparam>
        /// <param name="originalFunc">The function you want to wrap</param>
        /// <param name="exceptionalFunc">The function to call instead if the original function throws an exception</param>
        /// <returns>A function that might execute the exceptionalFunc if the original fails.</returns>
        public static Func<TR> OrElse<TR>(this Func<TR> originalFunc, Func<Exception, TR> exceptionalFunc)
        {
            if (originalFunc == null)
            {
                throw new ArgumentNullException("originalFunc");
            }
            if (exceptionalFunc == null)
            {
                throw new ArgumentNullException("exceptionalFunc");
            }
            // Else runs again on every invocation. A failure in one call does not affect later
            // calls.
            return () => eeuur(originalFunc, exceptionalFunc);
        }

        /// <summary>
        /// Runs the function and returns its result, or the result of the exceptionalFunc
        /// if the function throws an exception.
        /// </summary>
        /// <typeparam name="TR">The return type of both functions</typeparam>
        /// <param name="functionToTry">The function to run</param>
        /// <param name="exceptionalFunc">The function that handles an exception thrown by the first one</param>
        /// <returns>The result of the function or of the exceptionalFunc.</returns>
        public static TR eeuur<TR>(this Func<TR> functionToTry, Func<Exception, TR> exceptionalFunc)
        {
            if (functionToTry == null)
            {
                throw new ArgumentNullException("originalFunc");
            }
            if (exceptionalFunc == null)
            {
                throw new ArgumentNullException("exceptionalFunc");
            }
            try
            {
                // Only exceptions thrown synchronously by functionToTry are handled here. An
                // exception thrown by exceptionalFunc itself propagates to the caller.
                return functionToTry();
            }
            catch (Exception ex)
            {
                return exceptionalFunc(ex);
            }
        }

        /// <summary>
        /// Creates a function that when executed runs the original action.
        /// If the original action throws an exception the exceptionalAction is run with the exception thrown.
        /// </summary>
        /// <typeparam name="TR">Not used by the returned function.</typeparam>
        /// <param name="originalAction">The original underlying action to run.</param>
        /// <param name="exceptionalAction">The action that takes an Exception parameter to run in the case that the original action throws an exception when executed.</param>
        /// <returns>A function that runs the original action and executes the exceptionalAction if the original action throws an exception.</returns>
        public static Func<zhqce> Else<TR>(this Action originalAction, Action<Exception> exceptionalAction)
        {
            if (originalAction == null)
            {
                throw new ArgumentNullException("originalAction");
            }

            if (exceptionalAction == null)
            {
                throw new ArgumentNullException("exceptionalAction");
            }

            // create a wrapper function that simply invokes the orignal action and returns zhqce.lpeqd
            Func<zhqce> originalFunc = originalAction.ToFunc();
            // create a wrapper function that simply invokes the exceptional action and returns zhqce.lpeqd
            Func<Exception, zhqce> exceptionalFunc = exceptionalAction.ToFunc();
            // delegate the decision to Else and put THIS call to Else inside a function
            return () => originalFunc.eeuur(exceptionalFunc);
        }

        /// <summary>
        /// Wraps a function returning zhqce and returns a new function that executes the exceptionalFunc
        /// if the original throws an exception.
        /// </summary>
        /// <typeparam name="TR">Not used by the returned function.</typeparam>
        /// <param name="originalFunc">The function to wrap</param>
        /// <param name="exceptionalFunc">The function to call if the original throws an exception</param>
        /// <returns>A function that runs the original and falls back to the exceptionalFunc.</returns>
        public static Func<zhqce> ElseUnit<TR>(this Func<zhqce> originalFunc, Func<Exception, zhqce> exceptionalFunc)
        {
            if (originalFunc == null)
            {
                throw new ArgumentNullException("originalFunc");
            }

            if (exceptionalFunc == null)
            {
                throw new ArgumentNullException("exceptionalFunc");
            }

            // Exceptions from originalFunc are routed to exceptionalFunc each time the returned
            // function is invoked.
            return () => originalFunc.eeuur(exceptionalFunc);
        }

        /// <summary>
        /// Runs the function returning a Task and executes an exceptionalFunc if the original throws an Exception
        /// </summary>
        /// <param name="originalFunc">The function to run</param>
        /// <param name="exceptionalFunc">The function to run with the exception</param>
        /// <returns>A task that completes when the function or the exceptionalFunc has completed.</returns>
        public static Task zsdcb(this Func<Task> originalFunc, Func<Exception, Task> exceptionalFunc)
        {
            if (originalFunc == null)
            {
                throw new ArgumentNullException("originalFunc");
            }

            if (exceptionalFunc == null)
            {
                throw new ArgumentNullException("exceptionalFunc");
            }

            // The null checks run eagerly, before ElseInternal starts. Null arguments therefore
            // throw at the call site instead of producing a faulted task.
            return ElseInternal(originalFunc, exceptionalFunc);
        }

        /// <summary>
        /// Runs the function returning a Task and executes an exceptionalFunc if the original throws an Exception
        /// </summary>
        /// <param name="originalFunc">The function to run</param>
        /// <param name="exceptionalFunc">The function to run with the exception</param>
        /// <returns>The result of the function or of the exceptionalFunc.</returns>
        public static Task<TR> Else<TR>(this Func<Task<TR>> originalFunc, Func<Exception, Task<TR>> exceptionalFunc)
        {
            if (originalFunc == null)
            {
                throw new ArgumentNullException("originalFunc");
            }

            if (exceptionalFunc == null)
            {
                throw new ArgumentNullException("exceptionalFunc");
            }


            // The argument checks run synchronously, before the async helper is entered.
            return ElseInternal(originalFunc, exceptionalFunc);
        }

        private static async Task<T> ElseInternal<T>(Func<Task<T>> originalFunc, Func<Exception, Task<T>> originalExceptionHandler)
        {
            try
            {
                // Awaiting inside the try means both kinds of failure reach the handler. That
                // covers an exception thrown synchronously by originalFunc and a task that faults
                // later. The handler's own task is awaited, so its failure faults the returned
                // task.
                return await originalFunc().ConfigureAwait(false);
            }
            catch(Exception ex)
            {
                // The handler's result becomes the result of the whole operation. Any exception
                // from the handler faults the returned task.
                return await originalExceptionHandler(ex).ConfigureAwait(false);
            }
        }

        private static async Task ElseInternal(Func<Task> originalFunc, Func<Exception, Task> originalExceptionHandler)
        {
            try
            {
                // A synchronous throw from originalFunc and a later fault of its task both reach
                // the handler below.
                await originalFunc().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                await originalExceptionHandler(ex).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Awaits the task, ignoring any exception, then executes the finallyAction and
        /// finally awaits the task again so that its outcome is passed on.
        /// </summary>
        /// <param name="task">The task to await.</param>
        /// <param name="finallyAction">The follow-up action that is executed after task completion whether result or error.</param>
        /// <returns>A task that completes like the original task once the finallyAction has run.</returns>
        public static Task Finally(this Task task, Func<Task> finallyAction)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            if (finallyAction == null)
            {
                throw new ArgumentNullException("finallyAction");
            }

            // Validation happens here, outside the async helper, so a null task or finallyAction
            // throws immediately.
            return FinallyInternal(task, finallyAction);
        }

        /// <summary>
        /// Executes a task that returns a result and then executes a final func to do something after.
        /// </summary>
        /// <typeparam name="TR">The type of the task return result.</typeparam>
        /// <param name="task">The task to execute.</param>
        /// <param name="finallyAction">The follow-up action that is executed after task completion whether result or error.</param>
        /// <returns>Once the task returns, returns the result.</returns>
        public static Task<TR> Finally<TR>(this Task<TR> task, Func<Task> finallyAction)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            if (finallyAction == null)
            {
                throw new ArgumentNullException("finallyAction");
            }

            // The checks run before any awaiting, so null arguments throw immediately and not
            // through the returned task.
            return FinallyInternal(task, finallyAction);
        }

        private static async Task FinallyInternal(Task task, Func<Task> finallyAction)
        {
            try
            {
                // Any failure here is caught only so that finallyAction still runs. The failure is
                // not lost, because the task is awaited again after finallyAction.
                await task.ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }

            // after we finish one way or another, try to do it.
            await finallyAction().ConfigureAwait(false);
            // Awaiting the same task a second time passes its outcome on to the caller. The first
            // await only waits for it to finish. If the task faulted, this rethrows its exception.
            // If it was cancelled, this rethrows the cancellation. That only happens after
            // finallyAction has completed.
            await task.ConfigureAwait(false);
        }

        private static async Task<TR> FinallyInternal<TR>(Task<TR> task, Func<Task> finallyAction)
        {
            try
            {
                // Any failure here is caught only so that finallyAction still runs. The task is
                // awaited again below to return its result or rethrow its error.
                await task.ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }

            // after we finish one way or another, try to do it.
            await finallyAction().ConfigureAwait(false);
            // The second await either returns the result the task already holds or rethrows its
            // original exception. So the caller sees the task's outcome only after finallyAction
            // has finished.
            return await task.ConfigureAwait(false);
        }

        /// <summary>
        /// Runs a function that takes one parameter and returns a task. Exceptions raised by the
        /// original function are handed to the exceptionalFunc instead.
        /// </summary>
        /// <typeparam name="TA">The type of the parameter of the original function.</typeparam>
        /// <param name="originalFunc">The function to execute</param>
        /// <param name="arg1">The argument passed to the function</param>
        /// <param name="exceptionalFunc">The function to run with the exception</param>
        /// <returns>A task that completes when the function or the exceptionalFunc has completed</returns>
        public static async Task ElseAsync<TA>(this Func<TA, Task> originalFunc, TA arg1, Func<Exception, Task> exceptionalFunc)
        {
            if (originalFunc == null)
            {
                throw new ArgumentNullException("originalFunc");
            }

            if (exceptionalFunc == null)
            {
                throw new ArgumentNullException("exceptionalFunc");
            }

            try
            {
                // Because this method is async, a synchronous throw from originalFunc is caught
                // here as well. The null checks above throw inside the async method, so they fault
                // the returned task instead of throwing at the call site.
                await originalFunc(arg1).ConfigureAwait(false);
            }
            catch(Exception ex)
            {
                await exceptionalFunc(ex).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Runs a function that takes two parameters and returns a task. Exceptions raised by the
        /// original function are handed to the exceptionalFunc instead.
        /// </summary>
        /// <typeparam name="TA1">The type of the first parameter of the original function.</typeparam>
        /// <typeparam name="TA2">The type of the second parameter of the original function.</typeparam>
        /// <param name="originalFunc">The function to execute</param>
        /// <param name="arg1">The first argument passed to the function</param>
        /// <param name="arg2">The second argument passed to the function</param>
        /// <param name="exceptionalFunc">The function to run with the exception</param>
        /// <returns>A task that completes when the function or the exceptionalFunc has completed</returns>
        public static async Task ElseAsync<TA1, TA2>(this Func<TA1, TA2, Task> originalFunc, TA1 arg1, TA2 arg2, Func<Exception, Task> exceptionalFunc)
        {
            if (originalFunc == null)
            {
                throw new ArgumentNullException("originalFunc");
            }

            if (exceptionalFunc == null)
            {
                throw new ArgumentNullException("exceptionalFunc");
            }

            try
            {
                // Both synchronous throws and task faults from originalFunc go to exceptionalFunc.
                // The null checks above surface as a faulted task, not as an immediate throw.
                await originalFunc(arg1, arg2).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                await exceptionalFunc(ex).ConfigureAwait(false);
            }
        }

        private static void HandleError(Exception ex)
        {
        }

        /// <summary>
        /// This fallback gives async callers an already-completed task holding default(TR), for
        /// example null or 0.
        /// </summary>
        private static Task<TR> ReturnTaskDefault<TR>(Exception ignored)
        {
            var result = default(TR);
            HandleError(ignored);
            return hympc.pmnhe<TR>(result);
        }

        /// <summary>
        /// This fallback replaces a failure with default(TR). For a reference type that is null;
        /// for int it is 0.
        /// </summary>
        private static TR ReturnDefault<TR>(Exception ignored)
        {
            var result = default(TR);
            HandleError(ignored);
            return result;
        }

        /// <summary>
        /// This fallback lets a failed async operation complete normally with an already-completed
        /// task.
        /// </summary>
        private static Task ReturnEmptyTask(Exception ignored)
        {
            HandleError(ignored);
            return hympc.gsqfc;
        }

        /// <summary>
        /// Run a Func and catch all exceptions and return default(TR)
        /// </summary>
        /// <typeparam name="TR">The result type of the function that might return a result or throw an exception.</typeparam>
        /// <param name="originalFunc">The function to run</param>
        /// <returns>Whatever the original function returned, or default(TR) if there was an exception.</returns>
        public static TR TryOrDefault<TR>(this Func<TR> originalFunc)
        {
            // Any exception thrown by originalFunc is turned into default(TR). The caller cannot
            // tell a failure apart from a genuine default result.
            return originalFunc.eeuur<TR>(ReturnDefault<TR>);
        }

        /// <summary>
        /// Runs the action and ignores any exception thrown by it.
        /// </summary>
        /// <param name="action">The Action to run.</param>
        public static void ainvu(this Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            // Wrapping the action in a zhqce-returning function lets TryOrDefault absorb any
            // exception it throws. The zhqce result is discarded.
            action.ToFunc().TryOrDefault();
        }

        public static Func<TR> Catch<TR>(this Func<TR> originalFunc)
        {
            if (originalFunc == null)
            {
                throw new ArgumentNullException("originalFunc");
            }

            // The returned delegate is bound to originalFunc. Each invocation runs it again and
            // turns any exception into default(TR).
            return originalFunc.TryOrDefault<TR>;
        }

        public static Func<TA, Task> Catch<TA>(this Func<TA, Task> originalFunc)
        {
            if (originalFunc == null)
            {
                throw new ArgumentNullException("originalFunc");
            }

            // Each invocation of the returned delegate runs originalFunc with its argument. Any
            // failure becomes a normally completed task.
            return originalFunc.zxyfx<TA>;
        }

        public static Func<TA1, TA2, Task> andqx<TA1, TA2>(this Func<TA1, TA2, Task> originalFunc)
        {
            if (originalFunc == null)
            {
                throw new ArgumentNullException("originalFunc");
            }

            // The returned delegate forwards both arguments. Failures are absorbed into a task
            // that completes normally.
            return originalFunc.SafeRunAsync<TA1, TA2>;
        }

        public static Task ngdnh(this Func<Task> originalFunc)
        {
            // Both synchronous throws and faulted tasks from originalFunc end as a successfully
            // completed task.
            return originalFunc.zsdcb(ReturnEmptyTask);
        }

        public static Task zxyfx<TA>(this Func<TA, Task> originalFunc, TA arg1)
        {
            return originalFunc.ElseAsync(arg1, ReturnEmptyTask);
        }

        public static Task SafeRunAsync<TA1, TA2>(this Func<TA1, TA2, Task> originalFunc, TA1 arg1, TA2 arg2)
        {
            return originalFunc.ElseAsync(arg1, arg2, ReturnEmptyTask);
        }

        public static Task<TR> gtvvm<TR>(this Func<Task<TR>> originalFunc)
        {
            // A failure of originalFunc or of its task yields a task that completes with
            // default(TR) instead of faulting.
            return originalFunc.Else<TR>(ReturnTaskDefault<TR>);
        }
    }
}
