/*
 * Static helpers that keep game data in PlayerPrefs. Asked question ids form an indexed list per
 * question type and level: keys type-level_0, type-level_1 and so on hold ids, and
 * type-level_count holds how many there are, so each list method reads the count first. Other
 * members store the last mode per type, the challenge high score, and the user name and id.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestionDBManager : MonoBehaviour {

	#region Question DB
	public enum QuestionType {Proverb,Subject1,Subject2,Subject3,Subject4,Subject5,Subject6};

	public static void setAskedQuestion(QuestionType type, string id, int level){
		// A missing count reads as 0, so the first id goes to index 0; for example Proverb at
		// level 2 uses Proverb-2_count and Proverb-2_0.
		int count = PlayerPrefs.GetInt (type + "-" + level + "_count");
		bool foundFlag = false;
		for (int i = 0; i < count; i++) {
			string temp = PlayerPrefs.GetString (type+ "-" + level + "_" + i);
			if (temp.Equals (id)) {
				foundFlag = true;
				Debug.Log ("Question Exist: " + id);
				break;
			}
		}
		// Duplicates are skipped, so each id is stored once; a new id is written at index count
		// before the count grows.
		if (!foundFlag) {
			PlayerPrefs.SetString (type+ "-" + level + "_" + count, id);
			count++;
			PlayerPrefs.SetInt (type+ "-" + level + "_count", count);
		}
	}

	public static string getAskedQuestion(QuestionType type, string id, int level){
		// Returns the id itself when it is stored, otherwise the string -1.
		string resultString = "-1";
		int count = PlayerPrefs.GetInt (type + "-" + level + "_count");
		bool foundFlag = false;
		for (int i = 0; i < count; i++) {
			string temp = PlayerPrefs.GetString (type + "-" + level + "_" + i);
			if (temp.Equals (id)) {
				foundFlag = true;
				resultString = temp;
				Debug.Log ("Question Found: " + temp);
				break;
			}
		}
		if (!foundFlag) {
			Debug.Log ("Question Not Found: -1");
		}
		return resultString;
    }

    public static List<string> getAskedQuestions(QuestionType type, int level)
    {
        List<string> resultList = new List<string>();
        int count = PlayerPrefs.GetInt(type + "-" + level + "_count");
        for (int i = 0; i < count; i++)
        {
            string temp = PlayerPrefs.GetString(type + "-" + level + "_" + i);
            resultList.Add(temp);
        }
        // An empty list, not null, is returned when nothing is stored.
        if (resultList.Count == 0)
        {
            Debug.Log("QuestionList Not Found: -1");
        }
        return resultList;
    }

    public static void clearQuestions(QuestionType type, int level)
    {
        int count = PlayerPrefs.GetInt(type + "-" + level + "_count");
        for (int i = 0; i < count; i++)
        {
            PlayerPrefs.DeleteKey(type + "-" + level + "_" + i);
        }
        // Removing the count makes later reads see 0, so the list starts over at index 0.
        PlayerPrefs.DeleteKey(type + "-" + level + "_count");
    }

    public static void setLastQuestionMode(QuestionType type, int mode){
		PlayerPrefs.SetInt (type + "_Mode", mode);
	}

	public static int getLastQuestionMode(QuestionType type){
		return PlayerPrefs.GetInt (type + "_Mode");
	}
    #endregion

    #region Challenge
    public static void setHighScore(int highScore)
    {
        PlayerPrefs.SetInt("Challenge_HighScore", highScore);
    }

    public static int getHighScore()
    {
        return PlayerPrefs.GetInt("Challenge_HighScore");
    }
    #endregion

    #region User Info
    public static void setName(string name)
    {
        PlayerPrefs.SetString("Name_User", name);
    }

    public static string getName()
    {
        return PlayerPrefs.GetString("Name_User");
    }

    public static void setUniqueID(string id)
    {
        PlayerPrefs.SetString("User_ID", id);
    }

    public static string getUniqueID()
    {
        return PlayerPrefs.GetString("User_ID");
    }
    #endregion 
}
