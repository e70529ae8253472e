using UnityEngine;

/// <summary>
/// A star trail that runs clockwise around the edge of its button (the button's box collider) to
/// draw the player's eye, until it is stopped.
/// </summary>
public class StarTrailScript : MonoBehaviour
{
	public GameObject trailGO;
	/// <summary>
	/// Seconds for one lap around the button.
	/// </summary>
	public float lapTime = 1.2f;

	private bool isTrailing = false;
	private float trailTime = 0f;
	private Vector3[] corners;

	#region Unity messages
	void Awake()
	{
		// The corners run top-left, top-right, bottom-right, bottom-left, so the lap is clockwise.
		BoxCollider lBoxCollider = GetComponent<BoxCollider>();
		Vector3 lCenter = lBoxCollider != null ? lBoxCollider.center : Vector3.zero;
		Vector3 lHalfSize = (lBoxCollider != null ? lBoxCollider.size : Vector3.one) * 0.5f;
		float lZ = lCenter.z - lHalfSize.z - 0.01f;
		corners = new Vector3[]
		{
			new Vector3(lCenter.x - lHalfSize.x, lCenter.y + lHalfSize.y, lZ),
			new Vector3(lCenter.x + lHalfSize.x, lCenter.y + lHalfSize.y, lZ),
			new Vector3(lCenter.x + lHalfSize.x, lCenter.y - lHalfSize.y, lZ),
			new Vector3(lCenter.x - lHalfSize.x, lCenter.y - lHalfSize.y, lZ)
		};

		if (!isTrailing)
		{
			SetTrailVisible(false);
		}
	}

	void Update()
	{
		if (!isTrailing)
		{
			return;
		}
		trailTime += Time.deltaTime;
		UpdateTrailPosition();
	}
	#endregion

	public void StartTrail()
	{
		if (isTrailing)
		{
			return;
		}
		isTrailing = true;
		trailTime = 0f;
		UpdateTrailPosition();
		SetTrailVisible(true);
	}

	public void StopTrail()
	{
		isTrailing = false;
		SetTrailVisible(false);
	}

	private void UpdateTrailPosition()
	{
		if (trailGO == null)
		{
			return;
		}
		// One lap is four sides; the whole part picks the side and the rest is the way along it.
		float lLapPart = (trailTime % lapTime) / lapTime * 4f;
		int lSide = Mathf.Min(3, Mathf.FloorToInt(lLapPart));
		trailGO.transform.localPosition = Vector3.Lerp(corners[lSide], corners[(lSide + 1) % 4], lLapPart - lSide);
	}

	private void SetTrailVisible(bool iIsVisible)
	{
		if (trailGO == null)
		{
			return;
		}
		ParticleSystem lParticleSystem = trailGO.GetComponent<ParticleSystem>();
		if (lParticleSystem != null)
		{
			lParticleSystem.enableEmission = iIsVisible;
		}
		trailGO.SetActive(iIsVisible);
	}
}
