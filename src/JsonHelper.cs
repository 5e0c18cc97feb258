/*
 * Wraps lists and arrays in a serializable holder so JsonUtility, which cannot take a bare
 * top-level array or list, can read and write them under an ItemsList field.
 */
using System.Collections.Generic;
using UnityEngine;

public static class JsonHelper
{
    public static List<T> FromJson<T>(string json)
    {
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
        // Only the ItemsList field is read; both ToJson overloads fill it.
        return wrapper.ItemsList;
    }

    public static string ToJson<T>(T[] array)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        // The array is copied into a new list, so this output matches the list overload.
        wrapper.ItemsList = new List<T>(array);

        return JsonUtility.ToJson(wrapper, true);
    }

    public static string ToJson<T>(List<T> list)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.ItemsList = list;

        return JsonUtility.ToJson(wrapper, true);
    }

    [System.Serializable]
    private class Wrapper<T>
    {
        public T[] Items;
        public List<T> ItemsList;
    }

}
