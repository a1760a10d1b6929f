using System;


#nullable enable
#pragma warning disable 0618
namespace draralor
{
    /// <summary>
    /// Delegate-based subscription helper for observable sequences.
    /// </summary>
    internal static class uyqib
    {
        /// <summary>Subscribes an element handler, an exception handler, and a completion handler to an observable sequence.</summary>
        /// <param name="source">Observable sequence to subscribe to.</param>
        /// <param name="onNext">Action to invoke for each element in the observable sequence.</param>
        /// <param name="onError">Action to invoke upon exceptional termination of the observable sequence.</param>
        /// <param name="onCompleted">Action to invoke upon graceful termination of the observable sequence.</param>
        /// <returns>IDisposable object used to unsubscribe from the observable sequence.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="source" /> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="onNext" /> is null.</exception>
        public static IDisposable vbapa<T>(this IObservable<T> source, Action<T> onNext, Action<Exception>? onError = null, Action? onCompleted = null)
        {
            // Both checks run before subscribing, so a bad argument never leaves a live
            // subscription behind.
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (onNext == null)
            {
                throw new ArgumentNullException(nameof(onNext));
            }

            // The returned handle comes from the source. Disposing it is the only way to
            // unsubscribe.
            return source.Subscribe(new DelegateObserver<T>(onNext, onError, onCompleted));
        }

        /// <summary>
        /// Adapts up to three delegates to an observer. Only onNext is required.
        /// </summary>
        private class DelegateObserver<T> : IObserver<T>
        {
            private readonly Action<T> onNext;

            private readonly Action<Exception>? onError;

            private readonly Action? onCompleted;

            public DelegateObserver(Action<T> onNext, Action<Exception>? onError, Action? onCompleted)
            {
                this.onNext = onNext;
                this.onError = onError;
                this.onCompleted = onCompleted;
            }

            /// <summary>
            /// No null check here; vbapa already rejects a null onNext.
            /// </summary>
            public void OnNext(T value)
            {
                this.onNext.Invoke(value);
            }

            /// <summary>
            /// With no handler the error is dropped, not rethrown.
            /// </summary>
            public void OnError(Exception error)
            {
                if (this.onError is not null)
                {
                    this.onError.Invoke(error);
                }
            }

            /// <summary>
            /// With no handler, completion does nothing.
            /// </summary>
            public void OnCompleted()
            {
                if (this.onCompleted is not null)
                {
                    this.onCompleted.Invoke();
                }
            }
        }
    }
}
