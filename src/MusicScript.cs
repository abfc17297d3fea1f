/*
 * Fades a background track and a melodic track toward target volumes set by game events. Each
 * frame, Update moves each volume 0.3 per second toward its target. GameStart, GameOver and
 * DistUpdate only change the targets, while UpdateState follows the music setting by muting and
 * restoring both tracks.
 */
using UnityEngine;
using Assets.Scripts.Services;

public class MusicScript : MonoBehaviour
{
  [SerializeField]
  private AudioSource _backgroundTrack;
  [SerializeField]
  private AudioSource _melodicTrack;

  private float _backTargertVol;
  private float _melodicTargetVol;

  [SerializeField]
  private float _backMaxVol;
  [SerializeField]
  private float _melodicMaxVol;

  public static MusicScript Instance;

  [SerializeField]
  private int _melodicStartPoints;

  private float _previousBackgroundVolume;
  private float _previousMelodicVolume;

  void Start()
  {
    _melodicTargetVol = _melodicMaxVol;
    Instance = this;
    // Copied before UpdateState, so its enabling branch restores the volumes the sources started
    // with.
    _previousMelodicVolume = _melodicTrack.volume;
    _previousBackgroundVolume = _backgroundTrack.volume;
    UpdateState();
  }

  void Update()
  {
    if (_backgroundTrack.volume < _backTargertVol)
    {
      // At 0.3 per second, fading from 0 to a target of 0.6 takes about two seconds.
      _backgroundTrack.volume += Time.deltaTime * 0.3f;
    }
    else if (_backgroundTrack.volume > _backTargertVol)
    {
      _backgroundTrack.volume -= Time.deltaTime * 0.3f;
    }

    if (_melodicTrack.volume < _melodicTargetVol)
    {
      _melodicTrack.volume += Time.deltaTime * 0.3f;
    }
    else if (_melodicTrack.volume > _melodicTargetVol)
    {
      _melodicTrack.volume -= Time.deltaTime * 0.3f;
    }
  }

  public void GameStart()
  {
    _backTargertVol = _backMaxVol;
    _melodicTargetVol = 0f;
  }

  public void GameOver()
  {
    _backTargertVol = 0f;
    _melodicTargetVol = _melodicMaxVol * 0.8f;
  }

  public void DistUpdate(int points)
  {
    if (points > _melodicStartPoints && _melodicTrack.volume < _melodicMaxVol)
    {
      // Adds 0.02 to the target on each call while points exceed _melodicStartPoints and the
      // current volume is below the maximum.
      _melodicTargetVol += 0.02f;
    }
  }

  public void UpdateState()
  {
    // Disabling the component stops Update, so no fading runs while music is off.
    enabled = !GameData.Settings.IsMusicTurnedOff;

    if (enabled)
    {
      _melodicTrack.volume = _previousMelodicVolume;
      _backgroundTrack.volume = _previousBackgroundVolume;
    }
    else
    {
      // Current volumes are saved before zeroing, so turning music back on restores them.
      _previousMelodicVolume = _melodicTrack.volume;
      _melodicTrack.volume = 0f;
      _previousBackgroundVolume = _backgroundTrack.volume;
      _backgroundTrack.volume = 0f;
    }
  }
}
