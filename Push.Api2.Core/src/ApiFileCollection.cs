/*
 * Holds uploaded files keyed by form field name, matched case-insensitively through the
 * invariant-culture comparer passed to the base class. AddFile appends an entry even when the key
 * already exists, so one field can carry several files. The string indexer returns the first file
 * under a name, while GetMultiple gathers every file under it. AllKeys caches the key array, and
 * AddFile clears that cache so the next read rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Push.Api2.Core
{
    /// <summary>
    /// 上传文件集合
    /// </summary>
    public class ApiFileCollection : NameObjectCollectionBase
    {
        /// <summary>
        /// 构建实例
        /// </summary>
        public ApiFileCollection()
            :base(StringComparer.InvariantCultureIgnoreCase)
        {
        }

        /// <summary>
        /// Cached result of BaseGetAllKeys; null means AllKeys must rebuild it on its next read.
        /// </summary>
        private string[] _allKeys;

        /// <summary>
        /// 添加文件
        /// </summary>
        /// <param name="key">表单名词</param>
        /// <param name="file">文档</param>
        public void AddFile(string key, ApiPostedFile file)
        {
            // Clearing the cache before adding keeps AllKeys from returning a stale array that
            // lacks the new key.
            _allKeys = null;
            BaseAdd(key, file);
        }

        /// <summary>
        /// 对象
        /// </summary>
        /// <param name="index">索引</param>
        /// <returns></returns>
        public string GetKey(int index)
        {
            return BaseGetKey(index);
        }

        /// <summary>
        /// 对象
        /// </summary>
        /// <param name="key">索引</param>
        /// <returns></returns>
        public ApiPostedFile[] GetMultiple(string key)
        {
            List<ApiPostedFile> list = new List<ApiPostedFile>();

            // Scans by index because a lookup by name yields only the first entry; e.g. two files
            // under "Doc" and one under "doc" all match, giving an array of three. An unknown key
            // gives an empty array.
            for (int i = 0; i < this.Count; i++)
            {
                if (string.Equals(GetKey(i), key, StringComparison.InvariantCultureIgnoreCase))
                {
                    list.Add(this[i]);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// 所有键
        /// </summary>
        public string[] AllKeys
        {
            get
            {
                if (_allKeys == null)
                {
                    _allKeys = BaseGetAllKeys();
                }

                return _allKeys;
            }
        }

        /// <summary>
        /// 对象
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns></returns>
        public ApiPostedFile this[string name]
        {
            get
            {
                // Returns the first file stored under the name, or null when no entry matches.
                return (ApiPostedFile)BaseGet(name);
            }
        }

        /// <summary>
        /// 对象
        /// </summary>
        /// <param name="index">索引</param>
        /// <returns></returns>
        public ApiPostedFile this[int index]
        {
            get
            {
                return (ApiPostedFile)BaseGet(index);
            }
        }
    }
}
