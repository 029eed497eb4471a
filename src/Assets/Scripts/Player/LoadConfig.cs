using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A configuration variable: Name=Value
/// </summary>
public class Config
{
    public string varName;
    public string value;
}

public static class LoadConfig
{
    /// <summary>
    /// Read the lines of a config file beside the game
    /// </summary>
    /// <param name="_path">Path of the file</param>
    public static string[] ParseFile(string _path)
    {
        return File.ReadAllLines(Path.Combine(Application.dataPath, _path));
    }

    /// <summary>
    /// Turn Name=Value lines into configurations
    /// </summary>
    /// <param name="_lines">Lines of the config file</param>
    public static List<Config> ParseConfigurations(string[] _lines)
    {
        List<Config> configurations = new List<Config>();

        foreach (string line in _lines)
        {
            string[] pair = line.Split('=');

            if (pair.Length == 2)
                configurations.Add(new Config() { varName = pair[0].Trim(), value = pair[1].Trim() });
        }

        return configurations;
    }
}
