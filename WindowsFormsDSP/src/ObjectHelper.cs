/*
 * Creates an object from a type's full name through its parameterless constructor. When
 * Type.GetType cannot resolve the name, each DLL in the running assembly's folder is loaded in
 * turn and asked for the type, and the first match is used. If no DLL has the type, null is
 * returned.
 */
using System;
using System.IO;
using System.Reflection;

namespace WindowsFormsDSP
{
    public class ObjectHelper
    {
        /// <summary>
        /// Activator.CreateInstance needs a public parameterless constructor and throws if the type
        /// has none.
        /// </summary>
        public static object createObjectInstance(string objFullName)
        {
            string filePath = Assembly.GetExecutingAssembly().Location;
            filePath = Path.GetDirectoryName(filePath);
            System.IO.DirectoryInfo root = new DirectoryInfo(filePath);
            System.IO.FileInfo[] files = root.GetFiles("*.dll");
            Type type = Type.GetType(objFullName);
            if (type == null)
            {
                foreach (System.IO.FileInfo file in files)
                {
                    type = getObjectType(file.FullName, objFullName);

                    if (type != null)
                    {
                        break;
                    }
                }
            }

            if (type == null)
            {
                return null;
            }
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// Files that are not loadable .NET assemblies return null instead of throwing, so the scan
        /// can go on to the next DLL.
        /// </summary>
        private static Type getObjectType(string dllFile, string objFullName)
        {
            Assembly asm;
            try
            {
                asm = Assembly.LoadFile(dllFile);
            }
            catch (BadImageFormatException)
            {
                return null;
            }
            catch (FileLoadException)
            {
                return null;
            }
            Type type = asm.GetType(objFullName);
            if (type != null)
            {
                return type;
            }
            return null;
        }
    }
}
