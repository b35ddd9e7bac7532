/*
 * Reads and writes keys in a Windows ini file through the kernel32 profile functions, resolving a
 * bare file name against the application base directory.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TalsaNex
{
	public class IniFile
	{
		public string path;
		
		private const int STRING_MAX_SIZE = 4096;
		
		[DllImport("kernel32")]
		private static extern long WritePrivateProfileString(string section,string key, string value, string filePath);

		[DllImport("kernel32", EntryPoint="GetPrivateProfileString")]
		private static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder returnValue, int size, string filePath);

		[DllImport("kernel32", EntryPoint="GetPrivateProfileInt")]
		private static extern int GetPrivateProfileInt(string section, string key, int defaultValue, string filePath);

		public IniFile(string iniPath)
		{
			// A path containing ':', '\' or '/' is kept as given; a bare name such as settings.ini
			// is appended to the AppDomain base directory.
			path = iniPath.Contains(":") || iniPath.Contains("\\") || iniPath.Contains("/") ? 
				iniPath : AppDomain.CurrentDomain.BaseDirectory + iniPath;
		}
		
		public void WriteProfileString(string section, string key, string value)
        {
            if (path != null)
            {
                WritePrivateProfileString(section, key, value, path);
            }
        }
		
		
		
        public string GetProfileString(string section, string key, string defaultValue)
        {
            if (path == null)
            {
                return "";
            }
            
            // A section written as "[General]" is stripped to "General"; names of two characters
            // or fewer, such as "[]", pass through unchanged.
            if (section.Length > 2 && section.Substring(0,1) == "[" && section.Substring(section.Length-1,1) == "]")
            {
            	section = section.Substring(1, section.Length - 2);
            }
            
            // Values longer than the 4096-character buffer come back truncated by the API.
            StringBuilder stringBuilder = new StringBuilder(STRING_MAX_SIZE);
            GetPrivateProfileString(section, key, defaultValue, stringBuilder, STRING_MAX_SIZE, path);
            return stringBuilder.ToString();
        }
        
        public int GetProfileInt(string section, string key, int defaultValue)
        {
        	if (section.Length > 2 && section.Substring(0,1) == "[" && section.Substring(section.Length-1,1) == "]")
            {
            	section = section.Substring(1, section.Length - 2);
            }
        	
			if (path == null)
			{
				return defaultValue;
			}
						
        	// The API returns defaultValue when the section or key is missing.
        	return GetPrivateProfileInt(section, key, defaultValue, path);
        }

    }
}
