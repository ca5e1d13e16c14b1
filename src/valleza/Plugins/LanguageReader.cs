/*
 * Loads a language XML file and returns HTML-decoded text from it by XPath. ReadLang picks the
 * file, falling back to English, and stores one shared static instance that GetText reads, so
 * ReadLang must run first. Instance methods can also edit the loaded document in memory, then save
 * it or reload it from its path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using valleza.Plugins;

namespace valleza.Plugins
{
	/// <summary>
	/// A base class wich provides compatibilitymethods to valleza plugins
	/// </summary>
	public partial class LanguageReader
	{
		private XmlDocument _configxml;
		private string _configpath;

		private static LanguageReader instance;

		public static char[] space = " ".ToCharArray();
		public static Dictionary<string, string> artspreps = new Dictionary<string, string>();
		public static Dictionary<string, string> acronyms = new Dictionary<string, string>();

		/// <summary>
		/// Loads the language file at path. A missing or malformed file throws.
		/// </summary>
		public LanguageReader(string path)
		{
			_configpath = path;
			_configxml = new XmlDocument();
			_configxml.Load(_configpath);
		}

		/// <summary>
		/// Tries the XPath as written, then upper-cased: a miss on "/lang/title" retries
		/// "/LANG/TITLE". Each lookup runs the selection twice, once to test and once to read. No
		/// match, or an expression that throws, yields an empty string.
		/// </summary>
		public string ReadField(string xpath)
		{
            try
            {
                if (_configxml.SelectSingleNode(xpath) != null)
                {
                    return CFTools.HtmlDecode(this._configxml.SelectSingleNode(xpath).InnerText);
                }
                else if (_configxml.SelectSingleNode(xpath.ToUpper()) != null)
                {
                    return CFTools.HtmlDecode(this._configxml.SelectSingleNode(xpath.ToUpper()).InnerText);
                }
            }
            catch
            {
            }
            return "";
		}

		/// <summary>
		/// Changes only the in-memory document; Save writes it back to the path.
		/// </summary>
		public void WriteField(string xpath, string xvalue)
		{
			CFTools.writeXMLField(this._configxml, xpath, xvalue);
		}

		public void Save()
		{
			try
			{
				this._configxml.Save(_configpath);
			}
			catch (Exception ex)
			{
				CFTools.writeError(ex.Message, ex.StackTrace);
			}
		}
		public void Reload()
		{
			try
			{
				this._configxml.Load(_configpath);
			}
			catch (Exception ex)
			{
				CFTools.writeError(ex.Message, ex.StackTrace);
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static bool ReadLang(string language)
		{
			try
			{            
				string path = Path.Combine(CFTools.StartupPath, "Languages");
				if (language != null && File.Exists(Path.Combine(path, language + ".xml")))
				{
					path = Path.Combine(path, language + ".xml");
				}
				else
				{
					path = Path.Combine(path, "English.xml");
				}
				instance = new LanguageReader(path);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Reads the static instance, which is null until ReadLang has succeeded once.
		/// </summary>
		public static string GetText(string xpath)
		{
			return instance.ReadField(xpath);
		}

		[Obsolete]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public string readPluginField(string xpath)
		{
			return ReadField(xpath);
		}
		[Obsolete]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static string getText(string xpath)
		{
            return GetText(xpath);
		}
	}
}
