/*
 * Shows a progress bar: Progress reads and writes an Image's fill amount, which Unity clamps to 0
 * to 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
  public class GifEncodingProcess : MonoBehaviour
  {
    [SerializeField] private Image _progressImage;

    public float Progress
    {
      get => _progressImage.fillAmount;
      set => _progressImage.fillAmount = value;
    }
  }
}
