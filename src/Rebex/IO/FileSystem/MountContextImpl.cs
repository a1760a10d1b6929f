/*
 * Mount context base whose QueryInterface returns this cast to the requested interface, else null.
 */
namespace Rebex.IO.FileSystem
{
    internal abstract class MountContextImpl : VfsObjectBase
    {
        public virtual TInterface QueryInterface<TInterface>() where TInterface : class
        {
            return this as TInterface;
        }

        protected MountContextImpl()
        {
        }
    }
}
