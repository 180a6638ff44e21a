/*
 * Counts the Zombie-tagged colliders overlapping this trigger and, when fxFlag is 1, turns the
 * parent zombie's footprint particles off while any overlap and back on once none do.
 */
using Spine.Unity;
using UnityEngine;

public class CheckCreateFootprint : MonoBehaviour
{
	public ZombieBase parentZombie { get; private set; }

	private int _checkZombieCount;

	private void Awake()
	{
		parentZombie = transform.parent.GetComponent<ZombieBase>();
	}

	private void OnTriggerEnter2D(Collider2D collider2d_)
	{
		if (collider2d_.gameObject.tag == "Zombie")
		{
			_checkZombieCount++;
            if(_checkZombieCount > 0 && UserInfoManager.fxFlag == 1)
            {
                parentZombie.EnableFootprintParticle(false);
            }
		}
	}

	private void OnTriggerExit2D(Collider2D collider2d_)
	{
		if (collider2d_.gameObject.tag == "Zombie")
		{
			_checkZombieCount--;

			if (_checkZombieCount <= 0)
			{
                // Clamped so an exit without a matching enter cannot leave the count negative.
                _checkZombieCount = 0;

                if (UserInfoManager.fxFlag == 1)
                {
                    parentZombie.EnableFootprintParticle(true);
                }
            }
		}
	}
}
