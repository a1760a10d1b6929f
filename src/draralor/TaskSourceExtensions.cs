/*
 * Copies the outcome of an already completed Task onto an izqwi. A fault becomes its inner
 * exceptions and a cancellation becomes a cancel. Success sets the task's result, or default(TR)
 * for a plain Task. Both public methods validate their arguments first, then share
 * TryCompleteUnsuccessful, which reports whether it already handled the task.
 */
using System;
using System.Threading.Tasks;

namespace draralor
{
	internal static class TaskSourceExtensions
	{
        public static void CompleteWithResult<TR, TRR>( this izqwi<TR> target, Task<TRR> task ) where TRR : TR
        {
            if( target == null )
            {
                throw new ArgumentNullException( "source" );
            }

            if( task == null )
            {
                throw new ArgumentNullException( "sourceTask" );
            }

            // Reading Result on an unfinished task would block, so incomplete tasks are rejected
            // before any outcome is copied.
            if( !task.IsCompleted )
            {
                throw new ArgumentException( "sourceTask" );
            }

            if( target.TryCompleteUnsuccessful( task ) )
            {
                return;
            }

            target.bqavg( task.Result );
        }

        public static void CompleteWithoutResult<TR>( this izqwi<TR> target, Task task )
        {
            if( target == null )
            {
                throw new ArgumentNullException( "source" );
            }

            if( task == null )
            {
                throw new ArgumentNullException( "sourceTask" );
            }

            if( !task.IsCompleted )
            {
                throw new ArgumentException( "sourceTask" );
            }

            if( target.TryCompleteUnsuccessful( task ) )
            {
                return;
            }

            target.bqavg( default(TR) );
        }

        /// <summary>
        /// Faulted is checked before canceled. A task that is neither counts as successful, and
        /// false tells the caller to set the result itself.
        /// </summary>
        static bool TryCompleteUnsuccessful<TR>( this izqwi<TR> target, Task task )
        {
            if( task.IsFaulted )
            {
                target.TrySetExceptions( task.Exception.InnerExceptions );
                return true;
            }

            if( !task.IsCanceled )
            {
                return false;
            }

            target.ftult();
            return true;
        }
    }
}
