/*
 * Builds one AssetConfig per TargetDevice value and keeps them in the static Configurations map.
 * Deserialize starts a fresh map and calls DeserializeConfig once for each enum value.
 * DeserializeConfig loads a PrefabReferences asset from Resources named after the device. It walks
 * every public instance field of AssetConfig by reflection and creates that field's element type.
 * It fills the element from the asset by field name, then stores the same element in the field and
 * in the Elements map. GetElement later fetches an element by that field name.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class AssetConfig
{
    public enum TargetDevice
    {
        iPadMini,
        iPad,
        iPhone3,
        iPhone4,
        iPhone5
    };
    
    /// <summary>
    /// Holds one Unity Object and a Replace flag. During DeserializeConfig both are taken from
    /// PrefabReferences.GetReference, using the name of the field that owns the element.
    /// </summary>
    public class ConfigElement{
        protected Object reference;
        public bool Replace = false;
        
        public void SetValue(Object val)
        {
            reference = val;
        }
        
        public Object GetValue()
        {
            return reference;
        }
    }
    
    public class TypedConfigElement<T> : AssetConfig.ConfigElement where T:Object
    {
        
        /// <summary>
        /// Casts with `as`, so the result is null when no object was stored or when the stored
        /// object is not a T.
        /// </summary>
        public T Value{
            get{
                return reference as T;
            }
        }
    }
    
    /// <summary>
    /// Keyed by device. It stays null until Deserialize or DeserializeConfig first runs.
    /// </summary>
    public static Dictionary<TargetDevice, AssetConfig> Configurations = null;

    public static AssetConfig CurrentConfig
    {
        get
        {
            return null;
        }
    }
    
    /// <summary>
    /// Holds one entry per public instance field, keyed by the field name, and is filled only by
    /// DeserializeConfig.
    /// </summary>
    private Dictionary<string, ConfigElement>  Elements;
    
    public ConfigElement GetElement(string name)
    {
        // The dictionary indexer throws KeyNotFoundException for a name that matches no public
        // instance field.
        return Elements[name];
    }
    
    private PrefabReferences _References;
    
    //---Setup
    //Configurations
    public TypedConfigElement<GameObject> TonrarEruption;

    public static void Deserialize()
    {
        // A new map is made, so every device is rebuilt even if it was loaded before.
        // DeserializeConfig only skips targets already present in the current map.
        Configurations = new Dictionary<TargetDevice, AssetConfig>();

        foreach (TargetDevice Target in System.Enum.GetValues(typeof(TargetDevice)))
        {
            DeserializeConfig(Target);
        }
    }

    public static void DeserializeConfig(TargetDevice target)
    {
        // Creates the map on first use. A target that is already in the map is left untouched, so
        // a repeated call for it does nothing.
        if (Configurations == null)
        {
            Configurations = new Dictionary<TargetDevice, AssetConfig>();
        }
        else if (Configurations.ContainsKey(target))
        {
            return;
        }
        AssetConfig Config = new AssetConfig();
        Config.Elements = new Dictionary<string, ConfigElement>();
        // Every public instance field becomes a config entry, so each one must have a
        // ConfigElement type with a parameterless constructor.
        FieldInfo[] Fileds = typeof(AssetConfig).GetFields(BindingFlags.Instance | BindingFlags.Public);
        // For example, target iPad loads the resource "Config_iPad". Resources.Load gives null
        // when no such asset of this type exists.
        PrefabReferences References = Resources.Load("Config_"+target.ToString(), typeof(PrefabReferences)) as PrefabReferences;
        foreach (FieldInfo Info in Fileds)
        {
            object Obj = System.Activator.CreateInstance(Info.FieldType);
            ConfigElement Element = Obj as ConfigElement;
            // Unity's bool conversion is false for a missing asset. The element is then still
            // added, with a null reference and Replace false.
            if (References)
            {
                bool replaced;
                Element.SetValue(References.GetReference(Info.Name, out replaced));
                Element.Replace = replaced;
            }
            Config.Elements.Add(Info.Name, Element);
            // The same instance goes into the field and into Elements, so both views share one
            // element.
            Info.SetValue(Config, Obj);
        }
        
        Configurations.Add(target, Config);
    }
}
