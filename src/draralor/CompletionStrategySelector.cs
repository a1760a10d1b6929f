/*
 * Picks the completion strategy once per result type, in the static constructor, from
 * PlatformInfo.UseDirectCompletion. Every later read of Current returns that choice.
 */
namespace draralor
{
	internal class CompletionStrategySelector<T0> : PlatformInfo
	{
        static edvfw<T0> current;

        static CompletionStrategySelector()
		{
			Current = UseDirectCompletion
						? (edvfw<T0>)DirectCompletionStrategy<T0>.Instance
						: HelperCompletionStrategy<T0>.Instance;
		}

		public static edvfw<T0> Current
		{
			get { return current; }
			private set { current = value; }
		}
	}
}
