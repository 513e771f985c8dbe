/*
 * Builds quiz item lists from XML text assets loaded through Resources. One method expands proverb
 * items into one or two ProverbItem entries, one reads subject questions into SubjectItem entries
 * tagged with a given enum value, and one reads the six files XML/Subject1 to XML/Subject6 into
 * one ChallengeItem each. Each method resets its own field list and returns that same instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class XMLParser
{
    private List<ProverbItem> itemList;

    private List<SubjectItem> subjectList;
    private List<SubjectItem> questionList;
    private List<ChallengeItem> questionLists;

    public List<ProverbItem> parseProverbObjects(string xmlPath)
    {
        itemList = new List<ProverbItem>();
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, external DTDs and entities are not fetched while parsing.
        xmlDoc.XmlResolver = null;
        // Resources.Load yields null for a missing asset, which makes the next line throw; a
        // missing child element likewise makes the indexers below yield null and throw.
        TextAsset textAsset = (TextAsset)Resources.Load(xmlPath, typeof(TextAsset));

        xmlDoc.LoadXml(textAsset.text);
        XmlNodeList itemNodes = xmlDoc.GetElementsByTagName("Item");
        foreach (XmlNode itemNode in itemNodes)
        {
            // InnerXml keeps markup, so a text like "a & b" comes back as "a &amp; b".
            string id = itemNode["id"].InnerXml;
            string atasozu = itemNode["atasozu"].InnerXml;
            string key1 = itemNode["key1"].InnerXml;
            string cvp1_1 = itemNode["cvp1_1"].InnerXml;
            string cvp1_2 = itemNode["cvp1_2"].InnerXml;
            int degree2 = 0;
            // An empty degree counts as 0; any other text must parse as an integer or int.Parse
            // throws.
            if (!itemNode["degree2"].InnerXml.Equals(string.Empty))
            {
                degree2 = int.Parse(itemNode["degree2"].InnerXml);
            }
            string key2 = itemNode["key2"].InnerXml;
            string cvp2_1 = itemNode["cvp2_1"].InnerXml;
            string cvp2_2 = itemNode["cvp2_2"].InnerXml;
            int degree1 = 0;
            if (!itemNode["degree1"].InnerXml.Equals(string.Empty))
            {
                degree1 = int.Parse(itemNode["degree1"].InnerXml);
            }
            // With no second key, one item gets the suffix _0. Otherwise id 7 yields 7_1 with
            // key1, cvp1_1, cvp1_2 and degree1, and 7_2 with key2, cvp2_1, cvp2_2 and degree2.
            if (key2.Equals(string.Empty))
            {
                itemList.Add(new ProverbItem(id + "_0", atasozu, key1, cvp1_1, cvp1_2, degree1));
            }
            else
            {
                itemList.Add(new ProverbItem(id + "_1", atasozu, key1, cvp1_1, cvp1_2, degree1));
                itemList.Add(new ProverbItem(id + "_2", atasozu, key2, cvp2_1, cvp2_2, degree2));
            }
        }

        return itemList;
    }

    public List<SubjectItem> parseSubjectObjects(string xmlPath, QuestionDBManager.QuestionType subject)
    {
        subjectList = new List<SubjectItem>();
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        TextAsset textAsset = (TextAsset)Resources.Load(xmlPath, typeof(TextAsset));

        xmlDoc.LoadXml(textAsset.text);
        XmlNodeList itemNodes = xmlDoc.GetElementsByTagName("Item");
        foreach (XmlNode itemNode in itemNodes)
        {
            string id = itemNode["id"].InnerXml;
            string question = itemNode["question"].InnerXml;
            string key = itemNode["key"].InnerXml;
            string cvp1 = itemNode["cvp1"].InnerXml;
            string cvp2 = itemNode["cvp2"].InnerXml;
            string cvp3 = itemNode["cvp3"].InnerXml;
            // Unlike the proverb degrees, there is no empty check here, so an empty degree throws.
            int degree = int.Parse(itemNode["degree"].InnerXml);
            string img = itemNode["img"].InnerXml;

            // The enum value's name, from ToString, is passed as the last argument.
            subjectList.Add(new SubjectItem(id, question, key, cvp1, cvp2, cvp3, degree, img, subject.ToString()));
        }
        return subjectList;
    }

    public List<ChallengeItem> parseQuestionObjects()
    {
        questionLists = new List<ChallengeItem>();

        XmlDocument xmlDoc = new XmlDocument();
        // One XmlDocument serves all six files; each LoadXml replaces the previous content.
        xmlDoc.XmlResolver = null;

        for (int i = 0; i < 6; i++)
        {
            // A fresh list per file keeps each ChallengeItem's questions separate; after the loop
            // the field holds the Subject6 list.
            questionList = new List<SubjectItem>();

            TextAsset textAsset = (TextAsset)Resources.Load("XML/Subject" + (i + 1), typeof(TextAsset));
            xmlDoc.LoadXml(textAsset.text);

            XmlNodeList itemNodes = xmlDoc.GetElementsByTagName("Item");

            foreach (XmlNode itemNode in itemNodes)
            {
                string id = itemNode["id"].InnerXml;
                string question = itemNode["question"].InnerXml;
                string key = itemNode["key"].InnerXml;
                string cvp1 = itemNode["cvp1"].InnerXml;
                string cvp2 = itemNode["cvp2"].InnerXml;
                string cvp3 = itemNode["cvp3"].InnerXml;
                int degree = int.Parse(itemNode["degree"].InnerXml);
                string img = itemNode["img"].InnerXml;

                questionList.Add(new SubjectItem(id, question, key, cvp1, cvp2, cvp3, degree, img, "Subject" + (i + 1)));
            }

            questionLists.Add(new ChallengeItem("Subject" + (i + 1), questionList));
        }

        return questionLists;
    }
}
