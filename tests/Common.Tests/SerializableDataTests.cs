/*
 * Checks that SerializableData reuses its serializers when called with extra types. A first round
 * trip builds whatever it needs; after that, three more round trips must still carry each Number
 * while leaving the count of dynamic assemblies unchanged.
 */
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
            // This warm-up round trip lets any serializer the first call builds exist before the
            // baseline is taken.
            SerializableData.Desirialize(SerializableData.Serialize(holder, new Type[] { typeof(Item) }), typeof(Holder), new Type[] { typeof(Item) });
            int generated = Generated();
            for (int i = 1; i <= 3; i++)
            {
                ((Item)holder.Value).Number = i;
                string xml = SerializableData.Serialize(holder, new Type[] { typeof(Item) });
                Holder read = (Holder)SerializableData.Desirialize(xml, typeof(Holder), new Type[] { typeof(Item) });
                Assert.Equal(i, ((Item)read.Value).Number);
            }
            // A serializer rebuilt on every call would add a dynamic assembly each time and raise
            // this count.
            Assert.Equal(generated, Generated());
        }

        /// <summary>
        /// Serializer assemblies are built in memory; other loads (facades and the like) are not counted.
        /// </summary>
        private static int Generated()
        {
            int count = 0;
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                {
                    count++;
                }
            }
            return count;
        }
    }
}
