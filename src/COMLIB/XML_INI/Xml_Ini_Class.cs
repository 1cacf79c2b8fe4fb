using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using System.Net;
using System.Security;
using static COMLIB.CHECKSUM.DJChecksum;


namespace COMLIB.XML_INI
{
	/// <summary>
	/// Object to read/write XML configuration settings from a formatted XML file
	/// </summary>
	/// <remarks>
	/// All keys must have a value included. <BR>
	/// If you need to read a key which only has a value of "", pass in "DJ_NULL" to the default value.
	/// Upon the get/set of the key, DJ_NULL will be replaced with "".
	/// </remarks>
	public class XML_INI_CLASS
	{
		#region Private variables/methods
		//Hashtable Variable to keep a fast access to all keys..loaded off of memory when needed
		private Hashtable XmlTab = new Hashtable();
		private const string NullString = "DJ_NULL";
		private string CurrentCheckSum = "";
		private string CheckSumString = "";
		public const string MD5Key = "MD5Sum";
		private readonly string RootNodeName;
		private readonly string FullIniFilePath;

		/// <summary>
		/// Updates the checksum of the config file
		/// </summary>
		public void UpdateCheckSum(string Seed)
		{
			// Reloads first so that the hash covers what is currently on disk, not a stale
			// in-memory copy.
			InitKeyValues();
			string CheckSum = Engine.GetMD5Hash(CheckSumString + Seed);
			IniPut(MD5Key, CheckSum);
			// Reloads again so that CurrentCheckSum picks up the value just written. Without this,
			// IsValidFile would compare against the old checksum.
			InitKeyValues();
		}

		/// <summary>
		/// Checks the sum of the config and seed versus the original checksum
		/// </summary>
		/// <returns>true if match, false if not match</returns>
		public bool IsValidFile(string Seed)
		{
			bool RetVal = false;
			// Uses CheckSumString and CurrentCheckSum from the last load. Edits to the file made
			// since then are only seen after a reload.
			string CheckSum = Engine.GetMD5Hash(CheckSumString + Seed);
			if (CheckSum == CurrentCheckSum)
			{
				RetVal = true;
			}
			return RetVal;
		}
		#endregion

		#region Constructor
		/// <summary>
		/// XML INI CLass constructor.
		/// </summary>
		public XML_INI_CLASS(string FileName)
		{
			try
			{
				//Use the file name without extension to name the root node
				string TempName = "";
				// For example, "my file-1.xml" becomes the root name "DJ_my_file_1". A name that
				// is empty after this step becomes "DJ_Default".
				string RootName = Path.GetFileNameWithoutExtension(FileName);
				//replace the spaces, dashes and other characters that an XML name can't hold
				for (int Index = 0; Index < RootName.Length; Index++)
				{
					if (!XmlConvert.IsNCNameChar(RootName[Index]))
					{
						TempName = TempName + '_';
					}
					else if (RootName[Index] == '-')
					{
						TempName = TempName + '_';
					}
					else
					{
						TempName = TempName + RootName[Index];
					}
				}
				RootName = TempName;
				if (RootName == "")
				{
					RootName = "Default";
				}
				RootName = "DJ_" + RootName;
				RootNodeName = RootName;
				FullIniFilePath = FileName;
				// Loading here creates nothing. The file is only created by IniLoad on the first
				// write.
				InitKeyValues();
			}
			catch(Exception Ex)
			{
				throw Ex;
			}

		}
		#endregion

		#region General wrapper routines

		/// <summary>
		/// Get an ArrayList of KeyValueClass objects for all keys
		/// </summary>
		/// <returns></returns>
		public ArrayList GetKeyValues()
		{
			ArrayList keyValues = new ArrayList();
			foreach (string s in XmlTab.Keys)
			{
				// The Hashtable has no defined order, so sort the result if order matters.
				keyValues.Add(new KeyValueClass(s, XmlTab[s].ToString()));
			}

			return keyValues;
		}

		#endregion

		#region Loading routines

		/// <summary>
		/// Load an .xml ini file into the given document, creating a blank file if it does not exist
		/// </summary>
		/// <returns>True if successful, false if error occured</returns>
		private bool IniLoad(System.Xml.XmlDocument ini,string file)
		{
			bool success = false;
			try
			{
				//if the file doesn't exist, try to create it
				if (! File.Exists(file))
				{
					//initial blank file
					XmlTextWriter wri = new XmlTextWriter(file,Encoding.ASCII);
					try
					{
						wri.Formatting = Formatting.Indented;
						wri.WriteStartDocument();
						wri.WriteStartElement(RootNodeName.Replace(' ','_'));
						wri.WriteEndElement();
					}
					catch
					{
						// A half-written file would fail every later load.
						wri.Close();
						File.Delete(file);
						throw;
					}
					wri.Close();
					object[] parm = {file, "Creating Blank", "-", false, true, false};
					SendMessageToXmlActivityLogger(parm);
				}

				ini.Load(file);
				object[] other_parms = {file, "Loaded XML Document", "-", false, true, false};
				SendMessageToXmlActivityLogger(other_parms);
				success = true;
			}
			catch
			{
				//value stays false
			}
			return success;
		}

		private string ProcessKey(string key)
		{
			string newKey = "";
			// An empty key throws an IndexOutOfRangeException here. The output always starts with
			// a letter and contains only letters, digits and '_'. Examples: "1abc" gives "P_1abc",
			// "-x" gives "P__DJS_x", and "a.b" gives "a_DJS_b". Running the result through again
			// leaves it unchanged.
			char c = key[0];
			//First letter must be a letter, add p_ if it is not
			if (!Char.IsLetter(c))
			{
				newKey = "P_";
				if (Char.IsDigit(c))
				{
					newKey = newKey + c;
				}
				else
				{
					newKey = newKey + "_DJS_";
				}
			}
			else
			{
				newKey = newKey + c;
			}
			//Process the rest of the string
			if (key.Length > 1)
			{
				for (int i = 1; i < key.Length; i++)
				{
					char c1 = key[i];
					if (Char.IsLetter(c1) || Char.IsDigit(c1) || c1 == '_')
					{
						//valid chars are appended
						newKey = newKey + c1;
					}
					else
					{
						newKey = newKey + "_DJS_";
					}
				}
			}
			return newKey;
		}

		/// <summary>
		/// Determines if a key exists in the file or not.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public bool KeyExists(string key)
		{
			key = ProcessKey(key);
			string s = "";
			return MemoryGet(key, ref s);
		}

		private bool MemoryGet(string key, ref string retval)
		{
			bool returnSuccess = false;
			// A missing key yields null here. In that case retval is left untouched, and callers
			// depend on that to keep their default.
			string myRetVal = XmlTab[key] as string;
			if (myRetVal != null)
			{
				retval = myRetVal;
				returnSuccess = true;
			} 
			return returnSuccess;
		}
		private void MemoryUpdate(string key, string val)
		{
			if (XmlTab.ContainsKey(key))
			{
				XmlTab[key] = val;
			}
		}

		private bool _IniGet(string key, ref string Value)
		{
			bool retSuccess = MemoryGet(key, ref Value);
			if (! retSuccess)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a string value from the XML file, returns default if key not found.
		/// </summary>
		/// <param name="key">The key whose value that is to be read</param>
		/// <param name="defval">If key does not exist, return this default value instead</param>
		/// <returns>Value of the key from XML file</returns>
		public string IniGet(string key, string defval)
		{
			key = ProcessKey(key);
			string retVal = defval;
			bool ret = _IniGet(key, ref retVal);
			if (! ret)
				retVal = defval;
			// An empty value is stored as DJ_NULL, and it is turned back into "" on the way out. A
			// default of DJ_NULL is therefore also returned as "".
			if (retVal == NullString)
				retVal = "";
			return retVal;
		}

		/// <summary>
		/// Get a double value from the XML file
		/// </summary>
		/// <param name="key">Name of the key to retrieve from XML file</param>
		/// <param name="defval">Default value to return if key does not exist</param>
		/// <returns>The double value of the key</returns>
		public double IniGet(string key,double defval)
		{
			key = ProcessKey(key);
			string t = defval.ToString();
			if (! _IniGet(key,ref t))
				t = defval.ToString();
			double ret;
			try
			{
				ret = Double.Parse(t);
			}
			catch
			{
				// An unparsable double falls back to 0, not to defval. The bool and int overloads
				// let the parse exception propagate instead.
				ret = 0;
			}
			return ret;
		}

		/// <summary>
		/// Gets a boolean (true/false) value from the XML file
		/// </summary>
		/// <param name="key">The name of the key to retrieve from XML file</param>
		/// <param name="defval">The default value to pass back if key does not exist</param>
		/// <returns>Value of the key from XML file, will return default if key does not exist</returns>
		public bool IniGet(string key,bool defval)
		{
			key = ProcessKey(key);
			string t = defval.ToString();
			if (! _IniGet(key,ref t))
				t = defval.ToString();
			return Boolean.Parse(t);
		}


		/// <summary>
		/// Gets an integer value from the XML file
		/// </summary>
		/// <param name="key">The name of the key to read</param>
		/// <param name="defval">The default return value if the key is not in the file</param>
		/// <returns>Integer value of the key in the file, or default</returns>
		public int IniGet(string key,int defval)
		{
			key = ProcessKey(key);
			string t = defval.ToString();
			if (! _IniGet(key,ref t))
				t = defval.ToString();
			return Int32.Parse(t);
		}



		/// <summary>
		/// Read a list of double values from the file
		/// </summary>
		/// <param name="key">The name of the key to read from the file</param>
		/// <param name="defval">The default values to return if the key is not in the file</param>
		/// <returns>One or more double values from the key in file, or default</returns>
		public List<double> IniGet(string key, ref List<double> defval)
		{
			string v = "";
			foreach(double each in defval)
			{
				if (v != "")
				{ 
					v += ",";
				}
				v += each.ToString();
			}

			string valu = IniGet(key,v);
			// Splitting "" yields one empty element. The check below turns that into an empty list
			// rather than a parse error.
			string[] vals = valu.Split(',');
			
			List<double> values = new List<double>();
			if ((vals.Length > 1) || (vals[0] != ""))
			{
				foreach (string s in vals)
				{
					try
					{
						values.Add(Double.Parse(s));
					}
					catch
					{
						throw new Exception("XML Key: " + key + " must be a comma separated list of doubles\r\n" +
							"   Error with value: " + s);
					}
				}
			}
			return values;
		}

		/// <summary>
		/// Read a list of string values from the file
		/// </summary>
		/// <param name="key">The name of the key to read from the file</param>
		/// <param name="defval">The default values to return if the key is not in the file</param>
		/// <returns>One or more string from the key in file, or default</returns>
		public List<string> IniGet(string key, ref List<string> defval)
		{
			string v = "";
			foreach(string each in defval)
			{
				if (v != "")
				{ 
					v += ",";
				}
				v += each;
			}

			string valu = IniGet(key,v);
			// Values are joined with ',' and nothing is escaped, so a string containing a comma
			// comes back as several items. An empty stored value returns a list holding one "".
			string[] vals = valu.Split(',');
			
			List<string> values = new List<string>();
			if (vals.Length > 0)
			{
				foreach (string s in vals)
				{
					values.Add(s);
				}
			}
			return values;
		}


		/// <summary>
		/// Read a list of int values from the file
		/// </summary>
		/// <param name="key">The name of the key to read from the file</param>
		/// <param name="defval">The default values to return if the key is not in the file</param>
		/// <returns>One or more int values from the key in file, or default</returns>
		public List<int> IniGet(string key, ref List<int> defval)
		{
			string v = "";
			foreach(int each in defval)
			{
				if (v != "")
				{ 
					v += ",";
				}
				v += each.ToString();
			}

			string valu = IniGet(key,v);
			string[] vals = valu.Split(',');
			
			List<int> values = new List<int>();
			if ((vals.Length > 1) || (vals[0] != ""))
			{
				foreach (string s in vals)
				{
					try
					{
						values.Add(Int32.Parse(s));
					}
					catch
					{
						throw new Exception("XML Key: " + key + " must be a comma separated list of Int32\r\n" +
							"   Error with value: " + s);
					}
				}
			}
			return values;
		}


		/// <summary>
		/// Read a list of bool values from the file
		/// </summary>
		/// <param name="key">The name of the key to read from the file</param>
		/// <param name="defval">The default values to return if the key is not in the file</param>
		/// <returns>One or more bool values from the key in file, or default</returns>
		public List<bool> IniGet(string key, ref List<bool> defval)
		{
			string v = "";
			foreach(bool each in defval)
			{
				if (v != "")
				{ 
					v += ",";
				}
				v += each.ToString();
			}

			string valu = IniGet(key,v);
			string[] vals = valu.Split(',');
			
			List<bool> values = new List<bool>();
			if ((vals.Length > 1) || (vals[0] != ""))
			{
				foreach (string s in vals)
				{
					try
					{
						values.Add(Boolean.Parse(s));
					}
					catch
					{
						throw new Exception("XML Key: " + key + " must be a comma separated list of bool(True or False)\r\n" +
							"   Error with value: " + s);
					}
				}
			}
			return values;
		}

		#endregion

		#region Save routines

		/// <summary>
		/// Insert a new key into the file
		/// </summary>
		/// <param name="key">The key to insert in the xml document</param>
		/// <param name="val">The value of the key to insert in the file</param>
		/// <returns>True if success, false if error</returns>
		private bool IniPutNew(string key,string val)
		{
			//new keys are inserted after the first element of the existing file
			bool success = false;
			XmlDocument ini = new XmlDocument();
			if (IniLoad(ini,FullIniFilePath))
			{
				XmlElement root = ini.DocumentElement;
				XmlElement el = ini.CreateElement(key);
				XmlText txt = ini.CreateTextNode(val);
				el.AppendChild(txt);
				// When the root has no children, FirstChild is null and InsertAfter places the
				// element at the start.
				root.InsertAfter(el,root.FirstChild);
				try
				{
					ini.Save(FullIniFilePath);
					// Memory is only updated once the save has succeeded, so a failed write leaves
					// XmlTab matching the file.
					XmlTab.Add(key,val);  //add this value after we make sure the file is saved
					object[] parm = {FullIniFilePath, "Saving File", key, false, true, false};
					SendMessageToXmlActivityLogger(parm);
					success = true;
				}
				catch
				{
					success = false;
				}
			}
			return success;
		}

		private void SaveAll()
		{
			try
			{
				// Deleting the file first lets FileMode.CreateNew succeed. The file is rebuilt
				// from the Hashtable in its own unordered key order, and values are written
				// with their markup characters escaped.
				File.Delete (FullIniFilePath);
			}
			catch {}

			FileStream  fs = null;
			StreamWriter sr = null;
			try
			{
				fs = new FileStream (FullIniFilePath, FileMode.CreateNew);
				sr = new StreamWriter (fs);
				sr.WriteLine("<?xml version=\"1.0\" encoding=\"us-ascii\"?>");
				sr.WriteLine("<" + RootNodeName.Trim() + ">");
				ICollection keys = XmlTab.Keys;
				foreach (object key in keys)
				{
					string sKey = key.ToString();
					string sValue = SecurityElement.Escape(XmlTab[sKey] as string);
					sr.WriteLine("<" + sKey + ">" + sValue + "</" + sKey + ">");
				}
				sr.WriteLine("</" + RootNodeName.Trim() + ">");
			}
			catch {}
			finally
			{
				if (sr != null) sr.Close ();
				if (fs != null) fs.Close ();
			}

		}

		/// <summary>
		/// Changes an xml key (if it exists in the file), and if not, inserts it after the first element
		/// </summary>
		/// <param name="key">The name of the key in the file to create/change</param>
		/// <param name="val">The value of the key in the file to create/change</param>
		/// <returns>true if success, false if fail</returns>
		private bool _IniPut(string key, string val_param)
		{
			bool success = false;
			string val = val_param;
			// val is overwritten with the stored value only when the key exists. The comparison
			// below with val_param then detects whether anything needs to be written.
			bool keyexists = _IniGet(key,ref val);

			if (! keyexists)
			{
				//Key does not exist, so create it
				success = IniPutNew(key,val);
			}
			else
			{
				//Key does exist, check to see if value is different
				if (val != val_param)
				{
					XmlDocument ini = new XmlDocument();
					if (IniLoad(ini,FullIniFilePath))
					{
						XmlElement root = ini.DocumentElement;
						if (root.HasChildNodes)
						{
							XmlNode node = root.FirstChild;
							//Let's verify that the structure is correct
							while (node != null && node.NodeType == XmlNodeType.Element)
							{
								if (node.Name.Trim() == key.Trim())
								{
									// This assumes that every element holds a text node. IniPut
									// guarantees that by never writing an empty value.
									XmlText txtOld = (XmlText)node.FirstChild;
									txtOld.Value = val_param;
									ini.Save(FullIniFilePath);
									//Update the memory hashtable too
									MemoryUpdate(key,val_param);
									object[] parms = {FullIniFilePath, "Updated Value", key, false, true, false};
									SendMessageToXmlActivityLogger(parms);
									success = true;
									break;
								}
								node = node.NextSibling;
							}
						}
					}
				}
				else
				{
					//value is already the same, say nothing
				}
			}
			return success;
		}
		/// <summary>
		/// Add/modify a key/value in the configuration file([name])
		/// </summary>
		/// <param name="key">Name of the key</param>
		/// <param name="val">Value of the key</param>
		public void IniPut(string key,string val)
		{
			key = ProcessKey(key);
			string t = val;
			// Empty and null values are written as DJ_NULL so that the element always has text to
			// read and update.
			if ((val == null) || (val == ""))
				t = NullString;
			_IniPut(key,t);
		}

		/// <summary>
		/// Add/modify a boolean value to the configuration file
		/// </summary>
		/// <param name="key"></param>
		/// <param name="val"></param>
		public void IniPut(string key,bool val)
		{
			key = ProcessKey(key);
			_IniPut(key,val.ToString());
		}

		/// <summary>
		/// Add/modify a double value into the configuration file
		/// </summary>
		/// <param name="key"></param>
		/// <param name="val"></param>
		public void IniPut(string key,double val)
		{
			key = ProcessKey(key);
			_IniPut(key,val.ToString());
		}

		/// <summary>
		/// Add/modify an integer value to the configuration file
		/// </summary>
		/// <param name="key"></param>
		/// <param name="val"></param>
		public void IniPut(string key,int val)
		{
			key = ProcessKey(key);
			_IniPut(key,val.ToString());
		}


		/// <summary>
		/// Write a list of doubles to the XML file
		/// </summary>
		/// <param name="key">The key name to be written in the file</param>
		/// <param name="val">The value of the double(s) to be written in the file</param>
		public void IniPut(string key, ref List<double> val)
		{
			key = ProcessKey(key);
			string v = "";
			foreach(double each in val)
			{
				if (v != "")
				{ 
					v += ",";
				}
				v += each.ToString();
			}
			// The key is already processed, and running it through ProcessKey again in IniPut
			// leaves it unchanged. An empty list is stored as DJ_NULL.
			IniPut(key, v);
		}

		/// <summary>
		/// Write a list of strings to the XML file
		/// </summary>
		/// <param name="key">The key name to be written in the file</param>
		/// <param name="val">The value of the string(s) to be written in the file</param>
		public void IniPut(string key, ref List<string> val)
		{
			key = ProcessKey(key);
			string v = "";
			foreach(string each in val)
			{
				if (v != "")
				{ 
					v += ",";
				}
				v += each;
			}
			IniPut(key, v);
		}

		/// <summary>
		/// Write a list of ints to the XML file
		/// </summary>
		/// <param name="key">The key name to be written in the file</param>
		/// <param name="val">The value of the int(s) to be written in the file</param>
		public void IniPut(string key, ref List<int> val)
		{
			key = ProcessKey(key);
			string v = "";
			foreach(int each in val)
			{
				if (v != "")
				{ 
					v += ",";
				}
				v += each.ToString();
			}
			IniPut(key, v);
		}

		/// <summary>
		/// Write a list of bools to the XML file
		/// </summary>
		/// <param name="key">The key name to be written in the file</param>
		/// <param name="val">The value of the bool(s) to be written in the file</param>
		public void IniPut(string key, ref List<bool> val)
		{
			key = ProcessKey(key);
			string v = "";
			foreach(bool each in val)
			{
				if (v != "")
				{ 
					v += ",";
				}
				v += each.ToString();
			}
			IniPut(key, v);
		}


		/// <summary>
		/// Delete an Xml Key from the file
		/// </summary>
		/// <param name="key">The key to delete from the file</param>
		/// <returns>True if success, false if fail</returns>
		public bool IniDel(string key)
		{
			key = ProcessKey(key);
			string val = "";
			bool success = false;
			//see if key exists first
			if (_IniGet(key,ref val))
			{
				//if so, load the file for modifications
				XmlDocument ini = new XmlDocument();
				if (IniLoad(ini,FullIniFilePath))
				{
					XmlElement root = ini.DocumentElement;
					if (root.HasChildNodes)
					{
						XmlNode node = root.FirstChild;
						//Let's verify that the structure is correct
						while (node != null && node.NodeType == XmlNodeType.Element)
						{
							if (node.Name == key)
							{
								node.ParentNode.RemoveChild(node);
								ini.Save(FullIniFilePath);
								// Reloading the whole table keeps memory, including
								// CheckSumString, consistent with the saved file.
								InitKeyValues();  //delete the entire hashtable and reload
								object[] parms = {FullIniFilePath, "Deleted Key", key, false, true, false};
								SendMessageToXmlActivityLogger(parms);
								success = true;
								break;
							}
							node = node.NextSibling;
						}
					}
				}
			}
			else
			{
				//file already does not have key, return true since delete was already performed
				success = true;
			}
			return success;
		}

		/// <summary>
		/// Just copies the specified key from one XML file to another.  Does not delete the source
		/// </summary>
		/// <param name="Source">The XML file to get the key from</param>
		/// <param name="KeyName">The name of the key to copy</param>
		public void CopyKeys(XML_INI_CLASS Source, string KeyName)
		{
			KeyName = ProcessKey(KeyName);
			if (Source.KeyExists(KeyName))
			{
				// A DJ_NULL value in the source comes back as "" and is stored again as DJ_NULL.
				IniPut(KeyName, Source.IniGet(KeyName, ""));
			}
		}

		/// <summary>
		/// Move keys from one xml_ini to the other and delete it from the One it was moved from
		/// </summary>
		/// <param name="Source">The XML ini to move the xml key from</param>
		/// <param name="KeyName">The name of the key to be moved.</param>
		public void MoveKeys(XML_INI_CLASS Source, string KeyName)
		{
			KeyName = ProcessKey(KeyName);
			if (Source.KeyExists(KeyName))
			{
				// The copy is made before the delete, so the value is never held only in memory, and
				// the source keeps the key unless this file now holds its value.
				CopyKeys(Source, KeyName);
				if (KeyExists(KeyName) && IniGet(KeyName, "") == Source.IniGet(KeyName, "")) Source.IniDel(KeyName);					
			}
		}

		#endregion

		#region Properties

		public string FileName
		{
			get
			{
				return FullIniFilePath;
			}
		}


		#endregion
		/// <summary>
		/// Reads a whole xml file into the hashtable
		/// </summary>
		private void InitKeyValues()
		{
			// Parses the file by hand rather than with XmlDocument, so everything is keyed by the
			// exact element names written in the file. Clearing first makes this a full reload,
			// which IniDel and UpdateCheckSum rely on.
			XmlTab.Clear();
			CheckSumString = "";
			FileStream fs = null;
			StreamReader sr = null;
			bool save = false;
			try
			{
				fs = new FileStream(FullIniFilePath, FileMode.Open, FileAccess.Read);
				sr = new StreamReader(fs);
				string str = "";
				string KeyVal = "";
				while(! sr.EndOfStream)
				{
					// Lines are accumulated in str, so an element split across several lines is
					// parsed once its closing tag has arrived.
					str = str + sr.ReadLine() + "\r\n";
					int pos1 = -1;
					//Get the first key from the xml file
					//Find a <xx>
					if ((str.IndexOf('<') > -1) && (str.IndexOf('>') > -1))
					{
						int start =str.IndexOf('<') + 1;
						int end = str.IndexOf('>');
						// The first "<...>" in the buffer is taken as the key. For the XML
						// declaration or the root tag, no matching "</...>" follows on the same
						// pass, so the buffer is trimmed further on and parsing moves to the next
						// tag.
						KeyVal = str.Substring(start, end - start).Trim();
						pos1 = str.IndexOf('>') + 1;
					}
					string TrailingKey = "</" + KeyVal + ">";
					int pos2 = str.IndexOf(TrailingKey);
					if ((pos2 > 0) && (pos1 > 0))
					{
						// we have an xml value
						string tval = str.Substring(pos1, pos2 - pos1);
						// The Hashtable holds one value per name, and a later duplicate replaces
						// the earlier one. Setting save makes SaveAll rewrite the file after the
						// reader is closed, which leaves a single copy of each key. Memory holds
						// the value with its escapes such as "&amp;" read back.
						if (! XmlTab.Contains(KeyVal))
						{
							XmlTab.Add(KeyVal, WebUtility.HtmlDecode(tval));
						}
						else
						{
							MemoryUpdate(KeyVal, WebUtility.HtmlDecode(tval));
							save = true;
						}
						// The stored checksum is kept out of CheckSumString so that stamping it
						// does not change the text being hashed. CheckSumString is name+value,
						// as written in the file, concatenated in file order. For example,
						// <A>1</A><B>2</B> gives "A1B2".
						if(KeyVal == MD5Key)
						{
							CurrentCheckSum = tval;
						} 
						else
						{
							CheckSumString += KeyVal;
							CheckSumString += tval;
						}
						// Drops the consumed element so that the next key is searched for in the
						// remainder of the same buffer.
						str = str.Substring(pos2 + TrailingKey.Length);
						KeyVal = "";
					}
					else
					{
						//find the next < in the string, and +1, remove stuff before it
						int xtemp = str.IndexOf('<');
						string ttemp = str.Substring(xtemp + 1);
						if (ttemp.IndexOf('<') > -1)
						{
							str = str.Substring(xtemp + 1);
							// Keeps the buffer starting at the second '<'. If only one '<'
							// remains, the buffer is left unchanged and grows with the next line.
							str = str.Substring(str.IndexOf('<'));
						}
					}
				}
			}
			catch {}
			finally
			{
				if (sr != null) sr.Close();
				if (fs != null) fs.Close();

			}
			// This runs after the finally block so that the read handle is closed before SaveAll
			// deletes and recreates the file.
			if (save)
			{
				SaveAll();
			}
		}

		/// <summary>
		/// Hook for an activity logger; currently does nothing
		/// </summary>
		/// <param name="parameters">The parameters describing the activity</param>
		public static void SendMessageToXmlActivityLogger(params object[] parameters)
		{
		}

	}

	public class KeyValueClass : IComparable
	{
		public string Key;
		public string Value;
		public KeyValueClass(string K, string V)
		{
			Key = K;
			Value = V;
		}
		public string XmlKey
		{
			get
			{
				// Builds the element text, escaping the markup characters in Value as the file
				// does. For example, Key "A" and Value "1" give "<A>1</A>".
				return "<" + Key + ">" + SecurityElement.Escape(Value) + "</" + Key + ">";
			}
		}

		/// <summary>
		/// Orders by Key using culture-sensitive string comparison. Anything that is not a
		/// KeyValueClass, including null, compares as -1, so it always sorts as greater than this
		/// instance.
		/// </summary>
		public int CompareTo(object y)
		{
			int Result = -1;
			KeyValueClass keyVal = y as KeyValueClass;
			if (keyVal != null)
			{
				Result = this.Key.CompareTo(keyVal.Key);
			}
			return Result;
		}
	}
}
