using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;

using System.Diagnostics;

namespace valleza.Plugins
{
	/// <summary>
	/// Typed wrapper over CollectionBase so callers get strings back without casting; the indexer
	/// cast throws if a non-string was stored through the untyped IList.
	/// </summary>
	public class StringArray : System.Collections.CollectionBase
	{
		public string this[int index]  
		{
			get  
			{
                return (string)this.List[index];
			}
			set 
			{
                this.List[index] = value;
			}
		} 

		public int IndexOf(string item) 
		{
			return List.IndexOf(item);
		}
		public int Add(string item) 
		{
			return List.Add(item);
		}
		public void Remove(string item) 
		{
			// Goes through InnerList, so the CollectionBase OnRemove hooks are skipped, and a
			// missing item is silently ignored instead of throwing.
			InnerList.Remove(item);
		}

		public void CopyTo(Array array, int index) 
		{
			List.CopyTo(array, index);
		}
		public void AddRange(StringArray collection) 
		{
			for(int i = 0 ; i < collection.Count; i++) 
			{
                this.List.Add(collection[i]);
			}
		}
		public void AddRange(string[] collection) 
		{
			for(int i = 0 ; i < collection.Length; i++) 
			{
                this.List.Add(collection[i]);
			}
		}
		public bool Contains(string item) 
		{
			return List.Contains(item);
		}
		public void Insert(int index, string item) 
		{
			List.Insert(index,item);
		}
	}

	/// <summary>
	/// A base class wich provides compatibilitymethods to valleza plugins
	/// </summary>
	public class ConfigReader
	{
		private XmlDocument _configxml;
		private string _configpath;
		
		/// <summary>
		/// Any failure here is only logged, so the reader can end up with no loaded document;
		/// ReadField then returns "" and FieldExists returns false.
		/// </summary>
		internal ConfigReader(CFPlugin ownerplugin, string configpath)
		{
			_configpath = "";
			try
			{
				_configpath = configpath;
				// The default file must exist before Load, otherwise a first run would throw on a
				// missing file.
				CheckDefaultConfigFile(ownerplugin, configpath);
				this._configxml = new XmlDocument();
				this._configxml.Load(_configpath);
			}
			catch(Exception ex)
			{
				CFTools.writeError(ex.Message,ex.StackTrace);
			}
		}

		public string ReadField(string xpath)
		{
			try
			{
				// A missing node makes SelectSingleNode return null; the resulting exception is
				// caught, so absent fields read as "".
				return CFTools.HtmlDecode(this._configxml.SelectSingleNode(xpath).InnerText);
			}
			catch
			{
				return "";
			}
		}
		public bool FieldExists(string xpath)
		{
			try
			{
				return !(this._configxml.SelectSingleNode(xpath) == null);
			}
			catch
			{
				return false;
			}
		}

		public void WriteField(string xpath, string xvalue)
		{
            WriteField(xpath, xvalue, false);
		}

		/// <summary>
		/// This method cause a overhead in the configreader because it saves the file to the disk for every
		/// single field that gets written. You should use WriteField(xpath, value, false); and safe the file
		/// when you have written all fields.
		/// </summary>
		public void WriteField(string xpath, string xvalue, bool savetofile)
		{
			// Changes stay in memory only until Save is called.
			CFTools.writeXMLField(this._configxml, xpath, xvalue);
            
			if(savetofile)
			{
                this.Save();
			}
		}

		public void Save()
		{
			try
			{
				// Save failures are logged, not thrown, as the constructor's are.
				this._configxml.Save(_configpath);
			}
			catch(Exception ex)
			{
				CFTools.writeError(ex.Message,ex.StackTrace);
			}
		}
		public void Reload()
		{
			try
			{
				this._configxml.Load(_configpath);
			}
			catch(Exception ex)
			{
				CFTools.writeError(ex.Message,ex.StackTrace);
			}
		}

		private void CheckDefaultConfigFile(CFPlugin ownerplugin, string configpath)
		{
			// This tests the full file path as a directory, which is normally false, so
			// CreateDirectory runs each time; that call is harmless when the folder already
			// exists.
			if(!Directory.Exists(Path.GetFullPath(configpath)))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(configpath));
			}
			if(!File.Exists(configpath))
			{
				// Opening with FileMode.Create and closing it leaves an empty file, which the
				// StreamWriter below then overwrites.
				FileStream newfile = new FileStream(configpath, FileMode.Create, FileAccess.Write, FileShare.Write);
				newfile.Close();
				// The default config is written as UTF-8, so characters outside ASCII in the
				// plugin's default text are kept.
				StreamWriter configfile = new StreamWriter(configpath, false, System.Text.Encoding.UTF8);
				configfile.Write(ownerplugin.CF_pluginDefaultConfig());
				configfile.Close();
			}
		}

		[Obsolete]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public string readPluginField(string xpath)
		{
			return ReadField(xpath);
		}
	}

	///<summary>
	///Event Arguments for the TrackPositionChanged-Event
	///Get the PlayingTime in percent with Percentage()-Method
	///</summary>
    public class TrackPositionChangedArgs : EventArgs
    {
        private int _Percentage;

        public TrackPositionChangedArgs(int percentage)
        {
            _Percentage = percentage;
        }

        public int Percentage()
        {
            return _Percentage;
        }
    }
}
