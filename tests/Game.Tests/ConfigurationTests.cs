/*
 * Checks ConfigurationManager and the ConfigElement XML round trip. One test reads every attribute
 * of the father and son configurations and checks that each comes back boxed as exactly its
 * declared type. Another checks that an unknown script or attribute name gives null rather than
 * throwing. A third writes a partial father configuration to the file the manager loads, then
 * checks that the file's values win, that the missing ones take their defaults, and that the file
 * is rewritten with them. The last test writes all five element kinds to XML, reads them back, and
 * compares them position by position.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Renronex;
using UnityEngine;
using Xunit;
using Name = ConfigurationManager.ConfigurationName;

public class ConfigurationTests : GameTest
{
    [Fact]
    public void EveryCharacterValueUnboxesAsItsDeclaredType()
    {
        ConfigurationManager cm = new ConfigurationManager();

        // Both character configurations share the script layout walked here, down to the "Move
        // skill" and "Platformer controller" values checked at the end of each pass.
        foreach (Name name in new[] { Name.FatherElement, Name.SonElement })
        {
            foreach (ConfigElement.ScriptElement script in cm.GetConfiguration(name).scripts)
            {
                foreach (ConfigAttribute attr in script.attributes)
                {
                    object value = cm.GetAttribute(name, script.name, attr.name);
                    // Attributes typed UnityEngine.Object come back null, so for them only the
                    // null is checked; every other value must be exactly its declared type, since
                    // Assert.Equal on two Types does not accept a subclass.
                    if (attr.type == typeof(UnityEngine.Object))
                        Assert.Null(value);
                    else
                        Assert.Equal(attr.type, value.GetType());
                }
            }
            // Read as MoveSkill and PlatformerController read them.
            Assert.Equal(1f, (float)cm.GetAttribute(name, "Move skill", "Top slide Speed"));
            // Unboxing with a cast throws InvalidCastException unless the boxed type is exactly
            // the one named, so a float stored as a double, say, would fail here just as it would
            // in the game.
            Assert.False((bool)cm.GetAttribute(name, "Move skill", "Can jump"));
            Assert.Equal(Vector2.one, (Vector2)cm.GetAttribute(name, "Platformer controller", "Character bounds"));
        }
        Assert.Equal(Vector3.one, (Vector3)cm.GetAttribute(Name.DeathElement, "Distance death", "Ghost 1 offset"));
    }

    [Fact]
    public void AnUnknownScriptOrAttributeGivesNull()
    {
        ConfigurationManager cm = ConfigurationManager.GetInstance();

        Assert.Null(cm.GetAttribute(Name.FatherElement, "Move skill", "No such attribute"));
        Assert.Null(cm.GetAttribute(Name.FatherElement, "No such script", "Gravity"));
    }

    [Fact]
    public void AConfigurationFileOverridesAndIsCompletedFromTheDefaults()
    {
        string datapath = Application.dataPath;
        // Keeps everything up to and including the last slash of the data path and appends the
        // short file path; for a data path of "/game/Assets" the file lands under "/game/".
        string path = datapath.Substring(0, datapath.LastIndexOf("/") + 1) + TestXML.kShortFilePath;
        string created = Path.GetDirectoryName(path);
        // Climbs to the highest ancestor directory that does not exist yet, so the finally block
        // can remove exactly the directories this test creates and nothing that was there before.
        while (!Directory.Exists(Path.GetDirectoryName(created)))
            created = Path.GetDirectoryName(created);
        // When the directory was already there, cleanup deletes only the file.
        bool existed = Directory.Exists(created);
        Directory.CreateDirectory(Path.GetDirectoryName(path));

        FatherElement father = new FatherElement();
        father.InitConfiguration();
        // One value is changed and one attribute removed from the father's health script, and only
        // the father element is written, so the file lacks both that attribute and every other
        // element.
        List<ConfigAttribute> health = father.scripts.Find(s => s.name == "Health skill").attributes;
        health.Find(a => a.name == "Harmful height").attrValue = 12f;
        health.RemoveAll(a => a.name == "Killer height");
        XmlWriter writer = XmlWriter.Create(path);
        writer.WriteStartDocument();
        writer.WriteStartElement("configurations");
        father.WriteXml(writer);
        writer.WriteEndElement();
        writer.Close();
        try
        {
            ConfigurationManager cm = new ConfigurationManager();

            // The value from the file overrides the default.
            Assert.Equal(12f, (float)cm.GetAttribute(Name.FatherElement, "Health skill", "Harmful height"));
            // The attribute missing from the file falls back to its default of 30.
            Assert.Equal(30f, (float)cm.GetAttribute(Name.FatherElement, "Health skill", "Killer height"));
            // The death element, absent from the file altogether, still gives its default.
            Assert.Equal(0.25f, (float)cm.GetAttribute(Name.DeathElement, "Distance death", "Ghost hit damage"));
            // Loading rewrote the file with the defaults filled in, so both the removed attribute
            // and the Death element now appear in it.
            string written = File.ReadAllText(path);
            Assert.Contains("Killer height", written);
            Assert.Contains("<name>Death</name>", written);
        }
        finally
        {
            // Runs even when an assert fails, so a later test never loads this partial file.
            File.Delete(path);
            if (!existed)
                Directory.Delete(created, true);
        }
    }

    [Fact]
    public void WriteThenReadKeepsNamesTypesValuesAndOrder()
    {
        // Compared by index below, so ReadXml must return the elements in the order they were
        // written.
        ConfigElement[] elements = { new FatherElement(), new SonElement(), new InputElement(), new DeathElement(), new CaltaLorElement() };
        StringWriter text = new StringWriter();
        XmlWriter writer = XmlWriter.Create(text);
        writer.WriteStartDocument();
        writer.WriteStartElement("configurations");
        foreach (ConfigElement element in elements)
        {
            element.InitConfiguration();
            element.WriteXml(writer);
        }
        writer.WriteEndElement();
        writer.Close();
        XmlDocument document = new XmlDocument();
        document.LoadXml(text.ToString());

        ConfigElement[] read = ConfigElement.ReadXml(document);

        Assert.Equal(elements.Length, read.Length);
        for (int e = 0; e < elements.Length; e++)
        {
            Assert.Equal(elements[e].name, read[e].name);
            Assert.Equal(elements[e].scripts.Count, read[e].scripts.Count);
            for (int s = 0; s < elements[e].scripts.Count; s++)
            {
                List<ConfigAttribute> before = elements[e].scripts[s].attributes;
                List<ConfigAttribute> after = read[e].scripts[s].attributes;
                Assert.Equal(elements[e].scripts[s].name, read[e].scripts[s].name);
                Assert.Equal(before.Count, after.Count);
                for (int a = 0; a < before.Count; a++)
                {
                    Assert.Equal(before[a].name, after[a].name);
                    Assert.Equal(before[a].type, after[a].type);
                    // attrValue is an object, so Assert.Equal falls back to Equals; for the vector
                    // stubs that compares each component exactly, not within the 1e-5 tolerance of
                    // ==.
                    Assert.Equal(before[a].attrValue, after[a].attrValue);
                }
            }
        }
    }
}
