/*
 * Spawns a configured Monster prefab and an optional extra object at this object's position. Each
 * Set flag decides whether its matching value overrides the prefab's own. Destroying the spawner
 * also removes what it spawned.
 */
using UnityEngine;

public class MonsterSpawner : MonoBehaviour
{
	public Monster Monster;
	public Monster SpawnedMonster;

	public GameObject OtherObject;
	public GameObject SpawnedObject;

	public bool SetIsJumping;
	public bool SetVertSpeed;
	public bool SetG;
	public bool SetJumpTime;
	public bool Set_jumping;
	public bool Set_pushing;
	public bool SetisGrounded;
	public bool SetPushTime;
	public bool SetSeries;
	public bool SetSeriesPhase;

	public bool IsJumping;
	public float VertSpeed;
	public float G;
	public float JumpTime;
	public bool _jumping;
	public bool _pushing;
	public bool isGrounded;
	public float PushTime;
	public float[] Series;

	public int SeriesPhase;
	public int Level;

	public float HoverTimeout;
	public float HoverTimer;

	void Start ()
	{
		if(Monster)
		{
			// Only fields whose Set flag is true are copied; every other field keeps the prefab's
			// value.
			SpawnedMonster = Instantiate(Monster, transform.position, Quaternion.identity);

			if (SetVertSpeed)
			{
				SpawnedMonster.VertSpeed = VertSpeed;
			}

			if (SetG)
			{
				SpawnedMonster.G = G;
			}

			if (Set_jumping)
			{
				SpawnedMonster._jumping = _jumping;
			}

			if (Set_pushing)
			{
				SpawnedMonster._pushing = _pushing;
			}

			if (SetisGrounded)
			{
				SpawnedMonster.isGrounded = isGrounded;
			}

			if (SetPushTime)
			{
				SpawnedMonster.PushTime = PushTime;
			}

			if (SetSeries)
			{
				SpawnedMonster.Series = Series;
			}

			if (SetSeriesPhase)
			{
				SpawnedMonster.SeriesPhase = SeriesPhase;
			}

			if (SetJumpTime)
			{
				SpawnedMonster.JumpTime = JumpTime;
			}
			if (SetIsJumping)
			{
				SpawnedMonster.IsJumping = IsJumping;
			}
		}

		if(OtherObject)
		{
			SpawnedObject = Instantiate(OtherObject, transform.position, Quaternion.identity);
		}
	}

	void OnDestroy ()
	{
		// Before the game starts, the monster is destroyed at once; after that it is only flagged,
		// and its own four-second countdown removes it unless it becomes visible.
		if (SpawnedMonster && SpawnedMonster.gameObject && !GameController.isGameStarted)
		{
			Destroy(SpawnedMonster.gameObject);
		}
		else if (SpawnedMonster)
		{
			SpawnedMonster._toDestroy = true;
		}

		if (SpawnedObject && SpawnedObject.gameObject)
		{
			Destroy(SpawnedObject.gameObject);
		}
	}

}
