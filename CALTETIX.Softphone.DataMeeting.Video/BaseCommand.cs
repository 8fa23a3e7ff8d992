/*
 * Turns command objects into byte arrays with BinaryFormatter and back again. Each command class
 * passes itself as T, so the static DeSerialize hands back that concrete type. Reading goes
 * through CommandSerializationBinder, which accepts only types from this assembly, string,
 * primitives, arrays of accepted types, and Dictionary or KeyValuePair (plus the comparer named
 * below) whose type arguments are accepted. Any other type makes Deserialize throw
 * SerializationException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
namespace CALTETIX.Softphone.DataMeeting.Video
{
    [Serializable]
	public abstract class BaseCommand<T>
	{
       /// <summary>
       /// Serializes the runtime object passed as this, so the concrete subclass and its private
       /// fields are written, not only BaseCommand.
       /// </summary>
       public byte[] Serialize()
       {
           BinaryFormatter bf = new BinaryFormatter();
           using (MemoryStream ms = new MemoryStream())
           {
               bf.Serialize(ms, this);
               return ms.ToArray();
           }

       }


       public static T DeSerialize(byte[] deta)
       {
           BinaryFormatter bf = new BinaryFormatter();
           bf.Binder = new CommandSerializationBinder();
           using (MemoryStream ms = new MemoryStream(deta))
           {
               // If the bytes hold a different command type, this cast throws
               // InvalidCastException.
               return (T)bf.Deserialize(ms);
           }

       }
	}

    /// <summary>
    /// Restricts deserialization to the command types and the collections they carry.
    /// </summary>
    internal sealed class CommandSerializationBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // With throwOnError false an unknown name gives null, which is refused the same way as
            // a disallowed type.
            Type type = Type.GetType(typeName + ", " + assemblyName, false);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Type not allowed: " + typeName);
            }
            return type;
        }

        private static bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                // Arrays are judged by their element type, so VideoInfo[] passes because VideoInfo
                // lives in this assembly.
                return IsAllowed(type.GetElementType());
            }
            if (type.Assembly == typeof(CommandSerializationBinder).Assembly)
            {
                return true;
            }
            if (type == typeof(string) || type.IsPrimitive)
            {
                return true;
            }
            if (type.IsGenericType)
            {
                // Example: Dictionary<string, VideoInfo> passes, since its definition is listed
                // and both arguments are accepted, while List<string> fails on the definition
                // check.
                Type definition = type.GetGenericTypeDefinition();
                if (definition != typeof(Dictionary<,>)
                    && definition != typeof(KeyValuePair<,>)
                    && definition.FullName != "System.Collections.Generic.GenericEqualityComparer`1")
                {
                    return false;
                }
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
