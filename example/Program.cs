// Fly or Die on the console: reads the player's commands from standard input, one a line, and prints the state after each.
using System;
using System.Globalization;

public static class Program
{
	public static void Main()
	{
		// Uses the invariant culture so that culture-sensitive formatting, such as the numbers in
		// the printed state, does not change with the machine's settings.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scene scene = Scene.Build();
		scene.Wait(Scene.FrameTime);
		Console.WriteLine(scene.State());
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			// Holds the words after the command. If any of them fails to parse, it becomes null,
			// and the numeric commands then print their usage. Click takes a name, checks only the
			// word count and ignores this array.
			float[] numbers = new float[words.Length - 1];
			for (int i = 1; i < words.Length; i++) {
				if (!float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i - 1])) {
					numbers = null;
					break;
				}
			}
			string error = null;
			switch (words[0]) {
			case "click":
				if (words.Length != 2) error = "usage: click NAME";
				else if (!scene.Click(words[1])) error = "no button to click: " + words[1];
				break;
			case "wait":
			case "tilt":
			case "drag":
				if (numbers == null || numbers.Length != 1) error = "usage: " + words[0] + " NUMBER";
				else if (words[0] == "wait") scene.Wait(numbers[0]);
				else if (words[0] == "tilt") scene.Tilt(numbers[0]);
				else scene.Drag(numbers[0]);
				break;
			case "swipe":
				if (numbers == null || numbers.Length != 2) error = "usage: swipe DX DY";
				else scene.Swipe(numbers[0], numbers[1]);
				break;
			default:
				error = "unknown command: " + words[0];
				break;
			}
			// Each non-blank input line prints exactly one line: the error, or the new state when
			// the command succeeded.
			Console.WriteLine(error ?? scene.State());
		}
	}
}
