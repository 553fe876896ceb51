using System;
using System.Text;
using UnityEngine;

public static class Utility
{
    /// <summary>
    /// Returns a new array of the items of an array followed by one more
    /// </summary>
    public static GameObject[] AddToGameObjectArray(GameObject item, GameObject[] array)
    {
        GameObject[] result = new GameObject[array.Length + 1];
        array.CopyTo(result, 0);
        result[array.Length] = item;
        return result;
    }

    /// <summary>
    /// Finds the first child whose name is the name given (with partialMatch: contains it)
    /// </summary>
    /// <param name="recursive">Searches the children's children too</param>
    /// <returns>The child, or null when none fits</returns>
    public static GameObject FindChild(GameObject parent, string name, bool recursive, bool partialMatch)
    {
        foreach (Transform child in parent.transform) {
            if (child.name == name || (partialMatch && child.name.Contains(name))) {
                return child.gameObject;
            }
            GameObject found = recursive ? FindChild(child.gameObject, name, true, partialMatch) : null;
            if (found != null) {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the lowercase hex MD5 of a text's UTF-8 bytes
    /// </summary>
    public static string MD5(string text)
    {
        return Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }
}
