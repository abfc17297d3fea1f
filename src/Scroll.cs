/*
 * Base for all scrolls: it holds the shared energy, cooldown and kill-streak state and the owner
 * set by Initialize, and leaves Use, Cast and BreakCast to each scroll. Every energy change is
 * pushed to the ScrollsController instance's display, so that instance must exist before energy is
 * restored or spent.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

public abstract class Scroll : MonoBehaviour
{
	public string Name;

	public Sprite ScrollSprite;
	public Sprite ScrollSpriteNoBackground;

	public int Cooldown;
	public bool IsReady;
	public int CurCooldown;

	public float CastTimeout;
	public int KillCounter;

	public int MaxEnergy;
	public int Energy;
	public int EnergyPerUsage;

	public int CurMaxCrystalls;
	public bool IsConsumable;

	protected CharacterController Owner { get; private set; }

	virtual protected void Start () {
	}

	virtual public void Interrupt () {
	}

	virtual public void Initialize (CharacterController owner) {
		Owner = owner;
	}


	public abstract void Use();

	public abstract void Cast ();
	public abstract void BreakCast ();

	/// <summary>
	/// Adds one energy per call up to MaxEnergy and marks the scroll ready once a full usage is
	/// stored; with EnergyPerUsage 3, it becomes ready on the third call from zero.
	/// </summary>
	public void RestoreEnergy ()
	{
		if (Energy < MaxEnergy)
		{
			Energy ++;
		}

		if (Energy >= EnergyPerUsage)
		{
			IsReady = true;
		}

		ScrollsController.ScrollsInst.UpdateEnergy(Energy, MaxEnergy, IsReady);
	}

	public void DecreaseEnergy ()
	{
		// Readiness is lost only when what is left cannot pay for another use; with 6 energy and 3
		// per use, the scroll stays ready after the first use.
		Energy -= EnergyPerUsage;
		if (Energy < EnergyPerUsage)
		{
			IsReady = false;
		}
		ScrollsController.ScrollsInst.UpdateEnergy(Energy, MaxEnergy, IsReady);
	}

	virtual public void Kill () {
		KillCounter ++;
		// From the third kill of a streak on, every kill schedules time to drop to 0.2 after 0.1
		// seconds and return to 1 after 0.3; each scroll here resets KillCounter in its Use.
		if (KillCounter >= 3)
		{
            CoroutinesHolder.Instance.AfterSeconds(0.1f, () => {
			    Time.timeScale = 0.2f;
            });
            CoroutinesHolder.Instance.AfterSeconds(0.3f, () => {
                Time.timeScale = 1f;
            });
		}
	}
}
