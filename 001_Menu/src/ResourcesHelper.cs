/*
 * Saves byte arrays as .bytes files, which Unity imports as TextAssets, and loads them back by
 * resource path without extension.
 */
using System.IO;
using UnityEngine;

public static class ResourcesHelper
{
    public static void SaveBytes(string filePath, byte[] bytes)
    {
        if (!filePath.Contains(".bytes"))
        {
            filePath += ".bytes";
        }
        File.WriteAllBytes(filePath, bytes);        
    }

    public static byte[] LoadBytes(string filePath)
    {
        TextAsset textAsset = Resources.Load(filePath) as TextAsset;
        return textAsset.bytes;
    }
}
