/*
 * Each frame the left mouse button is held starts a coroutine that sends the static score, mode
 * and level, with a hash of the score, as one GET request. The reply is split into JSON objects,
 * and the rank from the second object is logged. The scoreSubmitted flag stops repeat requests and
 * is cleared on an error or a short reply so a later click retries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class LeaderboardTests : MonoBehaviour
{
	public bool isLoading = false;
	public string baseAddScoreURL = "http://203.0.113.10:8080/leaderboard/addscore.jspx";
	public string baseGetScoreURL = "http://203.0.113.10:8080/leaderboard/json.jspx";

	public static float score = 100f;
	public static int level = 1;
	public static int modeID = Leaderboard.MODE_DFA;
	/// <summary>
	/// Set before the request and cleared only on an error or a reply of 7 characters or fewer;
	/// after a longer reply it stays set, so later clicks start coroutines that just yield null.
	/// </summary>
	private bool scoreSubmitted = false;
	private Array rows = new Array();
	private Hash playerScore;
	private Array rankings;
	private Array addRankAry = new Array();

	public void Update()
	{
		if (Input.GetMouseButton(0))
		{
			StartCoroutine(addScore());
		}
	}

	private IEnumerator addScore()
	{
		if (!scoreSubmitted)
		{
			scoreSubmitted = true;
			rows = new Array();
			rankings = new Array();
			string hash = MD5.Md5Sum("YOUR_SCORE_SALT" + score);
			Debug.Log("HASH: " + hash);
			string url = baseAddScoreURL + "?v=2&gid=1&lid=" + modeID + "&name=" + WWW.EscapeURL("addScoreTests") + "&score=" + score + "&x=" + hash + "&meta=Level:" + level;
			Debug.Log("URL: " + url);
			WWW scoreSubmissionTarget = new WWW(url);
			isLoading = true;
			yield return scoreSubmissionTarget;
			isLoading = false;
			if (scoreSubmissionTarget.error == null)
			{
				Debug.Log("DATA RETURNED: " + scoreSubmissionTarget.data);
				// Replies of 7 characters or fewer count as failed and re-enable submission.
				if (scoreSubmissionTarget.data.Length > 7)
				{
					parseAddLeaderboardData(scoreSubmissionTarget.data);
				}
				else
				{
					scoreSubmitted = false;
				}
			}
			else
			{
				Debug.Log("Error in getting data: " + scoreSubmissionTarget.error);
				scoreSubmitted = false;
			}
		}
		yield return null;
	}

	private void parseAddLeaderboardData(string data)
	{
		parseLeaderboardData(data);
	}

	private void parseLeaderboardData(string data)
	{
		Hash addedRank;
		int i;
		// Adds '$' between adjacent objects so Split can separate them, e.g. "{a}{b}" becomes
		// "{a}${b}" and then "{a}" and "{b}"; a '$' inside a value would also split.
		data = data.Replace("}{", "}${");
		addRankAry = data.Split(char.Parse("$"));
		if (addRankAry.length > 1)
		{
			// The rank is read from the second object only; the first is ignored here.
			addedRank = parseJsonObject((string)RuntimeServices.Coerce(addRankAry[1], typeof(string)));
			Debug.Log("Rank = " + Mathf.FloorToInt(RuntimeServices.UnboxSingle(addedRank["rank"])));
		}
		for (i = 0; i < addRankAry.length; i++)
		{
			Debug.Log("\t\tRANK AT END: " + addRankAry[i]);
		}
	}

	private Hash parseJsonObject(string text)
	{
		Hash result = new Hash();
		if (text == null)
		{
			return result;
		}
		// Matches "key": "text" or "key": bare value ending before ',', '}' or ']'; nesting is
		// flattened and a repeated key overwrites. For example, {"rank":3,"name":"x"} gives rank =
		// 3f and name = "x".
		foreach (Match match in Regex.Matches(text, "\"([^\"]*)\"\\s*:\\s*(\"([^\"]*)\"|[^,}\\]]+)"))
		{
			float number;
			if (match.Groups[3].Success)
			{
				result[match.Groups[1].Value] = match.Groups[3].Value;
			}
			else if (float.TryParse(match.Groups[2].Value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				result[match.Groups[1].Value] = number;
			}
			else
			{
				// Bare values that are not numbers, such as true, are stored as trimmed strings.
				result[match.Groups[1].Value] = match.Groups[2].Value.Trim();
			}
		}
		return result;
	}

	public void Main()
	{
	}
}
