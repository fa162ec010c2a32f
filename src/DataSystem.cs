using System.IO;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The player's saved settings and flags: string values by key, kept in one AES encrypted file
/// (JSON of the key/value table) in Application.persistentDataPath. The file is read on first
/// use; changes stay in memory until WriteData.
/// </summary>
public static class DataSystem
{
	#region Constants
	private const string FILE_NAME = "PlayerData.dat";

	private static readonly byte[] KEY = new byte[32]
	{
		0x43, 0x61, 0x72, 0x64, 0x47, 0x61, 0x6D, 0x65, 0x53, 0x61, 0x76, 0x65, 0x44, 0x61, 0x74, 0x61,
		0x53, 0x79, 0x73, 0x74, 0x65, 0x6D, 0x4B, 0x65, 0x79, 0x2D, 0x33, 0x32, 0x62, 0x79, 0x74, 0x65
	};

	private static readonly byte[] IV = new byte[16]
	{
		0x43, 0x61, 0x72, 0x64, 0x47, 0x61, 0x6D, 0x65, 0x53, 0x61, 0x76, 0x65, 0x49, 0x56, 0x31, 0x32
	};
	#endregion

	private static Dictionary<string, string> variables;

	private static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
	}

	#region Variables
	public static string GetVariable(string key, string defaultValue)
	{
		LoadData();
		string value;
		return variables.TryGetValue(key, out value) ? value : defaultValue;
	}

	public static int GetIntVariable(string key, int defaultValue)
	{
		return int.Parse(GetVariable(key, defaultValue.ToString()));
	}

	public static void SetVariable(string key, string value)
	{
		LoadData();
		variables[key] = value;
	}
	#endregion

	#region File
	public static void WriteData()
	{
		LoadData();
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllBytes(FilePath, CryptoserviceAES.EncryptStringToBytes_Aes(JsonMapper.ToJson(variables), KEY, IV));
	}

	/// <summary>
	/// Reads the file once; a missing or unreadable file starts an empty table.
	/// </summary>
	private static void LoadData()
	{
		if (variables != null)
		{
			return;
		}
		variables = new Dictionary<string, string>();
		if (!File.Exists(FilePath))
		{
			return;
		}
		try
		{
			string json = CryptoserviceAES.DecryptStringFromBytes_Aes(File.ReadAllBytes(FilePath), KEY, IV);
			variables = JsonMapper.ToObject<Dictionary<string, string>>(json);
		}
		catch
		{
			Debug.Log("DataSystem: saved data unreadable, starting empty");
		}
	}
	#endregion
}
