/*
 * Pressing an on-screen button downloads a text file, which on success is parsed as a list of flat
 * JSON-like objects into Hash rows that are appended to rows and logged. The coroutine getData
 * waits on the request and hands its text to parseJSonData, which slices the list into object
 * bodies for parseRow. parseRow splits each body on commas and colons outside quotes through
 * splitOutsideQuotes, then converts every token with parseValue.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Globalization;
using UnityScript;
using UnityScript.Lang;
using UnityScript.Scripting;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class JSonTest : MonoBehaviour, IEvaluationDomainProvider
{
	private Array rows;
	protected EvaluationDomain evaluationDomain;

	public JSonTest()
	{
		this.rows = new Array();
	}

	public virtual void OnGUI()
	{
		if (GUI.Button(new Rect(5, 5, 100, 25), "get data"))
		{
			// Each press starts a new request, and rows keeps growing because nothing shown here
			// clears it.
			this.StartCoroutine_Auto(this.getData());
		}
	}

	private IEnumerator getData()
	{
		WWW www;
		www = new WWW("http://data.trenchrun.example/iphone/games/TrenchRun/web/sampleData.txt");
		yield return www;
		if (www.error != null)
		{
			Debug.Log("Error in getting data: " + www.error);
		}
		else
		{
			Debug.Log("DATA RETURNED: " + www.data);
			parseJSonData(www.data);
		}
	}

	/// <summary>
	/// Expects a list of flat objects like [{...},{...}]. Every "[" is removed, then the text is
	/// trimmed from the first character up to just before "}]", and the objects are split on "},{".
	/// Text without "}]", such as an empty list, gives no rows.
	/// </summary>
	private void parseJSonData(string data)
	{
		string tempStr;
		tempStr = data.Replace("[", string.Empty);
		if (tempStr.IndexOf("}]") < 0)
		{
			return;
		}
		// Example: '{"a":1},{"b":2}]' becomes '"a":1},{"b":2', dropping the first brace and
		// everything from "}]" on.
		tempStr = tempStr.Substring(1, tempStr.IndexOf("}]") - 1);
		Debug.Log("WITHOUT BRACKETS: " + tempStr);
		tempStr = tempStr.Replace("},{", "~");
		Array ary;
		ary = tempStr.Split(new char[]{"~"[0]});
		int i;
		i = 0;
		do
		{
			if (i >= ary.length)
			{
				break;
			}
			Debug.Log("Array: " + ary[i]);
			Hash row;
			row = parseRow((string) ary[i]);
			this.rows.Push(row);
			object key;
			for (System.Collections.IEnumerator keyEnumerator = UnityRuntimeServices.GetEnumerator(row.Keys); keyEnumerator.MoveNext(); )
			{
				key = keyEnumerator.Current;
				Debug.Log("key:" + key + ", value: " + row[key]);
				UnityRuntimeServices.Update(keyEnumerator, key);
			}
			++i;
		}
		while (true);
	}

	private static Hash parseRow(string text)
	{
		Hash row = new Hash();
		foreach (string pair in splitOutsideQuotes(text, ',', int.MaxValue))
		{
			if (pair.Trim().Length == 0)
			{
				continue;
			}
			System.Collections.Generic.List<string> keyValue = splitOutsideQuotes(pair, ':', 2);
			if (keyValue.Count < 2)
			{
				continue;
			}
			// Keys also pass through parseValue, so a quoted key becomes its unquoted text; a
			// repeated key overwrites the earlier value.
			row[parseValue(keyValue[0])] = parseValue(keyValue[1]);
		}
		return row;
	}

	private static System.Collections.Generic.List<string> splitOutsideQuotes(string text, char separator, int maxParts)
	{
		System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
		// quote holds the open quote character, or '\0' outside quotes. Inside quotes a backslash
		// skips the next character, so an escaped quote does not close the string.
		char quote = '\0';
		int start = 0;
		for (int n = 0; n < text.Length; n++)
		{
			char c = text[n];
			if (quote != '\0')
			{
				if (c == '\\')
				{
					n++;
				}
				else if (c == quote)
				{
					quote = '\0';
				}
			}
			else if (c == '"' || c == '\'')
			{
				quote = c;
			}
			else if (c == separator && parts.Count < maxParts - 1)
			{
				parts.Add(text.Substring(start, n - start));
				start = n + 1;
			}
		}
		// The tail is always added, so empty text yields one empty part.
		parts.Add(text.Substring(start));
		return parts;
	}

	private static object parseValue(string token)
	{
		token = token.Trim();
		if (token.Length >= 2 && (token[0] == '"' || token[0] == '\'') && token[token.Length - 1] == token[0])
		{
			return token.Substring(1, token.Length - 2).Replace("\\" + token[0], token[0].ToString()).Replace("\\\\", "\\");
		}
		int intValue;
		// Integers are tried before doubles, so "3" becomes int 3 and "3.5" a double. Tokens that
		// match nothing, such as null, come back as plain strings.
		if (int.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
		{
			return intValue;
		}
		double doubleValue;
		if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
		{
			return doubleValue;
		}
		if (token == "true")
		{
			return true;
		}
		if (token == "false")
		{
			return false;
		}
		return token;
	}

	public virtual void Main()
	{
	}

	public EvaluationDomain GetEvaluationDomain()
	{
		// Created on first request and reused afterwards.
		if (this.evaluationDomain == null)
		{
			this.evaluationDomain = new EvaluationDomain();
		}
		return this.evaluationDomain;
	}

	public string[] GetImports()
	{
		return new string[]{"UnityEngine", "System.Collections"};
	}

	[System.Serializable]
	public class ParseContext : EvaluationContext
	{
		public ParseContext(IEvaluationDomainProvider container) : base(container)
		{
		}
	}
}
