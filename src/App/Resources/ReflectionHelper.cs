using System;
using System.Reflection;
using System.Windows.Forms;

namespace App.Resources
{
    /// <summary>
    /// Reads members by name through reflection, whatever their access level.
    /// </summary>
    public class ReflectionHelper
    {
        /// <summary>
        /// A Type argument means a static lookup on that type with no target; any other object
        /// means an instance lookup on its runtime type.
        /// </summary>
        private static object GetMemberValue(object obj, string prop, BindingFlags extraFlags)
        {
            // A null obj throws here when GetType is called.
            bool flag = obj is Type;
            Type type = flag ? ((Type) obj) : obj.GetType();
            BindingFlags invokeAttr = BindingFlags.Public | BindingFlags.NonPublic | (flag ? BindingFlags.Static : BindingFlags.Instance) | extraFlags;
            object target = flag ? null : obj;
            // Throws MissingMethodException or MissingFieldException if no matching member exists.
            return type.InvokeMember(prop, invokeAttr, null, target, null);
        }

        public static object GetPropertyValue(object obj, string prop)
        {
            return GetMemberValue(obj, prop, BindingFlags.GetProperty);
        }

        public static object GetFieldValue(object obj, string prop)
        {
            return GetMemberValue(obj, prop, BindingFlags.GetField);
        }

        /// <summary>
        /// Loads a helper assembly, shows one of its forms as a modal dialog and reads a string out
        /// of a nested private field of that form.
        /// </summary>
        public static string PromptForValue()
        {
            // Assembly.Load throws rather than returning null when the load fails.
            Assembly assembly = Assembly.Load(StringTable.gze());
            if (assembly != null)
            {
                assembly = Assembly.Load(StringTable.gzf());
            }
            if (assembly == null)
            {
                assembly = Assembly.Load(StringTable.gzg());
            }
            if (assembly != null)
            {
                Type type = assembly.GetType(StringTable.gzh());
                if (type != null)
                {
                    // The true argument lets a non-public parameterless constructor be used.
                    Form form = Activator.CreateInstance(type, true) as Form;
                    // Only an OK result goes on to read the value; any other result returns null.
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        Type type2 = assembly.GetType(StringTable.gzi());
                        BindingFlags bindingAttr = BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance;
                        // The field is looked up on a second type from the same assembly, then
                        // read from the form instance.
                        FieldInfo field = type2.GetField(StringTable.gzj(), bindingAttr);
                        if (field != null)
                        {
                            object value = field.GetValue(form);
                            FieldInfo field2 = value.GetType().GetField(StringTable.gzk(), bindingAttr);
                            if (field2 != null)
                            {
                                // The as cast gives null if the field does not hold a string.
                                return field2.GetValue(value) as string;
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
