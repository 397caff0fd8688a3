/*
 * Lookup helpers that log an error through LogController, with the given transform as context,
 * when a component or object is missing, yet still return the result, so callers must handle null
 * themselves.
 */
using UnityEngine;

namespace RagdollGame.DebugSystem
{
    public static class ObjectChecker
    {
        public static T CheckExistComponent<T>(Transform t) where T : Component 
        {
            T component = t.GetComponent<T>();
            if (component == null)
            {
                LogController.LogError("Component not exist. typeof(T) = " + typeof(T), t);
            }

            return component;
        }

        /// <summary>
        /// GameObject.Find searches the loaded scenes by name; t serves only as the log context.
        /// </summary>
        public static GameObject CheckExistGameObject(string name, Transform t) 
        {
            GameObject gameObject = GameObject.Find(name);

            if (gameObject == null)
            {
                LogController.LogError("GameObject not exist with name = " + name + ".", t);
            }

            return gameObject;
        }

        public static void CheckObjectByNull<T>(T obj, Transform t) where T : Component 
        {
            if (obj == null)
            {
                LogController.LogError("Object is NULL with name = " + typeof(T) + ".", t);
            }
        }
    }
}
