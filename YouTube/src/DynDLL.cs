/*
 * Loads a .NET assembly from a file's raw bytes and calls a public method on it by class and
 * method name, returning the result as a string.
 */
using System;
using System.IO;
using System.Reflection;

namespace YouTube
{
    // 
    // Dieser Code wird verwendet um ohne jegliche Referenz-Abhängikeiten 
    // eine .Net-dll zu laden
    //
    class DynDLL
    {
        public static string LoadDllMethod(string className, string functionName, string path, params object[] parameters )
        {
            byte[] file = File.ReadAllBytes(path);
            Assembly assembly = Assembly.Load(file);
            
            Type type = assembly.GetType(className);
            if (type != null)
            {
                MethodInfo methodInfo = type.GetMethod(functionName);
                if (methodInfo != null)
                {   
                    // Invoke receives a null target, so only static methods can be called.
                    return methodInfo.Invoke(null, parameters).ToString();
                }
            }

            throw new Exception("method/class not found");
        }
    }
}
