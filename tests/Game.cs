using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the host afresh: the menu loaded, script exceptions fail the test.</summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		// the stand-ins and the game's statics as on a fresh start: nothing bought, Facebook not initialised
		GoogleIAB.Reset();
		Facebook.Unity.FB.Reset();
		SocialGUI.s_fbInitialized = false;
		Host.Start();
		PlayerLoop.ThrowExceptions = true;
	}

	public void Dispose() => PlayerLoop.ThrowExceptions = false;

	protected static string Run(params string[] lines)
	{
		string output = "";
		foreach (string line in lines) output += Host.Execute(line) + "\n";
		return output;
	}
}
