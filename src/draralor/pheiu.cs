namespace draralor
{
	using System;
	using System.Threading.Tasks;

	/// <summary>
	/// The constructors of the action node (the node itself is in miraBex.Packages.2.cs).
	/// </summary>
	internal partial class pheiu<T0>
	{
		public pheiu(Func<T0, Task> action, uajbq dataFlowNodeSettings, Func<T0, eyypu, bool> canAcceptInput)
			: this((item, context) => action(item), dataFlowNodeSettings, canAcceptInput)
		{
		}

		public pheiu(Func<T0, eyypu, Task> itemAction, uajbq dataFlowNodeSettings, Func<T0, eyypu, bool> canAcceptInput)
			: base(canAcceptInput, dataFlowNodeSettings)
		{
			if (itemAction == null)
			{
				throw new ArgumentNullException("itemAction");
			}
			_itemAsyncAction = itemAction;
			_continuation = CompleteFromItemTask;
			_preferSynchronous = false;
		}
	}
}
