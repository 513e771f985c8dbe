/*
 * Serializable record for one proverb question: an ID, the proverb text, a key, two answer strings
 * and an integer degree. Each value is stored in a public field and mirrored by a get/set property
 * that reads and writes that same field.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ProverbItem
{
	public string id;
	public string proverb;
	public string key;
	public string answer1;
	public string answer2;
	public int degree;

	/// <summary>
	/// Copies each argument as given; nothing is checked or trimmed.
	/// </summary>
	public ProverbItem(string id, string proverb, string key, string answer1, string answer2, int degree)
	{
		this.id = id;
		this.proverb = proverb;
		this.key = key;
		this.answer1 = answer1;
		this.answer2 = answer2;
		this.degree = degree;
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

	public string Proverb
	{
		get
		{
			return proverb;
		}

		set
		{
			proverb = value;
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
}
