/*
 * Every actionTime seconds, puts the object back at its starting local position, clears its linear
 * and angular motion and launches it leftward with a random impulse between forceMinValue and
 * forceMaxValue.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class BGBasketballObject : MonoBehaviour
{
	public Rigidbody2D rigidbody2D { get; private set; }

	public float actionTime;
	public float forceMinValue;
	public float forceMaxValue;

	private float _currentTime;
	private Vector3 _actionStartPos = Vector3.zero;

	private void Awake()
	{
		rigidbody2D = GetComponent<Rigidbody2D>();
	}

	void Start()
    {
		_actionStartPos = transform.localPosition;
	}

    void Update()
    {
		_currentTime += Time.deltaTime;

		if (_currentTime >= actionTime)
		{
			Action();
			// Reset to zero rather than reduced by actionTime, so any time past the threshold is
			// dropped.
			_currentTime = 0;
		}
	}

	private void Action()
	{
		transform.localPosition = _actionStartPos;
		rigidbody2D.velocity = Vector2.zero;
		rigidbody2D.angularVelocity = 0;
		rigidbody2D.AddForce(new Vector2(-Random.Range(forceMinValue, forceMaxValue), 0), ForceMode2D.Impulse);
	}
}
