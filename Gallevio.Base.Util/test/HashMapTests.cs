/*
 * Checks HashMap, a key-to-value collection, and KeyValue's chaining setter.
 */
using System;
using System.Collections;
using Gallevio.Base.Util;
using Xunit;

namespace Gallevio.Base.Util.Tests
{
    public class HashMapTests
    {
        [Fact]
        public void HashMap_KeepsValuesByKey()
        {
            HashMap map = new HashMap("a", 1);
            map.Add("b", "two");
            map["a"] = 3;
            Assert.Equal(2, map.Count);
            Assert.Equal(3, map["a"]);
            // A missing key reads as null instead of throwing, the indexer replaces an existing
            // value, and Add with a key already present throws ArgumentException.
            Assert.Null(map["missing"]);
            Assert.Throws<ArgumentException>(() => map.Add("b", null));
            int seen = 0;
            // The enumerator visits each of the two entries once.
            IDictionaryEnumerator e = map.GetEnumerator();
            while (e.MoveNext()) seen++;
            Assert.Equal(2, seen);
            map.Remove("a");
            Assert.Equal(1, map.Count);
            map.Clear();
            Assert.Equal(0, map.Count);
        }

        [Fact]
        public void KeyValue_SetPropertyChains()
        {
            KeyValue kv = new KeyValue("k", 1);
            // SetProperty replaces both key and value and returns the same instance, so calls can
            // be chained.
            Assert.Same(kv, kv.SetProperty("x", "y"));
            Assert.Equal("x", kv.Key);
            Assert.Equal("y", kv.Value);
        }
    }
}
