// Stands in for the DRM token library (TokenCheck, InvalidToken) that checks the licence token file of a standalone
// build. This is a licence check and no valid token can be checked here: validateDevice always refuses.
using System;

/// <summary>The token file is not a valid licence for this device.</summary>
public class InvalidToken : Exception
{
	public InvalidToken()
	{
	}

	public InvalidToken(string message) : base(message)
	{
	}
}

public static class TokenCheck
{
	/// <summary>Would return the badge (device) id held in the token file; always refuses with InvalidToken.</summary>
	public static string validateDevice(string path)
	{
		throw new InvalidToken("The licence token at '" + path + "' could not be validated.");
	}
}
