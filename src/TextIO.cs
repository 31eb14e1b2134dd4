/*
 * Static text-output helpers sharing one StreamWriter: WriteFile opens a file, WriteLine writes to
 * it, and CloseFile flushes, closes and clears it. Only one file is open at a time, and WriteLine
 * needs an open file. ExtractFilenameOnly returns the last component of a path.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class TextIO : MonoBehaviour
{
    [NonSerialized]
    public static string Desktop = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

    [NonSerialized]
    public static StreamWriter f;

    public static void WriteFile(string filePath)
    {
        // A StreamWriter opened on a path overwrites any existing file.
        f = new StreamWriter(filePath);
    }

    public static void WriteLine(string s)
    {
        f.WriteLine(s);
    }

    public static void CloseFile()
    {
        f.Flush();
        f.Close();
        f = null;
    }

    public static string ExtractFilenameOnly(string filename)
    {
        var fi = new FileInfo(filename);
        return fi.Name;
    }

    public virtual void Main()
    {
    }
}
