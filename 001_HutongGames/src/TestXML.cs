/*
 * Loads or writes the XML configuration and checks that a father configuration can be obtained.
 * The constructor ignores its argument and only runs ConfigurationManagerCheck, which builds a new
 * ConfigurationManager and logs whether its FatherElement entry is null.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using System;
using Renronex;


    public class TestXML
    {

        public const string kShortFilePath = "Assets/Config/config.txt";
        public TestXML(TextAsset configurationFile)
        {
			ConfigurationManagerCheck();
        }

        /// <summary>
        /// Parses the given configuration file as XML.
        /// </summary>
        void Read(TextAsset configurationFile)
        {
            XmlDocument myDocument = new XmlDocument();
            // With a null resolver the document does not fetch external resources referenced in
            // the XML.
            myDocument.XmlResolver = null;
			try
			{
				myDocument.LoadXml(configurationFile.ToString());
			}
			catch (Exception ex)
			{
				// Parse failures are only logged; the loaded document is local and is discarded
				// when the method returns.
				Debug.Log("An exception occurred reading the config file: " + ex.Message);
			}
            
        }
        void Write(TextAsset configurationFile)
        {

          FatherElement fatherElement = new FatherElement();
			string datapath = Application.dataPath;
			// Keeps everything up to the last slash, so "/Game/Assets" becomes "/Game/" and the
			// file lands at "/Game/Assets/Config/config.txt".
			datapath = datapath.Substring(0,datapath.LastIndexOf("/") + 1);
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineOnAttributes = true;
            settings.Encoding = Encoding.ASCII;
            XmlWriter w = XmlWriter.Create(datapath + kShortFilePath, settings);
            fatherElement.WriteXml(w);
            w.Close();
            
            
        }
		void ConfigurationManagerCheck()
		{
			ConfigurationManager conf = new ConfigurationManager();
			ConfigElement father = conf.GetConfiguration(ConfigurationManager.ConfigurationName.FatherElement);
			if (father == null)
			{
				Debug.Log("Father configuration is null");
			}
			else
			{
				Debug.Log("The configuration name is: " + father.name);
			}
		}
    }
