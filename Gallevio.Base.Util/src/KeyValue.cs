/*
 * Holds one string key and one object value, both readable and writable; either constructor fills
 * them, and SetProperty overwrites both and returns the same instance so calls can be chained.
 */
namespace Gallevio.Base.Util
{
    /// <summary>
    /// 键值对
    /// </summary>
    public class KeyValue
    {
        string _key;
        object _value;

        public KeyValue()
        {
        }

        public KeyValue(string key, object value)
        {
            this._key = key;
            this._value = value;
        }

        /// <summary>
        /// 键
        /// </summary>
        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                _key = value;
            }
        }
        /// <summary>
        /// 值
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Overwrites both fields in place rather than making a new pair: kv.SetProperty("a",
        /// 1).SetProperty("b", 2) leaves kv holding "b" and 2.
        /// </summary>
        public KeyValue SetProperty(string key, object value)
        {
            this._key = key;
            this._value = value;

            return this;
        }
    }
}
