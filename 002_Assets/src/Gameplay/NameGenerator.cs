/*
 * Builds random names from a text resource split by '@' into blocks, each made of a header line
 * and name lines. Every block becomes a NamesList. Header tokens after the first, in every block
 * but the last, become NameStructures listing which lists to draw from. Get picks a random
 * structure and joins one random name from each listed list with spaces.
 */
using UnityEngine;
using System;

[System.Serializable]
public class NamesList
{
	public string[] names;
	
	public void Init(string text)
	{
		string[] data = text.Split('\n');
		names = new string[data.Length - 3];
		
		char[] trim = new char[]{' ','\r'};
		for(int i = 0; i < names.Length; i ++)
			names[i] = data[i+1].TrimEnd(trim);
	}
	
	public string Get()
	{
		return names[UnityEngine.Random.Range(0, names.Length)];
	}
}

[System.Serializable]
public class NameStructure
{
	public int[] index;
	
	public void Init(string text)
	{
		// Text such as "0+2" becomes [0, 2], indexes into the name lists, where 0 is the block
		// after the first '@'.
		string[] data = text.Split('+');
		index = new int[data.Length];
		for(int i = 0; i < index.Length; i ++)
			index[i] = int.Parse(data[i]);
	}
}

public class NameGenerator : MonoBehaviour
{
	private static NamesList[] names;
	private static NameStructure[] data;
	
	public static string Get()
	{
		if(!initialized)
			Init();
		
		int rand = UnityEngine.Random.Range(0, data.Length);
		
		string ret = string.Empty;
		NameStructure s = data[rand];
		for(int i = 0; i < s.index.Length; i ++)
		{
			ret += names[s.index[i]].Get();
			if(i < s.index.Length -1)
				ret += " ";
		}
		
		return ret;
	}
	
	private static bool initialized;
	
	public static void Init()
	{
		if(initialized)
			return;
		
		initialized = true;
		string s = string.Empty;
		string path = "Localization/ShipNames";
		TextAsset t = (TextAsset)Resources.Load(path, typeof(TextAsset));
		if(t == null)
		{
			Debug.Log("Error cant load file :" + path);
			return;
		}
		else
			s = t.text;
		
		SetNamesFromText(s);
	}
	
	public static void SetNamesFromText(string text)
	{
		string[] blocks = text.Split('@');
		names = new NamesList[blocks.Length - 1];
		int i = 0;
		for(i = 0; i < names.Length; i ++)
		{
			names[i] = new NamesList();
			names[i].Init(blocks[i+1]);
		}
		
		int counter = 0;
		// Holds at most 512 structures before they are copied to an array of exact size.
		NameStructure[] TempBuf = new NameStructure[512];
		
		for( i=1; i<(blocks.Length-1); i ++)
		{
			string[] dataLines = blocks[i].Split('\n');
			char[] trim = new char[]{' ','\r'};
			dataLines[0] = dataLines[0].TrimEnd(trim);
			string[] numbers = dataLines[0].Split(' ');
			if(numbers.Length > 1)
			{
				for(int ln = 1; ln < numbers.Length; ln ++)
				{
					TempBuf[counter] = new NameStructure();
					TempBuf[counter].Init(numbers[ln]);
					counter++;
				}
			}
		}
		
		data = new NameStructure[counter];
		for(i = 0; i < counter; i ++)
		{
			data[i] = TempBuf[i];
		}
	}
}
