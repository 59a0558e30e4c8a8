using UnityEngine;

/// <summary>
/// Makes the object breathe: its scale swells and shrinks around its own size.
/// </summary>
public class BreathMove : MonoBehaviour
{
	public float cycleTime = 1.2f;
	public float amplitude = 0.1f;

	Vector3 baseScale;

	void Start()
	{
		baseScale = transform.localScale;
	}

	void Update()
	{
		transform.localScale = baseScale * (1f + amplitude * Mathf.Sin(Time.time * 2f * Mathf.PI / cycleTime));
	}
}
