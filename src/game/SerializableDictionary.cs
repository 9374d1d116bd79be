/*
 * A Dictionary that Unity can serialize through two parallel lists. Before serialization the pairs
 * are copied into the lists, skipping any pair with a null key or value. After deserialization the
 * dictionary is rebuilt from the lists. Unequal list lengths throw, null keys are skipped, and for
 * a repeated key the first entry wins.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace game
{
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>, UnityEngine.ISerializationCallbackReceiver
    {
        [SerializeField] private List<TKey> keys = new List<TKey>();
        [SerializeField] private List<TValue> values = new List<TValue>();
        public SerializableDictionary(int length) : base(length)
        {
        }

        public void OnBeforeSerialize()
        {
            keys.Clear();
            values.Clear();

            foreach (var pair in this)
            {
                if (pair.Key != null && pair.Value != null)
                {
                    keys.Add(pair.Key);
                    values.Add(pair.Value);
                }
            }
        }

        public void OnAfterDeserialize()
        {
            this.Clear();

            if (keys.Count != values.Count)
            {
                // Unequal counts mean the pairs cannot be matched up, so no partial rebuild is
                // attempted.
                throw new Exception(string.Format("there are {0} keys and {1} values after deserialization. " +
                    "Make sure that both key and value types are serializable.", keys.Count, values.Count));
            }

            for (var i = 0; i < keys.Count; i++)
            {
                // With keys [a, a] and values [1, 2], the result holds a = 1.
                if (keys[i] != null)//Проверить значения на null для разыменования
                    if (!this.ContainsKey(keys[i]))
                        this.Add(keys[i], values[i]);
            }
        }
    }
}
