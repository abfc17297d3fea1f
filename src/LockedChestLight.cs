/*
 * Destroys itself when it leaves the camera view, or on a game reset if it has never been seen. It
 * subscribes to the static GameController.Reset in Start and unsubscribes in OnDestroy, so
 * destroyed lights are not called.
 */
using UnityEngine;

public class LockedChestLight : MonoBehaviour
{
    private bool _isVisible;

    void Start()
    {
        GameController.Reset += OnGameReset;
    }
    void Update()
    {

    }

    void OnBecameVisible()
    {
        _isVisible = true;
    }

    void OnBecameInvisible()
    {
        Destroy(gameObject);
    }

    void OnGameReset()
    {
        if (!_isVisible)
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        GameController.Reset -= OnGameReset;
    }
}
