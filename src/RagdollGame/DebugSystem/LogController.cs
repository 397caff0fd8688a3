/*
 * Static wrappers over Unity's Debug that prefix each message with its level. The one-argument
 * info, warning and error methods write only when the matching flag in
 * LogControllerInterfaceComponent is set, so that field must be assigned before they run; the
 * exception and debug methods, and every overload taking a context object, ignore the flags.
 */
using System;
using UnityEngine;

namespace RagdollGame.DebugSystem
{
    public class LogController
    {
        /// <summary>
        /// Starts null and is not assigned here; the filtered methods read it on each call.
        /// </summary>
        public static LogControllerInterface LogControllerInterfaceComponent = null;

        public static void LogInfo(string message)
        {
            if (LogControllerInterfaceComponent.ShowLogInfo)
            {
                Debug.Log("INFO: " + message);
            }
        }
        public static void LogWarning(string message)
        {
            if (LogControllerInterfaceComponent.ShowWarningInfo)
            {
                Debug.LogWarning("WARNING: " + message);
            }
        }
        public static void LogError(string message)
        {
            if (LogControllerInterfaceComponent.ShowErrorInfo)
            {
                Debug.LogError("ERROR:" + message);
            }
        }
        public static void LogException(Exception exception)
        {
            Debug.LogException(exception);
        }
        public static void LogDebug(string message)
        {
            Debug.Log("[Debug]: " + message);
        }

        /// <summary>
        /// Appends the context object's name in braces and passes the object on, so the console
        /// entry links to it; context must not be null, since its name is read.
        /// </summary>
        public static void LogInfo(string message, UnityEngine.Object context)
        {
            Debug.Log("INFO: " + message + " {" + context.name + "}", context);
        }
        public static void LogWarning(string message, UnityEngine.Object context)
        {
            Debug.LogWarning("WARNING: " + message + " {" + context.name + "}", context);
        }
        public static void LogError(string message, UnityEngine.Object context)
        {
            Debug.LogError("ERROR:" + message + " {" + context.name + "}", context);
        }
        public static void LogException(Exception exception, UnityEngine.Object context)
        {
            Debug.LogException(exception, context);
        }
        public static void LogDebug(string message, UnityEngine.Object context)
        {
            Debug.Log("[Debug]: " + message + " {" + context.name + "}", context);
        }
    }
}
