using System;

namespace Onyx
{
	/// <summary>
	/// Editor utilities.
	/// </summary>
	public static class EditorUtilities
	{
    /// <summary>
    /// Runs a command.
    /// Uses cmd.exe
    /// </summary>
    /// <param name="command">Command.</param>
    public static void RunCommand(string command, bool waitFor = false)
    {
      // /C makes cmd.exe run the command and exit. The command text is passed as is, with no
      // quoting.
      RunExecutable("cmd.exe", "/C " + command, waitFor);
    }

    /// <summary>
    /// Runs a command exe.
    /// </summary>
    /// <param name="path">Path.</param>
    /// <param name="command">Command.</param>
    public static void RunExecutable(string path, string command, bool waitFor = false)
    {
      // This always throws, so RunCommand always throws as well.
      throw new NotSupportedException();
    }

    /// <summary>
    /// Runs a command and retrieves the console's string of outputs.
    /// </summary>
    /// <returns>The console output.</returns>
    /// <param name="command">Command.</param>
    public static string RunCommandWithStdOut(string command)
    {
      // This always throws, regardless of the command.
      throw new NotSupportedException();
    }

	} // EditorUtilities
} // namespace
