using System;
using System.Collections;
using System.Reflection;

/// <summary>
/// Copies a data object so that changing the copy leaves the original as it was.
/// </summary>
public static class CopyObjHelper
{
    /// <summary>
    /// A field-by-field copy; lists and nested data objects are copied too, strings and engine
    /// objects are shared.
    /// </summary>
    public static T DeepCopy<T>(T obj)
    {
        return (T)Copy(obj);
    }

    private static object Copy(object obj)
    {
        if (obj == null || obj is string || obj.GetType().IsPrimitive || obj.GetType().IsEnum || obj is UnityEngine.Object)
        {
            return obj;
        }
        Type type = obj.GetType();
        if (obj is IList && type.IsGenericType)
        {
            IList copy = (IList)Activator.CreateInstance(type);
            foreach (object item in (IList)obj)
            {
                copy.Add(Copy(item));
            }
            return copy;
        }
        object result = Activator.CreateInstance(type, true);
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                field.SetValue(result, Copy(field.GetValue(obj)));
            }
        }
        return result;
    }
}
