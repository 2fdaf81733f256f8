/*
 * Serializes by exact runtime type through delegates that subclasses register with RegisterType.
 * Each type gets a pair: one writes into a StringBuilder, the other reads from a JsonTextReader
 * over the whole input.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using System.IO;

namespace Lordatec.Serialization
{
    public class PrecompiledJsonSerializer : IJsonSerializer
    {
    public const bool EmbedTypes = false;
		public static bool EmbedTypesEnabled { get { return false; } }

		private Dictionary<Type, Action<object, StringBuilder>> m_serializers = new Dictionary<Type, Action<object, StringBuilder>>();
		private Dictionary<Type, Func<JsonTextReader, object>> m_deserializers	= new Dictionary<Type, Func<JsonTextReader, object>>();

		public string Serialize(object obj)
		{
			Action<object, StringBuilder> serializationMethod;
			// Looks up the exact runtime type, so a subclass of a registered type throws unless it
			// is registered itself.
			if(m_serializers.TryGetValue(obj.GetType(), out serializationMethod))
			{
				var sb = new StringBuilder();

				serializationMethod(obj, sb);

				return sb.ToString();
			}

			throw new Exception("Can't find serializer for type " + obj.GetType());
		}

		public T Deserialize<T>(string json)
		{
			Func<JsonTextReader, object> deserializationMethod;
			if(m_deserializers.TryGetValue(typeof(T), out deserializationMethod))
			{
				var jr = new JsonTextReader(new StringReader(json));			

				return (T)deserializationMethod(jr);
			}

			throw new Exception("Can't find deserializer for type " + typeof(T));
		}

		/// <summary>
		/// Dictionary.Add throws if the same type is registered twice.
		/// </summary>
		protected void RegisterType<T>(Action<object, StringBuilder> serializer, Func<JsonTextReader, object> deserializer)
		{
			m_serializers.Add(typeof(T), serializer);
			m_deserializers.Add(typeof(T), deserializer);
		}
	}
}
