/*
 * Holds one typed configuration value with its name, alias, tooltip and enabled flag;
 * ConfigElement writes and reads these as XML Attribute nodes.
 */
using System;

public class ConfigAttribute
{
    public string name = string.Empty;
    public string alias = string.Empty;
    public string tooltip = string.Empty;
    public object attrValue;
    public System.Type type;
    public bool enabled = true;
    public ConfigAttribute()
    {
        // The name field is still empty here, so alias is empty too; an attribute built this way
        // is an int 0.
        alias = name;
        type = typeof(int);
        attrValue = 0;
    }
    public ConfigAttribute(object attrValue, Type type, string name, string alias, bool enabled = true)
    {
        this.attrValue = attrValue;
        this.type = type;
        this.name = name;
        this.alias = alias;
        this.enabled = enabled;
        this.tooltip = string.Empty;
    }
    public ConfigAttribute(object attrValue, Type type, string name, string alias, bool enabled, string tooltip)
    {
        this.attrValue = attrValue;
        this.type = type;
        this.name = name;
        this.alias = alias;
        this.enabled = enabled;
        this.tooltip = tooltip;
    }
}
