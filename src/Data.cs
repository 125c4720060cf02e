using System.Globalization;
using UnityEngine;

/// <summary>
/// Reads fields out of server payloads. A payload is split on ',' unless a separator is given.
/// A field that is missing or empty reads as 0 or "", so optional trailing fields need no
/// checks; a field that is present must be a valid number. Numbers use the invariant culture.
/// </summary>
public static class Data
{
    static string Field(char sep, string s, int i)
    {
        if (string.IsNullOrEmpty(s) || i < 0)
            return string.Empty;
        string[] parts = s.Split(sep);
        return i < parts.Length ? parts[i] : string.Empty;
    }

    /// <summary>
    /// Number of ','-separated fields; 0 for an empty payload.
    /// </summary>
    public static int CheckDataLength(string s)
    {
        return string.IsNullOrEmpty(s) ? 0 : s.Split(',').Length;
    }

    public static string GetString(string s, int i)
    {
        return Field(',', s, i);
    }

    public static string GetString(char sep, string s, int i)
    {
        return Field(sep, s, i);
    }

    public static int GetInt(string s, int i)
    {
        return GetInt(',', s, i);
    }

    public static int GetInt(char sep, string s, int i)
    {
        string f = Field(sep, s, i);
        return f.Length == 0 ? 0 : int.Parse(f, CultureInfo.InvariantCulture);
    }

    public static float GetFloat(string s, int i)
    {
        string f = Field(',', s, i);
        return f.Length == 0 ? 0f : float.Parse(f, CultureInfo.InvariantCulture);
    }

    public static double GetDouble(char sep, string s, int i)
    {
        string f = Field(sep, s, i);
        return f.Length == 0 ? 0d : double.Parse(f, CultureInfo.InvariantCulture);
    }

    public static long GetLong(char sep, string s, int i)
    {
        string f = Field(sep, s, i);
        return f.Length == 0 ? 0L : long.Parse(f, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The field is a colour written "r;g;b": three ';'-separated floats from 0 to 1 in the
    /// invariant culture, e.g. "1;0.5;0" (alpha is 1). This is the form the lobby messages and
    /// "colorchange" use too; it holds no ':' or ',' so it fits inside one skin entry.
    /// </summary>
    public static Color GetColor(char sep, string s, int i)
    {
        string[] c = Field(sep, s, i).Split(';');
        return new Color(float.Parse(c[0], CultureInfo.InvariantCulture),
            float.Parse(c[1], CultureInfo.InvariantCulture),
            float.Parse(c[2], CultureInfo.InvariantCulture));
    }
}
