/*
 * Holds a named set of configuration scripts, each a named list of typed attributes, and moves
 * them to and from XML. WriteXml first fills defaults through the overridable StartVariables when
 * no scripts are set. ReadXml turns a document back into plain ConfigElement objects.
 * FillConfiguration merges a subclass's defaults into such a loaded element by matching names,
 * adds only what is missing, and reports whether the result should be written back.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using UnityEngine;

namespace Renronex
{
    public class ConfigElement
    {
        /// <summary>
        /// A struct, but attributes is a list reference, so adding to f.scripts[i].attributes
        /// changes the stored list even though the indexer returns a copy.
        /// </summary>
        public struct ScriptElement
        {
            public string name;
            public List<ConfigAttribute> attributes;
        }

        /// <summary>
        /// Compared by FillConfiguration and written as the configuration's first child, which
        /// ReadXml takes as the name.
        /// </summary>
        public string name = "ConfigElement";
        public List<ScriptElement> scripts;

        private static Dictionary<string, int> nx;
        private static Dictionary<string, int> ny;


        public void WriteXml(XmlWriter writer)
        {
            if (null == scripts)
            {
                StartVariables();
            }

            writer.WriteStartElement("configuration");

            writer.WriteElementString("name", this.name);

            // Scripts and attributes are written last to first, and the readers also walk child
            // nodes last to first, so a round trip keeps the order: scripts A, B, C are written C,
            // B, A and read back as A, B, C.
            for (int i = this.scripts.Count - 1; 0 <= i; i--)
            {
                writer.WriteStartElement("script");
                
                writer.WriteElementString("name", this.scripts[i].name);

                for (int j = this.scripts[i].attributes.Count - 1; 0 <= j; j--)
                {
                    ConfigAttribute attributte = this.scripts[i].attributes[j];
                    writer.WriteStartElement("Attribute");
                        writer.WriteElementString("Name", attributte.name);

                        // Only the listed exact types are written; any other type gets no Type or
                        // Value element and reads back as an int with a null value. Numbers go
                        // through ToString in the current culture, the same culture float.Parse
                        // uses when reading.
                        if (attributte.type == typeof(int))
                        {
                            writer.WriteElementString("Type", "int");
                            writer.WriteElementString("Value", attributte.attrValue.ToString());
                        }
                        else if (attributte.type == typeof(float))
                        {
                            writer.WriteElementString("Type", "float");
                            writer.WriteElementString("Value", attributte.attrValue.ToString());
                        }
                        else if (attributte.type == typeof(string))
                        {
                            writer.WriteElementString("Type", "string");
                            writer.WriteElementString("Value", attributte.attrValue.ToString());
                        }
                        else if (attributte.type == typeof(Vector2))
                        {
                            writer.WriteElementString("Type", "Vector2");
                            Vector2 aux = (Vector2)attributte.attrValue;
                            writer.WriteElementString("Value", aux.x + " " + aux.y);
                        }
                        else if (attributte.type == typeof(Vector3))
                        {
                            writer.WriteElementString("Type", "Vector3");
                            Vector3 aux = (Vector3)attributte.attrValue;
                            writer.WriteElementString("Value", aux.x + " " + aux.y + " " + aux.z);
                        }
                        else if (attributte.type == typeof(bool))
                        {
                            writer.WriteElementString("Type", "bool");
                            writer.WriteElementString("Value", ((bool)attributte.attrValue) ? "1" : "0");
                        }
                        else if (attributte.type == typeof(UnityEngine.Object))
                        {
                            writer.WriteElementString("Type", "Object");
                            try
                            {
                                writer.WriteElementString("Value", ((UnityEngine.Object)attributte.attrValue).name);
                            }
                            catch (Exception) { writer.WriteElementString("Value", string.Empty); }
                        }

                        writer.WriteElementString("Alias", attributte.alias);
                        writer.WriteElementString("Tooltip", attributte.tooltip);
                        writer.WriteElementString("Enabled", (attributte.enabled) ? "1" : "0");

                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Expects the configurations as children of the document's second top-level node, such as
        /// a root after an XML declaration, each with its name as first child. The results are base
        /// ConfigElement objects, whose StartVariables adds nothing.
        /// </summary>
        public static ConfigElement[] ReadXml(XmlDocument reader)
        {
            XmlNodeList configurations = reader.FirstChild.NextSibling.ChildNodes;
            ConfigElement[] configs = new ConfigElement[configurations.Count];
            int i = 0;
            foreach (XmlNode node in configurations)
            {
                configs[i] = new ConfigElement();

                configs[i].name = node.FirstChild.InnerText;
                configs[i].scripts = new List<ScriptElement>();

                XmlNodeList childNodes = node.ChildNodes;
                for (int j = childNodes.Count - 1; 0 <= j; j--)
                {
                    if (childNodes[j].Name == "script")
                    {
                        configs[i].scripts.Add(ProcessScript(childNodes[j]));
                    }
                }
                i++;
            }

            return configs;
        }

        /// <summary>
        /// The script name comes from the first child node; children other than Attribute nodes are
        /// skipped.
        /// </summary>
        protected static ScriptElement ProcessScript(XmlNode scriptNode)
        {
            ScriptElement s = new ScriptElement();
            s.name = scriptNode.FirstChild.InnerText;
            s.attributes = new List<ConfigAttribute>();
            XmlNodeList childNodes = scriptNode.ChildNodes;

            for (int j = childNodes.Count - 1; 0 <= j; j--)
            {
                if (childNodes[j].Name == "Attribute")
                {
                    s.attributes.Add(ProcessAttributes(childNodes[j]));
                }                  
            }
            return s;
        }

        /// <summary>
        /// A missing tag leaves an empty string: a missing Enabled reads as false, and a missing
        /// Type gives an int with a null value. If a tag repeats, the backward walk assigns the
        /// earliest one last, so it wins; unknown tags are ignored.
        /// </summary>
        protected static ConfigAttribute ProcessAttributes(XmlNode attrNode)
        {
            string name = string.Empty;
            string type = string.Empty;
            string value = string.Empty;
            string enabled = string.Empty;
            string alias = string.Empty;
            string tooltip = string.Empty;

            XmlNodeList childNodes = attrNode.ChildNodes;
            for (int j = childNodes.Count - 1; 0 <= j; j--)
            {
                switch (childNodes[j].Name)
                {
                    case "Name":
                        name = childNodes[j].InnerText;
                        break;
                    case "Type":
                        type = childNodes[j].InnerText;
                        break;
                    case "Value":
                        value = childNodes[j].InnerText;
                        break;
                    case "Alias":
                        alias = childNodes[j].InnerText;
                        break;
                    case "Tooltip":
                        tooltip = childNodes[j].InnerText;
                        break;
                    case "Enabled":
                        enabled = childNodes[j].InnerText;
                        break;
                    default:
                        break;
                }
            }

            // Placeholders only; RecoverValue sets both through its out parameters.
            Type convertedType = typeof(int);
            object convertedValue = null;
            RecoverValue(type, value, out convertedType, out convertedValue);

            bool _enabled = (enabled == "1");
            return new ConfigAttribute(convertedValue, convertedType, name, alias, _enabled, tooltip);
        }

        /// <summary>
        /// Turns a type tag and its text back into a Type and a boxed value; an unknown tag leaves
        /// int and null. int.Parse and float.Parse throw on text they cannot read, and Vector
        /// values need two or three space-separated parts.
        /// </summary>
        protected static void RecoverValue(string typeStr, string valueStr, out Type type, out object attrValue)
        {
            type = typeof(int);
            attrValue = null;
            switch (typeStr)
            {
                case "int":
                    type = typeof(int);
                    attrValue = int.Parse(valueStr);
                    break;
                case "float":
                    type = typeof(float);
                    attrValue = float.Parse(valueStr);
                    break;
                case "string":
                    type = typeof(string);
                    attrValue = valueStr;
                    break;
                case "bool":
                    type = typeof(bool);
                    attrValue = (valueStr == "1");
                    break;
                case "Vector2":
                    type = typeof(Vector2);
                    string[] _2dValues = valueStr.Split(' ');
                    Vector2 _2dAux = new Vector2(float.Parse(_2dValues[0]), float.Parse(_2dValues[1]));
                    attrValue = _2dAux;
                    break;
                case "Vector3":
                    type = typeof(Vector3);
                    string[] _3dValues = valueStr.Split(' ');
                    Vector3 _3dAux = new Vector3(float.Parse(_3dValues[0]), float.Parse(_3dValues[1]), float.Parse(_3dValues[2]));
                    attrValue = _3dAux;
                    break;
                case "Object":
                    type = typeof(UnityEngine.Object);
                    // The stored name is looked up with Resources.Load, so only an asset at that
                    // path under a Resources folder is found; an empty name gives null.
                    if (valueStr.Length > 0) { attrValue = Resources.Load(valueStr); }
                    else { attrValue = null; }
                    break;
                default:
                    break;
            }
        }

        // For setting default values for that configElement
        protected virtual void StartVariables()
        {
        }

        public virtual void InitConfiguration()
        {
            StartVariables();
        }

        /// <summary>
        /// Merges defaults into f, a loaded element, with this element supplying them; differing
        /// names return false with no change. Values already in f are never overwritten and extra
        /// attributes or scripts are kept.
        /// </summary>
        public bool FillConfiguration(ConfigElement f)
        {
            bool needsSave = false;
            if (f.name.CompareTo(this.name) != 0)
            {
                UnityEngine.Debug.Log("Non matching types");
                return false;
            }

            // For those missing functions it'll try to take it from default, you only need to add them
            StartVariables();

            for (int scr = 0; scr < f.scripts.Count; scr++)
            {
                // Clean deprecated
                for (int i = scr + 1; i < f.scripts.Count; i++)
                {
                    // Keeps the first script of a name and drops a later one with the same name
                    // when the scan meets it.
                    if (f.scripts[scr].name.CompareTo(f.scripts[i].name) == 0)
                    {
                        UnityEngine.Debug.Log("Found a duplicate. Removing: " + f.scripts[i].name);
                        f.scripts.RemoveAt(i);
                    }
                }

                // With no defaults, such as when a subclass found nothing to build them from, only
                // the duplicate pass runs and nothing is added.
                if (null == scripts)
                    continue;
                for (int sc = 0; sc < scripts.Count; sc++)
                {
                    // Update
                    if (f.scripts[scr].name.CompareTo(scripts[sc].name) == 0)
                    {
                        // Each default attribute whose name is missing from the loaded script is
                        // appended; matching is by name only, so a saved attribute with another
                        // value or alias still counts as present.
                        for (int a = scripts[sc].attributes.Count - 1; 0 <= a; a--)
                        {
                            bool found = false;
                            for (int i = f.scripts[scr].attributes.Count - 1; 0 <= i && !found; i--)
                            {
                                if (f.scripts[scr].attributes[i].name.CompareTo(scripts[sc].attributes[a].name) == 0)
                                    found = true;
                            }
                            if (!found)
                            {
                                UnityEngine.Debug.Log("Add attribute '" + scripts[sc].attributes[a].name + "' to '" + f.scripts[scr].name + "' in " + f.name);
                                // The default's own ConfigAttribute object is added, so f and this
                                // element share it afterwards.
                                f.scripts[scr].attributes.Add(scripts[sc].attributes[a]);
                                needsSave = true;
                            }
                        }
                    }
                }
            }
            // Default scripts absent from f are appended whole and share their attribute list with
            // this element.
            if (scripts != null)
                for (int s = 0; s < scripts.Count; s++)
                {
                    bool found = false;
                    for (int ff = 0; ff < f.scripts.Count && !found; ff++)
                    {
                        if (f.scripts[ff].name.CompareTo(scripts[s].name) == 0)
                            found = true;
                    }
                    if (!found)
                    {
                        UnityEngine.Debug.Log("Add script " + scripts[s].name + " to " + f.name);
                        f.scripts.Add(scripts[s]);
                        needsSave = true;
                    }
                }

            // True when anything was added; a saved Camera element holding only Base camera
            // scrolling gets the other five default scripts and returns true.
            return needsSave;
        }
    }
}
