using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ManagerScratch
{
	ITestOutputHelper output;
	public ManagerScratch(ITestOutputHelper output) { this.output = output; }

	[Fact]
	public void Scratch()
	{
		List<string> log = new List<string>();
		Play.ToWelcome();
		EngineLoop.logSink = line => log.Add(line);
		MenuGamesManager.getInstance().LaunchNewGameSolo(1, "parker");
		for (int i = 0; i < 120; i++)
		{
			foreach (string p in new[] { "ChallengesReminderScreen(Clone)/tapCollider", "KotDialogScreen(Clone)", "ReadyScreen(Clone)" }) GameHost.Click(p);
			Play.Key(i % 2 == 0 ? KeyCode.F : KeyCode.H);
			Play.Wait(0.5f);
			string hp = "";
			foreach (PawnAI ai in GameObject.FindObjectsOfType<PawnAI>()) hp += ai.name + "=" + ai.hp + " ";
			output.WriteLine(i + " " + GameHost.State() + " " + hp + " ch " + string.Join(",", Array.ConvertAll(ChallengesManager.instance.currentChallenges, c => c.challengeName + ":" + c.GetProgress() + ":" + c.statusLocked)));
		}
		HashSet<string> seen = new HashSet<string>();
		foreach (string l in log) if (seen.Add(l.Length > 200 ? l.Substring(0, 200) : l)) output.WriteLine(l.Length > 1000 ? l.Substring(0, 1000) : l);
	}
}
