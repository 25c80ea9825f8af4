using System;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;

namespace Game.Base
{
    /// <summary>
    /// 对象工厂
    /// </summary>
    public class ObjectFactory
    {
        /// <summary>
        /// 深拷贝  
        /// </summary>
        /// <typeparam name="TIn"></typeparam>
        /// <typeparam name="TOut"></typeparam>
        /// <param name="tIn"></param>
        /// <returns></returns>
        public static TOut CopyDeepObject<TIn,TOut>(TIn tIn)
        {
            // TOut needs a parameterless constructor. Only settable properties matching by name are
            // copied, and nested objects are shared, not cloned.
            TOut tOut = Activator.CreateInstance<TOut>();
            Type tInType = tIn.GetType();
            foreach(PropertyInfo itemOut in tOut.GetType().GetProperties())
            {
                PropertyInfo itemIn=tInType.GetProperty(itemOut.Name);
                if (itemIn!=null && itemOut.CanWrite)
                {
                    // SetValue throws if the source value's type cannot be assigned to the target
                    // property.
                    itemOut.SetValue(tOut, itemIn.GetValue(tIn));
                }
            }
            return tOut;
        }

        /// <summary>
        /// 利用序列化和反序列化实现深拷贝  方法一（XmlSerializer） 
        /// </summary>
        /// <typeparam name="T">必须实现序列化和反序列化必须给T设置特性[Serializable]</typeparam>
        public static T XmlDeepCopy<T>(T t)
        {
            //创建XmlSerializer对象，传入参数为要序列化和反序列化的对象的类名，也可以是List<T>，Hashtable/Dictionary<TKey,TValue>等集合类型
            XmlSerializer xs = new XmlSerializer(typeof(T));
            //这里创建的是内存流，也可以换成文件流或者网络流
            using (MemoryStream stream = new MemoryStream())
            {
                //序列化为对应的XML文件
                xs.Serialize(stream, t);
                //将流的位置设置为0,固定写法
                stream.Position = 0;
                //反序列化出一个新的对象，这里使用的是刚刚创建的这个流
                return (T)xs.Deserialize(stream);
            }
        }

        /// <summary>
        /// 利用序列化和反序列化实现深拷贝  方法二(BinaryFormatter) 
        /// </summary>  
        /// <typeparam name=" T ">必须实现序列化和反序列化必须给T设置特性[Serializable]</typeparam>  
        public static T BinaryDeepCopy<T>(T t)
        {
            //构建BinaryFormatter对象，用来序列化和反序列化  
            BinaryFormatter bf = new BinaryFormatter();
            //这里创建的是内存流，也可以换成文件流或者网络流  
            using (MemoryStream stream = new MemoryStream())
            {
                //序列化到流中  
                bf.Serialize(stream, t);
                //将流的位置设置为0  
                stream.Position = 0;
                //反序列化出一个新的对象，这里使用的是刚刚创建的这个流  
                return (T)bf.Deserialize(stream);
            }
        }

    }
}
