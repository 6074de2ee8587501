/*
 * Loads a simple key:value settings file into a dictionary, lets callers read and change entries,
 * and writes the dictionary back to the same file. Comment, blank and unparseable lines are stored
 * under generated keys starting with ';' so save can write them back as they were.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.IO;

namespace dalririo
{
    class iniClass
    {
        public Dictionary<string, string> configData;
        private string fullFileName;

        public iniClass(string _fileName)
        {
            configData = new Dictionary<string, string>();

            fullFileName = _fileName;

            if (!File.Exists(_fileName))
            {
                // A missing file is created empty so the read below always has a file to open.
                new StreamWriter(File.Create(_fileName), Encoding.UTF8).Close();
            }

            StreamReader sr = new StreamReader(_fileName, Encoding.UTF8);
            string temp = null;
            int count = 0;
            while ((temp = sr.ReadLine()) != null) //line by line
            {
                if (temp.StartsWith(";") || String.IsNullOrEmpty(temp)) //comment
                {
                    // The keys ;0, ;1 and so on come from one counter shared with the error case
                    // below, so they never collide.
                    configData.Add(";" + (count++), temp); //comment per line
                }
                else
                {
                    // Split at the first colon only, so a value may itself contain ':'.
                    string[] values = temp.Split(":".ToCharArray(), 2); //split key and value
                    if (values.Length >= 2)
                    {
                        // No trimming is done, so 'a : b' gives the key 'a ' and the value ' b'. A
                        // repeated key in the file makes Add throw, failing the constructor.
                        configData.Add(values[0], values[1]);
                    }
                    else //error
                    {
                        configData.Add(";" + (count++), temp); //error -> comment
                    }
                }
            }
            sr.Close();
        }

        public string get(string key)
        {
            // Returns null both when nothing was loaded and when the key is absent, and lookups
            // are case-sensitive.
            if (configData.Count <= 0)
                return null;

            if (configData.ContainsKey(key))
            {
                return configData[key];
            }
            return null;
        }

        public void set(string key, string value)
        {
            if (configData.ContainsKey(key))
            {
                configData[key] = value;
            }
            else
            {
                configData.Add(key, value);
            }
        }

        public void save()
        {
            // Overwrites the file rather than appending, writing entries in the dictionary's
            // enumeration order.
            StreamWriter sw = new StreamWriter(fullFileName, false, Encoding.UTF8);
            IDictionaryEnumerator iE = configData.GetEnumerator();
            while (iE.MoveNext())
            {
                // Any key starting with ';', including one passed to set, is written as its value
                // alone.
                if (iE.Key.ToString().StartsWith(";"))
                {
                    sw.WriteLine(iE.Value);
                }
                else
                {
                    sw.WriteLine(iE.Key + ":" + iE.Value);
                }
            }
            sw.Close();
        }
    }
}
