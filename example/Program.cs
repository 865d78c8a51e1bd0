using System;

// The game's program: boots the first scene, then runs host commands from standard input until its end.
public static class Program
{
	public static void Main()
	{
		Host.Boot(Environment.GetEnvironmentVariable("PREFS") ?? "prefs");
		string line;
		while ((line = Console.ReadLine()) != null) Host.Run(line);
		Host.Quit();
	}
}
