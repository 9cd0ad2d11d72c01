// Stand-in for the Language localisation plug-in: reads "KEY=text" lines from
// Languages/English.txt beside the game; an unknown key returns the key.
using System;
using System.Collections.Generic;
using System.IO;

public static class Language
{
	static Dictionary<string, string> dStrings;

	public static string Get(string key)
	{
		if (dStrings == null)
		{
			dStrings = new Dictionary<string, string>();
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Languages", "English.txt")))
			{
				int i = line.IndexOf('=');
				if (i > 0)
					dStrings[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
			}
		}
		string text;
		return dStrings.TryGetValue(key, out text) ? text : key;
	}
}
