using System;

namespace draralor
{
	/// <summary>
	/// Pool that uses delegates to create and destroy items. Simpler to use when you don't want to write a custom subclass.
	/// </summary>
	/// <typeparam name="T">Type of items in this pool.</typeparam>
	internal class akpkj<T>: mtwck<T>
	{
		/// <summary>
		/// Initializes a new <see cref="akpkj{T}"/> instance.
		/// </summary>
		/// <param name="maxSize">Maximum number of items to keep in the pool.</param>
		/// <param name="create">Factory method used to create a new object.</param>
		public akpkj(int maxSize, Func<T> create) : base(maxSize)
		{
			// Create calls this delegate without a null check, so it is validated once here.
			if (create == null)
			{
				throw new ArgumentNullException("create");
			}
			this.create = create;
		}

		/// <summary>
		/// Initializes a new <see cref="akpkj{T}"/> instance.
		/// </summary>
		/// <param name="maxSize">Maximum number of items to keep in the pool.</param>
		/// <param name="create">Factory method used to create a new object.</param>
		/// <param name="cleanUp">Clean-up method used to clean up an object after it is released by a client.</param>
		/// <param name="destroy">Destructor used to destroy an object.</param>
		public akpkj(int maxSize, Func<T> create, Action<T> cleanUp, Action<T> destroy) : this(maxSize, create)
		{
			// This constructor chains to the two-argument one so create is validated first.
			// cleanUp and destroy may be null; the overrides then do nothing.
			this.cleanUp = cleanUp;
			this.destroy = destroy;
		}

		/// <summary>
		/// Invokes the clean-up method that was passed to the constructor, if any.
		/// </summary>
		/// <param name="item"> The object being released.</param>
		protected override void CleanUp(T item)
		{
			if (this.cleanUp != null)
			{
				this.cleanUp(item);
			}
		}

		/// <summary>
		/// Creates a new object used in the pool. Invokes the factory method that was passed as a constructor argument.
		/// </summary>
		/// <returns>Newly create object instance.</returns>
		protected override T Create()
		{
			// Exceptions thrown by the factory propagate to the caller of Allocate.
			return this.create();
		}

		/// <summary>
		/// Invokes the destroy action that was passed to the constructor, if any.
		/// </summary>
		/// <param name="item"> Object being destroyed.</param>
		protected override void Destroy(T item)
		{
			if (this.destroy != null)
			{
				this.destroy(item);
			}
		}

		/// <summary>
		/// The function that creates a new pooled object.
		/// </summary>
		private readonly Func<T> create;

		/// <summary>
		/// The function that cleans up an object when it is released into the pool.
		/// </summary>
		private readonly Action<T> cleanUp;

		/// <summary>
		/// The function that destroys any unused pooled object.
		/// </summary>
		private readonly Action<T> destroy;
	}
}
