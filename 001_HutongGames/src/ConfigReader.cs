/*
 * Loads a text resource of key-value lines into a case-insensitive table, then converts entries on
 * request to bool, int, float, string or vectors. The constructor fills the table once, and each
 * getter lowercases its key and looks it up there. The numeric getters log warnings and return
 * zero values on bad input.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using UnityEngine;
using Random = System.Random;


public class ConfigReader
{
    /// <summary>
    /// Maps lowercased keys to raw value strings. It stays null when the resource is not found,
    /// which IsPresent checks.
    /// </summary>
    private Hashtable variables;

    public ConfigReader(string name)
    {
        TextAsset file = (TextAsset)Resources.Load(name, typeof(TextAsset));
        if (! file)
        {
            Debug.Log("File '" + name + "' not found");
            return; 
        }
        StringReader reader = new StringReader(file.text);
        if (reader == null)
        {
            Debug.Log("File '" + file + "' not found");
            return;
        }
        variables = new Hashtable();
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            // Splits only at the first space, so the value keeps any further spaces: "Offset 1.5
            // 2" gives key "Offset" and value "1.5 2". Lines without a space, with an empty part,
            // or starting with '#' are skipped.
            string[] tokens = line.Split(new char[] {' '}, 2);
            if (tokens.Length == 2 && tokens[1].Length > 0 && tokens[0].Length > 0 && tokens[0][0] != '#')
		    {
			    // Keys are stored lowercased so lookups ignore case. Hashtable.Add throws on a key
			    // already present.
			    variables.Add(tokens[0].ToLower(), tokens[1]);
		    }
        }
        reader.Close();

    }

    public bool IsPresent(string variable)
    {
        if (variables == null)
            return false;

        return variables.ContainsKey(variable.ToLower());
    }
    public bool GetBoolValue(string variable)
	{
		string value = variables[variable.ToLower()] as string;
        // Only the exact strings "1" and "true" count, so "True", "yes" or a missing key give
        // false.
        if (value == "1" || value == "true")
            return true;
        return false;
	}

    public int GetIntValue(string variable)
    {
        string value = variables[variable.ToLower()] as string;
        int result = 0;
        try
        {
            // Parses with the current culture. A missing or malformed value lands in the catch,
            // and 0 is returned.
            result = Int32.Parse(value);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Data);
            Debug.LogWarning("Check your configuration files, error on: " + variable);
        }
        return result;
    }

    public float GetFloatValue(string variable)
    {
        string value = variables[variable.ToLower()] as string;
        float result = 0.0f;
        try
        {
            // Invariant culture makes "2.5" read as 2.5 whatever the machine's locale.
            result = float.Parse(value, CultureInfo.InvariantCulture);
        }
        catch(Exception e)
        {
            Debug.LogWarning(e.Data);
            Debug.LogWarning("Check your configuration files, error on: " + variable);
        }
        return result;
        
    }

    public string GetStringValue(string variable)
    {
        return variables[variable.ToLower()] as string;
    }

    public Vector2 GetVector2Value(string variable)
    {
        string value = variables[variable.ToLower()] as string;
        // Splits at every space, so "1  2" yields three tokens and takes the warning branch,
        // returning (0,0).
        string[] tokens = value.Split(' ');
        Vector2 result = new Vector2();
        if (tokens.Length == 2)
        {
            try
            {
                result.x = float.Parse(tokens[0], CultureInfo.InvariantCulture);
                // If this parse fails, x keeps its parsed value while y stays 0.
                result.y = float.Parse(tokens[1], CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.Data);
                Debug.LogWarning("Check your configuration files, error on: " + variable);
            }
        } 
        else
        {
            Debug.LogWarning("Check your configuration files, error on: " + variable);
        }
        return result;
    }

    public Vector3 GetVector3Value(string variable)
    {
        string value = variables[variable.ToLower()] as string;
        string[] tokens = value.Split(' ');
        Vector3 result = new Vector3();
        if (tokens.Length == 3)
        {
            try
            {
                result.x = float.Parse(tokens[0], CultureInfo.InvariantCulture);
                result.y = float.Parse(tokens[1], CultureInfo.InvariantCulture);
                result.z = float.Parse(tokens[2], CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.Data);
                Debug.LogWarning("Check your configuration files, error on: " + variable);
            }
        }
        else
        {
            Debug.LogWarning("Check your configuration files, error on: " + variable);
        }
        return result;
    }

}
