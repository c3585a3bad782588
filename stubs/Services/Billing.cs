// Stand-in for the app store's billing service, which is not rebuilt here: every purchase answers
// unpaid and a restore finds nothing; each writes a line saying what was asked.
using System;
using System.Collections.Generic;

public class Billing
{
	public static Billing Instance = new Billing ();

	// Whether the player paid for the product.
	public virtual bool purchase (string pProductId)
	{
		Console.WriteLine ("billing: purchase of " + pProductId + " asked, unpaid");
		return false;
	}

	// The products the player bought before.
	public virtual List<string> restore ()
	{
		Console.WriteLine ("billing: restore asked, nothing found");
		return new List<string> ();
	}
}
