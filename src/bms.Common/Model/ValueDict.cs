using System.Collections.Generic;
using System.Xml.Serialization;
using bms.Common.Util;

namespace bms.Common.Model
{
    /// <summary>
    /// One key and its text value.
    /// </summary>
    public class ValueItem
    {
        [XmlAttribute]
        public string Key { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }

    /// <summary>
    /// An ordered, XML-serializable list of keys and text values.
    /// </summary>
    [XmlRoot("ValueDict")]
    public class ValueDict : List<ValueItem>
    {
        /// <summary>
        /// Sets the value of the key; a missing key is added at the end.
        /// </summary>
        public string this[string key]
        {
            set { SetDictVal(key, value); }
        }

        public bool Contain(string key)
        {
            return Find(key) != null;
        }

        /// <summary>
        /// The value of the key converted to T; default(T) for a missing key or an empty value.
        /// </summary>
        public T GetDictVal<T>(string key)
        {
            ValueItem item = Find(key);
            return item == null ? default(T) : CommonUtil.GetObjTranNull<T>(item.Value);
        }

        public void SetDictVal(string key, string value)
        {
            ValueItem item = Find(key);
            if (item == null)
                Add(key, value);
            else
                item.Value = value;
        }

        public void Add(string key, string value)
        {
            Add(new ValueItem { Key = key, Value = value });
        }

        public bool Remove(string key)
        {
            return RemoveAll(item => item.Key == key) > 0;
        }

        private ValueItem Find(string key)
        {
            return Find(item => item.Key == key);
        }
    }
}
