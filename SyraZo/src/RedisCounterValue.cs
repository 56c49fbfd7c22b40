/*
 * Immutable pair of a string key and a 64-bit value, both set only by the constructor.
 */
using Push.Core;

namespace SyraZo {
    public class RedisCounterValue {
        public RedisCounterValue(string key, long value) {
            Key = key;
            Value = value;
        }
        public string Key { get; private set; }

        public long Value { get; private set; }
    }
}
