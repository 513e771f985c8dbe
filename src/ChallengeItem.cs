/*
 * Serializable data holder pairing a string ID with a list of SubjectItem questions, exposed both
 * as public fields and as matching get/set properties.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ChallengeItem
{
	public string id;
	public List<SubjectItem> questions;

	public ChallengeItem(string id, List<SubjectItem> questions)
	{
		this.id = id;
		this.questions = questions;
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

	public List<SubjectItem> Questions
	{
		get
		{
			return questions;
		}

		set
		{
			questions = value;
		}
	}
}
