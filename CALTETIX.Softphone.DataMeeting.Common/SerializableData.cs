using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace CALTETIX.Softphone.DataMeeting.Common
{
    #region SerializableDataクラス
    /// <summary>
    /// シリアライズ可能な共通クラス
    /// </summary>
    public abstract class SerializableData
    {
        /// <summary>
        /// Xの シリアル化ヘルパー
        /// </summary>
        private static ConcurrentDictionary<Type, XmlSerializer> serializerTable = new ConcurrentDictionary<Type, XmlSerializer>();

        /// <summary>
        /// Serializers made with extra types, one per type and its extra types: XmlSerializer builds
        /// and loads a new assembly for each one, which is never unloaded.
        /// </summary>
        private static ConcurrentDictionary<string, XmlSerializer> extraTypesSerializerTable = new ConcurrentDictionary<string, XmlSerializer>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SerializableData()
        {
            XmlSerializer xmlSerializer = null;
            // Each concrete type gets one cached serializer, created the first time an instance of
            // that type is built.
            if (!serializerTable.TryGetValue(this.GetType(), out xmlSerializer))
            {
                // The table is a ConcurrentDictionary, so instances can be constructed on several
                // threads at once.
                serializerTable[this.GetType()] = new XmlSerializer(this.GetType());
            }
        }

        /// <summary>
        /// インスタンスをシリアライズ化します
        /// </summary>
        /// <returns>文字列変換済みのインスタンス</returns>
        public String Serialize()
        {
            XmlSerializer xmlSerializer = null;

            // The cache is filled by the constructor; a serializer built here on a miss is used
            // once and not stored.
            if (!serializerTable.TryGetValue(this.GetType(), out xmlSerializer))
            {
                xmlSerializer = new XmlSerializer(this.GetType());
            }

            /* シリアライズ */
            StringBuilder sb = new StringBuilder();
            using (StringWriter sw = new StringWriter(sb))
            {
                xmlSerializer.Serialize(sw, this);
            }

            // A StringWriter reports UTF-16, so the XML declaration in the result names utf-16
            // whatever encoding the text is later written in.
            return sb.ToString();
        }

        /// <summary>
        /// インスタンスをシリアライズ化します
        /// </summary>
        /// <param name="extraTypes">継承型</param>
        /// <returns>文字列変換済みのインスタンス</returns>
        public String Serialize(Type[] extraTypes)
        {
            // Calls with extra types use their own cache, keyed by the type and its extra types.
            return SerializableData.Serialize(this, extraTypes);
        }

        /// <summary>
        /// インスタンスをシリアライズ化します
        /// </summary>
        /// <param name="data">シリアライズ対象のオブジェクト</param>
        /// <returns>文字列変換済みのインスタンス</returns>
        public static String Serialize(Object data)
        {
            // A new serializer is built on every call, so a null data argument fails at GetType
            // before anything is written.
            XmlSerializer xmlSerializer = new XmlSerializer(data.GetType());

            /* シリアライズ */
            StringBuilder sb = new StringBuilder();
            using (StringWriter sw = new StringWriter(sb))
            {
                xmlSerializer.Serialize(sw, data);
            }

            return sb.ToString();
        }
        
        /// <summary>
        /// インスタンスをシリアライズ化します
        /// </summary>
        /// <param name="data">シリアライズ対象のオブジェクト</param>
        /// <param name="extraTypes">継承型</param>
        /// <returns>文字列変換済みのインスタンス</returns>
        public static String Serialize(Object data, Type[] extraTypes)
        {
            // A null array is refused here; an empty array is accepted and behaves like the
            // overload without extra types.
            if (extraTypes == null)
            {
                throw new System.ArgumentException("ExtraTypes is null");
            }

            // The extra types let derived objects held in base-typed members be written with
            // xsi:type.
            XmlSerializer xmlSerializer = GetSerializer(data.GetType(), extraTypes);

            /* シリアライズ */
            StringBuilder sb = new StringBuilder();
            using (StringWriter sw = new StringWriter(sb))
            {
                xmlSerializer.Serialize(sw, data);
            }

            return sb.ToString();
        }

        /// <summary>
        /// XMLからデシリアライズを行う
        /// </summary>
        /// <param name="xml">XML文字列</param>
        /// <param name="type">対象となるクラスタイプ</param>
        /// <returns>デシリアライズしたオブジェクト</returns>
        public static Object Desirialize(string xml, Type type)
        {
            XmlSerializer xmlSerializer = null;
            
            // Only types that have been constructed at least once through SerializableData are in
            // the cache; other types get a new serializer on each call.
            if (!serializerTable.TryGetValue(type, out xmlSerializer))
            {
                xmlSerializer = new XmlSerializer(type);
            }

            /* デシリアライズ */
            using (StringReader sr = new StringReader(xml))
            {
                // Malformed XML or a root element that does not match the type causes Deserialize
                // to throw InvalidOperationException.
                return xmlSerializer.Deserialize(sr);
            }
        }

        /// <summary>
        /// XMLからデシリアライズを行う
        /// </summary>
        /// <param name="xml">XML文字列</param>
        /// <param name="type">対象となるクラスタイプ</param>
        /// <param name="extraTypes">継承型</param>
        /// <returns>デシリアライズしたオブジェクト</returns>
        public static Object Desirialize(string xml, Type type, Type[] extraTypes)
        {
            if (extraTypes == null)
            {
                throw new System.ArgumentException("ExtraTypes is null");
            }

            // XML written with extra types has to be read back with the same extra types, or the
            // derived elements cannot be resolved.
            XmlSerializer xmlSerializer = GetSerializer(type, extraTypes);

            /* デシリアライズ */
            using (StringReader sr = new StringReader(xml))
            {
                return xmlSerializer.Deserialize(sr);
            }
        }

        /// <summary>
        /// Returns the serializer for the type with these extra types, made on the first call.
        /// </summary>
        private static XmlSerializer GetSerializer(Type type, Type[] extraTypes)
        {
            StringBuilder key = new StringBuilder(type.AssemblyQualifiedName);
            foreach (Type extraType in extraTypes)
            {
                key.Append('|').Append(extraType.AssemblyQualifiedName);
            }
            return extraTypesSerializerTable.GetOrAdd(key.ToString(), k => new XmlSerializer(type, extraTypes));
        }
    }
    #endregion
}
