/*
 * Speech bubble that follows a world transform and plays a '#'-separated script. Init takes the
 * script and the Transform and starts Show; each frame Update places the bubble at the followed
 * position plus an offset. Each entry "content:delay:x_y:flip" waits its delay, then shows an
 * emoji (@), literal text ($) or a localized key for two seconds; the view closes after the last
 * entry.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;
using MiniFramework;
using UnityEngine.UI;

public class TalkView : BaseView
{
	UnityEngine.UI.Text tip;
	Image tipImg;
	Transform bg;

	static float spaceTime = 2f;//提示间隔

	string[] arr;
	/// <summary>
	/// An entry without a delay reuses the previous one, starting from 0.
	/// </summary>
	float delay;
	Vector3 offerPos = Vector3.up * 7.1f;

	string content = string.Empty;
	Transform follow;

	void Awake()
	{
		tip = transform.Find("Image/Text").GetComponent<UnityEngine.UI.Text>();
		tipImg = transform.Find("Image/TipImg").GetComponent<UnityEngine.UI.Image>();
		bg = transform.Find("Image/bg");


		switch (Define.Nationa)
		{
			case "chinese":
			case "chinesetraditional":
				tip.fontSize = 50;
				tip.resizeTextForBestFit = false;
				break;
		}
	}

	public override void Init(params object[] args)
	{
		// args[0] is the script and args[1] must be a Transform, or the cast throws.
		follow = (Transform)args[1];
		var strs = args[0].ToString().Split('#');
		StartCoroutine(Show(strs));
	}

	void Update()
	{
		if (null != follow)
			transform.position = ActionMap.Ins.WorldPosToUiPos(follow.position + offerPos);
	}

	IEnumerator Show(string[] tips)
	{
		int i = 0;
		WaitForSeconds spac = new WaitForSeconds(spaceTime);
		while (i < tips.Length)
		{
			arr = tips[i].Split(':');
			content = arr[0];
			if (arr.Length > 1)
			{
				// InvariantCulture keeps "0.5" parsing the same on every device locale. Example:
				// "hi:1.5:2_3:1" waits 1.5 s, offsets by (2, 3, 0) and mirrors the background.
				delay = float.Parse(arr[1], CultureInfo.InvariantCulture);
			}
			yield return new WaitForSeconds(delay);

			//偏移处理
			if (arr.Length > 2)
			{
				var offsetParts = arr[2].Split('_');
				offerPos = new Vector3(float.Parse(offsetParts[0], CultureInfo.InvariantCulture), float.Parse(offsetParts[1], CultureInfo.InvariantCulture), 0);
				// The new offset persists for later entries; calling Update moves the bubble at
				// once instead of a frame later.
				Update();
			}
			if (arr.Length > 3)
			{
				if (arr[3] == "1")
				{
					bg.localScale = new Vector3(-1, 1, 1);
				}
				else
				{
					bg.localScale = new Vector3(1, 1, 1);
				}
			}
			else
				bg.localScale = new Vector3(1, 1, 1);


			tipImg.transform.parent.gameObject.SetActive(true);
			bg.gameObject.SetActive(false);

			if (content.StartsWith("@"))
			{
				content = content.Substring(1);
				tipImg.sprite = Resources.Load<Sprite>(string.Format("UI/Emoji/{0}", content));
				tip.gameObject.SetActive(false);
				tipImg.gameObject.SetActive(true);
				bg.gameObject.SetActive(true);
			}
			else if (content.StartsWith("$"))
			{
				tip.text = content.Substring(1);
				tip.gameObject.SetActive(true);
				tipImg.gameObject.SetActive(false);
				bg.gameObject.SetActive(true);
			}
			else
			{
				var s = Common.GetString(content);
				// A key with no localized string shows "undefined".
				tip.text = (s == string.Empty) ? "undefined" : s;
				tip.gameObject.SetActive(true);
				tipImg.gameObject.SetActive(false);
				bg.gameObject.SetActive(true);
			}

			yield return spac;
			++i;
		}

		yield return null;
		Close();
	}
}
