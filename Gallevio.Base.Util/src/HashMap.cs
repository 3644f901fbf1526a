/*
 * Wraps a Hashtable behind string-keyed methods. Add, Remove, Clear and the indexer pass straight
 * through to it and rethrow whatever it throws.
 */
using System;
using System.Collections;

namespace Gallevio.Base.Util
{
    /// <summary>
    /// 一个对象字典，能以比较快的速度访问每个值
    /// </summary>
    public class HashMap
    {
        /// <summary>
        /// Hash表，用来保存键值对的东东
        /// </summary>
        private Hashtable kvs;

        /// <summary>
        /// A public GetEnumerator lets foreach walk the entries as DictionaryEntry items even
        /// though the class implements no interface. The entries come in no guaranteed order.
        /// </summary>
        public IDictionaryEnumerator GetEnumerator()
        {
            return kvs.GetEnumerator();
        }

        /// <summary>
        /// 实例化一个Hash对象
        /// </summary>
        public HashMap()
        {
            kvs = new Hashtable();
        }

        /// <summary>
        /// 实例化一个Hash对象
        /// </summary>
        /// <param name="key">要放进Hash对象的第一个Key</param>
        /// <param name="value">要关联到第一个Key上的Value</param>
        public HashMap(string key, object value)
        {
            this.kvs = new Hashtable();
            this.kvs.Add(key, value);
        }


        /// <summary>
        /// 获取Hash字典内值的长度
        /// </summary>
        public int Count
        {
            get { return kvs.Count; }
        }

        /// <summary>
        /// 把一组键值对放进Hash表中
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(string key, object value)
        {
            try
            {
                // Hashtable.Add throws ArgumentException when the key is already present and
                // ArgumentNullException for a null key. Use the indexer to replace a value.
                this.kvs.Add(key, value);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 从Hash表中移除某个key所对应的值，相应的value也就被移除了
        /// </summary>
        /// <param name="key"></param>
        public void Remove(string key)
        {
            try
            {
                // Removing a key that is not present does nothing.
                this.kvs.Remove(key);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 清空Hash表中的所有key和value
        /// </summary>
        public void Clear()
        {
            try
            {
                this.kvs.Clear();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 通过一个key来过去Hash表中的某个value
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object this[string key]
        {
            get
            {
                // A missing key yields null, the same as a key stored with a null value.
                return kvs[key];
            }
            set
            {
                // Adds the key when it is absent and replaces the value when it is present, unlike
                // Add.
                kvs[key] = value;
            }
        }
    }
}
