/*
 * Exercises the Cache types through their public calls: lazy retrieval through a delegate, Reset,
 * expiry after a lifetime, explicit Set with fallbacks, a size limit that drops the least recently
 * read entries, and a cache keyed by two values. Each test builds its own cache, so no state is
 * shared between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Syrilix.Common;
using Xunit;

namespace BackEnd.Tests.Common
{
    public class CacheTests
    {
        [Fact]
        public void CacheRetrievesEachKeyOnceUntilReset()
        {
            // Records every key the retrieval delegate is called with, so the test can count
            // retrievals and not just check values.
            var calls = new List<int>();
            var cache = new Cache<int, string>(x => { calls.Add(x); return "v" + x; });

            Assert.Equal("v1", cache.Get(1));
            Assert.Equal("v1", cache.Get(1));
            Assert.Equal("v2", cache.Get(2));
            // Two distinct keys read three times give exactly two calls, because the second read
            // of 1 comes from the cache.
            Assert.Equal(new[] { 1, 2 }, calls);

            // After Reset the cache is empty, so reading 1 again calls the delegate a third time.
            cache.Reset();
            Assert.False(cache.Contains(1));
            Assert.Equal("v1", cache.Get(1));
            Assert.Equal(new[] { 1, 2, 1 }, calls);
        }

        [Fact]
        public void CacheEntriesExpireAfterTheirLifetime()
        {
            int calls = 0;
            // Each retrieval returns the next counter value, so the number that comes back shows
            // how often the delegate ran; entries live 50 ms.
            var cache = new Cache<string, int>(x => ++calls, TimeSpan.FromMilliseconds(50));

            Assert.Equal(1, cache.Get("a"));
            Assert.Equal(1, cache.Get("a"));
            // Sleeps well past the 50 ms lifetime to leave room for timer resolution.
            Thread.Sleep(120);
            Assert.True(cache.IsExpired("a"));
            Assert.Equal(2, cache.Get("a"));
        }

        [Fact]
        public void CacheWithoutRetrievalHandsOutOnlyWhatWasSet()
        {
            var cache = new Cache<string, string>();
            cache.Set("known", "value");

            Assert.Equal("value", cache.Get("known"));
            Assert.Equal("fallback", cache.Get("unknown", "fallback"));
            // Without a retrieval delegate, an unknown key with no fallback throws instead of
            // giving a default.
            Assert.Throws<NoAutomaticCacheRetrievalException>(() => cache.Get("unknown"));
        }

        [Fact]
        public void FullCacheDropsTheLeastRecentlyReadEntries()
        {
            // A lifetime of TimeSpan.MaxValue means only the limit of 10 can remove entries; the
            // delegate returns the key itself.
            var cache = new Cache<int, int>(x => x, TimeSpan.MaxValue, 10);
            for (int i = 0; i < 10; i++)
            {
                cache.Get(i);
                // The short sleep gives each entry a distinct last-read time, so the order of
                // eviction is fixed.
                Thread.Sleep(2);
            }

            // Reading 0 again makes it the most recently read, leaving 1, 2 and 3 as the oldest.
            cache.Get(0);
            cache.Get(10);

            // 10 entries reach the limit: the 3 least recently read (1, 2, 3) go before 10 is added.
            Assert.Equal(8, cache.CurrentSize);
            Assert.True(cache.Contains(0));
            Assert.False(cache.Contains(1));
            Assert.False(cache.Contains(3));
            Assert.True(cache.Contains(4));
        }

        [Fact]
        public void MultiKeyCachesRetrieveByAllTheirKeys()
        {
            int calls = 0;
            // The delegate takes both keys, and results are cached per pair, so ("x", 2) is a new
            // retrieval.
            var cache = new Cache<string, int, string>((a, b) => { calls++; return a + b; });

            Assert.Equal("x1", cache.Get("x", 1));
            Assert.Equal("x1", cache.Get("x", 1));
            Assert.Equal("x2", cache.Get("x", 2));
            Assert.Equal(2, calls);
        }
    }
}
