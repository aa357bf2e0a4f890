/*
 * Searches the file system: one method reports whether a folder, or any folder beneath it, holds a
 * file matching a pattern. GetGitDirectoryPath walks up from a folder to the nearest .git
 * directory, and TryGetGitBranchName reads the branch name from that directory's HEAD file.
 */
using System;
using System.IO;
using UnityEngine;

public static class DirectoryUtil
{
	/// <summary>
	/// Helper function to check if the directory has a given file type
	/// </summary>
	/// <param name="directory">Directory path to search</param>
	/// <param name="extension">File extension to search for</param>
	public static bool HasFileWithExtensionInFolder(string directory, string extension)
	{
		// The extension is passed as a search pattern, so a wildcard form such as "*.cs" is
		// expected.
		string[] files = Directory.GetFiles(directory, extension, SearchOption.TopDirectoryOnly);
		if (files.Length > 0)
		{
			return true;
		}
		// Searches depth first and stops at the first folder that has a match.
		string[] subdirectories = Directory.GetDirectories(directory, "*", SearchOption.TopDirectoryOnly);
		foreach (string subdiretory in subdirectories)
		{
			bool hasFile = HasFileWithExtensionInFolder(subdiretory, extension);
			if (hasFile)
			{
				return true;
			}
		}
		return false;
	}

	public static bool TryGetGitBranchName(string rootDirectory, out string branchName)
	{
		// Every false return leaves branchName empty.
		branchName = string.Empty;
		try
		{
			string gitPath = GetGitDirectoryPath(rootDirectory);
			if (string.IsNullOrEmpty(gitPath))
			{
				return false;
			}

			char slash = Path.DirectorySeparatorChar;
			string headPath = gitPath + Path.DirectorySeparatorChar + "HEAD";
			if (!File.Exists(headPath))
			{
				return false;
			}

			string raw = File.ReadAllText(headPath);
			// Keeps the text after the last '/': "ref: refs/heads/main\n" gives "main\n", and the
			// newline is removed below. Without a slash, -1 + 1 is 0, so the whole text is kept.
			int lastSlashIndex = raw.LastIndexOf('/') + 1;
			branchName = raw.Substring(lastSlashIndex, raw.Length - lastSlashIndex);
			branchName = branchName.Replace("\n", string.Empty);
			return true;
		}
		catch
		{
			// Any exception from the path or file reads turns into a false result.
			return false;
		}
	}

	public static string GetGitDirectoryPath(string subDirectory)
	{
		string gitDirectory = subDirectory + Path.DirectorySeparatorChar + ".git";
		if (Directory.Exists(gitDirectory))
		{
			return gitDirectory;
		}

		// Drops the last path segment, so "a/b/c" is retried as "a/b", and the search ends with
		// null once no separator is left.
		int lastSlashIndex = subDirectory.LastIndexOf(Path.DirectorySeparatorChar);
		if (lastSlashIndex == -1)
		{
			return null;
		}

		string goUp = subDirectory.Substring(0, lastSlashIndex);
		return GetGitDirectoryPath(goUp);
	}
}
