using System;
using CALTETIX.Softphone.DataMeeting.Common;
using Xunit;

namespace Common.Tests
{
    public class SerializableDataTests
    {
        public class Holder { public object Value; }
        public class Item { public int Number; }

        [Fact]
        public void RepeatedCallsWithExtraTypesLoadNoNewAssembly()
        {
            Holder holder = new Holder();
            holder.Value = new Item();
            SerializableData.Desirialize(SerializableData.Serialize(holder, new Type[] { typeof(Item) }), typeof(Holder), new Type[] { typeof(Item) });
            int loaded = AppDomain.CurrentDomain.GetAssemblies().Length;
            for (int i = 1; i <= 3; i++)
            {
                ((Item)holder.Value).Number = i;
                string xml = SerializableData.Serialize(holder, new Type[] { typeof(Item) });
                Holder read = (Holder)SerializableData.Desirialize(xml, typeof(Holder), new Type[] { typeof(Item) });
                Assert.Equal(i, ((Item)read.Value).Number);
            }
            Assert.Equal(loaded, AppDomain.CurrentDomain.GetAssemblies().Length);
        }
    }
}
