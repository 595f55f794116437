using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class Saver
{
    private static BinaryFormatter bFormater;
    static Saver()
    {
        bFormater = new BinaryFormatter();
    }
    public static T Load<T>(string fileName)
    {
        // fileName is appended directly with no separator, so it must include any needed path
        // separator.
        string path = Application.persistentDataPath + fileName;
        if (File.Exists(path))
        {
            using (FileStream fs = File.OpenRead(path))
            {
                // Deserialization accepts only the requested type plus string and string[], and
                // throws on any other type in the file.
                bFormater.Binder = new RestrictedBinder(typeof(T));
                return (T)bFormater.Deserialize(fs);
            }
        }
        // A missing file gives the type's default value, which is null for SlotsSaveData.
        return default;
    }
    public static void Save<T>(string fileName, T data)
    {
        using (FileStream fs = File.Create(Application.persistentDataPath + fileName))
        {
            bFormater.Serialize(fs, data);
        }
    }

    private sealed class RestrictedBinder : SerializationBinder
    {
        private readonly Type allowed;

        public RestrictedBinder(Type allowed)
        {
            this.allowed = allowed;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == allowed.FullName)
                return allowed;
            if (typeName == typeof(string).FullName)
                return typeof(string);
            if (typeName == typeof(string[]).FullName)
                return typeof(string[]);
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }
}
