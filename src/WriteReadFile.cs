using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the last good notice Json for an offline start.
/// </summary>
public class WriteReadFile
{
    const string fileName = "Notice.json";

    public static void WriteString(string text)
    {
        File.WriteAllText(Path.Combine(Application.persistentDataPath, fileName), text);
    }

    //empty when nothing was kept
    public static string ReturnTextFile()
    {
        string path = Path.Combine(Application.persistentDataPath, fileName);
        return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
    }
}
