/*
 * Tests the helpers on their own: the list Clone extension, the yyyyMMdd date converter for
 * Newtonsoft.Json, and the WithTimeout task extension.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dravelor.HELPERS;
using Dravelor.HTTP;
using Dravelor.TRANSPORT;
using Newtonsoft.Json;
using Xunit;

namespace Dravelor.Tests
{
    public class HelperTests
    {
        /// <summary>
        /// Clone returns a new Item. The NotSame checks therefore show that the list clone calls
        /// Clone on each item rather than copying references.
        /// </summary>
        private class Item : ICloneable
        {
            public int Value;
            public object Clone() => new Item { Value = Value };
        }

        [Fact]
        public void ListCloneClonesItemByItem()
        {
            IList<Item> list = new List<Item> { new Item { Value = 1 }, new Item { Value = 2 } };
            var clone = list.Clone();
            Assert.Equal(new[] { 1, 2 }, new[] { clone[0].Value, clone[1].Value });
            Assert.NotSame(list[0], clone[0]);
            Assert.NotSame(list[1], clone[1]);
        }

        [Fact]
        public void DatesConvertAsYyyyMMdd()
        {
            Assert.Equal("\"20260302\"", JsonConvert.SerializeObject(new DateTime(2026, 3, 2), new CustomDateTimeConverter()));
            Assert.Equal(new DateTime(2026, 3, 2), JsonConvert.DeserializeObject<DateTime>("\"20260302\"", new CustomDateTimeConverter()));
        }

        [Fact]
        public async Task ATaskPastItsTimeThrowsTimeoutException()
        {
            // A task that is already complete must return its value through WithTimeout.
            Assert.Equal(3, await Task.FromResult(3).WithTimeout(TimeSpan.FromSeconds(5)));
            // A five-second task given 50 ms must end in TimeoutException.
            await Assert.ThrowsAsync<TimeoutException>(() => Task.Delay(5000).ContinueWith(_ => 0).WithTimeout(TimeSpan.FromMilliseconds(50)));
        }
    }
}
