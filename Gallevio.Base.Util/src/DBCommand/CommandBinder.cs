/*
 * Decides which types a command file may be deserialized into. Each type name in the stream is
 * resolved, and arrays are checked by their element type. Only the given model base type or its
 * subclasses, enums, primitives, string, decimal and DateTime are accepted, and any other type
 * throws a SerializationException.
 */
using System;
using System.Runtime.Serialization;

namespace Gallevio.Base.Util.DBCommand
{
    /// <summary>
    /// 命令文件反序列化的类型白名单：只还原命令模型、枚举（参数类型）和简单值，
    /// 流中的其它类型在创建之前即被拒绝
    /// </summary>
    internal class CommandBinder : SerializationBinder
    {
        private Type modelType;

        /// <summary>
        /// 以命令模型的基类创建
        /// </summary>
        /// <param name="modelType">DBCommandMOD 或 FileCommandMOD</param>
        public CommandBinder(Type modelType)
        {
            this.modelType = modelType;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Type.GetType returns null for a name it cannot resolve, and the check below rejects
            // that null.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            // Arrays are judged by their element type, e.g. SqlDbType[] by SqlDbType.
            Type element = type != null && type.IsArray ? type.GetElementType() : type;
            // Only one array level is unwrapped, so for int[][] the element type is int[], which
            // is not primitive and is refused.
            if (element == null || !(modelType.IsAssignableFrom(element) || element.IsEnum || element.IsPrimitive
                || element == typeof(string) || element == typeof(decimal) || element == typeof(DateTime)))
            {
                throw new SerializationException("命令文件中含有不允许的类型: " + typeName);
            }
            return type;
        }
    }
}
