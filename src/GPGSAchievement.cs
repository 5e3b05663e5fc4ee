/*
 * Turns Google Play Games achievement data into GPGSAchievement objects, from either a JSON string
 * or an already parsed list. Both factory methods skip entries without an "id" and build the rest
 * with the dictionary constructor, which copies only the keys that are present.
 */
using System.Collections.Generic;
using UnityEngine;

public class GPGSAchievement
{
	public int state;

	public string identifier;

	public int type;

	public int totalSteps;

	public int currentSteps;

	public string description;

	public string name;

	/// <summary>
	/// A missing key leaves its field at null or 0. Numbers go through ToString and int.Parse, so a
	/// boxed integer or numeric text both work, while text such as "3.5" throws FormatException.
	/// </summary>
	public GPGSAchievement(Dictionary<string, object> dict)
	{
		if (dict.ContainsKey("id"))
		{
			this.identifier = dict["id"] as string;
		}
		if (dict.ContainsKey("state"))
		{
			this.state = int.Parse(dict["state"].ToString());
		}
		if (dict.ContainsKey("type"))
		{
			this.type = int.Parse(dict["type"].ToString());
		}
		if (dict.ContainsKey("totalSteps"))
		{
			this.totalSteps = int.Parse(dict["totalSteps"].ToString());
		}
		if (dict.ContainsKey("currentSteps"))
		{
			this.currentSteps = int.Parse(dict["currentSteps"].ToString());
		}
		if (dict.ContainsKey("description"))
		{
			this.description = dict["description"] as string;
		}
		if (dict.ContainsKey("name"))
		{
			this.name = dict["name"] as string;
		}
	}

	public static List<GPGSAchievement> fromJSON(string dataString)
	{
		List<GPGSAchievement> gPGSAchievements = new List<GPGSAchievement>();
		// The text must be a JSON object whose "achievements" key holds an array of objects;
		// without that key the result is an empty list.
		Dictionary<string, object> dataDict = (Dictionary<string, object>)MiniJSON.Json.Deserialize(dataString);
		if (dataDict.ContainsKey("achievements"))
		{
			foreach (object item in (List<object>)dataDict["achievements"])
			{
				Dictionary<string, object> achievementDict = (Dictionary<string, object>)item;
				if (!achievementDict.ContainsKey("id"))
				{
					continue;
				}
				GPGSAchievement gPGSAchievement = new GPGSAchievement(achievementDict);
				gPGSAchievements.Add(gPGSAchievement);
				Debug.Log(gPGSAchievement.ToString());
			}
		}
		return gPGSAchievements;
	}

	public static List<GPGSAchievement> fromList(List<object> objectList)
	{
		List<GPGSAchievement> gPGSAchievements = new List<GPGSAchievement>();
		foreach (object obj in objectList)
		{
			Dictionary<string, object> achievementDict = (Dictionary<string, object>)obj;
			if (!achievementDict.ContainsKey("id"))
			{
				continue;
			}
			GPGSAchievement gPGSAchievement = new GPGSAchievement(achievementDict);
			gPGSAchievements.Add(gPGSAchievement);
			Debug.Log(gPGSAchievement.ToString());
		}
		return gPGSAchievements;
	}

	public override string ToString()
	{
		return string.Format("<Achievement> state: {0}, identifer: {1}, type: {2}, totalSteps: {3}, currentSteps: {4}, description: {5}, name: {6}", new object[] { this.state, this.identifier, this.type, this.totalSteps, this.currentSteps, this.description, this.name });
	}
}
