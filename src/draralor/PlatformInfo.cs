/*
 * Works out once, in the static constructor, whether tasks are completed directly. The flag cannot
 * be set from outside and is inherited by CompletionStrategySelector.
 */
namespace draralor
{
	internal class PlatformInfo
	{
		static bool useDirectCompletion;

		static PlatformInfo()
		{
			UseDirectCompletion = DetectDirectCompletion();
		}

		public static bool UseDirectCompletion
		{
			get { return useDirectCompletion; }
			private set { useDirectCompletion = value; }
		}

		static bool DetectDirectCompletion()
		{
            return false;
		}
    }
}
