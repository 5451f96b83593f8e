using System.Collections.Generic;

/// <summary>
/// Global static text table keyed by string; lookups are linear in the number of keys.
/// </summary>
public class Texts {

	private static List<string> keys = new List<string>();
	private static List<string> texts = new List<string>();
	private static bool allTextsAreAdded = false;

	// Shows whether all texts were added to the system.
	public static bool Ready{
		get {
			return allTextsAreAdded;
		}
		set {
			allTextsAreAdded = value;
		}
	}

	// Adds text to the system or updates it if the key is already there.
	public static void Add(string key, string text){
		if(Has(key) == true){
			texts[keys.IndexOf(key)] = text;
		}else{
			keys.Add(key);
			texts.Add(text);
		}
	}

	public static string Get(string key){
		int index = keys.IndexOf(key);

		if(index < 0){ // No such key.
			// Missing keys come back as visible markers so gaps show up on screen instead of
			// throwing.
			return "!BAD_KEY:" + key + "!";
		}

		return texts[index];
	}

	public static string Get(int key){
		int index = keys.IndexOf(key.ToString());

		if(index < 0){ // No such key.
			return "!BAD_KEY:" + key + "!";
		}

		return texts[index];
	}

	public static bool Has(string key){ // Checks if there is such key.
		return keys.IndexOf(key) >= 0;
	}

	// Fully clear the system with texts.
	public static void Reset(){
		// Ready is cleared along with the texts, so callers must set it again after reloading.
		allTextsAreAdded = false;
		keys.Clear();
		texts.Clear();
	}

} // Texts.
