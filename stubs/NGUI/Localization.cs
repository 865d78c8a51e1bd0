// Stand-in for NGUI's Localization: looks keys up in English.txt (`key = value` lines) beside the build.
using System;
using System.Collections.Generic;
using System.IO;

public class Localization
{
	static Dictionary<string, string> table;

	public static string Localize(string key)
	{
		if (table == null)
		{
			table = new Dictionary<string, string>();
			string path = Path.Combine(AppContext.BaseDirectory, "English.txt");
			if (File.Exists(path))
			{
				foreach (string line in File.ReadAllLines(path))
				{
					int i = line.IndexOf('=');
					if (i > 0) table[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim().Replace("\\n", "\n");
				}
			}
		}
		string s;
		return table.TryGetValue(key, out s) ? s : key;
	}
}
