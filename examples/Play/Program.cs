// The host's start: boots the game and runs the steps read from standard input, one a line:
//   wait <seconds> | tap | click <Component>[#n].<Method> [argument] | key <KeyCode> | pause | resume | show [Component]
// It ends at the end of its input or when the game quits.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Host.Start();
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			string output = Host.Do(line);
			if (output != null) Console.Write(output);
		}
	}
}
