/*
 * Drives cinematic motion of the GameObject it sits on: coroutines ease its yaw, its position and
 * its full rotation toward targets with Unity's SmoothDamp functions, fly it in a straight line,
 * and raise or lower a shared enemy bubble. Three bool flags act as locks. Each coroutine returns
 * at once if its flag is already set, holds the flag while it runs and clears it on exit, so
 * clearing a flag from outside stops the running move on its next frame. Callers start the
 * movements with StartCoroutine. All end checks use the 0.01 tolerance in Approximately.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CinematicActions : MonoBehaviour
{
	/// <summary>
	/// Height handed to the bubble only when the bubble is first created.
	/// </summary>
	public float height = 0.8f;

	/// <summary>
	/// Lock shared by ApplyStaticRotation and ApplyStaticRotation2.
	/// </summary>
	public bool rotating = false;

	/// <summary>
	/// Lock shared by MovePlane, MovePlane2, MoveCamera, MoveUfoTo and MoveUfoTo2, so only one of
	/// these five runs at a time on this object.
	/// </summary>
	public bool movingPlane = false;

	/// <summary>
	/// Lock shared by MoveCharacterTo and MoveCharacterTo2.
	/// </summary>
	public bool movingCharacter = false;

	public Material eyesMaterial;

	/// <summary>
	/// Number of equal-width frames across the eyes texture, used by ChangeFace to step its
	/// horizontal offset.
	/// </summary>
	public float faces;

	public GameObject enemyBubblePrefab;

	/// <summary>
	/// Created by the first EnemyBubbleUp and then kept and reused; EnemyBubbleDown does not
	/// destroy it.
	/// </summary>
	public GameObject enemyBubbleInstance;

	public virtual void EnemyBubbleUp (int number, float speed, float waitTime)
	{
		// On first use the prefab is instantiated and parented here, so it follows this object,
		// and its EnemyBubble gets height and target. Later calls only retarget it, so a changed
		// height takes effect only on a new instance. Up is started on the bubble's own component,
		// so the coroutine runs on the bubble, not on this object.
		if (enemyBubbleInstance == null) {
			enemyBubbleInstance = (GameObject)UnityEngine.Object.Instantiate (enemyBubblePrefab);
			enemyBubbleInstance.transform.parent = transform;
			((EnemyBubble)enemyBubbleInstance.GetComponent (typeof(EnemyBubble))).height = height;
			((EnemyBubble)enemyBubbleInstance.GetComponent (typeof(EnemyBubble))).target = transform;
			((EnemyBubble)enemyBubbleInstance.GetComponent (typeof(EnemyBubble))).StartCoroutine (((EnemyBubble)enemyBubbleInstance.GetComponent (typeof(EnemyBubble))).Up (number, speed, waitTime));
		} else {
			((EnemyBubble)enemyBubbleInstance.GetComponent (typeof(EnemyBubble))).target = transform;
			((EnemyBubble)enemyBubbleInstance.GetComponent (typeof(EnemyBubble))).StartCoroutine (((EnemyBubble)enemyBubbleInstance.GetComponent (typeof(EnemyBubble))).Up (number, speed, waitTime));
		}
	}

	public virtual void EnemyBubbleDown (float speed)
	{
		// With no instance there is nothing to lower, so the call does nothing.
		if (enemyBubbleInstance == null)
			return;
		((EnemyBubble)enemyBubbleInstance.GetComponent (typeof(EnemyBubble))).StartCoroutine (((EnemyBubble)enemyBubbleInstance.GetComponent (typeof(EnemyBubble))).Down (speed));
	}

	/// <summary>
	/// Turns the yaw by angle degrees relative to the current yaw, rounded to a whole degree,
	/// easing with SmoothDampAngle; time is the smoothing time.
	/// </summary>
	public virtual IEnumerator ApplyStaticRotation (float angle, float time)
	{
		if (rotating)
			yield break;
		// yvel carries SmoothDampAngle's velocity from frame to frame; resetting it each frame
		// would restart the easing.
		float yvel = 0;
		// Example: yaw 350.4 rounds to 350, plus 30 gives 380, which the check below wraps to 20;
		// yaw 10 minus 30 gives -20, which wraps to 340. Each wrap corrects by 360 only once.
		angle = Mathf.Round (transform.rotation.eulerAngles.y) + angle;
		if (!(angle <= 360))
			angle -= 360;
		if (!(angle >= 0))
			angle += 360;
		// eulerAngles.y never reports 360, so 360 is mapped to 0.
		if (angle == 360)
			angle = 0;
		rotating = true;
		// Loop ends when the yaw is within 0.01 degrees of the target, across the 360 wrap, or
		// when another caller clears rotating; the final snap below then sets the exact angle.
		while (rotating && !Approximately (transform.rotation.eulerAngles.y, angle) && !Approximately (Mathf.Abs (transform.rotation.eulerAngles.y - angle), 360)) {
			// Quaternion and Vector3 are structs, so the rotation is copied, its euler y replaced
			// and the whole rotation assigned back; x and z stay as read.
			float yc = Mathf.SmoothDampAngle (transform.rotation.eulerAngles.y, angle, ref yvel, time);
			var stepRotation = transform.rotation;
			Vector3 stepEuler = stepRotation.eulerAngles;
			stepEuler.y = yc;
			stepRotation.eulerAngles = stepEuler;
			transform.rotation = stepRotation;
			yield return null;
		}
		// Snaps to the exact target so the 0.01-degree tolerance leaves no residue; this also runs
		// when the loop was stopped by clearing rotating, which jumps straight to the target.
		float y = angle;
		var finalRotation = transform.rotation;
		Vector3 finalEuler = finalRotation.eulerAngles;
		finalEuler.y = y;
		finalRotation.eulerAngles = finalEuler;
		transform.rotation = finalRotation;
		rotating = false;
	}

	/// <summary>
	/// Same as ApplyStaticRotation, but angle is the target yaw itself rather than an offset; it
	/// gets the same single wrap into 0 to 360.
	/// </summary>
	public virtual IEnumerator ApplyStaticRotation2 (float angle, float time)
	{
		if (rotating)
			yield break;
		float yvel = 0;
		if (!(angle <= 360))
			angle -= 360;
		if (!(angle >= 0))
			angle += 360;
		if (angle == 360)
			angle = 0;
		rotating = true;
		while (rotating && !Approximately (transform.rotation.eulerAngles.y, angle) && !Approximately (Mathf.Abs (transform.rotation.eulerAngles.y - angle), 360)) {
			float yc = Mathf.SmoothDampAngle (transform.rotation.eulerAngles.y, angle, ref yvel, time);
			var stepRotation = transform.rotation;
			Vector3 stepEuler = stepRotation.eulerAngles;
			stepEuler.y = yc;
			stepRotation.eulerAngles = stepEuler;
			transform.rotation = stepRotation;
			yield return null;
		}
		float y = angle;
		var finalRotation = transform.rotation;
		Vector3 finalEuler = finalRotation.eulerAngles;
		finalEuler.y = y;
		finalRotation.eulerAngles = finalEuler;
		transform.rotation = finalRotation;
		rotating = false;
	}

	/// <summary>
	/// Eases all three position axes toward endPosition, each with its own SmoothDamp velocity kept
	/// in posVel; the loop ends when x is within 0.01 of its target, so x alone decides.
	/// </summary>
	public virtual IEnumerator MoveCharacterTo (Vector3 endPosition, float time)
	{
		if (movingCharacter)
			yield break;
		Vector3 posVel = new Vector3 ();
		movingCharacter = true;
		while (movingCharacter && !Approximately (transform.position.x, endPosition.x)) {
			// Each axis is written back before the next is read, in x, y, z order; every write
			// changes only its own component.
			float xc = Mathf.SmoothDamp (transform.position.x, endPosition.x, ref posVel.x, time);
			var positionX = transform.position;
			positionX.x = xc;
			transform.position = positionX;
			float yc = Mathf.SmoothDamp (transform.position.y, endPosition.y, ref posVel.y, time);
			var positionY = transform.position;
			positionY.y = yc;
			transform.position = positionY;
			float zc = Mathf.SmoothDamp (transform.position.z, endPosition.z, ref posVel.z, time);
			var positionZ = transform.position;
			positionZ.z = zc;
			transform.position = positionZ;
			yield return null;
		}
		// Cleared on exit so a later call is not refused by the lock.
		movingCharacter = false;
	}

	/// <summary>
	/// Same as MoveCharacterTo, except that the z axis decides when the move ends.
	/// </summary>
	public virtual IEnumerator MoveCharacterTo2 (Vector3 endPosition, float time)
	{
		if (movingCharacter)
			yield break;
		Vector3 posVel = new Vector3 ();
		movingCharacter = true;
		while (movingCharacter && !Approximately (transform.position.z, endPosition.z)) {
			float xc = Mathf.SmoothDamp (transform.position.x, endPosition.x, ref posVel.x, time);
			var positionX = transform.position;
			positionX.x = xc;
			transform.position = positionX;
			float yc = Mathf.SmoothDamp (transform.position.y, endPosition.y, ref posVel.y, time);
			var positionY = transform.position;
			positionY.y = yc;
			transform.position = positionY;
			float zc = Mathf.SmoothDamp (transform.position.z, endPosition.z, ref posVel.z, time);
			var positionZ = transform.position;
			positionZ.z = zc;
			transform.position = positionZ;
			yield return null;
		}
		movingCharacter = false;
	}

	/// <summary>
	/// Eases position and each Euler angle toward endPosition and endRotation with one smoothing
	/// time; rotVel holds the three angular velocities between frames.
	/// </summary>
	public virtual IEnumerator MovePlane (Vector3 endPosition, Vector3 endRotation, float time)
	{
		if (movingPlane)
			yield break;
		Vector3 posVel = new Vector3 ();
		Vector3 rotVel = new Vector3 ();
		movingPlane = true;
		// Only the x axis decides when the move ends, as in MoveCharacterTo.
		while (movingPlane && !Approximately (transform.position.x, endPosition.x)) {
			float xc = Mathf.SmoothDamp (transform.position.x, endPosition.x, ref posVel.x, time);
			var positionX = transform.position;
			positionX.x = xc;
			transform.position = positionX;
			float yc = Mathf.SmoothDamp (transform.position.y, endPosition.y, ref posVel.y, time);
			var positionY = transform.position;
			positionY.y = yc;
			transform.position = positionY;
			float zc = Mathf.SmoothDamp (transform.position.z, endPosition.z, ref posVel.z, time);
			var positionZ = transform.position;
			positionZ.z = zc;
			transform.position = positionZ;
			// SmoothDampAngle takes the shorter way around 360 degrees; x, y and z are set one
			// after another, each rereading the rotation left by the step before.
			float angleX = Mathf.SmoothDampAngle (transform.rotation.eulerAngles.x, endRotation.x, ref rotVel.x, time);
			var rotationX = transform.rotation;
			Vector3 eulerX = rotationX.eulerAngles;
			eulerX.x = angleX;
			rotationX.eulerAngles = eulerX;
			transform.rotation = rotationX;
			float angleY = Mathf.SmoothDampAngle (transform.rotation.eulerAngles.y, endRotation.y, ref rotVel.y, time);
			var rotationY = transform.rotation;
			Vector3 eulerY = rotationY.eulerAngles;
			eulerY.y = angleY;
			rotationY.eulerAngles = eulerY;
			transform.rotation = rotationY;
			float angleZ = Mathf.SmoothDampAngle (transform.rotation.eulerAngles.z, endRotation.z, ref rotVel.z, time);
			var rotationZ = transform.rotation;
			Vector3 eulerZ = rotationZ.eulerAngles;
			eulerZ.z = angleZ;
			rotationZ.eulerAngles = eulerZ;
			transform.rotation = rotationZ;
			yield return null;
		}
		movingPlane = false;
	}

	/// <summary>
	/// Same per-frame update as MovePlane; only the end test differs.
	/// </summary>
	public virtual IEnumerator MovePlane2 (Vector3 endPosition, Vector3 endRotation, float time)
	{
		if (movingPlane)
			yield break;
		Vector3 posVel = new Vector3 ();
		Vector3 rotVel = new Vector3 ();
		movingPlane = true;
		// Here the y axis decides when the move ends.
		while (movingPlane && !Approximately (transform.position.y, endPosition.y)) {
			float xc = Mathf.SmoothDamp (transform.position.x, endPosition.x, ref posVel.x, time);
			var positionX = transform.position;
			positionX.x = xc;
			transform.position = positionX;
			float yc = Mathf.SmoothDamp (transform.position.y, endPosition.y, ref posVel.y, time);
			var positionY = transform.position;
			positionY.y = yc;
			transform.position = positionY;
			float zc = Mathf.SmoothDamp (transform.position.z, endPosition.z, ref posVel.z, time);
			var positionZ = transform.position;
			positionZ.z = zc;
			transform.position = positionZ;
			float angleX = Mathf.SmoothDampAngle (transform.rotation.eulerAngles.x, endRotation.x, ref rotVel.x, time);
			var rotationX = transform.rotation;
			Vector3 eulerX = rotationX.eulerAngles;
			eulerX.x = angleX;
			rotationX.eulerAngles = eulerX;
			transform.rotation = rotationX;
			float angleY = Mathf.SmoothDampAngle (transform.rotation.eulerAngles.y, endRotation.y, ref rotVel.y, time);
			var rotationY = transform.rotation;
			Vector3 eulerY = rotationY.eulerAngles;
			eulerY.y = angleY;
			rotationY.eulerAngles = eulerY;
			transform.rotation = rotationY;
			float angleZ = Mathf.SmoothDampAngle (transform.rotation.eulerAngles.z, endRotation.z, ref rotVel.z, time);
			var rotationZ = transform.rotation;
			Vector3 eulerZ = rotationZ.eulerAngles;
			eulerZ.z = angleZ;
			rotationZ.eulerAngles = eulerZ;
			transform.rotation = rotationZ;
			yield return null;
		}
		movingPlane = false;
	}

	/// <summary>
	/// Same per-frame easing as MovePlane, but it ends by time rather than by position and runs for
	/// time*4 seconds from its start. Example: time 0.5 gives a two-second move. It shares the
	/// movingPlane lock.
	/// </summary>
	public virtual IEnumerator MoveCamera (Vector3 endPosition, Vector3 endRotation, float time)
	{
		if (movingPlane)
			yield break;
		Vector3 posVel = new Vector3 ();
		Vector3 rotVel = new Vector3 ();
		float startTime = Time.time;
		movingPlane = true;
		while (movingPlane) {
			float xc = Mathf.SmoothDamp (transform.position.x, endPosition.x, ref posVel.x, time);
			var positionX = transform.position;
			positionX.x = xc;
			transform.position = positionX;
			float yc = Mathf.SmoothDamp (transform.position.y, endPosition.y, ref posVel.y, time);
			var positionY = transform.position;
			positionY.y = yc;
			transform.position = positionY;
			float zc = Mathf.SmoothDamp (transform.position.z, endPosition.z, ref posVel.z, time);
			var positionZ = transform.position;
			positionZ.z = zc;
			transform.position = positionZ;
			float angleX = Mathf.SmoothDampAngle (transform.rotation.eulerAngles.x, endRotation.x, ref rotVel.x, time);
			var rotationX = transform.rotation;
			Vector3 eulerX = rotationX.eulerAngles;
			eulerX.x = angleX;
			rotationX.eulerAngles = eulerX;
			transform.rotation = rotationX;
			float angleY = Mathf.SmoothDampAngle (transform.rotation.eulerAngles.y, endRotation.y, ref rotVel.y, time);
			var rotationY = transform.rotation;
			Vector3 eulerY = rotationY.eulerAngles;
			eulerY.y = angleY;
			rotationY.eulerAngles = eulerY;
			transform.rotation = rotationY;
			float angleZ = Mathf.SmoothDampAngle (transform.rotation.eulerAngles.z, endRotation.z, ref rotVel.z, time);
			var rotationZ = transform.rotation;
			Vector3 eulerZ = rotationZ.eulerAngles;
			eulerZ.z = angleZ;
			rotationZ.eulerAngles = eulerZ;
			transform.rotation = rotationZ;
			// Checked after the frame's update, so the last frame still moves before the loop
			// ends.
			if (!(Time.time <= startTime + time * 4))
				movingPlane = false;
			yield return null;
		}
		movingPlane = false;
	}

	/// <summary>
	/// Flies in a straight line at speed units per second toward endPosition, pushed margin units
	/// further along the line from the starting point.
	/// </summary>
	public virtual IEnumerator MoveUfoTo (Vector3 endPosition, float speed, float acceleration, float margin)
	{
		if (movingPlane)
			yield break;
		Vector3 direction = endPosition - transform.position;
		// Example: from (0,0,0) to (10,0,0) with margin 2 the goal becomes (12,0,0); a negative
		// margin stops short.
		endPosition += direction.normalized * margin;
		// Facing the goal first lets the loop move along transform.forward.
		transform.LookAt (endPosition);
		movingPlane = true;
		// The flight ends once the target is no longer ahead, so a step past it ends it too.
		while (movingPlane && Vector3.Dot (endPosition - transform.position, transform.forward) > 0) {
			// acceleration is in units per second squared; each frame speed changes by
			// acceleration times the frame time, growing when it is positive and shrinking when it
			// is negative.
			if (acceleration != 0)
				speed += acceleration * Time.deltaTime;
			// Space.World is used because transform.forward is already a world direction.
			transform.Translate (transform.forward * speed * Time.deltaTime, Space.World);
			yield return null;
		}
		movingPlane = false;
	}

	/// <summary>
	/// Same as MoveUfoTo.
	/// </summary>
	public virtual IEnumerator MoveUfoTo2 (Vector3 endPosition, float speed, float acceleration, float margin)
	{
		if (movingPlane)
			yield break;
		Vector3 direction = endPosition - transform.position;
		endPosition += direction.normalized * margin;
		transform.LookAt (endPosition);
		movingPlane = true;
		while (movingPlane && Vector3.Dot (endPosition - transform.position, transform.forward) > 0) {
			if (acceleration != 0)
				speed += acceleration * Time.deltaTime;
			transform.Translate (transform.forward * speed * Time.deltaTime, Space.World);
			yield return null;
		}
		movingPlane = false;
	}

	/// <summary>
	/// Selects frame number, counted from 1, of a horizontal strip on the eyes material's main
	/// texture by shifting the texture's x offset.
	/// </summary>
	public virtual void ChangeFace (float number)
	{
		Vector2 offset = new Vector2 ();
		// Example: with faces 4, number 3 gives 1/4*2 = 0.5, the start of the third quarter;
		// number 1 gives 0.
		offset.x = 1 / faces * (number - 1);
		eyesMaterial.SetTextureOffset ("_MainTex", offset);
	}

	/// <summary>
	/// Returns true when x and y differ by less than 0.01, subtracting in whichever order gives a
	/// nonnegative difference. Example: 5 and 5.02 differ by 0.02, so the result is false.
	/// </summary>
	public virtual bool Approximately (float x, float y)
	{
		float dif = 0;
		if (!(x <= y)) {
			dif = x - y;
			if (dif >= 0.01f)
				return false;
		} else {
			dif = y - x;
			if (dif >= 0.01f)
				return false;
		}
		return true;
	}

	public virtual void Main ()
	{
	}
}
