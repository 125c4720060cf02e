/*
 * Builds error text from a numeric error type.
 */
using UnityEngine;

public class ErrorLog  {

	public const string notFound = " not found";
	public const string error = " error";
	public const string unlocked = " already unlocked";
	public const string gold = "Not enough gold";
	public const string database = "Database error";
	public const string verification = "Veridication error";

	/// <summary>
	/// Types 0 to 2 add a suffix to append, so 0 with "Sword" gives "Sword not found", and a null
	/// append gives just the suffix. Types 3 to 5 ignore append, and any other type returns an
	/// empty string.
	/// </summary>
	public static string GetErrorMessage(int type, string append = null)
	{
		string s = append;
		string res = string.Empty;
		switch (type) 
		{
		case 0:
			res = s += notFound;
			break;
		case 1:
			res = s += error;
			break;
		case 2:
			res = s += unlocked;
			break;
		case 3:
			res = gold;
			break;
		case 4:
			res = database;
			break;
		case 5:
			res = verification;
			break;
		}
		return res;
	}

}
