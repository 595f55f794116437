/*
 * Spins the object at angularSpeed degrees per second around an axis that blends, at axisSpeed per
 * second, from the previous random axis toward a new one.
 */
using UnityEngine;

public class _Dbug : MonoBehaviour {

	private Vector3 lastAxis;

	[SerializeField] private float angularSpeed = 90f;
	[SerializeField] private float axisSpeed = 1f;
	private Vector3 desiredAxis = Vector3.up;
	private float axisPercent = 2f;

	void Update()
    {
		if(axisPercent >= 1f)
        {
			lastAxis = desiredAxis;
			// Integer Random.Range excludes its max, so each component is -1 or 0.
			desiredAxis = new Vector3(Random.Range(-1, 1), Random.Range(-1, 1), Random.Range(-1, 1));
			axisPercent = 0f;
		}
		axisPercent += axisSpeed * Time.deltaTime;
		transform.localRotation *= Quaternion.AngleAxis(angularSpeed * Time.deltaTime, Vector3.Lerp(lastAxis, desiredAxis, axisPercent));
	}
}
