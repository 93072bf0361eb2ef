// Stand-in for UnityEngine.JsonUtility: the serialized fields of an object as JSON, references as {"instanceID": n}.
using System;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine;

public static class JsonUtility
{
    public static string ToJson(object obj, bool prettyPrint = false)
    {
        // There is no ArgumentException for engine types here: Unity's ToJson throws one for a
        // UnityEngine.Object that is neither a MonoBehaviour nor a ScriptableObject.
        if (obj == null)
        {
            return "";
        }
        using (var stream = new MemoryStream())
        {
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
            {
                w.WriteStartObject();
                foreach (var f in Serializer.SerializedFields(obj.GetType()))
                {
                    w.WritePropertyName(f.Name);
                    Serializer.Write(w, f.GetValue(obj), f.FieldType);
                }
                w.WriteEndObject();
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    public static T FromJson<T>(string json)
    {
        var obj = Serializer.New(typeof(T));
        FromJsonOverwrite(json, obj);
        return (T)obj;
    }

    /// <summary>
    /// Throws ArgumentException where the text is not a JSON object, as Unity does.
    /// </summary>
    public static void FromJsonOverwrite(string json, object objectToOverwrite)
    {
        try
        {
            using (var doc = JsonDocument.Parse(json))
            {
                Serializer.ReadFields(doc.RootElement, objectToOverwrite, Serializer.Resolve, false);
            }
        }
        catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
        {
            throw new ArgumentException("JSON parse error: " + e.Message, e);
        }
    }
}
