using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Checks the typed values before a request is allowed; the account values are read from
/// Backend_Account, the names are passed in.
/// </summary>
public class Backend_Client_ValidateText : MonoBehaviour
{
	/// <summary>
	/// Only letters, digits and @/./+/-/_ , the Portal's rule; emptiness is checked by the callers.
	/// </summary>
	public bool Username ()
	{
		return Regex.IsMatch (Backend_Account.singleton.username, @"^[\w.@+-]*\z");
	}

	public bool PasswordSingle ()
	{
		return Backend_Account.singleton.password != string.Empty;
	}

	public bool PasswordsMatch ()
	{
		return Backend_Account.singleton.password != string.Empty && Backend_Account.singleton.password == Backend_Account.singleton.password2;
	}

	/// <summary>
	/// The e-mail is optional, so an empty text passes; otherwise a plain name@domain.tld check.
	/// </summary>
	public bool EmailAddress (string text)
	{
		return text == string.Empty || Regex.IsMatch (text, @"^[^@\s]+@[^@\s]+\.[^@\s]+\z");
	}

	/// <summary>
	/// Letters only, no spaces: at most 20 for "first" or "last", at most 30 for the joined "combo".
	/// </summary>
	public bool FirstAndLastName (string text, string part)
	{
		int maximum = part == "combo" ? 30 : 20;
		return text.Length <= maximum && Regex.IsMatch (text, @"^\p{L}*\z");
	}
}
