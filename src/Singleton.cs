/*
 * Lazy per-type instance holder: GetInst creates T with its parameterless constructor on the first
 * call and returns that same object on later calls.
 */
using UnityEngine;

/// <summary>
///  单例
/// </summary>
public class Singleton<T> where T : new()
{
    private static T _instance;

    public static T GetInst()
    {
        if (_instance == null)
        {
            _instance = new T();
        }
        return _instance;
    }

   
}
