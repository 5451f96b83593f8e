/*
 * Keeps a static table of prices as text under string keys and returns them as plain text, as
 * formatted text or as a float, each followed by a shared currency symbol. The two lists are
 * filled together by Add, so a key and its price share an index. Lookups use the first match, so
 * the first price added under a repeated key is the one returned. Reset empties both lists but
 * keeps the currency symbol and the cached number format.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;

public class Prices {

	private static ArrayList keys = new ArrayList ();
	private static ArrayList prices = new ArrayList ();
	private static string currencySymbol = null;

	/// <summary>
	/// Built once, on the first formatted lookup: "." groups thousands and "," separates decimals.
	/// </summary>
	private static NumberFormatInfo priceFormat = null;



	public static void SetCurrencySymbol(string symbol) {
		currencySymbol = symbol;
	}

	public static void Add(string key, string text) {
		keys.Add (key);
		prices.Add (text);
	}

	public static string GetString(string key) {
		int i = keys.IndexOf (key);

		if (i < 0) {
			Debug.LogError ("Unknown price key: " + key + "!");
			return "!BAD_KEY!";
		}

		string price = (string)prices[i];
		// A null symbol joins as empty text, leaving a trailing space.
		return price + " " + currencySymbol;
	}

	public static string GetFormatedString(string key) {
		int i = keys.IndexOf (key);
		
		if (i < 0) {
			Debug.LogWarning("Unknown price key: "+key+"!");
			return "!BAD_KEY!";
		}

		if (priceFormat == null) {
			priceFormat = (NumberFormatInfo) CultureInfo.InvariantCulture.NumberFormat.Clone();
			priceFormat.NumberGroupSeparator = ".";
			priceFormat.NumberDecimalSeparator = ",";
		}

		// Parses with the invariant culture and throws on text that is not a number.
		float number = float.Parse ((string)prices [i], CultureInfo.InvariantCulture);
		// For example, "1234.5" parses to 1234.5 and formats as "1.234,5".
		string price = number.ToString ("0,0.##", priceFormat);
		return price + " " + currencySymbol;
	}

	public static float GetNumber(string key) {
		int i = keys.IndexOf (key);
		
		if (i < 0) {
			Debug.LogWarning("Unknown price key: "+key+"!");
			return 0;
		}

		float n;
		// AllowThousands accepts "1,234.5" as 1234.5. Both failure paths return 0, which looks the
		// same as a price of zero.
		if (float.TryParse ((string)prices [i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out n)) {
			return n;
		} else {
			Debug.LogWarning("Unknown number at price key: "+key+"!");
			return 0;
		}
	}

	public static string GetCurrencySymbol() {
		return currencySymbol;
	}

	public static void Reset() {
		keys.Clear ();
		prices.Clear ();
	}

}
