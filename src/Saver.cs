using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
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
                // Deserialization accepts only the requested type and the types that it is built
                // from, and throws on any other type in the file.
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
        private readonly Dictionary<string, Type> allowed = new Dictionary<string, Type>();

        public RestrictedBinder(Type allowed)
        {
            Allow(allowed);
        }

        // Allows the type and, in turn, the types that it is built from: its serialized fields,
        // their generic arguments and array elements.
        private void Allow(Type type)
        {
            if (!allowed.TryAdd(Plain(type.FullName), type))
                return;
            if (type.IsArray)
                Allow(type.GetElementType());
            foreach (Type argument in type.GetGenericArguments())
                Allow(argument);
            for (Type t = type; t != null; t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsNotSerialized)
                        Allow(field.FieldType);
        }

        // The assembly names inside a generic type's name differ between the file and this
        // runtime, so they are left out of the comparison.
        private static string Plain(string typeName)
        {
            return Regex.Replace(typeName, @",[^\[\]]*", "");
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            if (allowed.TryGetValue(Plain(typeName), out Type type))
                return type;
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }
}
