// Stand-ins for two asset scripts that the GamePlay scene uses: SmoothFollow (the camera follows its
// target) and MapCanvasController (the minimap centres on the player).
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public float distance = 10, height = 5;

	// Keeps the camera behind and above the target, looking at it.
	void LateUpdate()
	{
		if (target == null)
			return;
		transform.position = target.position - target.forward * distance + new Vector3(0, height, 0);
		transform.LookAt(target);
	}
}

public class MapCanvasController : MonoBehaviour
{
	public Transform playerTransform;

	void LateUpdate()
	{
		if (playerTransform != null)
			transform.position = new Vector3(playerTransform.position.x, transform.position.y, playerTransform.position.z);
	}
}
