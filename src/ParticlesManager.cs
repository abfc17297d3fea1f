/*
 * Drives particle effects according to the player's character. GameStart turns off every
 * character-specific system and turns on those matching GameController.PlayerCharacter, mostly by
 * Id and, for one group, by Name. Shot emits from the first system matching the character, or from
 * the default system if none matches. BloodCubes and BombSmoke always emit from their own fixed
 * systems. Instance is set in Start.
 */
using UnityEngine;

public class ParticlesManager : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem _particles;
	[SerializeField]
	private Transform _particlesTransform;
    [SerializeField]
    private ParticleSystem _unicorParticles;
    [SerializeField]
    private ParticleSystem _dragonKillParticles;
    [SerializeField]
	private ParticleSystem _bloodCubesParticles;
	[SerializeField]
	private ParticleSystem _yellowCubesParticles;
	[SerializeField]
	private ParticleSystem _whiteCubesParticles;
	[SerializeField]
	private ParticleSystem _bombSmokeParticles;
	[SerializeField]
	private ParticleSystem _heartsParticles;
	[SerializeField]
	private ParticleSystem _princeParticles;
	[SerializeField]
	private ParticleSystem _batsParticles;
	[SerializeField]
	private ParticleSystem _steamParticles;

    public static ParticlesManager Instance;

    public void GameStart()
    {
        // Only the character systems are reset, while _particles and _bombSmokeParticles are left
        // as they are. Switching characters between games therefore leaves no effect from the
        // previous one on.
        _unicorParticles.gameObject.SetActive(false);
        _dragonKillParticles.gameObject.SetActive(false);
        _bloodCubesParticles.gameObject.SetActive(false);
        _yellowCubesParticles.gameObject.SetActive(false);
        _whiteCubesParticles.gameObject.SetActive(false);
        _heartsParticles.gameObject.SetActive(false);
        _princeParticles.gameObject.SetActive(false);
        _batsParticles.gameObject.SetActive(false);
        _steamParticles.gameObject.SetActive(false);


        // The checks are independent, so a character matching both an Id here and a Name below
        // gets both systems on.
        if (GameController.PlayerCharacter.Id == "chicken_armor" || GameController.PlayerCharacter.Id == "eagle_armor")
        {
            _whiteCubesParticles.gameObject.SetActive(true);
        }

        if (GameController.PlayerCharacter.Id == "pac_armor")
        {
            _yellowCubesParticles.gameObject.SetActive(true);
        }

        if (GameController.PlayerCharacter.Id == "unicorn_armor")
        {
            _unicorParticles.gameObject.SetActive(true);
        }

        if (GameController.PlayerCharacter.Id == "red_dragon_armor")
        {
            _dragonKillParticles.gameObject.SetActive(true);
        }

        if (GameController.PlayerCharacter.Id == "romantik_armor")
        {
            _heartsParticles.gameObject.SetActive(true);
        }

        // This group is matched by Name rather than Id. Shot has no branch for it, so these
        // characters emit from the default system there and get blood cubes only through
        // BloodCubes.
        if (GameController.PlayerCharacter.Name == "Strawberry" || GameController.PlayerCharacter.Name == "Gladiator" || GameController.PlayerCharacter.Name == "Samurai")
        {
            _bloodCubesParticles.gameObject.SetActive(true);
        }

        if (GameController.PlayerCharacter.Id == "prince_armor")
        {
            _princeParticles.gameObject.SetActive(true);
        }

        if (GameController.PlayerCharacter.Id == "bat_armor")
        {
            _batsParticles.gameObject.SetActive(true);
        }

        if (GameController.PlayerCharacter.Id == "iron_armor")
        {
            _steamParticles.gameObject.SetActive(true);
        }

    }

    void Start()
    {
        Instance = this;
    }

    void Update()
    {

    }

    public void Shot(Vector3 _pos, int count)
    {
        // The shared transform is moved for every emission, whichever system then emits.
        _particlesTransform.position = _pos;

		// Checks run in a fixed order and return after the first match, so only one system emits
		// per call.
		if (GameController.PlayerCharacter.Id == "chicken_armor" || GameController.PlayerCharacter.Id == "eagle_armor")
		{
			_whiteCubesParticles.Emit(count);
			return;
		}

		if (GameController.PlayerCharacter.Id == "pac_armor")
		{
			_yellowCubesParticles.Emit(count);
			return;
		}

        if (GameController.PlayerCharacter.Id == "unicorn_armor")
        {
            _unicorParticles.Emit(count);
            return;
        }

        if (GameController.PlayerCharacter.Id == "red_dragon_armor")
        {
            // Always emits 200 particles, ignoring count.
            _dragonKillParticles.Emit(200);
            return;
        }

        if (GameController.PlayerCharacter.Id == "romantik_armor")
        {
            _heartsParticles.Emit(count);
            return;
        }

        if (GameController.PlayerCharacter.Id == "prince_armor")
        {
            _princeParticles.Emit(count);
            return;
        }

        if (GameController.PlayerCharacter.Id == "bat_armor")
        {
            // Always emits 15 particles, ignoring count.
            _batsParticles.Emit(15);
            return;
        }

        if (GameController.PlayerCharacter.Id == "iron_armor")
        {
            _steamParticles.Emit(count);
            return;
        }


        // Reached only when no Id above matches.
        _particles.Emit(count);
    }

    public void BloodCubes(int count)
    {
        // Doesn't move _particlesTransform, unlike Shot and BombSmoke.
        _bloodCubesParticles.Emit(count);
    }

	public void BombSmoke(Vector3 _pos, int count)
	{
		_particlesTransform.position = _pos;
		_bombSmokeParticles.Emit(count);
	}
}
