/*
 * Static helpers that save and load files: objects by binary or XML serialization, and strings as
 * UTF-8 text. Binary reads go through KnownTypesBinder, which accepts only the caller's listed
 * types, primitives and System.Collections.Generic types built from them. The string readers and
 * writer log exceptions with Debug.Log instead of throwing. The readers return an empty string
 * when the file is missing or unreadable. The save-file variants prefix the name with
 * Application.persistentDataPath.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Text;
using System;

namespace Game.Base
{
    public class DataSaverHelper
    {
        /// <summary>  
        /// 序列化到txt文件  
        /// </summary>
        public static bool ObjectSaveToTxt(object obj, string filePath)
        {
            // File.Create overwrites an existing file; serialization errors propagate, so the
            // method either returns true or throws.
            BinaryFormatter bf = new BinaryFormatter();
            //创建文件  
            using (FileStream fs = File.Create(filePath))
            {
                bf.Serialize(fs, obj);
            }
            return true;
        }

        /// <summary>  
        /// 反序列化  推荐方式   文本文件  
        /// Only knownTypes, primitives and System.Collections.Generic types built from them are
        /// read; any other type in the file makes it throw.
        /// </summary>
        /// <returns>返回对象</returns>  
        public static object TxtReadToObject(string filePath, params Type[] knownTypes)
        {
            // Stays null when the file does not exist.
            object t = null;
            if (File.Exists(filePath))
            {
                BinaryFormatter bf = new BinaryFormatter();
                // With this binder set, every type named in the stream must pass KnownTypesBinder
                // before Deserialize builds it.
                bf.Binder = new KnownTypesBinder(knownTypes);
                using (FileStream fs = File.Open(filePath, FileMode.Open))
                {
                    t = bf.Deserialize(fs);
                }
            }
            return t;
        }

        /// <summary>
        /// Resolves each type named in the stream from its type and assembly names. It throws
        /// SerializationException if the type does not resolve or IsKnown refuses it.
        /// </summary>
        private class KnownTypesBinder : SerializationBinder
        {
            private Type[] knownTypes;

            public KnownTypesBinder(Type[] knownTypes)
            {
                this.knownTypes = knownTypes;
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsKnown(type))
                {
                    throw new SerializationException("Type not allowed: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Allowed: primitives such as int or float, any listed type, and generic types in
            /// System.Collections.Generic whose type arguments are all allowed in turn.
            /// Dictionary&lt;int, List&lt;float&gt;&gt; passes. string is not primitive, so
            /// List&lt;string&gt; fails unless string is listed.
            /// </summary>
            private bool IsKnown(Type type)
            {
                if (type.IsPrimitive || Array.IndexOf(knownTypes, type) >= 0)
                {
                    return true;
                }
                if (!type.IsGenericType || type.Namespace != "System.Collections.Generic")
                {
                    return false;
                }
                foreach (Type arg in type.GetGenericArguments())
                {
                    if (!IsKnown(arg))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// 将对象转换为XML格式
        /// </summary>
        /// <param name="type">需要转换对象的类型</param>
        /// <param name="target">要转换的对象</param>
        /// <param name="filename">文件路径</param>
        public static void ObjectSaveToXml(Type type, object target, string filename)
        {
            // type picks the serializer and must describe target; a null encoding lets
            // XmlTextWriter write UTF-8.
            using (XmlTextWriter writer = new XmlTextWriter(filename, null))
            {
                XmlSerializer serializer = new XmlSerializer(type);
                serializer.Serialize(writer, target);
            }
        }

        /// <summary>
        /// 从XML文件中读取实体对象
        /// </summary>
        /// <param name="type">要读取对象的类型</param>
        /// <param name="filename">文件路径</param>
        public static object XmlReadToObject(Type type, string filename)
        {
            using (XmlTextReader reader = new XmlTextReader(filename))
            {
                // DTDs are skipped and no resolver is set, so reading cannot pull in external
                // entities.
                reader.DtdProcessing = DtdProcessing.Ignore;
                reader.XmlResolver = null;
                XmlSerializer serializer = new XmlSerializer(type);
                return serializer.Deserialize(reader);
            }
        }

        public static string getSavePath()
        {
            return Application.persistentDataPath;
        }

        /// <summary>
        /// fileName is appended directly, so it supplies any path separator: "/a.txt" gives
        /// persistentDataPath + "/a.txt".
        /// </summary>
        public static string getSaveFileToString(string fileName)
        {
            return readWholeFileToString(getSavePath() + fileName);
        }

        /// <summary>
        /// Returns the file's full text with line endings kept; a missing file or any exception
        /// gives an empty string, and the exception is logged.
        /// </summary>
        public static string readWholeFileToString(string filePath)
        {
            string result = "";
            try
            {
                if (File.Exists(filePath))
                {
                    Debug.Log("File.Exists......filePath:" + filePath);
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        StreamReader reader = new StreamReader(fs, Encoding.UTF8);
                        reader.BaseStream.Seek(0, SeekOrigin.Begin);

                        result = reader.ReadToEnd();
                        reader.Close();
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("DataSaveHelper getSaveFileToString exception:" + e.ToString());
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the text line by line joined with "\n", so "\r\n" endings become "\n" and a
        /// final line break is dropped: "a\r\nb\r\n" becomes "a\nb".
        /// </summary>
        public static string readFileToString(string filePath)
        {
            string result = "";
            try
            {
                if (File.Exists(filePath))
                {
                    Debug.Log("File.Exists......filePath:" + filePath);
                    StreamReader reader = new StreamReader(new FileStream(filePath, FileMode.Open, FileAccess.Read), Encoding.UTF8);
                    reader.BaseStream.Seek(0, SeekOrigin.Begin);
                    string line = "";
                    int lineNum = 0;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (lineNum > 0)
                        {
                            result += "\n";
                        }
                        result += line;
                        lineNum++;
                    }
                    reader.Close();
                }
            }
            catch (Exception e)
            {
                Debug.Log("DataSaveHelper getSaveFileToString exception:" + e.ToString());
            }
            return result;
        }

        public static void setStringToSaveFile(string fileName, string info)
        {
            writeStringToFile(getSavePath() + fileName, info);
        }

        /// <summary>
        /// Writes info as the whole file, creating it if needed; errors are logged, not thrown.
        /// </summary>
        public static void writeStringToFile(string filePath, string info)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    // OpenOrCreate below does not shorten an existing file, so it is truncated
                    // first; otherwise a shorter text would leave the old file's tail after it.
                    FileStream clearFs = new FileStream(filePath, FileMode.Truncate, FileAccess.ReadWrite);
                    clearFs.Close();
                }

                using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    StreamWriter writer = new StreamWriter(fs, Encoding.UTF8);
                    writer.Write(info);
                    writer.Flush();
                    writer.Close();
                }
            }
            catch (Exception e)
            {
                Debug.Log("DataSaverHelper setStringToSaveFile exception:" + e.ToString());
            }
        }
    }
}
