/*
 * Keeps the string pairs in one JSON file in the personal folder, as the bookshelf keeps its books:
 * each save writes the whole file again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Services
{
	public class Storage : IStorage
	{
		private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "storage.json");

		private readonly Dictionary<string, string> _values;

		public Storage()
		{
			_values = File.Exists(FilePath)
				? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
				: new Dictionary<string, string>();
		}

		public string LoadString(string key, string defaultValue)
		{
			return _values.TryGetValue(key, out var value) ? value : defaultValue;
		}

		public void SaveString(string key, string value)
		{
			_values[key] = value;
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(_values));
		}
	}
}
