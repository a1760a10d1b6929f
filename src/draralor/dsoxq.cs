using System.Threading.Tasks;

namespace draralor
{
    /// <summary>
    /// Something that can be closed asynchronously.
    /// </summary>
    internal interface dsoxq
    {
        /// <summary>Closes the object.</summary>
        Task yviyf();
    }
}
