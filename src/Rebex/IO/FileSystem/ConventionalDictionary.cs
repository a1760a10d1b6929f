using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Rebex.IO.FileSystem
{
    /// <summary>
    /// 惯用的字典类
    /// </summary>
    internal class ConventionalDictionary : IEnumerable, IConventionalDictionary
    {
        /// <summary>
        /// Reserved key names for values that VFS code keeps in the bag. Callers should avoid these
        /// names for their own entries.
        /// </summary>
        public const string VfsAttributes = "___Rebex.Vfs_Attributes___";
        public const string VfsDateTimeInfo = "___Rebex.Vfs____DateTimeInfo";
        public const string VfsIsRootDirectory = "___Rebex.Vfs___IsRootDirectory";
        public const string VfsMountContext = "___Rebex.MountContext";
        public const string VfsItemInfoKey = "___Rebex.OriginaFsToVfsAdapter_ItemInfoKey__";

        /// <summary>
        /// 字典
        /// </summary>
        private readonly ConcurrentDictionary<string, object> fDictionary;

        /// <summary>
        /// Default ctor
        /// </summary>
        public ConventionalDictionary()
        {
            this.fDictionary = new ConcurrentDictionary<string, object>();
        }


        /// <summary>
        /// 获取字典中的值数量
        /// </summary>
        public int Count => fDictionary.Count;

        /// <summary>
        /// 获取存储在字典中的所有键的集合
        /// </summary>
        public ICollection<string> Keys => fDictionary.Keys;

        /// <summary>
        /// 获取存储在字典中的所有值的集合
        /// </summary>
        public ICollection<object> Values => fDictionary.Values;

        /// <summary>
        /// 获取或设置具有指定的键的元素的值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object this[string key]
        {
            // The getter throws KeyNotFoundException for a missing key; use TryGetValue or
            // GetValue when the key may be absent.
            get { return fDictionary[key]; }
            set { fDictionary[key] = value; }

        }

        /// <summary>
        /// 获取与指定的键关联的值。
        /// </summary>         
        public bool TryGetValue(string key, out object value)
        {
            return fDictionary.TryGetValue(key, out value);
        }

        /// <summary>
        /// Returns an enumerator that iterates 
        /// through the collection.
        /// </summary>
        /// <returns>An enumerator that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)fDictionary).GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates 
        /// through the collection.
        /// </summary>
        /// <returns>An enumerator that can be used to iterate through the collection.</returns>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return fDictionary.GetEnumerator();
        }

        /// <summary>
        /// 将元素添加到字典或更新已有的值
        /// </summary>    
        public void Add(string key, object value)
        {
            // The update delegate ignores the old value, so whichever concurrent caller writes
            // last wins.
            fDictionary.AddOrUpdate(key, value, (p0, p1) => value);
        }

        /// <summary>
        /// 确定字典是否包含指定的键。
        /// </summary>         
        public bool ContainsKey(string key)
        {
            return fDictionary.ContainsKey(key);
        }

        /// <summary>
        /// 从 字典中移除所指定的键的值
        /// </summary>  
        public bool Remove(string key)
        {
            object pvtov;
            return fDictionary.TryRemove(key, out pvtov);
        }

        /// <summary>
        /// 获取与指定的键关联的值。
        /// </summary>         
        public System.Tuple<bool, object> GetValue(string key)
        {
            object newValue;

            var findNewValue = fDictionary.TryGetValue(key, out newValue);
            var retval = System.Tuple.Create(findNewValue, newValue);

            return retval;
        }
    }
}
