using System.Reflection;
using System.ComponentModel;

namespace Gallevio.Base.Util
{
    /// <summary>
    /// 枚举帮助类
    /// </summary>
    public class EnumHelper
    {
        /// <summary>
        /// 通过枚举对象获取枚举的描述信息
        /// </summary>
        /// <typeparam name="T">枚举类型</typeparam>
        /// <param name="enumValue">枚举类型的某一个值</param>
        /// <returns>枚举的描述信息</returns>
        public static string GetDescription<T>(T enumValue)
        {
            // T is checked instead of the value, so a boxed enum passed as object fails the check.
            if (!typeof(T).IsEnum)
            {
                throw new System.ArgumentException("必须是枚举类型!");
            }

            // Finds the field with the same name as the value. A value with no named member, such
            // as a combined flag, has no field and so no description.
            object[] objs = enumValue.GetType().GetField(enumValue.ToString())?.GetCustomAttributes(true) ?? new object[0];
            for (int i = 0; i < objs.Length; i++)
            {
                DescriptionAttribute descriptionAttribute = objs[i] as DescriptionAttribute;
                if (descriptionAttribute != null)
                {
                    return descriptionAttribute.Description;
                }
            }
            // An empty string means the member has no Description attribute.
            return string.Empty;
        }
    }
}
