/*
 * Builds a device ID once and caches it in PlayerPrefs under UniqueID, so later calls return the
 * stored value whatever key is passed. A new ID joins the key, device model and three hex numbers,
 * then is percent-encoded, cleared of the listed Turkish letters and spaces, and uppercased.
 */
using UnityEngine;
using System;
using System.Text;

public class GenerateUniqueID : MonoBehaviour {

	public string name;
	private static readonly string reservedCharacters = "!*'();:@&=+$,/?%#[]";
    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public string GetUniqueID(string key){
        name = key;
        string result = string.Empty;
        if (PlayerPrefs.HasKey("UniqueID"))
        {
            result = PlayerPrefs.GetString("UniqueID");
            Debug.Log("Unique ID Already Exist: " + result);
        }
        else
        {
            System.Random rd = new System.Random();
            System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
            // Seconds since a fixed UTC instant; Convert.ToInt64 rounds it before hex formatting.
            double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;

            // Time.time is seconds since startup, scaled to microseconds; the last part is a
            // random value below 1000000000.
            result = name + "-" + SystemInfo.deviceModel + "-" + string.Format("{0:X}", Convert.ToInt64(timestamp))
		    + "-" + string.Format("{0:X}", Convert.ToInt64(Time.time * 1000000)) + "-" + string.Format("{0:X}", rd.Next(1000000000));

            Debug.Log("Generated Unique ID: " + result);
            // Encode reserved chars, replace Turkish Chars & UpperCase
            result = UrlEncode(result);

            Debug.Log("UTF Encoding... : " + result);
            PlayerPrefs.SetString("UniqueID", result);
            PlayerPrefs.Save();
        }
        return result;

	}

	private string UrlEncode(string value) {
		if (String.IsNullOrEmpty(value))
			return String.Empty;

		var sb = new StringBuilder();

		// Each reserved character becomes % followed by its code as two hex digits, so '/' becomes
		// %2F.
		foreach (char @char in value) {
			if (reservedCharacters.IndexOf(@char) == -1)
				sb.Append(@char);
			else
				sb.AppendFormat("%{0:X2}", (int)@char);
		}
		return ConvertTurkishChars(sb.ToString());
	}

	private string ConvertTurkishChars(string text) {
		string[] TurkishChars = {"Ğ", "ğ", "Ü", "ü", "Ş", "ş", "İ", "ı", "Ö", "ö", "Ç", "ç", " "};
		string[] EnglishChars = { "G", "g", "U", "u", "S", "s", "I", "i", "O", "o", "C", "c", "" };
		
		for(int i=0; i<TurkishChars.Length; i++) {
			// A space is not reserved, so it survives encoding and is removed here.
			text = text.Replace(TurkishChars[i], EnglishChars[i]);
		}
        text = text.ToUpper();
        return text;
	}
}
