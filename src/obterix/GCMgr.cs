using System.Reflection;

namespace obterix
{
    /// <summary>
    /// Drops what a dead object still refers to, so that it holds nothing alive.
    /// </summary>
    public static class GCMgr
    {
        /// <summary>
        /// Sets every instance field of the object (declared on its script types, not the engine's)
        /// that holds a reference to null; static fields are left alone.
        /// </summary>
        public static void SetFieldsNull_WithoutStatic<T>(T obj)
        {
            if (obj == null)
            {
                return;
            }
            for (System.Type type = obj.GetType(); type != null && type != typeof(object) && type.Assembly != typeof(UnityEngine.Object).Assembly; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.FieldType.IsValueType && !field.IsInitOnly)
                    {
                        field.SetValue(obj, null);
                    }
                }
            }
        }
    }
}
