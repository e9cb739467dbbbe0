using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;
using Renronex;

/// <summary>
/// Runtime access to the tuning values of every configuration element. The values start from each
/// element's defaults; where the configuration file exists (TestXML.kShortFilePath) it is read,
/// completed with the defaults it lacks and written back when anything was added.
/// </summary>
public class ConfigurationManager
{
    /// <summary>
    /// One entry per element class, named after it.
    /// </summary>
    public enum ConfigurationName
    {
        FatherElement,
        SonElement,
        CameraElement,
        InputElement,
        DeathElement,
        CaltaLorElement
    }

    private static ConfigurationManager instance = null;

    /// <summary>
    /// Indexed by ConfigurationName.
    /// </summary>
    private ConfigElement[] configurations;

    /// <summary>
    /// Builds the configuration and makes it the one GetInstance returns. MainFlow creates a new one
    /// on every scene start.
    /// </summary>
    public ConfigurationManager()
    {
        instance = this;

        configurations = new ConfigElement[]
        {
            new FatherElement(),
            new SonElement(),
            new CameraElement(),
            new InputElement(),
            new DeathElement(),
            new CaltaLorElement()
        };

        if (!ReadFile())
        {
            for (int i = 0; i < configurations.Length; i++)
            {
                configurations[i].InitConfiguration();
            }
        }
    }

    /// <summary>
    /// Skills and states may ask before MainFlow has created the manager, so the first call
    /// creates it.
    /// </summary>
    public static ConfigurationManager GetInstance()
    {
        if (instance == null)
        {
            new ConfigurationManager();
        }
        return instance;
    }

    public ConfigElement GetConfiguration(ConfigurationName name)
    {
        ConfigElement element = configurations[(int)name];
        // CameraElement builds its defaults only once a camera exists, which may be after this
        // manager was created.
        if (element.scripts == null)
        {
            element.InitConfiguration();
        }
        return element;
    }

    /// <summary>
    /// The value of the attribute with that name in the script with that name, boxed as its
    /// declared type. Null when the script or the attribute is missing.
    /// </summary>
    public object GetAttribute(ConfigurationName name, string script, string attribute)
    {
        ConfigElement element = GetConfiguration(name);
        if (element.scripts == null)
        {
            return null;
        }

        foreach (ConfigElement.ScriptElement s in element.scripts)
        {
            if (s.name != script)
            {
                continue;
            }
            foreach (ConfigAttribute attr in s.attributes)
            {
                if (attr.name == attribute)
                {
                    return attr.attrValue;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same place TestXML writes to: the file path relative to the parent of Application.dataPath.
    /// </summary>
    private static string GetFilePath()
    {
        string datapath = Application.dataPath;
        datapath = datapath.Substring(0, datapath.LastIndexOf("/") + 1);
        return datapath + TestXML.kShortFilePath;
    }

    /// <summary>
    /// Takes each element from the file, completed with its defaults. Elements the file lacks keep
    /// their defaults. Returns false when there is no readable file.
    /// </summary>
    private bool ReadFile()
    {
        string path = GetFilePath();
        if (!File.Exists(path))
        {
            return false;
        }

        ConfigElement[] loaded;
        try
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(path);
            loaded = ConfigElement.ReadXml(document);
        }
        catch (Exception ex)
        {
            // A file that cannot be read leaves the defaults in place.
            Debug.Log("An exception occurred reading the config file: " + ex.Message);
            return false;
        }

        bool needsSave = false;
        List<ConfigElement> toWrite = new List<ConfigElement>(loaded);
        for (int i = 0; i < configurations.Length; i++)
        {
            ConfigElement fromFile = Array.Find(loaded, c => c.name == configurations[i].name);
            if (fromFile != null)
            {
                needsSave |= configurations[i].FillConfiguration(fromFile);
                configurations[i] = fromFile;
            }
            else
            {
                configurations[i].InitConfiguration();
                // An element with no defaults yet (the camera before a camera exists) is left out.
                if (configurations[i].scripts != null)
                {
                    toWrite.Add(configurations[i]);
                    needsSave = true;
                }
            }
        }

        if (needsSave)
        {
            WriteFile(path, toWrite);
        }
        return true;
    }

    private static void WriteFile(string path, List<ConfigElement> elements)
    {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.NewLineOnAttributes = true;
        settings.Encoding = Encoding.ASCII;

        // ReadXml takes the root as the node after the XML declaration.
        XmlWriter w = XmlWriter.Create(path, settings);
        w.WriteStartDocument();
        w.WriteStartElement("configurations");
        foreach (ConfigElement element in elements)
        {
            element.WriteXml(w);
        }
        w.WriteEndElement();
        w.WriteEndDocument();
        w.Close();
    }
}
