// Stand-in for the data of the CloudBuilder online service: every local account (e-mail, password, display name,
// user key-values, best score per board, friends, received notifications) and the mails the service would send,
// kept as JSON in a file beside PlayerPrefs (EngineLoop.prefsPath + ".cloud"), written after each change; with no
// PlayerPrefs file they live in memory only, as PlayerPrefs' keys do.
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine;

public class CloudBuilderStore
{
	public readonly string path;

	private Dictionary<string, object> data;

	public CloudBuilderStore(string _path)
	{
		path = _path;
		data = null;
		if (path != null && File.Exists(path))
		{
			data = Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object>;
		}
		if (data == null)
		{
			data = new Dictionary<string, object>();
		}
		if (!data.ContainsKey("accounts"))
		{
			data["accounts"] = new Dictionary<string, object>();
		}
		if (!data.ContainsKey("mails"))
		{
			data["mails"] = new List<object>();
		}
	}

	public Dictionary<string, object> accounts
	{
		get { return (Dictionary<string, object>)data["accounts"]; }
	}

	// The account of that user name (the e-mail it registered with), or null.
	public Dictionary<string, object> GetAccount(string username)
	{
		if (string.IsNullOrEmpty(username) || !accounts.ContainsKey(username))
		{
			return null;
		}
		return (Dictionary<string, object>)accounts[username];
	}

	public Dictionary<string, object> CreateAccount(string email, string password)
	{
		Dictionary<string, object> account = new Dictionary<string, object>();
		account["email"] = email;
		account["password"] = password;
		int at = email.IndexOf('@');
		account["displayname"] = at > 0 ? email.Substring(0, at) : email;
		account["keys"] = new Dictionary<string, object>();
		account["scores"] = new Dictionary<string, object>();
		account["friends"] = new List<object>();
		account["inbox"] = new List<object>();
		accounts[email] = account;
		Save();
		return account;
	}

	public static Dictionary<string, object> Keys(Dictionary<string, object> account)
	{
		return (Dictionary<string, object>)account["keys"];
	}

	public static Dictionary<string, object> Scores(Dictionary<string, object> account)
	{
		return (Dictionary<string, object>)account["scores"];
	}

	public static List<object> Friends(Dictionary<string, object> account)
	{
		return (List<object>)account["friends"];
	}

	public static List<object> Inbox(Dictionary<string, object> account)
	{
		return (List<object>)account["inbox"];
	}

	// Best score of the account on a board, or -1 when it has none.
	public static long BestScore(Dictionary<string, object> account, string board)
	{
		Dictionary<string, object> scores = Scores(account);
		if (!scores.ContainsKey(board))
		{
			return -1;
		}
		return (long)((Dictionary<string, object>)scores[board])["score"];
	}

	// A mail the service sends (e.g. a password reset), recorded instead of sent.
	public void RecordMail(string to, string subject)
	{
		Dictionary<string, object> mail = new Dictionary<string, object>();
		mail["to"] = to;
		mail["subject"] = subject;
		((List<object>)data["mails"]).Add(mail);
		Save();
		Debug.Log("CloudBuilder: mail '" + subject + "' to " + to);
	}

	public void Save()
	{
		if (path != null)
		{
			File.WriteAllText(path, Json.Serialize(data));
		}
	}
}
