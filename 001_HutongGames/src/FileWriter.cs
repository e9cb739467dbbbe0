/*
 * Buffers lines in a shared static list and writes them all to a fixed path, overwriting it, then
 * empties the buffer for the next write.
 */
using System;
using System.Collections;

using System.IO;

using UnityEngine;




public class FileWriter
{
    private static String location = @"C:\dataFromFenlerix.txt";
    private static ArrayList text = new ArrayList();

    public static void AddLine(string line)
    {
        text.Add(line);
        
    }

    public static void WriteFile()
    {
        TextWriter tw = new StreamWriter(location);
        foreach (string line in text)
            tw.WriteLine(line);
        tw.Close();

        text.Clear();
    }
}
