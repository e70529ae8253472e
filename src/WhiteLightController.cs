using UnityEngine;

/// <summary>
/// A screen-sized tint in front of the play camera: a flash or fade in front of everything, or a
/// dimming behind the boss and in front of the stage. It is drawn only while it has some alpha.
/// </summary>
public class WhiteLightController : MonoBehaviour
{
	public float frontLocalZ = 1.0f;
	public float backLocalZ = 10.8f;
	
	private Transform theTransform;
	private Color startColor;
	private Color targetColor;
	private float fadeDuration;
	private float fadeTime;
	private bool isFading = false;
	
	private void Awake()
	{
		theTransform = transform;
		Color color = renderer.material.color;
		color.a = 0.0f;
		ApplyColor(color);
	}
	
	public void SetPositionFront()
	{
		SetLocalZ(frontLocalZ);
	}
	
	public void SetPositionBack()
	{
		SetLocalZ(backLocalZ);
	}
	
	/// <summary>
	/// Sets the tint at once and stops a running fade.
	/// </summary>
	public void SetAlpha(float iAlpha, Color iColor)
	{
		isFading = false;
		Color color = iColor;
		color.a = iAlpha;
		ApplyColor(color);
	}
	
	/// <summary>
	/// Fades from the current tint to the given colour at the given alpha.
	/// </summary>
	public void SetAlpha(float iAlpha, float iDuration, Color iColor)
	{
		Color color = iColor;
		color.a = iAlpha;
		
		if (iDuration <= 0.0f)
		{
			SetAlpha(iAlpha, iColor);
			return;
		}
		
		startColor = renderer.material.color;
		targetColor = color;
		fadeDuration = iDuration;
		fadeTime = 0.0f;
		isFading = true;
	}
	
	private void Update()
	{
		if (!isFading)
			return;
		
		fadeTime += Time.deltaTime;
		float t = Mathf.Clamp01(fadeTime / fadeDuration);
		ApplyColor(Color.Lerp(startColor, targetColor, t));
		
		if (t >= 1.0f)
		{
			isFading = false;
		}
	}
	
	private void SetLocalZ(float iZ)
	{
		Vector3 position = theTransform.localPosition;
		position.z = iZ;
		theTransform.localPosition = position;
	}
	
	private void ApplyColor(Color iColor)
	{
		renderer.material.color = iColor;
		renderer.enabled = iColor.a > 0.0f;
	}
}
