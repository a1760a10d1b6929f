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
    }
}
