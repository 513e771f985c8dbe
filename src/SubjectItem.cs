/*
 * Serializable record for one multiple-choice question: its text, a key, three other answers, a
 * degree, an image path and a subject, each in a public field with a pass-through get/set
 * property.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SubjectItem
{
	public string id;
	public string question;
	/// <summary>
	/// SubjectQuestionFlow puts key on one of four buttons and counts a click as correct when the
	/// button label equals it.
	/// </summary>
	public string key;
	public string answer1;
	public string answer2;
	public string answer3;
	/// <summary>
	/// Only degrees 1, 2 and 3 are put into the easy, medium and hard tiers, so an item with any
	/// other value is never asked.
	/// </summary>
	public int degree;
	/// <summary>
	/// An empty path keeps the previous image; otherwise the sprite is loaded from Resources as
	/// questionType + "/" + imagePath.
	/// </summary>
	public string imagePath;
	public string subject;

	public SubjectItem(string id, string question, string key, string answer1, string answer2, string answer3, int degree, string imagePath, string subject)
	{
		this.id = id;
		this.question = question;
		this.key = key;
		this.answer1 = answer1;
		this.answer2 = answer2;
		this.answer3 = answer3;
		this.degree = degree;
		this.imagePath = imagePath;
		this.subject = subject;
	}

	public string Id
	{
		get
		{
			return id;
		}

		set
		{
			id = value;
		}
	}

	public string Question
	{
		get
		{
			return question;
		}

		set
		{
			question = value;
		}
	}

	public string Key
	{
		get
		{
			return key;
		}

		set
		{
			key = value;
		}
	}

	public string Answer1
	{
		get
		{
			return answer1;
		}

		set
		{
			answer1 = value;
		}
	}

	public string Answer2
	{
		get
		{
			return answer2;
		}

		set
		{
			answer2 = value;
		}
	}

	public string Answer3
	{
		get
		{
			return answer3;
		}

		set
		{
			answer3 = value;
		}
	}

	public int Degree
	{
		get
		{
			return degree;
		}

		set
		{
			degree = value;
		}
	}

	public string ImagePath
	{
		get
		{
			return imagePath;
		}

		set
		{
			imagePath = value;
		}
	}

	public string Subject
	{
		get
		{
			return subject;
		}

		set
		{
			subject = value;
		}
	}
}
