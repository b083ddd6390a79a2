/*
 * Stores objects in PlayerPrefs as XML strings under a key chosen by the caller. Save writes the
 * string and flushes PlayerPrefs. Load returns a new default instance when the key is absent.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

public class UserProfileUtils {

    public static void Save<T>(T data, string key) where T : class
    {
        PlayerPrefs.SetString(key, SerializeObject<T>(data));
        PlayerPrefs.Save();
    }

    public static T Load<T>(string key) where T : class, new()
    {
        T data = null;
        if (PlayerPrefs.HasKey(key))
        {
            // Malformed stored XML throws from here instead of falling back to a new instance.
            data = Deserialize<T>(PlayerPrefs.GetString(key));
        }
        else
        {
            data = new T();
        }
        return data;
    }

    private static string SerializeObject<T>(T toSerialize)
    {
        // Uses the runtime type of the object, so null data throws here before anything is
        // written.
        XmlSerializer xmlSerializer = new XmlSerializer(toSerialize.GetType());
        using (StringWriter textWriter = new StringWriter())
        {
            xmlSerializer.Serialize(textWriter, toSerialize);
            return textWriter.ToString();
        }
    }

    private static T Deserialize<T>(string toDeserialize)
    {
        // Reads with the declared type T, whereas SerializeObject uses the object's runtime type.
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
        using (StringReader textReader = new StringReader(toDeserialize))
        {
            return (T)xmlSerializer.Deserialize(textReader);
        }
    }
}
