using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Static helpers shared by the game's scripts: readers for the dictionaries that
/// MiniJSON2.Json.Deserialize gives (numbers come as long or double), data row parsing, version
/// and time texts, sprite swaps, screen positions and the tweens (run over time by GHTween on the
/// moved object; positions, rotations and scales are local).
/// </summary>
public class GHTool
{
	/// <summary>
	/// Duration of the HUD slides of MoveIn and MoveOut.
	/// </summary>
	private const float MOVE_IN_OUT_DURATION = 0.3f;

	#region Dictionary readers
	/// <summary>
	/// 0 when the key is missing or its value is not a number.
	/// </summary>
	public static int GetIntFromDict(string iKey, Dictionary<string, object> iDict)
	{
		object aValue = GetValue(iKey, iDict);
		if (aValue is bool)
		{
			return (bool)aValue ? 1 : 0;
		}
		if (aValue is string)
		{
			double aParsed;
			if (double.TryParse((string)aValue, NumberStyles.Float, CultureInfo.InvariantCulture, out aParsed))
			{
				return (int)aParsed;
			}
			return 0;
		}
		if (aValue is long || aValue is int || aValue is short || aValue is byte)
		{
			return (int)Convert.ToInt64(aValue, CultureInfo.InvariantCulture);
		}
		if (aValue is double || aValue is float || aValue is decimal)
		{
			return (int)Math.Round(Convert.ToDouble(aValue, CultureInfo.InvariantCulture));
		}
		if (aValue is Enum)
		{
			return Convert.ToInt32(aValue, CultureInfo.InvariantCulture);
		}
		return 0;
	}

	/// <summary>
	/// 0 when the key is missing or its value is not a number.
	/// </summary>
	public static float GetFloatFromDict(string iKey, Dictionary<string, object> iDict)
	{
		object aValue = GetValue(iKey, iDict);
		if (aValue is bool)
		{
			return (bool)aValue ? 1f : 0f;
		}
		if (aValue is string)
		{
			float aParsed;
			if (float.TryParse((string)aValue, NumberStyles.Float, CultureInfo.InvariantCulture, out aParsed))
			{
				return aParsed;
			}
			return 0f;
		}
		if (aValue is IConvertible && !(aValue is DateTime))
		{
			return Convert.ToSingle(aValue, CultureInfo.InvariantCulture);
		}
		return 0f;
	}

	/// <summary>
	/// false when the key is missing; a number is true when it is not 0, a text when it reads
	/// "true" or a non-zero number.
	/// </summary>
	public static bool GetBoolFromDict(string iKey, Dictionary<string, object> iDict)
	{
		object aValue = GetValue(iKey, iDict);
		if (aValue is bool)
		{
			return (bool)aValue;
		}
		if (aValue is string)
		{
			bool aParsed;
			if (bool.TryParse((string)aValue, out aParsed))
			{
				return aParsed;
			}
			double aNumber;
			if (double.TryParse((string)aValue, NumberStyles.Float, CultureInfo.InvariantCulture, out aNumber))
			{
				return aNumber != 0;
			}
			return false;
		}
		if (aValue is IConvertible && !(aValue is DateTime))
		{
			return Convert.ToDouble(aValue, CultureInfo.InvariantCulture) != 0;
		}
		return false;
	}

	/// <summary>
	/// null when the key is missing or null; any other value as its invariant text.
	/// </summary>
	public static string GetStringFromDict(string iKey, Dictionary<string, object> iDict)
	{
		object aValue = GetValue(iKey, iDict);
		if (aValue == null)
		{
			return null;
		}
		if (aValue is string)
		{
			return (string)aValue;
		}
		return Convert.ToString(aValue, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A date saved by MiniJSON2 (its ToString in the current culture), an ISO 8601 text (one with
	/// a zone is turned into UTC), or a number of seconds since 1970-01-01 UTC. DateTime.MinValue
	/// when the key is missing or the value is none of these.
	/// </summary>
	public static DateTime GetDateTimeFromDict(string iKey, Dictionary<string, object> iDict)
	{
		return ToDateTime(GetValue(iKey, iDict));
	}

	/// <summary>
	/// Every entry's value read as GetIntFromDict reads it; an empty dictionary for null.
	/// </summary>
	public static Dictionary<string, int> ConvertToIntDictionary(Dictionary<string, object> iDict)
	{
		Dictionary<string, int> aResult = new Dictionary<string, int>();
		if (iDict != null)
		{
			foreach (string aKey in iDict.Keys)
			{
				aResult[aKey] = GetIntFromDict(aKey, iDict);
			}
		}
		return aResult;
	}

	/// <summary>
	/// Every entry's value read as GetDateTimeFromDict reads it; an empty dictionary for null.
	/// </summary>
	public static Dictionary<string, DateTime> ConvertToTimeDictionary(Dictionary<string, object> iDict)
	{
		Dictionary<string, DateTime> aResult = new Dictionary<string, DateTime>();
		if (iDict != null)
		{
			foreach (string aKey in iDict.Keys)
			{
				aResult[aKey] = GetDateTimeFromDict(aKey, iDict);
			}
		}
		return aResult;
	}

	private static object GetValue(string iKey, Dictionary<string, object> iDict)
	{
		object aValue;
		if (iDict == null || iKey == null || !iDict.TryGetValue(iKey, out aValue))
		{
			return null;
		}
		return aValue;
	}

	private static DateTime ToDateTime(object iValue)
	{
		if (iValue is DateTime)
		{
			return (DateTime)iValue;
		}
		if (iValue is string)
		{
			string aText = ((string)iValue).Trim();
			DateTime aParsed;
			if (DateTime.TryParse(aText, CultureInfo.CurrentCulture, DateTimeStyles.AdjustToUniversal, out aParsed))
			{
				return aParsed;
			}
			if (DateTime.TryParse(aText, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out aParsed))
			{
				return aParsed;
			}
			double aSeconds;
			if (double.TryParse(aText, NumberStyles.Float, CultureInfo.InvariantCulture, out aSeconds))
			{
				return FromUnixSeconds(aSeconds);
			}
			return DateTime.MinValue;
		}
		if (iValue is long || iValue is int || iValue is double || iValue is float)
		{
			return FromUnixSeconds(Convert.ToDouble(iValue, CultureInfo.InvariantCulture));
		}
		return DateTime.MinValue;
	}

	private static DateTime FromUnixSeconds(double iSeconds)
	{
		DateTime anEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		try
		{
			return anEpoch.AddSeconds(iSeconds);
		}
		catch (ArgumentOutOfRangeException)
		{
			return DateTime.MinValue;
		}
	}
	#endregion

	#region Data
	/// <summary>
	/// The rows of a comma-separated data file under Resources, split into fields: the first
	/// (header) row, blank rows, rows with fewer than iMinColumns fields and repeated header rows
	/// (first field iHeader) are left out. A missing file is logged and gives no rows.
	/// </summary>
	public static List<string[]> ReadDataRows(string iPath, string iHeader, int iMinColumns)
	{
		List<string[]> aRows = new List<string[]>();
		TextAsset aText = Resources.Load(iPath, typeof(TextAsset)) as TextAsset;
		if (aText == null)
		{
			Debug.LogError("Can't load " + iPath);
			return aRows;
		}

		string[] aLines = aText.text.Split('\n');
		for (int i = 1; i < aLines.Length; i++)
		{
			if (aLines[i].Trim() == string.Empty)
			{
				continue;
			}
			string[] aCols = ParseRow(aLines[i]);
			if (aCols.Length >= iMinColumns && aCols[0].Trim() != iHeader)
			{
				aRows.Add(aCols);
			}
		}
		return aRows;
	}

	/// <summary>
	/// Splits one row of a comma-separated data file into its fields. A field wrapped in double
	/// quotes may hold commas ("" inside it stands for one "); the quotes are removed. The fields
	/// are not trimmed, and a line end left on the row is dropped.
	/// </summary>
	public static string[] ParseRow(string iRow)
	{
		List<string> aFields = new List<string>();
		if (iRow == null)
		{
			return aFields.ToArray();
		}

		string aRow = iRow.TrimEnd('\r', '\n');
		StringBuilder aField = new StringBuilder();
		bool isQuoted = false;
		for (int i = 0; i < aRow.Length; i++)
		{
			char c = aRow[i];
			if (isQuoted)
			{
				if (c == '"')
				{
					if (i + 1 < aRow.Length && aRow[i + 1] == '"')
					{
						aField.Append('"');
						i++;
					}
					else
					{
						isQuoted = false;
					}
				}
				else
				{
					aField.Append(c);
				}
			}
			else if (c == ',')
			{
				aFields.Add(aField.ToString());
				aField.Length = 0;
			}
			else if (c == '"' && aField.ToString().Trim().Length == 0)
			{
				// A quote opens a quoted field only at its start (spaces before it are dropped).
				aField.Length = 0;
				isQuoted = true;
			}
			else
			{
				aField.Append(c);
			}
		}
		aFields.Add(aField.ToString());
		return aFields.ToArray();
	}

	/// <summary>
	/// The member of the enum type with exactly that name (case included), or null when there is
	/// none.
	/// </summary>
	public static object GetEnum(Type iType, string iName)
	{
		if (iType == null || !iType.IsEnum || string.IsNullOrEmpty(iName))
		{
			return null;
		}
		if (Array.IndexOf(Enum.GetNames(iType), iName) < 0)
		{
			return null;
		}
		return Enum.Parse(iType, iName);
	}

	/// <summary>
	/// The text with every occurrence of iFind replaced by iReplace.
	/// </summary>
	public static string ReplaceStringInString(string iText, string iFind, string iReplace)
	{
		if (string.IsNullOrEmpty(iText) || string.IsNullOrEmpty(iFind))
		{
			return iText;
		}
		return iText.Replace(iFind, iReplace ?? string.Empty);
	}

	/// <summary>
	/// The SHA-1 hash of the text's UTF-8 bytes as 40 lowercase hex digits (null hashes as the
	/// empty text).
	/// </summary>
	public static string SHA1Sum(string iText)
	{
		byte[] aHash;
		using (SHA1 aSHA1 = SHA1.Create())
		{
			aHash = aSHA1.ComputeHash(Encoding.UTF8.GetBytes(iText ?? string.Empty));
		}
		StringBuilder aHex = new StringBuilder(aHash.Length * 2);
		foreach (byte b in aHash)
		{
			aHex.Append(b.ToString("x2", CultureInfo.InvariantCulture));
		}
		return aHex.ToString();
	}
	#endregion

	#region Versions and time
	/// <summary>
	/// Compares the running app's version with another one (such as the latest on the server),
	/// part by part as numbers: -1 when the app's version is older, 1 when it is newer, 0 when
	/// they are the same or either is unknown. So -1 means an update is available.
	/// </summary>
	public static int CompareVersion(string iOtherVersion, string iAppVersion)
	{
		if (string.IsNullOrEmpty(iOtherVersion) || string.IsNullOrEmpty(iAppVersion))
		{
			return 0;
		}

		string[] otherParts = iOtherVersion.Trim().Split('.');
		string[] appParts = iAppVersion.Trim().Split('.');
		int aCount = Math.Max(otherParts.Length, appParts.Length);
		for (int i = 0; i < aCount; i++)
		{
			int anOther = i < otherParts.Length ? ParseVersionPart(otherParts[i]) : 0;
			int anApp = i < appParts.Length ? ParseVersionPart(appParts[i]) : 0;
			if (anApp < anOther)
			{
				return -1;
			}
			if (anApp > anOther)
			{
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Makes a version text readable as one number: the first dot stays and the later parts are
	/// joined after it, so "1.2.5" gives "1.25" and "2.0.1" gives "2.01". Null gives "0".
	/// </summary>
	public static string ConvertVersionTo2Digits(string iVersion)
	{
		if (string.IsNullOrEmpty(iVersion))
		{
			return "0";
		}

		string[] parts = iVersion.Trim().Split('.');
		if (parts.Length == 1)
		{
			return parts[0];
		}
		return parts[0] + "." + string.Join(string.Empty, parts, 1, parts.Length - 1);
	}

	/// <summary>
	/// A short countdown text: "2d 5h" from a day on, "3h 07m" from an hour on, else "4:09"
	/// (minutes and seconds). A negative span reads as zero.
	/// </summary>
	public static string ShowTimeSpan(TimeSpan iTimeSpan)
	{
		if (iTimeSpan < TimeSpan.Zero)
		{
			iTimeSpan = TimeSpan.Zero;
		}

		if (iTimeSpan.Days > 0)
		{
			return iTimeSpan.Days + "d " + iTimeSpan.Hours + "h";
		}
		if (iTimeSpan.Hours > 0)
		{
			return iTimeSpan.Hours + "h " + iTimeSpan.Minutes.ToString("00") + "m";
		}
		return iTimeSpan.Minutes + ":" + iTimeSpan.Seconds.ToString("00");
	}

	/// <summary>
	/// "hh:mm:ss", the hours counting whole days too ("27:04:09"). A negative span reads as zero.
	/// </summary>
	public static string ShowTimeSpanHoursMinutesSeconds(TimeSpan iTimeSpan)
	{
		if (iTimeSpan < TimeSpan.Zero)
		{
			iTimeSpan = TimeSpan.Zero;
		}

		int hours = (int)Math.Floor(iTimeSpan.TotalHours);
		return hours.ToString("00") + ":" + iTimeSpan.Minutes.ToString("00") + ":" + iTimeSpan.Seconds.ToString("00");
	}

	private static int ParseVersionPart(string iPart)
	{
		// Only the leading digits count, so "3b" reads as 3.
		int aValue = 0;
		foreach (char c in iPart.Trim())
		{
			if (c < '0' || c > '9')
			{
				break;
			}
			aValue = aValue * 10 + (c - '0');
		}
		return aValue;
	}
	#endregion

	#region Sprites and skins
	/// <summary>
	/// Shows another sprite of the sprite's collection.
	/// </summary>
	public static void ChangeSprite(tk2dSprite iSprite, string iSpriteName)
	{
		if (iSprite == null)
		{
			return;
		}
		iSprite.SetSprite(iSpriteName);
	}

	/// <summary>
	/// Shows another sprite on the object's sprite (or, without one, its first child sprite).
	/// </summary>
	public static void ChangeSprite(GameObject iGameObject, string iSpriteName)
	{
		if (iGameObject == null)
		{
			return;
		}
		tk2dBaseSprite aSprite = iGameObject.GetComponent<tk2dBaseSprite>();
		if (aSprite == null)
		{
			aSprite = iGameObject.GetComponentInChildren<tk2dBaseSprite>();
		}
		if (aSprite == null)
		{
			Debug.LogWarning("GHTool.ChangeSprite: no sprite on " + iGameObject.name);
			return;
		}
		aSprite.SetSprite(iSpriteName);
	}

	/// <summary>
	/// The same as ChangeSprite on an object.
	/// </summary>
	public static void SwitchImageTo(GameObject iGameObject, string iSpriteName)
	{
		ChangeSprite(iGameObject, iSpriteName);
	}

	/// <summary>
	/// The texture of a weapon skin, from Resources "Skins/" plus the skin's name.
	/// </summary>
	public static Texture GetSkinFrom(SkinID iSkinID)
	{
		return Resources.Load("Skins/" + iSkinID, typeof(Texture2D)) as Texture;
	}
	#endregion

	#region Screen
	/// <summary>
	/// The point of the z = 0 plane (where the boss and the stage are) under a screen position,
	/// as the main camera sees it.
	/// </summary>
	public static Vector3 GetWorldPos(Vector3 iScreenPosition)
	{
		Camera aCamera = Camera.main;
		if (aCamera == null)
		{
			Debug.LogWarning("GHTool.GetWorldPos: no main camera");
			return iScreenPosition;
		}

		Ray aRay = aCamera.ScreenPointToRay(iScreenPosition);
		if (Mathf.Abs(aRay.direction.z) > 0.0001f)
		{
			float aDistance = -aRay.origin.z / aRay.direction.z;
			return aRay.origin + aRay.direction * aDistance;
		}

		Vector3 aPosition = aCamera.ScreenToWorldPoint(new Vector3(iScreenPosition.x, iScreenPosition.y, -aCamera.transform.position.z));
		aPosition.z = 0f;
		return aPosition;
	}

	/// <summary>
	/// A HUD widget's baked in (true) or out (false) position in world space (see
	/// GHBakedPosition).
	/// </summary>
	public static Vector3 GetBakedPosition(GameObject iGameObject, bool iIsIn)
	{
		return GHBakedPosition.GetBakedPositionOf(iGameObject).GetWorldPosition(iIsIn);
	}
	#endregion

	#region Moving
	public static void MoveTo(GameObject iGameObject, Vector3 iPosition, float iDuration)
	{
		RunMoveTo(iGameObject, iPosition, iDuration, 0f, false, EZAnimation.EASING_TYPE.Spring);
	}

	public static void MoveTo(GameObject iGameObject, Vector3 iPosition, EZAnimation.EASING_TYPE iEasing, float iDuration, float iDelay)
	{
		RunMoveTo(iGameObject, iPosition, iDuration, iDelay, true, iEasing);
	}

	public static void MoveTo(GameObject iGameObject, Vector3 iPosition, float iDuration, float iDelay, EZAnimation.EASING_TYPE iEasing)
	{
		RunMoveTo(iGameObject, iPosition, iDuration, iDelay, true, iEasing);
	}

	/// <summary>
	/// Puts the object at iFrom, then moves it to iTo.
	/// </summary>
	public static void Move(GameObject iGameObject, Vector3 iFrom, Vector3 iTo, float iDuration)
	{
		if (iGameObject == null)
		{
			return;
		}
		GHTween.GetTweenOf(iGameObject).Stop(GHTween.Channel.Position);
		iGameObject.transform.localPosition = iFrom;
		RunMoveTo(iGameObject, iTo, iDuration, 0f, false, EZAnimation.EASING_TYPE.Spring);
	}

	/// <summary>
	/// Moves the object by an offset; runs alongside the object's other moves.
	/// </summary>
	public static void MoveBy(GameObject iGameObject, Vector3 iOffset, float iDuration)
	{
		RunMoveBy(iGameObject, iOffset, iDuration, 0f, false, EZAnimation.EASING_TYPE.Spring);
	}

	public static void MoveBy(GameObject iGameObject, Vector3 iOffset, float iDuration, float iDelay, EZAnimation.EASING_TYPE iEasing)
	{
		RunMoveBy(iGameObject, iOffset, iDuration, iDelay, true, iEasing);
	}

	/// <summary>
	/// Slides a HUD widget to its baked in position.
	/// </summary>
	public static void MoveIn(GameObject iGameObject)
	{
		if (iGameObject == null)
		{
			return;
		}
		Vector3 aPosition = GHBakedPosition.GetBakedPositionOf(iGameObject).GetLocalPosition(true);
		RunMoveTo(iGameObject, aPosition, MOVE_IN_OUT_DURATION, 0f, true, EZAnimation.EASING_TYPE.ExponentialOut);
	}

	/// <summary>
	/// Slides a HUD widget to its baked out position, off the screen.
	/// </summary>
	public static void MoveOut(GameObject iGameObject)
	{
		if (iGameObject == null)
		{
			return;
		}
		Vector3 aPosition = GHBakedPosition.GetBakedPositionOf(iGameObject).GetLocalPosition(false);
		RunMoveTo(iGameObject, aPosition, MOVE_IN_OUT_DURATION, 0f, true, EZAnimation.EASING_TYPE.ExponentialIn);
	}

	private static void RunMoveTo(GameObject iGameObject, Vector3 iPosition, float iDuration, float iDelay, bool iHasEasing, EZAnimation.EASING_TYPE iEasing)
	{
		if (iGameObject == null)
		{
			return;
		}
		Transform aTransform = iGameObject.transform;
		Vector3 aStart = aTransform.localPosition;
		GHTween.GetTweenOf(iGameObject).Run(GHTween.Channel.Position, false, iDuration, iDelay, iHasEasing, iEasing,
			delegate()
			{
				aStart = aTransform.localPosition;
			},
			delegate(float iEased, float iPreviousEased)
			{
				aTransform.localPosition = Interpolate(aStart, iPosition, iEased);
			});
	}

	private static void RunMoveBy(GameObject iGameObject, Vector3 iOffset, float iDuration, float iDelay, bool iHasEasing, EZAnimation.EASING_TYPE iEasing)
	{
		if (iGameObject == null)
		{
			return;
		}
		Transform aTransform = iGameObject.transform;
		GHTween.GetTweenOf(iGameObject).Run(GHTween.Channel.Position, true, iDuration, iDelay, iHasEasing, iEasing,
			null,
			delegate(float iEased, float iPreviousEased)
			{
				aTransform.localPosition += iOffset * (iEased - iPreviousEased);
			});
	}
	#endregion

	#region Rotating
	/// <summary>
	/// Turns the object to a local rotation given in Euler angles, each angle the short way.
	/// </summary>
	public static void RotateTo(GameObject iGameObject, Vector3 iEulerAngles, float iDuration)
	{
		if (iGameObject == null)
		{
			return;
		}
		Transform aTransform = iGameObject.transform;
		Vector3 aStart = aTransform.localEulerAngles;
		GHTween.GetTweenOf(iGameObject).Run(GHTween.Channel.Rotation, false, iDuration, 0f, false, EZAnimation.EASING_TYPE.Spring,
			delegate()
			{
				aStart = aTransform.localEulerAngles;
			},
			delegate(float iEased, float iPreviousEased)
			{
				if (iEased >= 1f)
				{
					aTransform.localRotation = Quaternion.Euler(iEulerAngles);
					return;
				}
				aTransform.localEulerAngles = new Vector3(
					aStart.x + Mathf.DeltaAngle(aStart.x, iEulerAngles.x) * iEased,
					aStart.y + Mathf.DeltaAngle(aStart.y, iEulerAngles.y) * iEased,
					aStart.z + Mathf.DeltaAngle(aStart.z, iEulerAngles.z) * iEased);
			});
	}

	/// <summary>
	/// Turns the object further by Euler angles in its own space; runs alongside its other turns.
	/// </summary>
	public static void RotateBy(GameObject iGameObject, Vector3 iEulerAngles, float iDuration)
	{
		if (iGameObject == null)
		{
			return;
		}
		Transform aTransform = iGameObject.transform;
		GHTween.GetTweenOf(iGameObject).Run(GHTween.Channel.Rotation, true, iDuration, 0f, false, EZAnimation.EASING_TYPE.Spring,
			null,
			delegate(float iEased, float iPreviousEased)
			{
				aTransform.localRotation = aTransform.localRotation * Quaternion.Euler(iEulerAngles * (iEased - iPreviousEased));
			});
	}
	#endregion

	#region Scaling
	/// <summary>
	/// Scales the object to a local scale; 0 s is at once.
	/// </summary>
	public static void ScaleTo(GameObject iGameObject, Vector3 iScale, float iDuration)
	{
		RunScaleTo(iGameObject, iScale, false, iDuration);
	}

	/// <summary>
	/// Puts the object at scale iFrom, then scales it to iTo.
	/// </summary>
	public static void Scale(GameObject iGameObject, Vector3 iFrom, Vector3 iTo, float iDuration)
	{
		if (iGameObject == null)
		{
			return;
		}
		GHTween.GetTweenOf(iGameObject).Stop(GHTween.Channel.Scale);
		iGameObject.transform.localScale = iFrom;
		RunScaleTo(iGameObject, iTo, false, iDuration);
	}

	/// <summary>
	/// Multiplies the object's scale axis by axis at once ((-1, 1, 1) flips it).
	/// </summary>
	public static void ScaleBy(GameObject iGameObject, Vector3 iFactor)
	{
		RunScaleTo(iGameObject, iFactor, true, 0f);
	}

	/// <summary>
	/// Multiplies the object's scale axis by axis over the duration.
	/// </summary>
	public static void ScaleBy(GameObject iGameObject, Vector3 iFactor, float iDuration)
	{
		RunScaleTo(iGameObject, iFactor, true, iDuration);
	}

	private static void RunScaleTo(GameObject iGameObject, Vector3 iScaleOrFactor, bool iIsFactor, float iDuration)
	{
		if (iGameObject == null)
		{
			return;
		}
		Transform aTransform = iGameObject.transform;
		Vector3 aStart = aTransform.localScale;
		Vector3 anEnd = iIsFactor ? Vector3.Scale(aStart, iScaleOrFactor) : iScaleOrFactor;
		GHTween.GetTweenOf(iGameObject).Run(GHTween.Channel.Scale, false, iDuration, 0f, false, EZAnimation.EASING_TYPE.Spring,
			delegate()
			{
				aStart = aTransform.localScale;
				anEnd = iIsFactor ? Vector3.Scale(aStart, iScaleOrFactor) : iScaleOrFactor;
			},
			delegate(float iEased, float iPreviousEased)
			{
				aTransform.localScale = Interpolate(aStart, anEnd, iEased);
			});
	}
	#endregion

	#region Fading
	/// <summary>
	/// Fades the object's sprite (tk2dBaseSprite colour) and renderer material to an alpha.
	/// </summary>
	public static void FadeTo(GameObject iGameObject, float iAlpha, float iDuration)
	{
		if (iGameObject == null)
		{
			return;
		}
		tk2dBaseSprite aSprite = iGameObject.GetComponent<tk2dBaseSprite>();
		Renderer aRenderer = iGameObject.renderer;
		if (aSprite == null && aRenderer == null)
		{
			return;
		}

		float aStart = 1f;
		GHTween.GetTweenOf(iGameObject).Run(GHTween.Channel.Alpha, false, iDuration, 0f, false, EZAnimation.EASING_TYPE.Spring,
			delegate()
			{
				aStart = aSprite != null ? aSprite.color.a : aRenderer.material.color.a;
			},
			delegate(float iEased, float iPreviousEased)
			{
				float anAlpha = iEased >= 1f ? iAlpha : Mathf.Clamp01(aStart + (iAlpha - aStart) * iEased);
				if (aSprite != null)
				{
					Color aColor = aSprite.color;
					aColor.a = anAlpha;
					aSprite.color = aColor;
				}
				if (aRenderer != null)
				{
					Color aColor = aRenderer.material.color;
					aColor.a = anAlpha;
					aRenderer.material.color = aColor;
				}
			});
	}

	/// <summary>
	/// Fades a text's colour to an alpha.
	/// </summary>
	public static void FadeText(SpriteText iText, float iAlpha, float iDuration)
	{
		if (iText == null)
		{
			return;
		}

		float aStart = iText.Color.a;
		GHTween.GetTweenOf(iText.gameObject).Run(GHTween.Channel.TextAlpha, false, iDuration, 0f, false, EZAnimation.EASING_TYPE.Spring,
			delegate()
			{
				aStart = iText.Color.a;
			},
			delegate(float iEased, float iPreviousEased)
			{
				Color aColor = iText.Color;
				aColor.a = iEased >= 1f ? iAlpha : Mathf.Clamp01(aStart + (iAlpha - aStart) * iEased);
				iText.Color = aColor;
			});
	}
	#endregion

	/// <summary>
	/// Stops every tween running on the object, leaving it where it is.
	/// </summary>
	public static void StopAnimation(GameObject iGameObject)
	{
		if (iGameObject == null)
		{
			return;
		}
		GHTween aTween = iGameObject.GetComponent<GHTween>();
		if (aTween != null)
		{
			aTween.StopAll();
		}
	}

	/// <summary>
	/// Cancels the device notifications the game has scheduled and clears those shown.
	/// </summary>
	public static void CancelAllLocalNotifications()
	{
		NotificationServices.CancelAllLocalNotifications();
		NotificationServices.ClearLocalNotifications();
	}

	/// <summary>
	/// From iFrom to iTo by an eased progress that may pass 1 (Spring); exactly iTo at 1.
	/// </summary>
	private static Vector3 Interpolate(Vector3 iFrom, Vector3 iTo, float iEased)
	{
		if (iEased == 1f)
		{
			return iTo;
		}
		return iFrom + (iTo - iFrom) * iEased;
	}
}
