/*
 * Draws the aiming guide: a line from the launch point to the first wall, an arrow turned to the
 * clamped direction, and a ghost of the first zombie placed where a body of its collider radius
 * would first touch a block or wall. Enable copies the sprite and radius that SetDir relies on.
 */
using DG.Tweening;
using UnityEngine;

[ExecuteInEditMode]
public class GuideLine : MonoBehaviour
{
	public SpriteRenderer endPoint;
	public GameObject arrow;
	public LineRenderer lineRenderer;

	public Vector2 direction { get; private set; }
	public bool enable { get; private set; }

	private int _lineLayerMask;
	private int _endPointLayerMask;
	private float _radius;

	private void Awake()
	{
		_lineLayerMask = 1 << LayerMask.NameToLayer("Wall");
		// The line stops only at walls; the end point also stops at blocks.
		_endPointLayerMask = (1 << LayerMask.NameToLayer("Block")) + (1 << LayerMask.NameToLayer("Wall"));
	}

	public void Enable(bool enable_, Vector3 pos_ = new Vector3(), Vector2 dir_ = new Vector2())
	{
		enable = enable_;

		if (enable)
		{
			transform.position = pos_;

			endPoint.sprite = ZombieBase.zombieList[0].spriteRenderer.sprite;
			_radius = ZombieBase.zombieList[0].GetComponent<CircleCollider2D>().radius;
			gameObject.SetActive(true);
			SetDir(dir_);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public void SetDir(Vector2 dir_)
	{
		if(dir_ == Vector2.zero)
		{
			dir_ = Vector2.up;
		}

		// A direction more than the setting's limit angle from straight up is replaced by the
		// limit direction on the same side, chosen by the sign of x.
		if(Vector2.Angle(Vector2.up, dir_) > InGameManager.I.inGameSetting.zombieArrowLimitAngle)
		{
			if(dir_.x < 0)
			{
				dir_ = Evdanix.Util.Vector2FromAngle(-InGameManager.I.inGameSetting.zombieArrowLimitAngle);
			}
			else
			{
				dir_ = Evdanix.Util.Vector2FromAngle(InGameManager.I.inGameSetting.zombieArrowLimitAngle);
			}
		}

		direction = dir_.normalized;

		Vector2 startPos = transform.position;
		Vector2 endPos = transform.position;
		float endPosDist = 9999f;

		// Perpendicular to the direction in the plane, scaled to the radius: for direction (0, 1)
		// it is (radius, 0), so the two extra rays run along the left and right edges of the body.
		Vector2 normal = Vector3.Cross(direction, Vector3.forward);
		normal = normal.normalized * _radius;

		arrow.transform.up = direction;

		Ray2D ray2D = new Ray2D(startPos, direction);
		RaycastHit2D[] hit2Ds = Physics2D.RaycastAll(ray2D.origin, ray2D.direction, endPosDist, _lineLayerMask);
		endPos = hit2Ds[0].point;
		endPosDist = Vector2.Distance(startPos, endPos);

		lineRenderer.SetPosition(0, startPos);
		lineRenderer.SetPosition(1, startPos + direction * (endPosDist * 0.5f));
		lineRenderer.SetPosition(2, endPos);

		Vector2 leftStartPos = startPos - normal;
		ray2D = new Ray2D(leftStartPos, direction);
		// Searches only slightly past the wall distance; each edge hit is shifted back onto the
		// centre line, and the first hit closer than the current end point replaces it.
		hit2Ds = Physics2D.RaycastAll(ray2D.origin, ray2D.direction, endPosDist + 1f, _endPointLayerMask);
		for (int i = 0; i < hit2Ds.Length; ++i)
		{
			Vector2 hitPos = hit2Ds[i].point;
			hitPos = hitPos + normal;
			float dist = Vector2.Distance(startPos, hitPos);

			if (dist < endPosDist)
			{
				endPos = hitPos;
				endPosDist = dist;
				break;
			}
		}

		Vector2 rightStartPos = startPos + normal;
		ray2D = new Ray2D(rightStartPos, direction);
		hit2Ds = Physics2D.RaycastAll(ray2D.origin, ray2D.direction, endPosDist + 1f, _endPointLayerMask);
		for (int i = 0; i < hit2Ds.Length; ++i)
		{
			Vector2 hitPos = hit2Ds[i].point;
			hitPos = hitPos - normal;
			float dist = Vector2.Distance(startPos, hitPos);

			if (dist < endPosDist)
			{
				endPos = hitPos;
				endPosDist = dist;
				break;
			}
		}

		endPoint.transform.up = direction;
		endPoint.transform.position = endPos;
	}
}
