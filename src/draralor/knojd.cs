using System;

namespace draralor
{
    /// <summary>
    /// Either a left value (usually an error) or a right value.
    /// </summary>
    internal sealed class knojd<TLeft, TRight>
    {
        private readonly TLeft left;
        private readonly TRight right;
        private readonly bool isRight;

        public knojd(TLeft left)
        {
            this.left = left;
        }

        public knojd(TRight right)
        {
            this.right = right;
            this.isRight = true;
        }

        /// <summary>Maps whichever value is held.</summary>
        public TResult tjvix<TResult>(Func<TLeft, TResult> leftFunc, Func<TRight, TResult> rightFunc)
        {
            return isRight ? rightFunc(right) : leftFunc(left);
        }

        public static implicit operator knojd<TLeft, TRight>(TRight right)
        {
            return new knojd<TLeft, TRight>(right);
        }
    }
}
