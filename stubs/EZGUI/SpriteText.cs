// Stand-in for the EZ GUI plug-in's SpriteText: keeps its text, colour, character size and font;
// TotalWidth is the width of the widest line at one character size per visible character (inline
// colour tags such as [#FFFFFF] take no width). No rendering.
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	static readonly Regex colorTag = new Regex(@"\[#[0-9A-Fa-f]{6}([0-9A-Fa-f]{2})?\]");

	public string text = "";
	public Color color = Color.white;
	public float characterSize = 1f;

	[SerializeField] TextAsset font;
	[SerializeField] Material fontMaterial;

	public string Text
	{
		get { return text; }
		set { text = value ?? ""; }
	}

	public Color Color
	{
		get { return color; }
		set { color = value; }
	}

	public float TotalWidth
	{
		get
		{
			if (string.IsNullOrEmpty(text))
				return 0f;
			int widest = 0;
			foreach (string aLine in colorTag.Replace(text, "").Split('\n'))
				widest = Math.Max(widest, aLine.TrimEnd('\r').Length);
			return widest * characterSize;
		}
	}

	public void SetCharacterSize(float size)
	{
		characterSize = size;
	}

	public void SetFont(TextAsset newFont, Material fontMat)
	{
		font = newFont;
		fontMaterial = fontMat;
	}
}
