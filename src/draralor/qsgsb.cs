using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace draralor
{
    /// <summary>
    /// Function helpers: safe invocation and memoization.
    /// </summary>
    internal static class qsgsb
    {
        /// <summary>Runs the action; an exception it throws is dropped.</summary>
        public static void ainvu(Action action)
        {
            try
            {
                action();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Runs the function; an exception it throws becomes a faulted task.</summary>
        public static Task ngdnh(Func<Task> function)
        {
            try
            {
                return function();
            }
            catch (Exception ex)
            {
                return Task.FromException(ex);
            }
        }

        public static Task<T> gtvvm<T>(Func<Task<T>> function)
        {
            try
            {
                return function();
            }
            catch (Exception ex)
            {
                return Task.FromException<T>(ex);
            }
        }

        public static Task zxyfx<T>(Func<T, Task> function, T argument)
        {
            return ngdnh(() => function(argument));
        }

        /// <summary>Runs the function; an exception it throws goes to the handler, whose result is returned.</summary>
        public static T eeuur<T>(Func<T> function, Func<Exception, T> handler)
        {
            try
            {
                return function();
            }
            catch (Exception ex)
            {
                return handler(ex);
            }
        }

        /// <summary>Runs the function; a synchronous exception or a fault of its task goes to the handler.</summary>
        public static async Task zsdcb(Func<Task> function, Func<Exception, Task> handler)
        {
            Exception error;
            try
            {
                await function().ConfigureAwait(false);
                return;
            }
            catch (Exception ex)
            {
                error = ex;
            }
            await handler(error).ConfigureAwait(false);
        }

        /// <summary>A function that calls the given one once and then returns the same result.</summary>
        public static Func<T> uuhsg<T>(Func<T> function)
        {
            Lazy<T> value = new Lazy<T>(function);
            return () => value.Value;
        }

        /// <summary>A function that calls the given one once per argument and then returns the same result.</summary>
        public static Func<T, TResult> dfnof<T, TResult>(Func<T, TResult> function)
        {
            ConcurrentDictionary<T, TResult> results = new ConcurrentDictionary<T, TResult>();
            return argument => results.GetOrAdd(argument, function);
        }

        /// <summary>A handler whose synchronous exceptions become faulted tasks.</summary>
        public static Func<T1, T2, Task> andqx<T1, T2>(Func<T1, T2, Task> handler)
        {
            return (a, b) => ngdnh(() => handler(a, b));
        }

        /// <summary>Applies the function to the argument.</summary>
        public static TResult aqnxm<T, TResult>(Func<T, TResult> function, T argument)
        {
            return function(argument);
        }

        /// <summary>Binds the first argument.</summary>
        public static Func<T2, TResult> utkse<T1, T2, TResult>(Func<T1, T2, TResult> function, T1 first)
        {
            return b => function(first, b);
        }

        /// <summary>Binds the first argument.</summary>
        public static Func<T2, T3, TResult> bijvh<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> function, T1 first)
        {
            return (b, c) => function(first, b, c);
        }

        /// <summary>Binds the first argument.</summary>
        public static Func<T2, T3, T4, TResult> kjdrp<T1, T2, T3, T4, TResult>(Func<T1, T2, T3, T4, TResult> function, T1 first)
        {
            return (b, c, d) => function(first, b, c, d);
        }

        /// <summary>Composition: the second function applied to the result of the first.</summary>
        public static Func<T1, TResult> xngaa<T1, T2, TResult>(Func<T1, T2> first, Func<T2, TResult> second)
        {
            return a => second(first(a));
        }

        /// <summary>A predicate that holds when both hold (the second is not asked when the first fails).</summary>
        public static Func<T, bool> vllyw<T>(Func<T, bool> first, Func<T, bool> second)
        {
            return a => first(a) && second(a);
        }

        /// <summary>The first non-null result of the function and then of each fallback.</summary>
        public static Func<T, TResult> jslyx<T, TResult>(Func<T, TResult> function, Func<T, TResult>[] fallbacks) where TResult : class
        {
            return a =>
            {
                TResult result = function(a);
                for (int i = 0; result == null && i < fallbacks.Length; i++)
                    result = fallbacks[i](a);
                return result;
            };
        }
    }
}
